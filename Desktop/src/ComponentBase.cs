/*
 * Projects radian longitude/latitude pairs to x/y and back, reading and writing interleaved arrays
 * where point i occupies slots 2i and 2i+1. Initialize sets coefficients, meridianOrigin and
 * secondEccentricitySquared, and both directions read them, with different meanings on the
 * ellipsoid and on the sphere. Points that cannot be projected receive NaN instead of raising an
 * exception.
 */
using System;

/// <summary>
/// Transverse Mercator: the series in powers of the longitude difference on the ellipsoid, the
/// closed formulas on the sphere. Longitudes more than 90° from the central meridian give NaN.
/// UtmProjection and DefaultConfig name it; UtmProjection also fixes the origin.
/// </summary>
internal class ComponentBase : ProjectionBase
{
    private const double HalfPi = Math.PI / 2;
    private const double Epsilon = 1e-10;

    /// <summary>
    /// Series coefficients from MathUtil.BuildCoefficients; left null on the sphere, where no
    /// branch reads them.
    /// </summary>
    private double[] coefficients;
    private double meridianOrigin;
    private double secondEccentricitySquared;

    /// <summary>
    /// Ellipsoid: series coefficients, the meridian arc to the latitude of origin and e'² = e²/(1−e²).
    /// Sphere: e'² holds the scale factor and the origin arc half of it.
    /// </summary>
    protected override void Initialize(ResourceHandle2 info)
    {
        if (IsElliptical())
        {
            coefficients = MathUtil.BuildCoefficients(GetEccentricitySquared());
            meridianOrigin = MathUtil.EvaluateTrigSeries(GetLatitudeOfOrigin(), Math.Sin(GetLatitudeOfOrigin()), Math.Cos(GetLatitudeOfOrigin()), coefficients);
            secondEccentricitySquared = GetEccentricitySquared() / (1 - GetEccentricitySquared());
        }
        else
        {
            secondEccentricitySquared = GetScaleFactor();
            meridianOrigin = 0.5 * secondEccentricitySquared;
        }
    }

    protected override void OnForward(double[] lp, double[] xy, int startIndex, int numPoints)
    {
        for (int i = startIndex; i < startIndex + numPoints; i++)
        {
            double lam = lp[i * 2];
            double phi = lp[i * 2 + 1];
            // Checked before any trigonometry: λ = 1.6 rad becomes NaN, while 1.5 rad is
            // projected.
            if (lam < -HalfPi || lam > HalfPi)
            {
                xy[i * 2] = double.NaN;
                xy[i * 2 + 1] = double.NaN;
                continue;
            }
            double sinPhi = Math.Sin(phi);
            double cosPhi = Math.Cos(phi);
            if (!IsElliptical())
            {
                double b = cosPhi * Math.Sin(lam);
                // On the sphere b = cos φ · sin λ reaches ±1 on the equator a quarter turn from
                // the central meridian, where the logarithm below diverges, so those points become
                // NaN.
                if (Math.Abs(Math.Abs(b) - 1) <= Epsilon)
                {
                    xy[i * 2] = double.NaN;
                    xy[i * 2 + 1] = double.NaN;
                    continue;
                }
                // x = (k0/2) · ln((1+b)/(1−b)), which is k0 · atanh(b); b = 0 on the central
                // meridian gives x = 0.
                xy[i * 2] = meridianOrigin * Math.Log((1 + b) / (1 - b));
                double y = cosPhi * Math.Cos(lam) / Math.Sqrt(1 - b * b);
                // Ratios at or past ±1 are taken as angle 0, so Math.Acos never receives an
                // out-of-range argument.
                y = Math.Abs(y) >= 1 ? 0 : Math.Acos(y);
                // Math.Acos only returns 0 to π, so the hemisphere sign is restored from φ.
                if (phi < 0)
                {
                    y = -y;
                }
                xy[i * 2 + 1] = secondEccentricitySquared * (y - GetLatitudeOfOrigin());
                continue;
            }
            // t holds tan²φ; near a pole cos φ is close to zero and t is set to 0 instead of
            // dividing.
            double t = Math.Abs(cosPhi) > Epsilon ? sinPhi / cosPhi : 0;
            t *= t;
            double al = cosPhi * lam;
            double als = al * al;
            // als was squared before this division, so it stays (λ cos φ)² while al gains the
            // 1/√(1−e² sin²φ) factor.
            al /= Math.Sqrt(1 - GetEccentricitySquared() * sinPhi * sinPhi);
            // n = e'² cos²φ, the η² term of the series.
            double n = secondEccentricitySquared * cosPhi * cosPhi;
            xy[i * 2] = GetScaleFactor() * al * (1 + als / 6 * (1 - t + n
                + als / 20 * (5 + t * (t - 18) + n * (14 - 58 * t)
                + als / 42 * (61 + t * (t * (179 - t) - 479)))));
            xy[i * 2 + 1] = GetScaleFactor() * (MathUtil.EvaluateTrigSeries(phi, sinPhi, cosPhi, coefficients) - meridianOrigin
                + sinPhi * al * lam / 2 * (1 + als / 12 * (5 - t + n * (9 + 4 * n)
                + als / 30 * (61 + t * (t - 58) + n * (270 - 330 * t)
                + als / 56 * (1385 + t * (t * (543 - t) - 3111))))));
        }
    }

    protected override void OnInverse(double[] xy, double[] lp, int startIndex, int numPoints)
    {
        for (int i = startIndex; i < startIndex + numPoints; i++)
        {
            double x = xy[i * 2];
            double y = xy[i * 2 + 1];
            if (!IsElliptical())
            {
                // Spherical inverse in closed form: g = sinh(x/k0) and h = cos(φ0 + y/k0) yield
                // latitude and longitude.
                double h = Math.Exp(x / secondEccentricitySquared);
                double g = 0.5 * (h - 1 / h);
                h = Math.Cos(GetLatitudeOfOrigin() + y / secondEccentricitySquared);
                double latitude = Math.Asin(Math.Sqrt((1 - h * h) / (1 + g * g)));
                lp[i * 2 + 1] = y < 0 ? -latitude : latitude;
                // With g and h both zero the longitude is set to 0 instead of calling Atan2(0, 0).
                lp[i * 2] = g != 0 || h != 0 ? Math.Atan2(g, h) : 0;
                continue;
            }
            // The footpoint latitude comes from the meridian arc meridianOrigin + y/k0 through
            // MathUtil.EvaluateClenshawSeries.
            double phi = MathUtil.EvaluateClenshawSeries(meridianOrigin + y / GetScaleFactor(), GetEccentricitySquared(), coefficients);
            // At or past a pole the result is pinned to ±π/2 with longitude 0, signed by y.
            if (Math.Abs(phi) >= HalfPi)
            {
                lp[i * 2 + 1] = y < 0 ? -HalfPi : HalfPi;
                lp[i * 2] = 0;
                continue;
            }
            double sinPhi = Math.Sin(phi);
            double cosPhi = Math.Cos(phi);
            double t = Math.Abs(cosPhi) > Epsilon ? sinPhi / cosPhi : 0;
            double n = secondEccentricitySquared * cosPhi * cosPhi;
            double con = 1 - GetEccentricitySquared() * sinPhi * sinPhi;
            // d = x·√(1−e² sin²φ)/k0 drives both series below; con is then reused as t·(1−e²
            // sin²φ).
            double d = x * Math.Sqrt(con) / GetScaleFactor();
            con *= t;
            t *= t;
            double ds = d * d;
            lp[i * 2 + 1] = phi - con * ds / (1 - GetEccentricitySquared()) / 2 * (1 - ds / 12 * (5 + t * (3 - 9 * n) + n * (1 - 4 * n)
                - ds / 30 * (61 + t * (90 - 252 * n + 45 * t) + 46 * n
                - ds / 56 * (1385 + t * (3633 + t * (4095 + 1574 * t))))));
            lp[i * 2] = d * (1 - ds / 6 * (1 + 2 * t + n
                - ds / 20 * (5 + t * (28 + 24 * t + 8 * n) + 6 * n
                - ds / 42 * (61 + t * (662 + t * (1320 + 720 * t)))))) / cosPhi;
        }
    }
}
