using System;

/// <summary>
/// Provides methods to project and unproject conformal conic coordinates.
/// </summary>
internal sealed class InspireTransverseMercator : ProjectionBase
{
    private double m_ScaleConstant;
    private bool m_Spheroid;
    private double m_ConeExponent;
    private double m_FirstParallel;
    private double m_SecondParallel;
    private double m_Radius;
    private double m_OriginRadius;

    public InspireTransverseMercator()
    {
        SetName(StringResolver.GetString(1490176803));
        SetIdentifier(StringResolver.GetString(1490176745));
    }

    /// <summary>Projects the lists of geodetic values by this projection.
    /// </summary>
    /// <param name="lpFrom">List of geodetic coordinates in radians. For each point the first value is longitude and the second is latitude.</param>
    /// <param name="lpTo">Output array of projected x and y values.</param>
    /// <param name="ztFrom">Index of the first point to convert.</param>
    /// <param name="count">The number of values to convert.</param>
    protected override void OnForward(double[] lpFrom, double[] lpTo, int ztFrom, int count)
    {
        for (int x = ztFrom; x < ztFrom + count; x++)
        {
            // Points are stored as interleaved pairs: index 2x holds longitude and 2x+1 latitude,
            // so p and tvPoint name the same slot.
            int p = x * 2 + 1;
            int tuPoint = x * 2, tvPoint = x * 2 + 1;
            double guB, guA;

            // Latitudes at ±90°
            var latitude = lpFrom[p];
            // A latitude within 1e-10 rad of ±90° is treated as a pole.
            if (Math.Abs(Math.Abs(latitude) - Math.PI / 2) < 1e-10)
            {
                // The pole whose sign is opposite to the cone exponent lies at infinite radius, as
                // does either pole when the exponent is zero, so both outputs become NaN.
                if (latitude * m_ConeExponent <= 0)
                {
                    // Point is at infinity
                    lpTo[tuPoint] = double.NaN;
                    lpTo[tvPoint] = double.NaN;
                    continue;
                }

                // Radius is 0 at the pole
                m_Radius = 0.0;
            }
            else
            {
                // Spheroid
                if (m_Spheroid)
                {
                    // r = F * t^n
                    guB = Math.Pow(MathUtil.ComputeIsometricTerm(latitude, Math.Sin(latitude), GetEccentricity()), m_ConeExponent);
                }

                // Sphere
                else
                {
                    // r = F / tan(pi/4 + phi/2)^n
                    guB = Math.Pow(Math.Tan(Math.PI / 4 + latitude / 2), -m_ConeExponent);

                }
                // m_Radius is rewritten for every point, so after the loop it holds the radius of
                // the last converted point.
                m_Radius = m_ScaleConstant * guB;
            }
            // Longitude times the cone exponent gives the angle around the apex; with n = 0.5, a
            // longitude of 0.2 rad gives theta = 0.1 rad.
            guA = lpFrom[p - 1] * m_ConeExponent; // (theta)

            // x = r * sin(theta)
            // y = r0 - r * cos(theta), in units of the semi-major axis like every projection step
            lpTo[tuPoint] = m_Radius * Math.Sin(guA);
            // At theta 0 and r = r0, y is 0, so the origin latitude maps onto the x axis.
            lpTo[tvPoint] = m_OriginRadius - m_Radius * Math.Cos(guA);
        }
    }

    /// <summary>Un-projects the lists of projected values within this projection.
    /// </summary>
    /// <param name="src">List of projected x and y values.</param>
    /// <param name="lpTo">Output array of geodetic longitude and latitude values in radians.</param>
    /// <param name="ptFrom">Index of the first point to convert.</param>
    /// <param name="count">The number of values to convert.</param>
    protected override void OnInverse(double[] src, double[] lpTo, int ptFrom, int count)
    {
        // r = sign(n) * sqrt(x * x + y * y)
        // theta = atan(x / y)
        for (int z = ptFrom; z < ptFrom + count; z++)
        {
            int xp = z * 2 + 1;

            double yV, x1;

            // Index 2z holds projected x on input and longitude on output; index 2z+1 holds y and
            // latitude.
            int yPoint = z * 2;
            int xPoint = z * 2 + 1;
            x1 = src[yPoint];
            // Undoes y = r0 - r cos theta, giving the apex-relative y in units of the semi-major
            // axis.
            yV = m_OriginRadius - src[xPoint];

            m_Radius = Math.Sqrt(x1 * x1 + yV * yV);
            // A zero radius is the apex of the cone and maps directly to a pole with longitude 0.
            if (m_Radius != 0)
            {
                // A negative cone exponent flips the signs
                if (m_ConeExponent < 0.0)
                {
                    // F carries the sign of n, so negating r keeps r / F positive for the
                    // fractional power; x and y get the same flip before atan2.
                    m_Radius = -m_Radius;
                    x1 = -x1;
                    yV = -yV;
                }

                if (m_Spheroid)
                {
                    // t = (r / F)^(1 / n)
                    double tanph = Math.Pow(m_Radius / m_ScaleConstant, 1 / m_ConeExponent);

                    lpTo[xp] = MathUtil.InverseIsometricLatitude(tanph, GetEccentricity());
                    // A double.MaxValue result is treated as failure: both outputs become NaN and
                    // the point is skipped.
                    if (lpTo[xp] == double.MaxValue)
                    {
                        lpTo[yPoint] = double.NaN;
                        lpTo[xp] = double.NaN;
                        continue;
                    }
                }
                else
                {
                    // phi = 2 * atan((F / r)^(1 / n)) - Pi/2
                    lpTo[xp] = 2 * Math.Atan(Math.Pow(m_ScaleConstant / m_Radius, 1 / m_ConeExponent)) - (Math.PI / 2);

                }

                // theta = atan(x/y) / n
                lpTo[yPoint] = Math.Atan2(x1, yV) / m_ConeExponent;
            }
            else
            {
                lpTo[yPoint] = 0.0;
                lpTo[xp] = m_ConeExponent > 0.0 ? Convert.ToDouble(Math.PI / 2) : Convert.ToDouble(-Math.PI / 2d);

            }
        }
    }

    /// <summary>Sets up the cone constants from the projection parameters.
    /// </summary>
    /// <param name="parameters">The projection parameters.</param>
    protected override void Initialize(ResourceHandle2 parameters)
    {
        m_FirstParallel = parameters.GetStandardParallel1();
        // With one standard parallel, the latitude of origin becomes the first parallel and the
        // given parallel the second; the cone is tangent only when they coincide.
        if (parameters.GetOptionalStandardParallel2().HasValue)
        {
            m_SecondParallel = parameters.GetStandardParallel2();
        }
        else
        {
            m_SecondParallel = m_FirstParallel;
            m_FirstParallel = parameters.GetLatitudeOfOrigin();
        }

        // Parallels symmetric about the equator make the secant log ratio 0, hence n = 0, and the
        // later division by n is undefined, so they are rejected.
        if (Math.Abs(m_FirstParallel + m_SecondParallel) < 1e-10)
        {
            throw new ProjectionException(21);
        }

        double sinPhi = Math.Sin(m_FirstParallel);
        // Tangent case: n = sin(phi1); for phi1 = 30° this gives n = 0.5.
        m_ConeExponent = sinPhi;
        double cosPhi = Math.Cos(m_FirstParallel);
        bool isSecant = Math.Abs(m_FirstParallel - m_SecondParallel) >= 1e-10;
        m_Spheroid = parameters.GetCoordinateSystem().GetDatum().GetEllipsoid().IsEllipsoidal();

        // Spheroid
        if (m_Spheroid)
        {
            double m1 = MathUtil.ComputeRadiusOfCurvature(sinPhi, cosPhi, GetEccentricitySquared());
            double t1 = MathUtil.ComputeIsometricTerm(m_FirstParallel, sinPhi, GetEccentricity());
            if (isSecant)
            {
                sinPhi = Math.Sin(m_SecondParallel);
                // Secant case: n = ln(m1 / m2) / ln(t1 / t2), replacing the tangent value.
                m_ConeExponent = Math.Log(m1 / MathUtil.ComputeRadiusOfCurvature(sinPhi, Math.Cos(m_SecondParallel), GetEccentricitySquared()));
                m_ConeExponent /= Math.Log(t1 / MathUtil.ComputeIsometricTerm(m_SecondParallel, sinPhi, GetEccentricity()));
            }

            // F = m1 / (n * t1^n). It is copied into m_ScaleConstant before m_OriginRadius is
            // scaled to r0, so the order of these lines matters.
            m_OriginRadius = m1 * Math.Pow(t1, -m_ConeExponent) / m_ConeExponent;
            m_ScaleConstant = m_OriginRadius;
            // With the origin at a pole, r0 is 0 and y is measured from the apex.
            if (Math.Abs(Math.Abs(GetLatitudeOfOrigin()) - Math.PI / 2) < 1e-10)
            {
                m_OriginRadius = 0.0;
                return;
            }

            m_OriginRadius *= Math.Pow(MathUtil.ComputeIsometricTerm(GetLatitudeOfOrigin(), Math.Sin(GetLatitudeOfOrigin()), GetEccentricity()), m_ConeExponent);
            return;
        }

        // Sphere
        if (isSecant)
        {
            // Spherical secant exponent: ln(cos phi1 / cos phi2) / ln(tan(pi/4 + phi2/2) /
            // tan(pi/4 + phi1/2)).
            m_ConeExponent = Math.Log(cosPhi / Math.Cos(m_SecondParallel)) / Math.Log(Math.Tan(Math.PI / 4 + 0.5 * m_SecondParallel) / Math.Tan(Math.PI / 4 + 0.5 * m_FirstParallel));
        }
        m_ScaleConstant = cosPhi * Math.Pow(Math.Tan(Math.PI / 4 + 0.5 * m_FirstParallel), m_ConeExponent) / m_ConeExponent;

        if (Math.Abs(Math.Abs(GetLatitudeOfOrigin()) - Math.PI / 2) < 1e-10)
        {
            m_OriginRadius = 0.0;
            return;
        }

        // r0 = F * tan(pi/4 + phi0/2)^-n, the radius at the latitude of origin.
        m_OriginRadius = m_ScaleConstant * Math.Pow(Math.Tan(Math.PI / 4 + 0.5 * GetLatitudeOfOrigin()), -m_ConeExponent);
    }

    /// <summary>Computes the local scale factors and the meridian convergence at a point.
    /// </summary>
    /// <param name="lp">Geodetic longitude and latitude in radians.</param>
    /// <param name="parameters">The projection parameters.</param>
    /// <param name="output">Receives the scale factors and convergence.</param>
    protected override void ComputeScaleFactors(double[] lp, ResourceHandle2 parameters, ProjectionOutput output)
    {
        // At the pole on the infinite side the method returns without touching output, so Kind and
        // the scales keep whatever they held.
        if (Math.Abs(Math.Abs(lp[1]) - Math.PI / 2) < 1e-10)
        {
            if (lp[1] * m_ConeExponent <= 0)
            {
                return;
            }

            m_Radius = 0.0;
        }
        else
        {
            m_Radius = m_ScaleConstant * (m_Spheroid
                ? Math.Pow(MathUtil.ComputeIsometricTerm(lp[1], Math.Sin(lp[1]), parameters.GetCoordinateSystem().GetDatum().GetEllipsoid().GetEccentricity()), m_ConeExponent)
                : Math.Pow(Math.Tan(Math.PI / 4 + 0.5 * lp[1]), -m_ConeExponent));
        }

        output.Kind = ProjectionKind2.AnalyticScale | ProjectionKind2.AnalyticConvergence;
        // The projection is conformal, so parallel and meridian scale are equal: k = scale factor
        // * n * r / m(phi).
        output.ParallelScale = output.MeridianScale = parameters.GetScaleFactor() * m_ConeExponent * m_Radius
            / MathUtil.ComputeRadiusOfCurvature(Math.Sin(lp[1]), Math.Cos(lp[1]), parameters.GetCoordinateSystem().GetDatum().GetEllipsoid().GetEccentricitySquared());
        // Convergence is -n times longitude; n = 0.5 and 0.1 rad give -0.05 rad.
        output.Convergence = -m_ConeExponent * lp[0];
    }
}
