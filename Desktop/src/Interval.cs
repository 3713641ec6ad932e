/*
 * A pair of float bounds with checks for inversion and for bounds at or below zero, plus a step
 * that advances End through a SampleHistogram.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
public struct Interval
{
    public float Start;
    public float End;


    /// <summary>Indicates whether the end lies before the start.</summary>
    public bool IsInverted()
    {
        return this.End < this.Start;
    }

    public bool EndsAtOrBeforeZero()
    {
        return this.End <= 0f;
    }

    public bool StartsAtOrBeforeZero()
    {
        return this.Start <= 0f;
    }

    /// <summary>Sets both bounds to a large value.</summary>
    public void SetUnbounded()
    {
        this.Start = 100000f;
        this.End = 100000f;
    }

    /// <summary>
    /// Moves End localUnit counts past its current count and returns how much the count changed.
    /// For example, CountAbove(End)=5 and localUnit=3 read ValueAtCount(8) and return CountAbove of
    /// that value minus 5.
    /// </summary>
    public int ExtendEnd(SampleHistogram measure, bool inch, int localUnit)
    {
        int num = measure.CountAbove(this.End, inch);
        float num2 = measure.ValueAtCount(num + localUnit, inch);
        int num3 = measure.CountAbove(num2, inch);
        this.End = num2;
        return num3 - num;
    }
}
