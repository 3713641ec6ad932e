/*
 * Maps ellipsoidal longitude and latitude, in radians, onto a conformal sphere and back, working
 * over arrays of interleaved longitude/latitude pairs. The constructor works out an exponent and a
 * scaling constant from the eccentricity and the origin latitude. It returns the conformal origin
 * latitude and a radius factor through its ref parameters. OnForward and OnInverse then read those
 * fields.
 */
using System;

internal sealed class ConformalProjection2 : ProjectionBase
{
    /// <summary>
    /// This is the sphere exponent n: OnForward multiplies longitudes by it and OnInverse divides
    /// them by it.
    /// </summary>
    private readonly double _exponent;
    private readonly double _eccentricity;
    private readonly double _constant;
    /// <summary>
    /// The forward direction passes n·e/2 to ConformalFactor, while the inverse passes −e/2.
    /// </summary>
    private readonly double _halfExponentEccentricity;

    public ConformalProjection2(double eccentricity, double latitudeOrigin, ref double conformalLatitude, ref double radiusFactor)
    {
        double eccentricitySquared = eccentricity * eccentricity;
        _eccentricity = eccentricity;
        double sinLatitude = Math.Sin(latitudeOrigin);
        double cosLatitude = Math.Cos(latitudeOrigin);
        cosLatitude *= cosLatitude;
        radiusFactor = Math.Sqrt(1d - eccentricitySquared) / (1d - eccentricitySquared * sinLatitude * sinLatitude);
        // cosLatitude already holds cos²φ0, so this product uses cos⁴φ0.
        _exponent = Math.Sqrt(1d + eccentricitySquared * cosLatitude * cosLatitude / (1d - eccentricitySquared));
        conformalLatitude = Math.Asin(sinLatitude / _exponent);
        _halfExponentEccentricity = 0.5 * _exponent * eccentricity;
        // The constant is chosen so that OnForward maps the origin latitude exactly onto
        // conformalLatitude.
        _constant = Math.Tan(0.5 * conformalLatitude + Math.PI / 4) / (Math.Pow(Math.Tan(0.5 * latitudeOrigin + Math.PI / 4), _exponent) * ConformalFactor(eccentricity * sinLatitude, _halfExponentEccentricity));
    }

    protected override void OnForward(double[] input, double[] output, int offset, int count)
    {
        for (int i = offset; i < offset + count; i++)
        {
            // offset and count are measured in points: point i uses element 2i for longitude and
            // 2i+1 for latitude, so offset 3 starts at element 6.
            int latitudeIndex = i * 2 + 1;
            int longitudeIndex = i * 2;
            output[latitudeIndex] = 2d * Math.Atan(_constant * Math.Pow(Math.Tan(0.5 * input[latitudeIndex] + Math.PI / 4), _exponent) * ConformalFactor(_eccentricity * Math.Sin(input[latitudeIndex]), _halfExponentEccentricity)) - Math.PI / 2;
            output[longitudeIndex] = _exponent * input[longitudeIndex];
        }
    }

    protected override void OnInverse(double[] input, double[] output, int offset, int count)
    {
        for (int i = offset; i < offset + count; i++)
        {
            int latitudeIndex = i * 2 + 1;
            int longitudeIndex = i * 2;
            output[longitudeIndex] = input[longitudeIndex] / _exponent;
            double scaled = Math.Pow(Math.Tan(0.5 * input[latitudeIndex] + Math.PI / 4) / _constant, 1d / _exponent);

            // This is a fixed-point iteration of up to 20 rounds. The input latitude is the first
            // guess and is overwritten with each estimate, so the caller's input array changes.
            int iteration = 20;
            for (; iteration > 0; iteration--)
            {
                double factor = ConformalFactor(_eccentricity * Math.Sin(input[latitudeIndex]), -0.5 * _eccentricity);
                output[latitudeIndex] = 2d * Math.Atan(scaled * factor) - Math.PI / 2;
                if (Math.Abs(output[latitudeIndex] - input[latitudeIndex]) < 1e-14)
                {
                    break;
                }

                input[latitudeIndex] = output[latitudeIndex];
            }

            // iteration is 0 only when all 20 rounds ran without the change dropping below 1e-14.
            // The point is then set to NaN.
            if (iteration == 0)
            {
                output[longitudeIndex] = double.NaN;
                output[latitudeIndex] = double.NaN;
            }
        }
    }

    private static double ConformalFactor(double value, double exponent)
    {
        return Math.Pow((1d - value) / (1d + value), exponent);
    }
}
