/*
 * Holds several numeric arrays. SumOfValues totals IntIndices with checked arithmetic, and any
 * overflow, upward or downward, returns int.MaxValue; an empty array gives 0.
 */
using System;

internal struct ArrayBundle
{
    public short[] ShortValues;
    public int[] IntValues;
    public int[] IntIndices;
    public int[] IntOffsets;
    public float[] FloatValues;
    public uint[] UintValues;
    public int SumOfValues()
    {
        int num2 = 0;
        try
        {
            for (int num = 0; num < IntIndices.Length; num++)
            {
                num2 = checked(num2 + IntIndices[num]);
            }
        }
        catch (OverflowException)
        {
            return int.MaxValue;
        }
        return num2;
    }
}
