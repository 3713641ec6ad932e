/*
 * Decodes bits from a byte stream by range coding. Each decoded symbol narrows Range and Code, and
 * they are refilled one byte at a time whenever Range drops below 2^24. Initialize must run before
 * any decoding. GetThreshold and Consume are used as a pair, while the bit decoders normalize on
 * their own.
 */
using System.IO;

internal sealed class RangeDecoder {
    public uint Range;
    
    public uint Code;
    
    public Stream InputStream;
    
    public void Initialize(Stream a) {
        this.InputStream = a;
        this.Code = 0u;
        this.Range = 4294967295u;
        // After five shifts into a 32-bit Code, the first byte has been pushed out entirely, so
        // only bytes two to five remain.
        for (int index = 0; index < 5; index = index + 1) {
            this.Code = ((uint)((this.Code << 8) + ((byte)(this.InputStream.ReadByte()))));
        }
    }
    
    public void ReleaseStream() {
        this.InputStream = null;
    }
    
    public void CloseStream() {
        this.InputStream.Close();
    }
    
    public void NormalizeRange() {
        for (; this.Range < 16777216u; this.Range = this.Range << 8) {
            this.Code = ((uint)((this.Code << 8) + ((byte)(this.InputStream.ReadByte()))));
            continue;
        }
    }
    
    public void Normalize() {
        if (this.Range < 16777216u) {
            this.Code = ((uint)((this.Code << 8) + ((byte)(this.InputStream.ReadByte()))));
            this.Range = this.Range << 8;
        }
    }

    /// <summary>
    /// Scales Range down by the total a and returns the slot that Code falls in. Consume must
    /// follow this call, because it relies on the scaled Range.
    /// </summary>
    public uint GetThreshold(uint a) {
        uint e;
        uint p = this.Code;
        uint @as = this.Range / a;
        e = @as;
        uint ret = p / e;
        this.Range = @as;
        return ret;
    }

    public void Consume(uint a, uint e, uint p) {
        this.Code = (this.Code - ((a * this.Range)));
        this.Range = (this.Range * e);
        this.NormalizeRange();
    }

    public uint DecodeDirectBits(int a) {
        uint e = this.Range;
        uint p = this.Code;
        uint @as = 0u;
        for (int bb = a; 0 < bb; bb = bb - 1) {
            e >>= 1;
            // When p < e the subtraction wraps and sets the top bit, so by is 1 for a 0 bit. The
            // mask by - 1 then applies the subtraction only for a 1 bit.
            uint by = p - e >> 31;
            p -= e & by - 1u;
            @as = (@as << 1) | (1u - by);
            if (e < 16777216u) {
                p = ((uint)((p << 8) + (byte)this.InputStream.ReadByte()));
                e <<= 8;
            }
        }
        this.Range = e;
        this.Code = p;
        return @as;
    }

    public uint DecodeBit(uint a, int e) {
        // The probability a is scaled by 2^e. For example, Range 0x10000 with e = 11 and a = 1024
        // gives a bound of 0x8000, which splits Range in half.
        uint ret = (this.Range >> e) * a;
        uint ret2;
        if (this.Code < ret) {
            ret2 = 0u;
            this.Range = ret;
        } else {
            ret2 = 1u;
            this.Code -= ret;
            this.Range -= ret;
        }
        this.NormalizeRange();
        return ret2;
    }
}
