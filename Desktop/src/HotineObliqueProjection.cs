using System;

internal sealed class HotineObliqueProjection : ProjectionBase
{
    private bool negateAxes;

    public HotineObliqueProjection()
    {
        SetProjectionName(StringResolver.GetString(1490176894));
        SetProj4Name(StringResolver.GetString(1490180356));
    }

    /// <summary>
    /// Points are interleaved pairs: element 2i is longitude or x, element 2i+1 is latitude or y.
    /// Only pairs offset to offset+count-1 are read and written.
    /// </summary>
    protected override void OnForward(double[] source, double[] target, int offset, int count)
    {
        for (int i = offset; i < offset + count; i++)
        {
            double latitudeOrigin;
            double eccentricity;
            double alpha;
            double theta;
            double rho;
            int latIndex = i * 2 + 1;
            double n;
            double u;
            int xIndex;
            int yIndex;
            double deltaV;
            double s;
            int lonIndex = i * 2;
            xIndex = i * 2;
            yIndex = i * 2 + 1;
            // The projection constants below depend only on the configured parameters, so they
            // come out the same for every point in the loop.
            latitudeOrigin = GetOriginLatitude();
            eccentricity = Math.Sqrt(0.006674372230614);
            alpha = Math.Sqrt(1.0 + 0.006674372230614 * Math.Pow(Math.Cos(latitudeOrigin), 4.0) / 0.993325627769386);
            double u0 = Math.Asin(Math.Sin(latitudeOrigin) / alpha);
            double factor = Math.Pow((1.0 + eccentricity * Math.Sin(latitudeOrigin)) / (1.0 - eccentricity * Math.Sin(latitudeOrigin)), alpha * eccentricity / 2.0);
            double k = Math.Tan(u0 / 2.0 + Math.PI / 4.0) / Math.Pow(Math.Tan(latitudeOrigin / 2.0 + Math.PI / 4.0), alpha) * factor;
            double scale = ScaleFactor();
            double radiusRatio = Math.Sqrt(0.993325627769386) / (1.0 - 0.006674372230614 * Math.Pow(Math.Sin(latitudeOrigin), 2.0));
            n = Math.Sin(1.3700834628155504);
            double rho0 = scale * radiusRatio / Math.Tan(1.3700834628155504);
            double eccentricityTerm = Math.Pow((1.0 + eccentricity * Math.Sin(source[latIndex])) / (1.0 - eccentricity * Math.Sin(source[latIndex])), alpha * eccentricity / 2.0);
            u = 2.0 * (Math.Atan(k * Math.Pow(Math.Tan(source[latIndex] / 2.0 + Math.PI / 4.0), alpha) / eccentricityTerm) - Math.PI / 4.0);
            // The longitude is negated before scaling by alpha, so eastward input gives a negative
            // deltaV.
            deltaV = -source[lonIndex] * alpha;
            s = Math.Asin(Math.Cos(0.5286277629901559) * Math.Sin(u) + Math.Sin(0.5286277629901559) * Math.Cos(u) * Math.Cos(deltaV));
            double d = Math.Asin(Math.Cos(u) * Math.Sin(deltaV) / Math.Cos(s));
            theta = n * d;
            rho = rho0 * Math.Pow(Math.Tan(1.470439894805223), n) / Math.Pow(Math.Tan(s / 2.0 + Math.PI / 4.0), n);
            // x takes the sine term and y the cosine term; with negation both signs flip, so x =
            // -rho sin(theta) and y = -rho cos(theta).
            if (!negateAxes)
            {
                target[yIndex] = rho * Math.Cos(theta) / 1.0;
                target[xIndex] = rho * Math.Sin(theta) / 1.0;
            }
            else
            {
                target[xIndex] = -rho * Math.Sin(theta) / 1.0;
                target[yIndex] = -rho * Math.Cos(theta) / 1.0;
            }
        }
    }

    /// <summary>
    /// Undoes the axis handling of the forward method before inverting the cone. The swap and
    /// negation are written back into the source array, so the caller's input pairs are changed.
    /// </summary>
    protected override void OnInverse(double[] source, double[] target, int offset, int count)
    {
        double factor = default(double);
        for (int i = offset; i < offset + count; i++)
        {
            int xIndex;
            int yIndex;
            double latitudeOrigin;
            double eccentricity;
            double alpha;
            double latitude;
            int latIndex = i * 2 + 1;
            double s;
            double u;
            int lonIndex = i * 2;
            xIndex = i * 2;
            yIndex = i * 2 + 1;
            latitudeOrigin = GetOriginLatitude();
            eccentricity = Math.Sqrt(0.006674372230614);
            alpha = Math.Sqrt(1.0 + 0.006674372230614 * Math.Pow(Math.Cos(latitudeOrigin), 4.0) / 0.993325627769386);
            double u0 = Math.Asin(Math.Sin(latitudeOrigin) / alpha);
            double factorTerm = Math.Pow((1.0 + eccentricity * Math.Sin(latitudeOrigin)) / (1.0 - eccentricity * Math.Sin(latitudeOrigin)), alpha * eccentricity / 2.0);
            factor = factorTerm;
            double d;
            int converged;
            double k = Math.Tan(u0 / 2.0 + Math.PI / 4.0) / Math.Pow(Math.Tan(latitudeOrigin / 2.0 + Math.PI / 4.0), alpha) * factor;
            double scale = ScaleFactor();
            double radiusRatio = Math.Sqrt(0.993325627769386) / (1.0 - 0.006674372230614 * Math.Pow(Math.Sin(latitudeOrigin), 2.0));
            double n = Math.Sin(1.3700834628155504);
            double rho0 = scale * radiusRatio / Math.Tan(1.3700834628155504);
            // The swap must come before the negation so both steps mirror the forward branch. With
            // negateAxes set, a forward output of (-rho sin, -rho cos) becomes (rho cos, rho sin)
            // again.
            double swap = source[xIndex];
            source[xIndex] = source[yIndex];
            source[yIndex] = swap;
            if (negateAxes)
            {
                source[xIndex] *= -1.0;
                source[yIndex] *= -1.0;
            }
            double rho = Math.Sqrt(source[xIndex] * source[xIndex] + source[yIndex] * source[yIndex]);
            // Dividing the polar angle by the cone constant recovers d, since the forward method
            // set theta = n * d.
            d = Math.Atan2(source[yIndex], source[xIndex]) / Math.Sin(1.3700834628155504);
            s = 2.0 * (Math.Atan(Math.Pow(rho0 / rho, 1.0 / n) * Math.Tan(1.470439894805223)) - Math.PI / 4.0);
            u = Math.Asin(Math.Cos(0.5286277629901559) * Math.Sin(s) - Math.Sin(0.5286277629901559) * Math.Cos(s) * Math.Cos(d));
            double deltaV = Math.Asin(Math.Cos(s) * Math.Sin(d) / Math.Cos(u));
            // GetCentralMeridian() is added here and subtracted again after the loop, so the stored longitude
            // ends up as -deltaV / alpha.
            target[lonIndex] = GetCentralMeridian() - deltaV / alpha;
            latitude = u;
            converged = 0;
            // Fixed-point iteration for latitude, starting from the sphere latitude u. It repeats
            // until two successive values differ by less than 1E-15 radians.
            do
            {
                target[latIndex] = 2.0 * (Math.Atan(Math.Pow(k, -1.0 / alpha) * Math.Pow(Math.Tan(u / 2.0 + Math.PI / 4.0), 1.0 / alpha) * Math.Pow((1.0 + eccentricity * Math.Sin(latitude)) / (1.0 - eccentricity * Math.Sin(latitude)), eccentricity / 2.0)) - Math.PI / 4.0);
                if (Math.Abs(latitude - target[latIndex]) < 1E-15)
                {
                    converged = 1;
                }
                latitude = target[latIndex];
            }
            while (converged == 0);
            target[lonIndex] -= GetCentralMeridian();
        }
    }

    /// <summary>
    /// negateAxes starts false and is only ever set to true here.
    /// </summary>
    protected override void Initialize(ResourceHandle2 parameters)
    {
        double eccentricitySquared = default(double);
        SetSemiMajorAxis(6377397.155);
        double squaredEccentricity = 0.006674372230614;
        double besselEccentricitySquared = 0.006674372230614;
        eccentricitySquared = besselEccentricitySquared;
        SetEccentricitySquared(squaredEccentricity);
        SetEccentricity(Math.Sqrt(eccentricitySquared));
        // Parameters that are absent fall back to built-in values for the center latitude and for
        // the value passed to AssignCentralMeridian.
        double centerLatitude = ((!parameters.GetOptionalLatitudeOfOrigin().HasValue) ? 0.863937979737193 : parameters.GetLatitudeOfOriginRadians());
        SetLatitudeOfOrigin(centerLatitude);
        AssignCentralMeridian(parameters.GetOptionalCentralMeridian().HasValue ? parameters.GetCentralMeridian() : 0.4334234309119251);
        // A value of exactly 1.0 is treated as unset and replaced by 0.9999. An explicit 1.0 can
        // therefore never be used.
        AssignScaleFactor((parameters.GetScaleFactorOrDefault() != 1.0) ? parameters.GetScaleFactorOrDefault() : 0.9999);
        // The axes are left as they are only when the flag is present and equal to 0. If it is
        // absent or nonzero, they are negated.
        if (parameters.GetCzechFlag().HasValue)
        {
            if (parameters.GetCzechFlag().Value != 0)
            {
                negateAxes = true;
            }
        }
        else
        {
            negateAxes = true;
        }
    }
}
