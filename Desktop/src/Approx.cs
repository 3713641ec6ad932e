using System;

/// <summary>
/// Near-zero test of DoubleVector's approximate equality, at the tolerance StrokeBuilder takes
/// for a zero delta.
/// </summary>
internal static class Approx
{
    public static bool IsZero(double value) => Math.Abs(value) < 1E-12;
}
