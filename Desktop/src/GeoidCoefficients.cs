/// <summary>
/// Coefficient tables of GeoidUndulation's spherical-harmonic series to degree and order 360, one
/// entry per (degree, order) in triangular order from index 1: CorrectionCos/CorrectionSin are the cosine and sine
/// coefficients of the correction term, PotentialCos/bus those of the potential. The tables are not in the
/// tree, so every entry is zero and ComputeGeoidHeight gives only its constant term until they
/// are supplied.
/// </summary>
internal static class GeoidCoefficients
{
    private const int Count = 361 * 362 / 2 + 1;

    public static readonly double[] CorrectionCos = new double[Count];
    public static readonly double[] CorrectionSin = new double[Count];
    public static readonly double[] PotentialCos = new double[Count];
    public static readonly double[] bus = new double[Count];
}
