/*
 * Implements an oblique Mercator projection in spherical and ellipsoidal forms on interleaved
 * arrays, where point i keeps longitude at index 2i and latitude at 2i+1. Initialize must run
 * first. It validates the parameters and derives the constants from either an azimuth at a center
 * point or two points on the central line: exponent B, scale, E, alpha, gamma0, the rotation and
 * the u offset. It also writes the resulting central meridian back into the parameters. OnForward
 * maps to skew (u, v) coordinates, then to x/y with offset and optional rotation; OnInverse undoes
 * those steps in reverse order.
 */
using System;

internal class ObliqueMercatorProjection2 : ProjectionBase
{
    private const double HalfPi = Math.PI / 2;

    /// <summary>
    /// Scale on u and y: the semi-major axis alone on the sphere or for an origin on the equator,
    /// otherwise scaled by B and origin terms.
    /// </summary>
    private double uScale;
    private double alpha;
    private double exponentB;
    private double cosGamma0;
    private double cosRotation;
    private double constantE;
    private bool ellipsoidal;
    private double gamma0;
    private double lon1;
    private double lon2;
    private double lonCenter;
    private double lat1;
    private double lat2;
    private bool rotate;
    private double sinGamma0;
    private double sinRotation;
    /// <summary>
    /// Subtracted from u in OnForward and added back in OnInverse; zero unless an offset-at-center
    /// parameter is present.
    /// </summary>
    private double uOffset;

    public ObliqueMercatorProjection2() {
        SetFreeParams(StringResolver.GetString(1490176968));
        SetOperationParams(StringResolver.GetString(1490171105));
        SetAliases(new[] { StringResolver.GetString(1490176911) });
    }

    protected override void OnForward(double[] input, double[] output, int offset, int count) {
        for (int i = offset; i < offset + count; ++i) {
            int lat = i * 2 + 1;
            int lon = i * 2;
            double u, v;
            double sinLam = Math.Sin(exponentB * input[lon]);
            // At a pole the divisor of q below goes to zero (SphericalTsfn gives tan 0), so v
            // takes its limiting value ±sin(gamma0).
            if (Math.Abs(Math.Abs(input[lat]) - HalfPi) <= 1e-10) {
                v = input[lat] < 0 ? -sinGamma0 : sinGamma0;
                u = uScale * input[lat] / exponentB;
            } else {
                double q = constantE / (ellipsoidal
                    ? Math.Pow(MathUtil.ComputeIsometricTerm(input[lat], Math.Sin(input[lat]), Eccentricity()), exponentB)
                    : SphericalTsfn(input[lat]));
                // s and (q + 1/q)/2 are the hyperbolic sine and cosine of ln q.
                double s = 0.5 * (q - 1 / q);
                v = 2 * (s * sinGamma0 - sinLam * cosGamma0) / (q + 1 / q);
                double cosLam = Math.Cos(exponentB * input[lon]);
                // Near cosLam = 0 the atan quotient would blow up, so u falls back to a term
                // linear in longitude.
                if (Math.Abs(cosLam) >= 1e-07) {
                    u = uScale * Math.Atan((s * cosGamma0 + sinLam * sinGamma0) / cosLam) / exponentB;
                    // Atan only returns angles in (-π/2, π/2); adding π·uScale/B moves u to the
                    // other half when cosLam is negative.
                    if (cosLam < 0) {
                        u += Math.PI * uScale / exponentB;
                    }
                } else {
                    u = uScale * exponentB * input[lon];
                }
            }
            // |v| = 1 would make the log below infinite, so both outputs are NaN for that point.
            if (Math.Abs(Math.Abs(v) - 1) <= 1e-10) {
                output[lon] = double.NaN;
                output[lat] = double.NaN;
            } else {
                double y = 0.5 * uScale * Math.Log((1 - v) / (1 + v)) / exponentB;
                u -= uOffset;
                // Rotation also swaps the axes: at a rotation angle of 0, x takes y and y takes u.
                if (!rotate) {
                    output[lon] = u;
                    output[lat] = y;
                } else {
                    output[lon] = y * cosRotation + u * sinRotation;
                    output[lat] = u * cosRotation - y * sinRotation;
                }
            }
        }
    }

    protected override void OnInverse(double[] input, double[] output, int offset, int count) {
        for (int i = offset; i < offset + count; ++i) {
            int lat = i * 2 + 1;
            int lon = i * 2;
            double u, v;
            // These lines exactly invert the forward rotation; cos² + sin² = 1 cancels the cross
            // terms.
            if (!rotate) {
                u = input[lon];
                v = input[lat];
            } else {
                v = input[lon] * cosRotation - input[lat] * sinRotation;
                u = input[lat] * cosRotation + input[lon] * sinRotation;
            }
            u += uOffset;
            double q = Math.Exp(-exponentB * v / uScale);
            double s = 0.5 * (q - 1 / q);
            double t = Math.Sin(exponentB * u / uScale);
            double up = 2 * (t * cosGamma0 + s * sinGamma0) / (q + 1 / q);
            // up at ±1 is a pole, where longitude is undefined; 0 is returned for it.
            if (Math.Abs(Math.Abs(up) - 1) < 1e-10) {
                output[lon] = 0;
                output[lat] = up < 0 ? -HalfPi : HalfPi;
            } else {
                // output[lat] holds an intermediate value here and is overwritten with the
                // latitude in the branch below.
                output[lat] = constantE / Math.Sqrt((1 + up) / (1 - up));
                if (ellipsoidal) {
                    output[lat] = MathUtil.InverseIsometricLatitude(Math.Pow(output[lat], 1 / exponentB), Eccentricity());
                    // A double.MaxValue result counts as failure: both outputs become NaN and the
                    // longitude formula is skipped.
                    if (output[lat] == double.MaxValue) {
                        output[lon] = double.NaN;
                        output[lat] = double.NaN;
                        continue;
                    }
                } else {
                    output[lat] = HalfPi - 2 * Math.Atan(output[lat]);
                }
                output[lon] = -Math.Atan2(s * cosGamma0 - t * sinGamma0, Math.Cos(exponentB * u / uScale)) / exponentB;
            }
        }
    }

    protected override void Initialize(ResourceHandle2 parameters) {
        double toRadians = parameters.GetGeographicSystem().GetAngularUnit().GetConversionFactor();
        int? noRotation = parameters.GetNoRotation();
        // Rotation is on unless a no-rotation value is given and is non-zero.
        rotate = !noRotation.HasValue || noRotation.Value == 0;

        double? azimuth = parameters.GetAzimuth();
        bool azimuthGiven = azimuth.HasValue;
        if (azimuthGiven) {
            double? longitudeOfCenter = parameters.GetLongitudeOfCenter();
            if (longitudeOfCenter.HasValue) {
                lonCenter = longitudeOfCenter.Value * toRadians;
            }
            // Only the azimuth and the longitude of center are multiplied by the angular
            // conversion factor; the two-point values are used as returned.
            alpha = azimuth.Value * toRadians;
            // Throws with code 32 when alpha is near 0 or ±π/2, or the origin latitude is at a
            // pole, within 1e-07.
            if (Math.Abs(alpha) < 1e-07
                || Math.Abs(Math.Abs(LatitudeOfOrigin()) - HalfPi) <= 1e-07
                || Math.Abs(Math.Abs(alpha) - HalfPi) <= 1e-07) {
                throw new ProjectionException(32);
            }
        } else {
            lon1 = parameters.GetLongitude1();
            lat1 = parameters.GetLatitude1();
            lon2 = parameters.GetLongitude2();
            lat2 = parameters.GetLatitude2();
            // Throws with code 33 when the two latitudes coincide, lat1 is on the equator, or
            // lat1, lat2 or the origin latitude is at a pole.
            if (Math.Abs(lat1 - lat2) <= 1e-07
                || Math.Abs(lat1) <= 1e-07
                || Math.Abs(Math.Abs(lat1) - HalfPi) <= 1e-07
                || Math.Abs(Math.Abs(LatitudeOfOrigin()) - HalfPi) <= 1e-07
                || Math.Abs(Math.Abs(lat2) - HalfPi) <= 1e-07) {
                throw new ProjectionException(33);
            }
        }

        ellipsoidal = EccentricitySquared() > 0;
        double com = ellipsoidal ? Math.Sqrt(OneMinusEccentricitySquared()) : 1;
        double d, f;
        // Off the equator, B, the scale and d come from the origin latitude. On the equator they
        // reduce to B = 1/√(1-e²), the semi-major axis, and E = d = F = 1.
        if (Math.Abs(LatitudeOfOrigin()) > 1e-10) {
            double sinPhi0 = Math.Sin(LatitudeOfOrigin());
            double cosPhi0 = Math.Cos(LatitudeOfOrigin());
            if (ellipsoidal) {
                double con = 1 - EccentricitySquared() * sinPhi0 * sinPhi0;
                exponentB = cosPhi0 * cosPhi0;
                exponentB = Math.Sqrt(1 + EccentricitySquared() * exponentB * exponentB / OneMinusEccentricitySquared());
                uScale = exponentB * ScaledSemiMajorAxis() * com / con;
                d = exponentB * com / (cosPhi0 * Math.Sqrt(con));
            } else {
                exponentB = 1;
                uScale = ScaledSemiMajorAxis();
                d = 1 / cosPhi0;
            }
            // f = √(d² - 1) takes the sign of the origin latitude and is clamped to 0 when d ≤ 1.
            // On the sphere with origin at 60°, d = 1/cos 60° = 2 and f = √3 ≈ 1.732, so F = d + f
            // ≈ 3.732.
            if ((f = d * d - 1) <= 0) {
                f = 0;
            } else {
                f = Math.Sqrt(f);
                if (LatitudeOfOrigin() < 0) {
                    f = -f;
                }
            }
            // f now holds F = d + f, which the azimuth branch below reuses.
            constantE = f = f + d;
            if (ellipsoidal) {
                constantE *= Math.Pow(MathUtil.ComputeIsometricTerm(LatitudeOfOrigin(), sinPhi0, Eccentricity()), exponentB);
            } else {
                constantE *= SphericalTsfn(LatitudeOfOrigin());
            }
        } else {
            exponentB = 1 / com;
            uScale = ScaledSemiMajorAxis();
            constantE = d = f = 1;
        }

        if (azimuthGiven) {
            // gamma0 follows from sin(gamma0) = sin(alpha)/d. The central meridian is shifted from
            // the center longitude by a term in F and tan(gamma0), and is stored both here and in
            // the parameters.
            gamma0 = Math.Asin(Math.Sin(alpha) / d);
            SetCentralMeridian(lonCenter - Math.Asin(0.5 * (f - 1 / f) * Math.Tan(gamma0)) / exponentB);
            parameters.SetCentralMeridian(CentralMeridian());
        } else {
            double h, l;
            if (ellipsoidal) {
                h = Math.Pow(MathUtil.ComputeIsometricTerm(lat1, Math.Sin(lat1), Eccentricity()), exponentB);
                l = Math.Pow(MathUtil.ComputeIsometricTerm(lat2, Math.Sin(lat2), Eccentricity()), exponentB);
            } else {
                h = SphericalTsfn(lat1);
                l = SphericalTsfn(lat2);
            }
            // Here f is recomputed as E/H, replacing the F from above.
            f = constantE / h;
            double p = (l - h) / (l + h);
            double j = constantE * constantE;
            j = (j - l * h) / (j + l * h);
            double difference = lon1 - lon2;
            // Moves lon2 by a full turn when the longitudes are more than π apart. For example,
            // lon1 = 3.0 and lon2 = -3.0 differ by 6.0 > π, so lon2 becomes about 3.283 and the
            // midpoint falls on the short side.
            if (difference < -Math.PI) {
                lon2 -= 2 * Math.PI;
            } else if (difference > Math.PI) {
                lon2 += 2 * Math.PI;
            }
            SetCentralMeridian(MathUtil.WrapAngle(0.5 * (lon1 + lon2) - Math.Atan(j * Math.Tan(0.5 * exponentB * (lon1 - lon2)) / p) / exponentB));
            parameters.SetCentralMeridian(CentralMeridian());
            gamma0 = Math.Atan(2 * Math.Sin(exponentB * MathUtil.WrapAngle(lon1 - CentralMeridian())) / (f - 1 / f));
            // In this branch alpha is derived from gamma0, the reverse of the azimuth branch.
            alpha = Math.Asin(d * Math.Sin(gamma0));
        }

        sinGamma0 = Math.Sin(gamma0);
        cosGamma0 = Math.Cos(gamma0);
        // Any value of the azimuth-rotation parameter selects alpha as the rotation angle; only
        // its presence is checked.
        double rotation = parameters.GetUseAzimuthRotation().HasValue ? alpha : gamma0;
        sinRotation = Math.Sin(rotation);
        cosRotation = Math.Cos(rotation);
        if (parameters.GetOffsetAtCenter().HasValue) {
            // On the equator d = 1, so this offset is 0.
            uOffset = Math.Abs(uScale * Math.Atan(Math.Sqrt(d * d - 1) / Math.Cos(alpha)) / exponentB);
        } else {
            uOffset = 0;
        }
        // Mirrors the offset for a southern origin; has no effect when the offset is 0.
        if (LatitudeOfOrigin() < 0) {
            uOffset = -uOffset;
        }
    }

    /// <summary>
    /// tan((π/2 - φ)/2) is 1 at the equator and 0 at the north pole; it is used in place of the
    /// isometric term on the sphere.
    /// </summary>
    private static double SphericalTsfn(double phi) {
        return Math.Tan(0.5 * (HalfPi - phi));
    }
}
