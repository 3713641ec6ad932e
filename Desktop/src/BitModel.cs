/// <summary>
/// Adaptive probability for one binary symbol in 11-bit fixed point (0 to 2048), used to decode
/// bits from a RangeDecoder and moved toward each bit it sees.
/// </summary>
internal struct BitModel
{
    private uint P;

    public void Update(int Shift, uint Bit)
    {
        if (Bit == 0)
            P += ((1U << 11) - P) >> Shift;
        else
            P -= P >> Shift;
    }
    
    public void Reset()
    {
        // 1024 is half of 2048, so both bits start equally likely.
        P = 1024;
    }

    public uint Decode(RangeDecoder Tis)
    {
        // Splits Range in proportion to P. Codes below num decode 0 and all others decode 1;
        // either way P adapts by a 1/32 step, and one byte is read in once Range drops under 2^24.
        uint num = (Tis.Range >> 11) * P;
        if (Tis.Code < num)
        {
            Tis.Range = num;
            P += ((1U << 11) - P) >> 5;
            if (Tis.Range < 16777216U)
            {
                Tis.Code = (Tis.Code << 8) | (byte)Tis.InputStream.ReadByte();
                Tis.Range <<= 8;
            }
            return 0U;
        }
        Tis.Range -= num;
        Tis.Code -= num;
        P -= P >> 5;
        if (Tis.Range < 1 << 24)
        {
            Tis.Code = (Tis.Code << 8) | (byte)Tis.InputStream.ReadByte();
            Tis.Range <<= 8;
        }
        return 1U;
    }
}
