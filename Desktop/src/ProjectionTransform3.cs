/*
 * Projects between angles and plane coordinates over interleaved arrays, handling points p through
 * p+n-1. For each point, longitude or x sits at index 2i and latitude or y at 2i+1, with angles in
 * radians. Initialize must run first: it picks the aspect from the origin latitude (L north polar,
 * R south polar, equatorial, oblique) and precomputes the sines, coefficients and distance terms
 * that every transform reads. The Fallback methods use no eccentricity terms, while the Core
 * methods do and hand off to GuamForward or GuamInverse when isGuam is set.
 */
using System;

internal sealed class ProjectionTransform3 : DualStepSolver {
    private const double HalfPi = 1.5707963267948966;
    private const double Epsilon10 = 1e-10;
    private const double Epsilon14 = 1e-14;

    private double cosPhi0; // Cosine of the latitude of origin
    private double[] coefficients; // Meridian distance coefficients
    /// <summary>
    /// Set only in the equatorial and oblique branch of Initialize and read only by the distance
    /// series in ApplyForwardCore.
    /// </summary>
    private double g;
    private double he;
    private bool isGuam; // flag for Guam projection
    private double guamOrigin; // Meridian distance at the latitude of origin (Guam)
    private ProjectionBase.Aspect mode; // Aspect of the projection
    private double polarDistance; // Meridian distance to the pole
    /// <summary>
    /// Set only in the equatorial and oblique branch of Initialize; it scales the forward series
    /// and divides the distance c in ApplyInverseCore.
    /// </summary>
    private double normalRadius;
    private double sinPhi0; // Sine of the latitude of origin

    /// <inheritdoc />
    public ProjectionTransform3()
    {
        SetProjectionName("La Condamine");
        SetProj4Name("Cassini");
    }

    /// <inheritdoc />
    protected override void Initialize(ResourceHandle2 a)
    {
        // Every later branch reads the origin through GetOriginLatitude, so it has to be stored
        // before the aspect test.
        SetLatitudeOfOrigin(a.GetLatitudeOfOriginRadians());
        // A GetOriginLatitude() within 1e-10 of a pole or of the equator snaps to the polar or equatorial
        // aspect, so exact sines and cosines are used.
        if (Math.Abs(Math.Abs(GetOriginLatitude()) - HalfPi) < Epsilon10)
        {
            // A negative origin at the pole selects R (south); a positive one selects L (north).
            mode = GetOriginLatitude() < 0 ? ProjectionBase.Aspect.R : ProjectionBase.Aspect.L;
            sinPhi0 = GetOriginLatitude() < 0 ? -1 : 1;
            cosPhi0 = 0.0;
        }
        else if (Math.Abs(GetOriginLatitude()) < Epsilon10)
        {
            mode = ProjectionBase.Aspect.EQUIT;
            sinPhi0 = 0.0;
            cosPhi0 = 1.0;
        }
        else
        {
            mode = ProjectionBase.Aspect.OBLIQ;
            sinPhi0 = Math.Sin(GetOriginLatitude());
            cosPhi0 = Math.Cos(GetOriginLatitude());
        }
        // With EccentricitySquaredValue() equal to zero, coefficients, isGuam and the distance terms below keep their
        // default values.
        if (EccentricitySquaredValue() == 0.0)
            return;
        // Built only for nonzero eccentricity; every EvaluateTrigSeries and EvaluateClenshawSeries
        // call in this class reads these coefficients.
        coefficients = MathUtil.BuildCoefficients(EccentricitySquaredValue());
        // The Guam variant applies only when IsGuam() holds true. It returns before the switch, so
        // polarDistance, normalRadius, g and he stay unset.
        if (a.IsGuam().HasValue)
        {
            // "guam" request
            if (a.IsGuam().Value)
            {
                guamOrigin = MathUtil.EvaluateTrigSeries(GetOriginLatitude(), sinPhi0, cosPhi0, coefficients);
                isGuam = true;
                return;
            }
        }

        switch (mode)
        {
            case ProjectionBase.Aspect.L:
            {
                // North polar
                polarDistance = MathUtil.EvaluateTrigSeries(1.5707963267948966, 1.0, 0.0, coefficients);
                break;
            }
            case ProjectionBase.Aspect.R:
            {
                // South polar
                polarDistance = MathUtil.EvaluateTrigSeries(-1.5707963267948966, -1.0, 0.0, coefficients);
                break;
            }
            case ProjectionBase.Aspect.EQUIT:
            case ProjectionBase.Aspect.OBLIQ:
            {
                // normalRadius is 1/sqrt(1 - EccentricitySquaredValue()·sin²φ0). With EccentricitySquaredValue() = 0.0067 and φ0 = 45°, it
                // is about 1.0017.
                normalRadius = 1 / Math.Sqrt(1 - EccentricitySquaredValue() * sinPhi0 * sinPhi0);
                // he first takes EccentricityValue()/sqrt(GetOneMinusEccentricitySquared()), and g is set from that value before he is
                // scaled by cosPhi0. This order gives g and he different factors.
                g = sinPhi0 * (he = EccentricityValue() / Math.Sqrt(GetOneMinusEccentricitySquared()));
                he *= cosPhi0;
                break;
            }
        }
    }

    /// <inheritdoc />
    protected override void ApplyForwardFallback(double[] lp, double[] xy, int p, int n)
    {
        for (int i = p; i < p + n; i++)
        {
            // Here i2 is the longitude/x slot and i1 the latitude/y slot of point i.
            int i2 = i * 2;
            int i1 = i2 + 1;
            double sinphi = Math.Sin(lp[i1]);
            double cosphi = Math.Cos(lp[i1]);
            double coslam = Math.Cos(lp[i2]);

            switch (mode)
            {
                case ProjectionBase.Aspect.EQUIT:
                case ProjectionBase.Aspect.OBLIQ:
                {
                    // Computes cos c by the spherical law of cosines; with EQUIT, sinPhi0 = 0 and
                    // cosPhi0 = 1 reduce it to cosphi times coslam.
                    if (mode == ProjectionBase.Aspect.EQUIT)
                        xy[i1] = cosphi * coslam;
                    else
                        xy[i1] = sinPhi0 * sinphi + cosPhi0 * cosphi * coslam;
                    // When cos c is within 1e-14 of 1, the point is the centre and maps to (0,0);
                    // near -1 it is the antipode, whose direction is undefined, so both outputs
                    // are NaN.
                    if (Math.Abs(Math.Abs(xy[i1]) - 1.0) < Epsilon14)
                    {
                        if (xy[i1] < 0.0)
                        {
                            xy[i2] = double.NaN;
                            xy[i1] = double.NaN;
                        }
                        else
                        {
                            xy[i2] = xy[i1] = 0.0;
                        }
                    }
                    else
                    {
                        // y is used as scratch, first for c and then for c/sin c, so the planar
                        // distance comes out equal to c. Example: cos c = 0 gives c = π/2 and a
                        // factor of about 1.5708.
                        xy[i1] = Math.Acos(xy[i1]);
                        xy[i1] /= Math.Sin(xy[i1]);
                        xy[i2] = xy[i1] * cosphi * Math.Sin(lp[i2]);
                        xy[i1] *= (mode == ProjectionBase.Aspect.EQUIT ? sinphi : cosPhi0 * sinphi - sinPhi0 * cosphi * coslam);
                    }
                    break;
                }
                case ProjectionBase.Aspect.L:
                case ProjectionBase.Aspect.R:
                {
                    if (mode == ProjectionBase.Aspect.L)
                    {
                        // For the north aspect the latitude is negated inside lp itself, and
                        // coslam flips sign, so one formula serves both poles.
                        lp[i1] = -lp[i1];
                        coslam = -coslam;
                    }
                    // After any negation, a latitude of +π/2 is the pole opposite the centre,
                    // which has no single position, so NaN is written.
                    if (Math.Abs(lp[i1] - HalfPi) < Epsilon10)
                    {
                        xy[i2] = double.NaN;
                        xy[i1] = double.NaN;
                    }
                    else
                    {
                        // ρ = π/2 + φ is the angular distance from the centre pole; for example, φ
                        // = 0 gives ρ ≈ 1.5708.
                        xy[i1] = HalfPi + lp[i1];
                        xy[i2] = xy[i1] * Math.Sin(lp[i2]);
                        xy[i1] *= coslam;
                    }
                    break;
                }
            }
        } // for
    }

    /// <inheritdoc />
    protected override void ApplyForwardCore(double[] lp, double[] xy, int p, int n)
    {
        /* Ellipsoidal */
        if (isGuam)
        {
            GuamForward(lp, xy, p, n);
            return;
        }

        double coslam, sinphi, cosphi, rho, h, h2, t, ct, st, az, cosAz, sinAz, s;
        int i, i1, i2;

        for (i = p; i < p + n; i++)
        {
            // Unlike the spherical forward, here i1 is longitude/x and i2 is latitude/y.
            i2 = 2 * i + 1;
            i1 = 2 * i;

            coslam = Math.Cos(lp[i1]);
            cosphi = Math.Cos(lp[i2]);
            sinphi = Math.Sin(lp[i2]);
            switch (mode)
            {
                case ProjectionBase.Aspect.L:
                    coslam = -coslam;
                    // North reuses the south formula after flipping coslam.
                    goto case ProjectionBase.Aspect.R;
                case ProjectionBase.Aspect.R:
                    // The meridian arc between the centre pole and φ is taken as an absolute value
                    // so ρ is nonnegative for both poles.
                    rho = Math.Abs(polarDistance - MathUtil.EvaluateTrigSeries(lp[i2], sinphi, cosphi, coefficients));
                    xy[i1] = rho * Math.Sin(lp[i1]);
                    xy[i2] = rho * coslam;
                    break;
                case ProjectionBase.Aspect.EQUIT:
                case ProjectionBase.Aspect.OBLIQ:
                {
                    // Points within 1e-10 of the origin in both longitude and latitude map
                    // straight to (0,0).
                    if (Math.Abs(lp[i1]) < Epsilon10 && Math.Abs(lp[i2] - GetOriginLatitude()) < Epsilon10)
                        xy[i1] = xy[i2] = 0.0;
                    else
                    {
                        // t is an adjusted latitude that folds the origin's normalRadius and
                        // sinPhi0 into φ; it is then used like a spherical latitude to find the
                        // azimuth.
                        t = Math.Atan2(GetOneMinusEccentricitySquared() * sinphi + EccentricitySquaredValue() * normalRadius * sinPhi0 * Math.Sqrt(1 - EccentricitySquaredValue() * sinphi * sinphi), cosphi);
                        ct = Math.Cos(t);
                        st = Math.Sin(t);

                        // The azimuth is measured from the y axis, which is why x below takes
                        // sinAz and y takes cosAz.
                        az = Math.Atan2(Math.Sin(lp[i1]) * ct, cosPhi0 * st - sinPhi0 * coslam * ct);
                        cosAz = Math.Cos(az);
                        sinAz = Math.Sin(az);

                        // The angular distance s is found by dividing by sinAz, unless |sinAz| <
                        // 1e-14 (azimuth near 0 or π), in which case cosAz is the divisor.
                        s = Math.Asin(Math.Abs(sinAz) < Epsilon14 ? (cosPhi0 * st - sinPhi0 * coslam * ct) / cosAz : Math.Sin(lp[i1]) * ct / sinAz);

                        h = he * cosAz;
                        h2 = h * h;

                        // t is reused as the planar distance: normalRadius times s, times a power
                        // series in s whose coefficients come from h = he·cosAz and g.
                        t = normalRadius * s * (1 + s * s * (-h2 * (1 - h2) / 6 + s * (g * h * (1 - 2 * h2 * h2) / 8 + s * ((h2 * (4 - 7 * h2) - 3 * g * g * (1 - 7 * h2)) / 120 - s * g * h / 48))));
                        xy[i1] = t * sinAz;
                        xy[i2] = t * cosAz;
                    }
                    break;
                }
            }
        } // for
    }

    /// <summary>
    /// Guam Ellipsoidal.
    /// </summary>
    private void GuamForward(double[] lp, double[] xy, int p, int n)
    {
        int i;
        int i2, i1;
        double sinphi, cosphi, t;

        // x is the longitude scaled by cosφ and the factor t. y is the meridian distance from
        // guamOrigin plus a λ² term. Example: φ = 0 gives t = 1, x = λ and y = M(0) − guamOrigin.
        for (i = p; i < p + n; i++)
        {
            i1 = i * 2 + 1;
            i2 = i * 2;
            sinphi = Math.Sin(lp[i1]);
            cosphi = Math.Cos(lp[i1]);
            t = 1 / Math.Sqrt(1 - EccentricitySquaredValue() * sinphi * sinphi);
            xy[i2] = lp[i2] * cosphi * t;
            xy[i1] = MathUtil.EvaluateTrigSeries(lp[i1], sinphi, cosphi, coefficients) - guamOrigin + 0.5 * lp[i2] * lp[i2] * cosphi * sinphi * t;
        }
    }

    /// <inheritdoc />
    /// <summary>
    /// Spherical.
    /// </summary>
    protected override void ApplyInverseFallback(double[] xy, double[] lp, int p, int n)
    {
        int i;
        int i2, i1;
        double rho, sinc, cosc;

        for (i = p; i < p + n; i++)
        {
            i1 = i * 2 + 1;
            i2 = i * 2;
            // ρ is the angular distance from the centre. Values at most 1e-10 over π are clamped
            // to π; points any farther out give NaN.
            rho = MathUtil.Hypotenuse(xy[i2], xy[i1]);
            if (rho > Math.PI)
            {
                if (rho - Epsilon10 > Math.PI)
                {
                    lp[i1] = double.NaN;
                    lp[i2] = double.NaN;
                    continue;
                }
                rho = Math.PI;
            }
            else if (rho < Epsilon10)
            {
                // Points within 1e-10 of the centre return latitude GetOriginLatitude() and longitude 0.
                lp[i1] = GetOriginLatitude();
                lp[i2] = 0.0;
                continue;
            }

            if (mode == ProjectionBase.Aspect.OBLIQ || mode == ProjectionBase.Aspect.EQUIT)
            {
                sinc = Math.Sin(rho);
                cosc = Math.Cos(rho);
                if (mode == ProjectionBase.Aspect.EQUIT)
                {
                    // Equatorial: the latitude comes from y·sin ρ/ρ, and the two xy entries are
                    // overwritten in place with the atan2 arguments for the longitude.
                    lp[i1] = MathUtil.SafeArcSin(xy[i1] * sinc / rho);
                    xy[i2] *= sinc;
                    xy[i1] = cosc * rho;
                }
                else
                {
                    lp[i1] = MathUtil.SafeArcSin(cosc * sinPhi0 + xy[i1] * sinc * cosPhi0 / rho);
                    xy[i1] = (cosc - sinPhi0 * Math.Sin(lp[i1])) * rho;
                    xy[i2] *= sinc * cosPhi0;
                }
                lp[i2] = xy[i1] == 0.0 ? 0.0 : Math.Atan2(xy[i2], xy[i1]);
            }
            else if (mode == ProjectionBase.Aspect.L)
            {
                // North: ρ = π/2 gives the equator; y is negated for the longitude, matching the
                // flipped coslam in the forward direction.
                lp[i1] = HalfPi - rho;
                lp[i2] = Math.Atan2(xy[i2], -xy[i1]);
            }
            else
            {
                // South: latitude is ρ − π/2, so ρ = 0 gives the south pole.
                lp[i1] = rho - HalfPi;
                lp[i2] = Math.Atan2(xy[i2], xy[i1]);
            }
        } // for
    }

    /// <inheritdoc />
    protected override void ApplyInverseCore(double[] xy, double[] lp, int p, int n)
    {
        if (isGuam)
        {
            GuamInverse(xy, lp, p, n);
            return;
        }

        int i;
        int i2, i1;
        double c, az, cosAz, a, b, d, e, f, psi, t;

        for (i = p; i < p + n; i++)
        {
            // i1 is the even x/longitude slot and i2 the odd y/latitude slot.
            i1 = i * 2;
            i2 = i * 2 + 1;
            c = MathUtil.Hypotenuse(xy[i1], xy[i2]);
            // Distances under 1e-10 return the origin: latitude GetOriginLatitude() and longitude 0.
            if (c < Epsilon10)
            {
                lp[i2] = GetOriginLatitude();
                lp[i1] = 0.0;
                continue;
            }

            if (mode == ProjectionBase.Aspect.OBLIQ || mode == ProjectionBase.Aspect.EQUIT)
            {
                // atan2(x, y) measures the azimuth from the y axis, the same convention the
                // forward azimuth uses.
                az = Math.Atan2(xy[i1], xy[i2]);
                cosAz = Math.Cos(az);
                t = cosPhi0 * cosAz;
                b = EccentricitySquaredValue() * t / GetOneMinusEccentricitySquared();
                a = -b * t;
                b *= 3 * (1 - a) * sinPhi0;
                // d is the distance in units of normalRadius; e corrects d through a series in a
                // and b before psi uses it.
                d = c / normalRadius;
                e = d * (1 - d * d * (a * (1 + a) / 6 + b * (1 + 3 * a) * d / 24));
                f = 1 - e * e * (a / 2 + b * e / 6);
                psi = MathUtil.SafeArcSin(sinPhi0 * Math.Cos(e) + t * Math.Sin(e));
                lp[i1] = MathUtil.SafeArcSin(Math.Sin(az) * Math.Sin(e) / Math.Cos(psi));
                // t is reused to hold |psi|, and a psi within 1e-10 of zero gives latitude 0.
                if ((t = Math.Abs(psi)) < Epsilon10)
                    lp[i2] = 0.0;
                else if (Math.Abs(t - HalfPi) < 0.0)
                    lp[i2] = HalfPi;
                else
                    lp[i2] = Math.Atan((1 - EccentricitySquaredValue() * f * sinPhi0 / Math.Sin(psi)) * Math.Tan(psi) / GetOneMinusEccentricitySquared());
            }
            else
            {
                // The point's meridian distance is polarDistance minus c for the north pole and
                // plus c for the south; EvaluateClenshawSeries turns it back into a latitude.
                lp[i2] = MathUtil.EvaluateClenshawSeries(mode == ProjectionBase.Aspect.L ? polarDistance - c : polarDistance + c, EccentricitySquaredValue(), coefficients);
                lp[i1] = Math.Atan2(xy[i1], mode == ProjectionBase.Aspect.L ? -xy[i2] : xy[i2]);
            }
        }
    }

    /// <summary>
    /// Guam Ellipsoidal.
    /// </summary>
    private void GuamInverse(double[] xy, double[] lp, int p, int n)
    {
        int i;
        int i2, i1;
        int j;
        double t, q;

        for (i = p; i < p + n; i++)
        {
            i2 = i * 2 + 1;
            i1 = i * 2;
            t = 0.0;
            // q = x²/2 stays fixed across all three passes.
            q = 0.5 * xy[i1] * xy[i1];

            lp[i2] = GetOriginLatitude();
            // There are always exactly three passes starting from GetOriginLatitude(), with no convergence test.
            // t keeps the square-root factor from the last pass for the longitude.
            for (j = 0; j < 3; j++)
            {
                t = EccentricityValue() * Math.Sin(lp[i2]);
                // Each pass recomputes sqrt(1 − e²sin²φ) from the previous φ and feeds guamOrigin
                // + y − q·tanφ·t into EvaluateClenshawSeries for the next φ.
                lp[i2] = MathUtil.EvaluateClenshawSeries(guamOrigin + xy[i2] - q * Math.Tan(lp[i2]) * (t = Math.Sqrt(1 - t * t)), EccentricitySquaredValue(), coefficients);
            }

            // Undoes the forward x = λ·cosφ/sqrt(1 − e²sin²φ), using the last pass's square root
            // held in t.
            lp[i1] = xy[i1] * t / Math.Cos(lp[i2]);
        }
    }
}
