/*
 * Implements the Mercator projection, with forward and inverse passes for an ellipsoid (Core) and
 * a sphere (Fallback). All four passes work on interleaved arrays in which point i holds longitude
 * or x at index 2i and latitude or y at 2i+1, with angles in radians. Initialize rejects an
 * unsupported mode and a latitude of true scale at or above π/2, and derives the scale factor from
 * that latitude when one is given. The spherical forward pass can remap latitude through
 * AdjustLatitude when adjustLatitude is set.
 */
using System;

/// <summary>
/// Mercator projection.
/// </summary>
internal sealed class MercatorProjection : DualStepSolver
{
    /// <summary>
    /// Used only through its sine and cosine in ComputeFactor and AdjustLatitude.
    /// </summary>
    private double angularEccentricity;

    private bool adjustLatitude;

    public MercatorProjection()
    {
        SetName(StringResolver.GetString(1490176543));
        SetProj4Name(StringResolver.GetString(1490171339));
        SetAliases(new[] { StringResolver.GetString(1490176532) });
    }

    /// <summary>
    /// Forward transform for the ellipsoidal case.
    /// </summary>
    protected override void ApplyForwardCore(double[] lonLat, double[] xy, int startIndex, int numPoints)
    {
        //radians geographic to x, y
        for (int i = startIndex; i < startIndex + numPoints; i++)
        {
            int pos_of_lat = i * 2 + 1;
            int pos_of_long = i * 2;

            int pos_of_x_val = i * 2;
            int pos_of_y_val = i * 2 + 1;

            // Mercator y diverges at the poles, so points within 1e-10 radians of ±π/2 are written
            // as NaN instead of an infinite value.
            if (Math.Abs((Math.Abs(lonLat[pos_of_lat]) - (Math.PI / 2))) <= 1e-10)
            {
                xy[pos_of_x_val] = double.NaN;
                xy[pos_of_y_val] = double.NaN;
            }
            else
            {
                // x is the scale factor times longitude: with a scale factor of 1, longitude 0.5
                // gives x = 0.5.
                xy[pos_of_x_val] = GetScaleFactor() * lonLat[pos_of_long];
                // y is minus the scale factor times the natural log of the isometric term built
                // from latitude, its sine and the eccentricity.
                xy[pos_of_y_val] = -GetScaleFactor() * Math.Log(MathUtil.ComputeIsometricTerm(lonLat[pos_of_lat], Math.Sin(lonLat[pos_of_lat]), GetEccentricity()));
            }
        }
    }

    /// <summary>
    /// Forward transform for the spherical case.
    /// </summary>
    protected override void ApplyForwardFallback(double[] lonLat, double[] xy, int startIndex, int numPoints)
    {
        for (int i = startIndex; i < startIndex + numPoints; i++)
        {
            int pos_of_lat = i * 2 + 1;
            int pos_of_long = i * 2;

            int pos_of_x_val = i * 2;
            int pos_of_y_val = i * 2 + 1;

            if (Math.Abs((Math.Abs(lonLat[pos_of_lat]) - (Math.PI / 2))) <= 1e-10)
            {
                xy[pos_of_x_val] = double.NaN;
                xy[pos_of_y_val] = double.NaN;
            }
            else
            {
                double latRad = lonLat[pos_of_lat];

                if (adjustLatitude)
                {
                    latRad = AdjustLatitude(lonLat[pos_of_lat]);
                }

                xy[pos_of_x_val] = GetScaleFactor() * lonLat[pos_of_long];
                // y = k·ln(tan(π/4 + φ/2)): φ = 0 gives tan(π/4) = 1 and y = 0, while φ = π/4
                // gives about 0.881·k.
                xy[pos_of_y_val] = GetScaleFactor() * Math.Log(Math.Tan((Math.PI / 4) + 0.5 * latRad));
            }
        }
    }

    /// <summary>
    /// Performs the inverse transform for the ellipsoidal case.
    /// </summary>
    protected override void ApplyInverseCore(double[] xy, double[] lonLat, int startIndex, int numPoints)
    {
        for (int i = startIndex; i < startIndex + numPoints; i++)
        {
            int pos_of_lat = i * 2 + 1;
            int pos_of_long = i * 2;

            int pos_of_x_val = i * 2;
            int pos_of_y_val = i * 2 + 1;

            // The latitude is assigned inside the condition, and double.MaxValue from
            // InverseIsometricLatitude signals failure, which sets both outputs to NaN.
            if ((lonLat[pos_of_lat] = MathUtil.InverseIsometricLatitude(Math.Exp(-xy[pos_of_y_val] / GetScaleFactor()), GetEccentricity())) == double.MaxValue)
            {
                lonLat[pos_of_long] = double.NaN;
                lonLat[pos_of_lat] = double.NaN;
            }
            else
            {
                lonLat[pos_of_long] = xy[pos_of_x_val] / GetScaleFactor();
            }
        }
    }

    /// <summary>
    /// Performs the inverse transform for the spherical case.
    /// </summary>
    protected override void ApplyInverseFallback(double[] xy, double[] lonLat, int startIndex, int numPoints)
    {
        for (int i = startIndex; i < startIndex + numPoints; i++)
        {
            int pos_of_lat = i * 2 + 1;
            int pos_of_long = i * 2;

            int pos_of_x_val = i * 2;
            int pos_of_y_val = i * 2 + 1;

            // Inverts the spherical forward pass: y = 0 gives 2·atan(1) = π/2 and latitude 0. Any
            // finite y gives a latitude between −π/2 and π/2, so this pass has no NaN branch.
            lonLat[pos_of_lat] = (Math.PI / 2) - 2 * Math.Atan(Math.Exp(-xy[pos_of_y_val] / GetScaleFactor()));
            lonLat[pos_of_long] = xy[pos_of_x_val] / GetScaleFactor();
        }
    }

    /// <summary>
    /// Returns 1/√(1 − (sin φ·sin α)²), which equals 1 when either sine is zero.
    /// </summary>
    private double ComputeFactor(double latitude)
    {
        double product = Math.Sin(latitude) * Math.Sin(angularEccentricity);

        return 1d / Math.Sqrt(1d - product * product);
    }

    /// <summary>
    /// Returns the arcsine of a term built from sin φ·sin α and ComputeFactor, divided by a term
    /// that depends only on angularEccentricity.
    /// </summary>
    private double AdjustLatitude(double latitude)
    {
        double factor = ComputeFactor(latitude);

        double numerator = Math.Sin(latitude) * Math.Sin(angularEccentricity) * factor * factor + Math.Log(factor * (1d + Math.Sin(latitude) * Math.Sin(angularEccentricity)), Math.E);

        double secantTerm = 1d / Math.Cos(angularEccentricity) * Math.Cos(angularEccentricity);

        double denominator = Math.Sin(angularEccentricity) * secantTerm + Math.Log(1d / Math.Cos(angularEccentricity) * (1d + Math.Sin(angularEccentricity)));

        return Math.Asin(numerator / denominator);
    }

    protected override void Initialize(ResourceHandle2 parameters)
    {
        if (parameters.GetMode() == ProjectionMode.Unsupported)
        {
            throw new NotSupportedException(StringResolver.GetString(1490171371));
        }

        double latitudeOfTrueScale = 0.0;
        bool hasTrueScale = false;

        double? trueScale = parameters.GetLatitudeOfTrueScale();

        if (trueScale != null)
        {
            hasTrueScale = true;
            latitudeOfTrueScale = parameters.GetLatitudeOfTrueScaleRadians();

            // At or beyond the pole the scale factor would be zero or undefined, so such a
            // latitude is rejected.
            if (latitudeOfTrueScale >= (Math.PI / 2))
            {
                throw new ProjectionException(-24);
            }
        }

        // Without a latitude of true scale, the scale factor keeps the value already set.
        if (IsElliptical())
        {
            if (hasTrueScale)
            {
                SetScaleFactor(MathUtil.ComputeRadiusOfCurvature(Math.Sin(latitudeOfTrueScale), Math.Cos(latitudeOfTrueScale), GetEccentricitySquared()));
            }
        }
        else if (hasTrueScale)
        {
            // On a sphere the scale factor is cos φts: a latitude of true scale of π/3 gives 0.5.
            SetScaleFactor(Math.Cos(latitudeOfTrueScale));
        }

        if (parameters.GetMode() == ProjectionMode.Unsupported)
        {
            GeoPoint reference = new GeoPoint(Ellipsoids.WGS_1984);

            angularEccentricity = Math.Acos(reference.GetSemiMinorAxis() / reference.GetSemiMajorAxis());
            adjustLatitude = true;
        }
    }
}
