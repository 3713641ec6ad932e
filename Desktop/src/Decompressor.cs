/*
 * Decodes an LZMA-style range-coded stream into an output stream. SetDecoderProperties must run
 * before Transcode, because it sizes the sliding window, builds the literal tables and sets the
 * position-state mask that Init uses when resetting models. For each step, Transcode uses adaptive
 * bit models to choose among a literal byte, a one-byte repeat, a repeat of one of four recent
 * distances, or a new match whose distance comes from a slot tree plus extra bits, and it writes
 * every byte through the window. The nested literal and length decoders keep their own probability
 * tables, which Init resets at the start of each Transcode.
 */
using System;
using System.IO;

internal sealed class Decompressor : IStreamTranscoder, ISetDecoderProperties
{
    /// <summary>
    /// Keeps one probability table per context, where a context joins the low bits of the output
    /// position with the top bits of the previous byte.
    /// </summary>
    private sealed class LiteralDecoder
    {
        internal struct LiteralProbs
        {
            /// <summary>
            /// The 768 models form three 256-node bit trees: indexes 1..255 serve plain literals,
            /// and 257..511 and 513..767 serve matched literals whose match bit is 0 or 1.
            /// </summary>
            private BitModel[] probs;

            public void Init()
            {
                probs = new BitModel[768];
            }

            /// <summary>
            /// Init must run first, because a default struct leaves probs null.
            /// </summary>
            public void Reset()
            {
                for (int i = 0; i < 768; i++)
                {
                    probs[i].Reset();
                }
            }

            public byte DecodeNormal(RangeDecoder rangeDecoder)
            {
                // Symbol starts at 1 and gains one bit per step, so after eight bits it lies in
                // 256..511 and the byte cast drops the leading 1; bits 0,1,0,0,0,0,0,1 end at 321
                // and return 65.
                uint symbol = 1u;
                do
                {
                    symbol = (symbol << 1) | probs[(int)symbol].Decode(rangeDecoder);
                }
                while (symbol < 256u);
                return (byte)symbol;
            }

            public byte DecodeMatched(RangeDecoder rangeDecoder, byte matchByte)
            {
                uint symbol = 1u;
                do
                {
                    // The next high bit of matchByte picks the tree at 256 or 512; by operator
                    // precedence the offset is (1 + matchBit) << 8.
                    uint matchBit = (uint)((matchByte >> 7) & 1);
                    matchByte <<= 1;
                    uint bit = probs[(1 + (int)matchBit << 8) + (int)symbol].Decode(rangeDecoder);
                    symbol = (symbol << 1) | bit;
                    // Once a decoded bit differs from the match byte's bit, the rest of the byte
                    // is decoded with the plain tree.
                    if (matchBit != bit)
                    {
                        while (symbol < 256u)
                        {
                            symbol = (symbol << 1) | probs[(int)symbol].Decode(rangeDecoder);
                        }
                        break;
                    }
                }
                while (symbol < 256u);
                return (byte)symbol;
            }
        }

        private LiteralProbs[] coders;

        private int numPrevBits;

        private int numPosBits;

        private uint posMask;

        public void Init(int posBits, int prevBits)
        {
            // When the parameters are unchanged, the existing tables are kept; ResetProbs still
            // clears them before use.
            if (coders != null && numPrevBits == prevBits && numPosBits == posBits)
            {
                return;
            }
            numPosBits = posBits;
            posMask = (1u << posBits) - 1u;
            numPrevBits = prevBits;
            // Shift binds looser than +, so this is 1 << (prev + pos); prevBits 3 and posBits 0
            // give 8 tables.
            uint total = 1u << numPrevBits + numPosBits;
            coders = new LiteralProbs[total];
            for (uint i = 0u; i < total; i++)
            {
                coders[i].Init();
            }
        }

        public void ResetProbs()
        {
            uint total = 1u << numPrevBits + numPosBits;
            for (uint i = 0u; i < total; i++)
            {
                coders[i].Reset();
            }
        }

        private uint GetState(uint pos, byte prevByte)
        {
            // Position bits sit above the top prevBits bits of the previous byte; with prevBits 3,
            // posBits 0 and prevByte 200 the index is 200 >> 5 = 6.
            return (uint)(((int)(pos & posMask) << numPrevBits) + (prevByte >> 8 - numPrevBits));
        }

        public byte DecodeNormal(RangeDecoder rangeDecoder, uint pos, byte prevByte)
        {
            return coders[GetState(pos, prevByte)].DecodeNormal(rangeDecoder);
        }

        public byte DecodeMatched(RangeDecoder rangeDecoder, uint pos, byte prevByte, byte matchByte)
        {
            return coders[GetState(pos, prevByte)].DecodeMatched(rangeDecoder, matchByte);
        }
    }

    /// <summary>
    /// Decodes a length offset in three bands: choice selects the low band, and choice2 then
    /// chooses between the mid and high bands.
    /// </summary>
    private sealed class LengthDecoder
    {
        private BitModel choice;

        private BitModel choice2;

        private uint numPosStates;

        private BitTreeDecoder[] lowCoder = new BitTreeDecoder[16];

        private BitTreeDecoder[] midCoder = new BitTreeDecoder[16];

        private BitTreeDecoder highCoder = new BitTreeDecoder(8);

        /// <summary>
        /// Creates trees only from the old count up to the new one and keeps existing trees; the
        /// 16-slot arrays cap this at posBits 4.
        /// </summary>
        public void SetPosStates(uint posStates)
        {
            for (uint i = numPosStates; i < posStates; i++)
            {
                lowCoder[i] = new BitTreeDecoder(3);
                midCoder[i] = new BitTreeDecoder(3);
            }
            numPosStates = posStates;
        }

        public void Reset()
        {
            choice.Reset();
            for (uint i = 0u; i < numPosStates; i++)
            {
                lowCoder[i].Reset();
                midCoder[i].Reset();
            }
            choice2.Reset();
            highCoder.Reset();
        }

        public uint Decode(RangeDecoder rangeDecoder, uint posState)
        {
            // The low band gives 0..7 from a 3-bit tree picked by position state.
            if (choice.Decode(rangeDecoder) == 0u)
            {
                return lowCoder[posState].Decode(rangeDecoder);
            }
            uint length = 8u;
            // The mid band gives 8..15; the high band adds another 8 and reads an 8-bit tree for
            // 16..271. Callers add 2, so final lengths run 2..273.
            if (choice2.Decode(rangeDecoder) == 0u)
            {
                length += midCoder[posState].Decode(rangeDecoder);
            }
            else
            {
                length += 8u;
                length += highCoder.Decode(rangeDecoder);
            }
            return length;
        }
    }

    /// <summary>
    /// Starts at uint.MaxValue so the first SetDictionarySize call with any other value allocates
    /// the window.
    /// </summary>
    private uint dictionarySize;

    /// <summary>
    /// Never below 1; every match distance must be smaller than this.
    /// </summary>
    private uint dictionarySizeCheck;

    /// <summary>
    /// Reduces the output position to a position state; SetPosBitsProperties sets it.
    /// </summary>
    private uint posStateMask;

    /// <summary>
    /// LoadDictionary sets this, and Init passes it to the window when a stream is attached.
    /// </summary>
    private bool solid;

    private SlidingWindow outWindow = new SlidingWindow();

    private RangeDecoder rangeDecoder = new RangeDecoder();

    /// <summary>
    /// Indexed by (state &lt;&lt; 4) + posState: 12 states times 16 position states gives 192
    /// entries.
    /// </summary>
    private BitModel[] isMatchDecoders = new BitModel[192];

    /// <summary>
    /// One repeat-decision model per state; the three G arrays below use the same indexing.
    /// </summary>
    private BitModel[] isRepDecoders = new BitModel[12];

    private BitModel[] isRepG0Decoders = new BitModel[12];

    private BitModel[] isRepG1Decoders = new BitModel[12];

    private BitModel[] isRepG2Decoders = new BitModel[12];

    private BitModel[] isRep0LongDecoders = new BitModel[192];

    /// <summary>
    /// Four 6-bit slot trees; LzmaHelpers.ToPosStateIndex picks one of them from the match length.
    /// </summary>
    private BitTreeDecoder[] posSlotDecoders = new BitTreeDecoder[4];

    private BitModel[] posDecoders = new BitModel[114];

    /// <summary>
    /// Decodes the low 4 bits of distances that come from slots 14 and up.
    /// </summary>
    private BitTreeDecoder posAlignDecoder = new BitTreeDecoder(4);

    private LengthDecoder lenDecoder = new LengthDecoder();

    private LengthDecoder repLenDecoder = new LengthDecoder();

    private LiteralDecoder literalDecoder = new LiteralDecoder();

    public Decompressor()
    {
        dictionarySize = uint.MaxValue;
        for (int i = 0; i < 4; i++)
        {
            posSlotDecoders[i] = new BitTreeDecoder(6);
        }
    }

    private void SetDictionarySize(uint size)
    {
        if (dictionarySize != size)
        {
            dictionarySize = size;
            dictionarySizeCheck = Math.Max(dictionarySize, 1u);
            // The window never drops below 4096 bytes, even for a dictionary size of 0 or 1.
            uint windowSize = Math.Max(dictionarySizeCheck, 4096u);
            outWindow.SetWindowSize(windowSize);
        }
    }

    private void SetLiteralProperties(int posBits, int prevBits)
    {
        if (posBits > 8)
        {
            throw new InvalidParamException();
        }
        if (prevBits > 8)
        {
            throw new InvalidParamException();
        }
        literalDecoder.Init(posBits, prevBits);
    }

    private void SetPosBitsProperties(int posBits)
    {
        if (posBits > 4)
        {
            throw new InvalidParamException();
        }
        // posBits 2 gives 4 position states and a mask of 3.
        uint posStates = 1u << posBits;
        lenDecoder.SetPosStates(posStates);
        repLenDecoder.SetPosStates(posStates);
        posStateMask = posStates - 1u;
    }

    private void Init(Stream inStream, Stream outStream)
    {
        rangeDecoder.Initialize(inStream);
        // The solid flag set by LoadDictionary is handed to the window here.
        outWindow.Attach(outStream, solid);
        // Of each state's 16 slots, only the first posStateMask + 1 are reset, which are the only
        // ones the decode loop can index.
        for (uint i = 0u; i < 12u; i++)
        {
            for (uint j = 0u; j <= posStateMask; j++)
            {
                uint index = (i << 4) + j;
                isMatchDecoders[index].Reset();
                isRep0LongDecoders[index].Reset();
            }
            isRepDecoders[i].Reset();
            isRepG0Decoders[i].Reset();
            isRepG1Decoders[i].Reset();
            isRepG2Decoders[i].Reset();
        }
        // This needs the literal tables that SetDecoderProperties creates.
        literalDecoder.ResetProbs();
        for (uint i = 0u; i < 4u; i++)
        {
            posSlotDecoders[i].Reset();
        }
        for (uint i = 0u; i < 114u; i++)
        {
            posDecoders[i].Reset();
        }
        lenDecoder.Reset();
        repLenDecoder.Reset();
        posAlignDecoder.Reset();
    }

    public void Transcode(Stream inStream, Stream outStream, long inSize, long outSize, TranscodeOptions options)
    {
        Init(inStream, outStream);
        LzmaHelpers.LzmaState state = default(LzmaHelpers.LzmaState);
        state.Reset();
        uint rep0 = 0u;
        uint rep1 = 0u;
        uint rep2 = 0u;
        uint rep3 = 0u;
        ulong position = 0uL;
        // outSize sets how many bytes to produce, though the end marker can stop the loop earlier.
        ulong total = (ulong)outSize;
        // The first symbol must be a literal: a match bit of 1 is rejected, and the byte is
        // decoded with position 0 and previous byte 0.
        if (position < total)
        {
            if (isMatchDecoders[(int)state.StateValue << 4].Decode(rangeDecoder) != 0u)
            {
                throw new DataErrorException();
            }
            state.NextLiteralState();
            byte first = literalDecoder.DecodeNormal(rangeDecoder, 0u, 0);
            outWindow.PutByte(first);
            position++;
        }
        while (position < total)
        {
            // posState is the low position bits of the output position; position 13 with mask 3
            // gives 1.
            uint posState = (uint)position & posStateMask;
            if (isMatchDecoders[((int)state.StateValue << 4) + (int)posState].Decode(rangeDecoder) == 0u)
            {
                byte prevByte = outWindow.GetByteAt(0u);
                byte literal;
                // After a match or a repeat, the next literal is decoded against the byte at
                // distance rep0, which serves as the match byte.
                if (!state.IsLiteral())
                {
                    literal = literalDecoder.DecodeMatched(rangeDecoder, (uint)position, prevByte, outWindow.GetByteAt(rep0));
                }
                else
                {
                    literal = literalDecoder.DecodeNormal(rangeDecoder, (uint)position, prevByte);
                }
                outWindow.PutByte(literal);
                state.NextLiteralState();
                position++;
                continue;
            }
            uint length;
            if (isRepDecoders[(int)state.StateValue].Decode(rangeDecoder) == 1u)
            {
                // A G0 bit of 0 keeps rep0; if the following long bit is also 0, a single byte is
                // repeated and no length is read.
                if (isRepG0Decoders[(int)state.StateValue].Decode(rangeDecoder) == 0u)
                {
                    if (isRep0LongDecoders[((int)state.StateValue << 4) + (int)posState].Decode(rangeDecoder) == 0u)
                    {
                        state.UpdateShortRepState();
                        outWindow.PutByte(outWindow.GetByteAt(rep0));
                        position++;
                        continue;
                    }
                }
                else
                {
                    // Picks rep1, rep2 or rep3 and moves it to the front, shifting the skipped
                    // entries down; choosing rep2 leaves the order old rep2, rep0, rep1, rep3.
                    uint distance;
                    if (isRepG1Decoders[(int)state.StateValue].Decode(rangeDecoder) == 0u)
                    {
                        distance = rep1;
                    }
                    else
                    {
                        if (isRepG2Decoders[(int)state.StateValue].Decode(rangeDecoder) == 0u)
                        {
                            distance = rep2;
                        }
                        else
                        {
                            distance = rep3;
                            rep3 = rep2;
                        }
                        rep2 = rep1;
                    }
                    rep1 = rep0;
                    rep0 = distance;
                }
                // Repeat lengths come from their own length decoder and, like new matches, add the
                // minimum of 2.
                length = repLenDecoder.Decode(rangeDecoder, posState) + 2u;
                state.UpdateRepState();
            }
            else
            {
                // For a new match the history shifts down and drops rep3, and rep0 is then
                // replaced by the decoded distance.
                rep3 = rep2;
                rep2 = rep1;
                rep1 = rep0;
                length = 2u + lenDecoder.Decode(rangeDecoder, posState);
                state.UpdateMatchState();
                // The match length picks one of the four slot trees, and the 6-bit slot gives the
                // size class of the distance.
                uint posSlot = posSlotDecoders[(int)LzmaHelpers.ToPosStateIndex(length)].Decode(rangeDecoder);
                if (posSlot >= 4u)
                {
                    // From slot 4 up, a distance is a 2 or 3 prefix shifted left by (slot >> 1) -
                    // 1 bits, plus that many extra bits; slot 6 gives base 8 and distances 8..11,
                    // and slot 7 gives base 12.
                    int directBits = (int)(posSlot >> 1) - 1;
                    rep0 = (2u | (posSlot & 1u)) << directBits;
                    if (posSlot < 14u)
                    {
                        // Slots below 14 read every extra bit through reverse trees in
                        // posDecoders, starting at base - slot - 1.
                        rep0 += BitTreeDecoder.ReverseDecode(posDecoders, rep0 - posSlot - 1u, rangeDecoder, directBits);
                    }
                    else
                    {
                        // Slots 14 and up read directBits - 4 raw bits for the upper part and the
                        // low 4 bits through the align tree; slot 14 gives base 128, 2 raw bits
                        // and 4 aligned bits.
                        rep0 += rangeDecoder.DecodeDirectBits(directBits - 4) << 4;
                        rep0 += posAlignDecoder.ReverseDecode(rangeDecoder);
                    }
                }
                else
                {
                    // For slots 0..3 the slot number is itself the distance.
                    rep0 = posSlot;
                }
            }
            // A distance must fall inside the bytes already produced, counted from the window's
            // lastRead plus position, and inside the dictionary; rep0 equal to uint.MaxValue is
            // the end marker and stops decoding instead.
            if (rep0 >= outWindow.lastRead + position || rep0 >= dictionarySizeCheck)
            {
                if (rep0 == uint.MaxValue)
                {
                    break;
                }
                throw new DataErrorException();
            }
            outWindow.CopyMatch(rep0, length);
            position += length;
        }
        // This runs whether the loop ends by reaching outSize or by meeting the end marker.
        outWindow.Flush();
        outWindow.Detach();
        rangeDecoder.ReleaseStream();
    }

    public void SetDecoderProperties(byte[] properties)
    {
        // Needs at least five bytes: one packed parameter byte and a four-byte little-endian
        // dictionary size.
        if (properties.Length < 5)
        {
            throw new InvalidParamException();
        }
        // The first byte packs (posBits * 5 + literal pos bits) * 9 + prevBits; a value of 93
        // gives prevBits 3, literal pos bits 0 and posBits 2.
        int prevBits = properties[0] % 9;
        int remainder = properties[0] / 9;
        int posBitsLiteral = remainder % 5;
        int posBits = remainder / 5;
        if (posBits > 4)
        {
            throw new InvalidParamException();
        }
        uint size = 0u;
        for (int i = 0; i < 4; i++)
        {
            size += (uint)properties[1 + i] << i * 8;
        }
        // The window is sized to the stored value.
        SetDictionarySize(size);
        // The literal tables and position states are set after the window, and all of them must be
        // in place before Transcode.
        SetLiteralProperties(posBitsLiteral, prevBits);
        SetPosBitsProperties(posBits);
    }

    public bool LoadDictionary(Stream stream)
    {
        // Marks the decoder solid, then fills the window from the stream and returns the window's
        // result.
        solid = true;
        return outWindow.FillFromEnd(stream);
    }
}
