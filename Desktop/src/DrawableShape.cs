/*
 * Holds stereographic projection state: Initialize picks one of four aspects from the latitude of
 * origin and derives akm1 and, for oblique and equatorial aspects, the sine and cosine of the
 * origin's conformal (ellipsoid) or geographic (sphere) latitude. OnForward and OnInverse read
 * those fields for every point of interleaved radian arrays, branching first on ellipsoid or
 * sphere and then on aspect. Unprojectable points and inverse iterations that fail to converge
 * yield NaN.
 */
using System;

/// <summary>
/// Stereographic projection, polar, equatorial or oblique by the latitude of origin, on the
/// ellipsoid (through the conformal latitude) or the sphere. A latitude of true scale (+lat_ts)
/// applies to the polar aspects; without it the scale factor holds at the pole.
/// PolarStereographicShape fixes the polar origin for UPS.
/// </summary>
internal class DrawableShape : ProjectionBase
{
    private const double HalfPi = Math.PI / 2;
    private const double Epsilon = 1e-10;

    private Aspect mode;
    /// <summary>
    /// Radial scale term shared by forward and inverse; its formula depends on the aspect and on
    /// ellipsoid or sphere.
    /// </summary>
    private double akm1;
    private double sinX1;
    private double cosX1;

    protected override void Initialize(ResourceHandle2 handle)
    {
        double phi0 = GetLatitudeOfOrigin();
        double phits = handle.GetOptionalLatitudeOfTrueScale().HasValue ? handle.GetTrueScaleLatitudeRadians() : HalfPi;
        // Origins within 1e-10 rad of ±π/2 are polar; for example φ0 = −π/2 selects SouthPole, and
        // any other non-zero origin is oblique.
        if (Math.Abs(Math.Abs(phi0) - HalfPi) < Epsilon)
        {
            mode = phi0 < 0 ? Aspect.SouthPole : Aspect.NorthPole;
        }
        else
        {
            mode = Math.Abs(phi0) > Epsilon ? Aspect.Oblique : Aspect.Equatorial;
        }
        phits = Math.Abs(phits);
        double e = GetEccentricity();
        if (IsElliptical())
        {
            if (mode == Aspect.NorthPole || mode == Aspect.SouthPole)
            {
                if (Math.Abs(phits - HalfPi) < Epsilon)
                {
                    // True scale at the pole: akm1 = 2k0/√((1+e)^(1+e)·(1−e)^(1−e)), which reduces
                    // to 2k0 when e = 0.
                    akm1 = 2 * GetScaleFactor() / Math.Sqrt(Math.Pow(1 + e, 1 + e) * Math.Pow(1 - e, 1 - e));
                }
                else
                {
                    double t = Math.Sin(phits);
                    // True scale elsewhere: cos φts divided by MathUtil.ComputeIsometricTerm and
                    // by √(1−e² sin²φts); the scale factor is not applied in this branch.
                    akm1 = Math.Cos(phits) / MathUtil.ComputeIsometricTerm(phits, t, e);
                    t *= e;
                    akm1 /= Math.Sqrt(1 - t * t);
                }
            }
            else
            {
                double t = Math.Sin(phi0);
                // Conformal latitude of the origin, χ0 = 2·atan(ConformalFactor) − π/2; only its
                // sine and cosine are kept.
                double x = 2 * Math.Atan(ConformalFactor(phi0, t, e)) - HalfPi;
                t *= e;
                akm1 = 2 * GetScaleFactor() * Math.Cos(phi0) / Math.Sqrt(1 - t * t);
                sinX1 = Math.Sin(x);
                cosX1 = Math.Cos(x);
            }
        }
        else if (mode == Aspect.NorthPole || mode == Aspect.SouthPole)
        {
            akm1 = Math.Abs(phits - HalfPi) >= Epsilon ? Math.Cos(phits) / Math.Tan(Math.PI / 4 - 0.5 * phits) : 2 * GetScaleFactor();
        }
        else
        {
            sinX1 = Math.Sin(phi0);
            cosX1 = Math.Cos(phi0);
            akm1 = 2 * GetScaleFactor();
        }
    }

    /// <summary>
    /// Returns tan(π/4 + φ/2)·((1 − e sin φ)/(1 + e sin φ))^(e/2). With e = 0 and φ = 0 it gives 1,
    /// and 2·atan(1) − π/2 = 0, so the conformal latitude equals the geographic one.
    /// </summary>
    private static double ConformalFactor(double phi, double sinPhi, double e)
    {
        sinPhi *= e;
        return Math.Tan(0.5 * (HalfPi + phi)) * Math.Pow((1 - sinPhi) / (1 + sinPhi), 0.5 * e);
    }

    protected override void OnForward(double[] lp, double[] xy, int startIndex, int numPoints)
    {
        for (int i = startIndex; i < startIndex + numPoints; i++)
        {
            double lam = lp[i * 2];
            double phi = lp[i * 2 + 1];
            double sinLam = Math.Sin(lam);
            double cosLam = Math.Cos(lam);
            double sinPhi = Math.Sin(phi);
            double x;
            double y;
            if (IsElliptical())
            {
                if (mode == Aspect.Oblique || mode == Aspect.Equatorial)
                {
                    double chi = 2 * Math.Atan(ConformalFactor(phi, sinPhi, GetEccentricity())) - HalfPi;
                    double sinX = Math.Sin(chi);
                    double cosX = Math.Cos(chi);
                    double a = mode == Aspect.Oblique
                        ? akm1 / (cosX1 * (1 + sinX1 * sinX + cosX1 * cosX * cosLam))
                        : 2 * akm1 / (1 + cosX * cosLam);
                    y = mode == Aspect.Oblique ? a * (cosX1 * sinX - sinX1 * cosX * cosLam) : a * sinX;
                    x = a * cosX;
                }
                else
                {
                    // For the south aspect latitude and cos λ are negated, so one polar formula
                    // serves both poles.
                    if (mode == Aspect.SouthPole)
                    {
                        phi = -phi;
                        cosLam = -cosLam;
                        sinPhi = -sinPhi;
                    }
                    x = akm1 * MathUtil.ComputeIsometricTerm(phi, sinPhi, GetEccentricity());
                    y = -x * cosLam;
                }
                xy[i * 2] = x * sinLam;
                xy[i * 2 + 1] = y;
                continue;
            }
            double cosPhi = Math.Cos(phi);
            if (mode == Aspect.Oblique || mode == Aspect.Equatorial)
            {
                // d falls to zero at the point opposite the origin, where the projection runs to
                // infinity, so d ≤ 1e-10 gives NaN.
                double d = mode == Aspect.Oblique ? 1 + sinX1 * sinPhi + cosX1 * cosPhi * cosLam : 1 + cosPhi * cosLam;
                if (d <= Epsilon)
                {
                    xy[i * 2] = double.NaN;
                    xy[i * 2 + 1] = double.NaN;
                    continue;
                }
                d = akm1 / d;
                xy[i * 2] = d * cosPhi * sinLam;
                xy[i * 2 + 1] = d * (mode == Aspect.Oblique ? cosX1 * sinPhi - sinX1 * cosPhi * cosLam : sinPhi);
                continue;
            }
            // The north aspect negates φ and cos λ so that tan(π/4 + φ/2) covers both poles: the
            // north pole itself becomes −π/2 and maps to (0, 0).
            if (mode == Aspect.NorthPole)
            {
                cosLam = -cosLam;
                phi = -phi;
            }
            // After that flip φ = π/2 is the pole opposite the origin, where the tangent is
            // infinite, so it yields NaN.
            if (Math.Abs(phi - HalfPi) < 1e-8)
            {
                xy[i * 2] = double.NaN;
                xy[i * 2 + 1] = double.NaN;
                continue;
            }
            double r = akm1 * Math.Tan(Math.PI / 4 + 0.5 * phi);
            xy[i * 2] = sinLam * r;
            xy[i * 2 + 1] = cosLam * r;
        }
    }

    protected override void OnInverse(double[] xy, double[] lp, int startIndex, int numPoints)
    {
        for (int i = startIndex; i < startIndex + numPoints; i++)
        {
            double x = xy[i * 2];
            double y = xy[i * 2 + 1];
            // rho is the distance from the projection origin; both models start from it.
            double rho = MathUtil.Hypotenuse(x, y);
            if (!IsElliptical())
            {
                double c = 2 * Math.Atan(rho / akm1);
                double sinC = Math.Sin(c);
                double cosC = Math.Cos(c);
                double lam = 0;
                double phi;
                if (mode == Aspect.Oblique || mode == Aspect.Equatorial)
                {
                    if (Math.Abs(rho) <= Epsilon)
                    {
                        phi = GetLatitudeOfOrigin();
                    }
                    else
                    {
                        phi = Math.Asin(cosC * sinX1 + y * sinC * cosX1 / rho);
                    }
                    double d = cosC - sinX1 * Math.Sin(phi);
                    if (d != 0 || x != 0)
                    {
                        lam = Math.Atan2(x * sinC * cosX1, d * rho);
                    }
                }
                else
                {
                    if (mode == Aspect.NorthPole)
                    {
                        y = -y;
                    }
                    // At the pole itself (ρ ≈ 0) the latitude of origin is returned; the south
                    // aspect negates cos c.
                    phi = Math.Abs(rho) <= Epsilon ? GetLatitudeOfOrigin() : Math.Asin(mode == Aspect.SouthPole ? -cosC : cosC);
                    lam = x == 0 && y == 0 ? 0 : Math.Atan2(x, y);
                }
                lp[i * 2] = lam;
                lp[i * 2 + 1] = phi;
                continue;
            }
            double e = GetEccentricity();
            double tp;
            double phiL;
            double halfPi;
            double halfE;
            if (mode == Aspect.Oblique || mode == Aspect.Equatorial)
            {
                // For oblique and equatorial aspects phiL starts at the spherical estimate of the
                // conformal latitude, and x and y are rotated into the frame the final Atan2 uses.
                double c = 2 * Math.Atan2(rho * cosX1, akm1);
                double cosPhi = Math.Cos(c);
                double sinPhi = Math.Sin(c);
                phiL = rho == 0 ? Math.Asin(cosPhi * sinX1) : Math.Asin(cosPhi * sinX1 + y * sinPhi * cosX1 / rho);
                tp = Math.Tan(0.5 * (HalfPi + phiL));
                x *= sinPhi;
                y = rho * cosX1 * cosPhi - y * sinX1 * sinPhi;
                halfPi = HalfPi;
                halfE = 0.5 * e;
            }
            else
            {
                if (mode == Aspect.NorthPole)
                {
                    y = -y;
                }
                // Polar: tp = −ρ/akm1 and phiL = π/2 − 2·atan(tp); halfPi and halfE are negated so
                // one iteration formula serves both branches.
                tp = -rho / akm1;
                phiL = HalfPi - 2 * Math.Atan(tp);
                halfPi = -HalfPi;
                halfE = -0.5 * e;
            }
            // Preset to NaN, so a point whose eight passes never bring two successive latitudes
            // within 1e-10 stays NaN.
            lp[i * 2] = double.NaN;
            lp[i * 2 + 1] = double.NaN;
            for (int iteration = 0; iteration < 8; iteration++)
            {
                double sinPhi = e * Math.Sin(phiL);
                // Fixed-point step from conformal to geographic latitude: φ = 2·atan(tp·((1 + e
                // sin φL)/(1 − e sin φL))^halfE) − halfPi.
                double phi = 2 * Math.Atan(tp * Math.Pow((1 + sinPhi) / (1 - sinPhi), halfE)) - halfPi;
                if (Math.Abs(phiL - phi) < Epsilon)
                {
                    // South aspect results are mirrored back, and x = y = 0 returns longitude 0
                    // instead of calling Atan2(0, 0).
                    lp[i * 2 + 1] = mode == Aspect.SouthPole ? -phi : phi;
                    lp[i * 2] = x == 0 && y == 0 ? 0 : Math.Atan2(x, y);
                    break;
                }
                phiL = phi;
            }
        }
    }
}
