internal struct BitTreeDecoder
{
	private BitModel[] models;

	private int numBitLevels;

	public BitTreeDecoder(int numBitLevels)
	{
		this.numBitLevels = numBitLevels;
		// Node 0 is never used; indices 1 to 2^n - 1 hold the models.
		models = new BitModel[1 << numBitLevels];
	}

	public void Reset()
	{
		for (uint index = 1u; index < 1 << numBitLevels; index++)
		{
			models[(int)index].Reset();
		}
	}

	/// <summary>
	/// Reads the bits most significant first, walking the tree from node 1. Example with 3 levels
	/// and bits 1,0,1: index 1, 3, 6, 13, and 13 - 8 = 5.
	/// </summary>
	public uint Decode(RangeDecoder rangeDecoder)
	{
		uint index = 1u;
		int level = numBitLevels;
		while (level > 0)
		{
			index = (index << 1) + models[(int)index].Decode(rangeDecoder);
			level--;
		}
		return index - (1u << numBitLevels);
	}

	/// <summary>
	/// Reads bits least significant first. Example with bits 1,1,0: symbol 1 + 2 + 0 = 3.
	/// </summary>
	public uint ReverseDecode(RangeDecoder rangeDecoder)
	{
		uint index = 1u;
		uint symbol = 0u;
		for (int bitIndex = 0; bitIndex < numBitLevels; bitIndex++)
		{
			uint bit = models[(int)index].Decode(rangeDecoder);
			index <<= 1;
			index += bit;
			symbol |= bit << bitIndex;
		}
		return symbol;
	}

	/// <summary>
	/// Uses a shared array offset by startIndex; it needs entries up to startIndex + 2^numBitLevels
	/// - 1.
	/// </summary>
	public static uint ReverseDecode(BitModel[] models, uint startIndex, RangeDecoder rangeDecoder, int numBitLevels)
	{
		uint index = 1u;
		uint symbol = 0u;
		for (int bitIndex = 0; bitIndex < numBitLevels; bitIndex++)
		{
			uint bit = models[(int)(startIndex + index)].Decode(rangeDecoder);
			index <<= 1;
			index += bit;
			symbol |= bit << bitIndex;
		}
		return symbol;
	}
}
