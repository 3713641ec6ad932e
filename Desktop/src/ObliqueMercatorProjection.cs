using System;

/// <summary>
/// Oblique Mercator projection with a spherical branch and an ellipsoidal branch chosen in Setup
/// from EccentricitySquaredValue.
/// </summary>
internal sealed class ObliqueMercatorProjection : ProjectionBase
{
    private const double HalfPi = 1.5707963267948966;

    private double _a;
    private double _alpha;
    private double _b;
    private double _cosGamma0;
    private double _cosRotation;
    private double _e;
    private bool _isEllipsoidal;
    private double _gamma0;
    private double _centralLongitude;
    private bool _applyRotation;
    private double _sinGamma0;
    private double _sinRotation;

    public ObliqueMercatorProjection()
    {
        SetProjectionName(StringResolver.GetString(1490176968));
        SetProj4Name(StringResolver.GetString(1490176911));
    }

    /// <summary>
    /// Forward transform over coordinate pairs stored as x at 2*i and y at 2*i+1; only pairs from
    /// start to start+count-1 are read and written.
    /// </summary>
    protected override void OnForward(double[] input, double[] output, int start, int count)
    {
        for (int i = start; i < start + count; i++)
        {
            int xIndex = i * 2;
            int yIndex = i * 2 + 1;
            double u, v, s;
            double sinBLambda = Math.Sin(_b * input[xIndex]);

            // Points within 1e-10 of a pole have an infinite or zero q, so s is fixed at plus or
            // minus sin(gamma0) and u is taken linearly from latitude.
            if (Math.Abs(Math.Abs(input[yIndex]) - HalfPi) <= 1e-10)
            {
                s = input[yIndex] < 0d ? -_sinGamma0 : _sinGamma0;
                u = _a * input[yIndex] / _b;
            }
            else
            {
                double q = _e / (_isEllipsoidal
                    ? Math.Pow(MathUtil.zbr(input[yIndex], Math.Sin(input[yIndex]), EccentricityValue()), _b)
                    : HalfColatitudeTangent(input[yIndex]));
                double halfDifference = 0.5 * (q - 1d / q);
                s = 2d * (halfDifference * _sinGamma0 - sinBLambda * _cosGamma0) / (q + 1d / q);
                double cosBLambda = Math.Cos(_b * input[xIndex]);
                // Below 1e-07 the atan argument would blow up; u then falls back to a linear term
                // in longitude instead.
                if (Math.Abs(cosBLambda) >= 1e-07)
                {
                    u = _a * Math.Atan((halfDifference * _cosGamma0 + sinBLambda * _sinGamma0) / cosBLambda) / _b;
                    // Atan only covers half a turn, so points with negative cos(B*lambda) are
                    // moved by pi*A/B onto the far branch.
                    if (cosBLambda < 0d)
                    {
                        u += Math.PI * _a / _b;
                    }
                }
                else
                {
                    u = _a * _b * input[xIndex];
                }
            }

            // When |s| is within 1e-10 of 1 the log term below tends to infinity, so the point is
            // written as NaN rather than as an infinite value.
            if (Math.Abs(Math.Abs(s) - 1d) <= 1e-10)
            {
                output[xIndex] = double.NaN;
                output[yIndex] = double.NaN;
            }
            else
            {
                v = 0.5 * _a * Math.Log((1d - s) / (1d + s)) / _b;
                if (!_applyRotation)
                {
                    output[xIndex] = u;
                    output[yIndex] = v;
                }
                else
                {
                    output[xIndex] = v * _cosRotation + u * _sinRotation;
                    output[yIndex] = u * _cosRotation - v * _sinRotation;
                }
            }
        }
    }

    /// <summary>
    /// Inverse transform over the same interleaved pair layout as the forward transform.
    /// </summary>
    protected override void OnInverse(double[] input, double[] output, int start, int count)
    {
        for (int i = start; i < start + count; i++)
        {
            int xIndex = i * 2;
            int yIndex = i * 2 + 1;
            double u, v;

            if (!_applyRotation)
            {
                u = input[xIndex];
                v = input[yIndex];
            }
            else
            {
                v = input[xIndex] * _cosRotation - input[yIndex] * _sinRotation;
                // With rotation the stored (x, y) pair is (v, u) rotated by alpha; this applies
                // the inverse of the forward rotation so u and v come back before unprojecting.
                u = input[yIndex] * _cosRotation + input[xIndex] * _sinRotation;
            }

            double q = Math.Exp(-_b * v / _a);
            double halfDifference = 0.5 * (q - 1d / q);
            double sinBu = Math.Sin(_b * u / _a);
            double up = 2d * (sinBu * _cosGamma0 + halfDifference * _sinGamma0) / (q + 1d / q);

            // When |up| is within 1e-10 of 1 the point is at a pole, so longitude is set to 0 and
            // latitude to plus or minus HalfPi instead of dividing by zero in the square root.
            if (Math.Abs(Math.Abs(up) - 1d) < 1e-10)
            {
                output[xIndex] = 0d;
                output[yIndex] = up < 0d ? -HalfPi : HalfPi;
            }
            else
            {
                output[yIndex] = _e / Math.Sqrt((1d + up) / (1d - up));
                if (_isEllipsoidal)
                {
                    output[yIndex] = MathUtil.zbt(Math.Pow(output[yIndex], 1d / _b), EccentricityValue());
                    // zbt returning double.MaxValue is treated as a failure signal; the point
                    // becomes NaN and the longitude step below is skipped.
                    if (output[yIndex] == double.MaxValue)
                    {
                        output[xIndex] = double.NaN;
                        output[yIndex] = double.NaN;
                        continue;
                    }
                }
                else
                {
                    output[yIndex] = HalfPi - 2d * Math.Atan(output[yIndex]);
                }

                output[xIndex] = -Math.Atan2(halfDifference * _cosGamma0 - sinBu * _sinGamma0, Math.Cos(_b * u / _a)) / _b;
            }
        }
    }

    /// <summary>
    /// Derives A, B, E and gamma0 from the parameters; these must be set before either transform
    /// runs.
    /// </summary>
    protected override void Setup(ResourceHandle2 parameters)
    {
        double f, d, cosPhi0, k, sinPhi0;
        double toRadians = parameters.GetGeographicPart().GetAngleUnit().GetRadians();

        // Rotation is applied when the GetNoRotationFlag value is absent or zero; any nonzero value keeps raw
        // (u, v) output.
        _applyRotation = !parameters.GetNoRotationFlag().HasValue || parameters.GetNoRotationFlag().Value == 0;
        _centralLongitude = parameters.GetOptionalLongitudeOfCenter().Value * toRadians;
        if (parameters.GetOptionalAzimuth().HasValue)
        {
            _alpha = parameters.GetOptionalAzimuth().Value * toRadians;
        }

        // Alpha near 0 or plus or minus 90 degrees, or a GetOriginLatitude latitude near a pole, makes the setup
        // degenerate, so these cases throw ProjectionException 32 before any division.
        if (Math.Abs(_alpha) < 1e-07 || Math.Abs(Math.Abs(GetOriginLatitude()) - HalfPi) <= 1e-07 || Math.Abs(Math.Abs(_alpha) - HalfPi) <= 1e-07)
        {
            throw new ProjectionException(32);
        }

        _isEllipsoidal = EccentricitySquaredValue() > 0d;
        k = _isEllipsoidal ? Math.Sqrt(GetOneMinusEccentricitySquared()) : 1d;

        if (Math.Abs(GetOriginLatitude()) > 1e-10)
        {
            sinPhi0 = Math.Sin(GetOriginLatitude());
            cosPhi0 = Math.Cos(GetOriginLatitude());
            if (_isEllipsoidal)
            {
                double con = 1d - EccentricitySquaredValue() * sinPhi0 * sinPhi0;
                _b = cosPhi0 * cosPhi0;
                _b = Math.Sqrt(1d + EccentricitySquaredValue() * _b * _b / GetOneMinusEccentricitySquared());
                _a = _b * ScaleFactor() * k / con;
                d = _b * k / (cosPhi0 * Math.Sqrt(con));
            }
            else
            {
                _b = 1d;
                _a = ScaleFactor();
                d = 1d / cosPhi0;
            }

            // d is at least 1 in exact arithmetic; rounding can push d*d-1 slightly negative, so
            // it is clamped to 0 before the square root.
            if ((f = d * d - 1d) <= 0d)
            {
                f = 0d;
            }
            else
            {
                f = Math.Sqrt(f);
                // f takes the sign of the GetOriginLatitude latitude so the southern hemisphere uses the
                // mirrored branch.
                if (GetOriginLatitude() < 0d)
                {
                    f = -f;
                }
            }

            _e = f = f + d;
            if (_isEllipsoidal)
            {
                _e *= Math.Pow(MathUtil.zbr(GetOriginLatitude(), sinPhi0, EccentricityValue()), _b);
            }
            else
            {
                _e *= HalfColatitudeTangent(GetOriginLatitude());
            }
        }
        else
        {
            // With GetOriginLatitude at zero, d, f and E all reduce to 1; for example gamma0 then equals
            // asin(sin(alpha)), which is alpha itself.
            _b = 1d / k;
            _a = ScaleFactor();
            _e = d = f = 1d;
        }

        _gamma0 = Math.Asin(Math.Sin(_alpha) / d);
        // The central longitude is shifted by asin(0.5*(f-1/f)*tan(gamma0))/B; with f = 1 the
        // shift is 0 and the stored value is the central longitude unchanged.
        AssignCentralMeridian(_centralLongitude - Math.Asin(0.5 * (f - 1d / f) * Math.Tan(_gamma0)) / _b);
        // The shifted longitude from GetCentralMeridian is written back to the parameters after AssignCentralMeridian has set it.
        parameters.SetCentralMeridianRadians(GetCentralMeridian());
        _sinGamma0 = Math.Sin(_gamma0);
        _cosGamma0 = Math.Cos(_gamma0);
        _sinRotation = Math.Sin(_alpha);
        _cosRotation = Math.Cos(_alpha);
    }

    /// <summary>
    /// Returns tan((90 degrees - latitude)/2); for latitude 0 this is tan(45 degrees) = 1.
    /// </summary>
    private static double HalfColatitudeTangent(double latitude)
    {
        return Math.Tan(0.5 * (HalfPi - latitude));
    }
}

