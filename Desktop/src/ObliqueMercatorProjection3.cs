using System;

internal sealed class ObliqueMercatorProjection3 : DualStepSolver
{
    double lambdaCos;
    double lambdaCosSquared;
    double c;
    double dSquared;
    double d;
    double[] coefficients;
    double meridianOrigin;
    double n;
    double r;
    double tanSquared;
    double tan;
    public ObliqueMercatorProjection3()
    {
        SetName(StringResolver.GetString(1490177610));
        SetCode(StringResolver.GetString(1490177631));
    }
    protected override void ApplyForwardFallback(double[] src, double[] result, int offset, int numPoints)
    {
        var num = offset;
        // Points are interleaved pairs: point i has x at 2i and the latitude or y at 2i+1. Both
        // arrays must hold at least 2·(offset+numPoints) values.
        while (num < (offset + numPoints))
        {
            int num2 = num * 2 + 1;
            int num3 = num * 2;
            int num4 = num * 2;
            int num5 = num * 2 + 1;
            result[num4] = Math.Asin((Math.Cos(src[num2]) * Math.Sin(src[num3])));
            result[num5] = Math.Atan2(Math.Tan(src[num2]), Math.Cos(src[num3])) - CentralLatitude();
            num++;
        }
    }

    protected override void ApplyForwardCore(double[] src, double[] result, int offset, int numPoints)
    {
        var num = offset;
        while (num < (offset + numPoints))
        {
            int num2 = num * 2 + 1;
            int num3 = num * 2;
            int num4 = num * 2;
            int num5 = num * 2 + 1;
            // C# evaluates arguments left to right, so n = sin(phi) and c = cos(phi) are stored
            // before the series runs; the next line then turns n into 1/sqrt(1 - e²·sin²phi).
            result[num5] = MathUtil.EvaluateTrigSeries(src[num2], n = Math.Sin(src[num2]), c = Math.Cos(src[num2]), coefficients);
            n = 1.0 / Math.Sqrt(1.0 - (EccentricitySquared() * n * n));
            tan = Math.Tan(src[num2]);
            tanSquared = tan * tan;
            lambdaCos = src[num3] * c;
            // c is read as cos(phi) on the line above before this overwrites it with
            // e'^2·cos²(phi), where e'^2 = e²/(1-e²).
            c = c * ((EccentricitySquared() * c) / (1.0 - EccentricitySquared()));
            lambdaCosSquared = lambdaCos * lambdaCos;
            // The constants are 1/6 and 1/120 of the series; 0.0416... below is 1/24.
            result[num4] = (n * lambdaCos) * (1.0 - ((lambdaCosSquared * tanSquared) * (0.16666666666666666 - (((8.0 - tanSquared) + (8.0 * c)) * lambdaCosSquared * 0.008333333333333333))));
            // Subtracting meridianOrigin measures the result from the central latitude rather than
            // the equator.
            result[num5] = result[num5] - (meridianOrigin - (((n * tan) * lambdaCosSquared) * (0.5 + ((((5.0 - tanSquared) + (6.0 * c)) * lambdaCosSquared) * 0.041666666666666664))));
            num++;
        }
    }

    protected override void ApplyInverseCore(double[] src, double[] result, int offset, int numPoints)
    {
        var num = offset;
        while (num < (offset + numPoints))
        {
            double latitude;
            int num2 = num * 2 + 1;
            int num3 = num * 2;
            int num4 = num * 2;
            int num5 = num * 2 + 1;
            latitude = MathUtil.EvaluateClenshawSeries(meridianOrigin + src[num5], EccentricitySquared(), coefficients);
            tan = Math.Tan(latitude);
            tanSquared = tan * tan;
            n = Math.Sin(latitude);
            r = 1.0 / (1.0 - (EccentricitySquared() * n * n));
            n = Math.Sqrt(r);
            // r goes from 1/(1-e²sin²phi) to (1-e²)/(1-e²sin²phi)^1.5, and n is its square root,
            // so n/r below is the ratio of the two curvature radii.
            r = r * ((1.0 - EccentricitySquared()) * n);
            d = src[num4] / n;
            dSquared = d * d;
            result[num2] = latitude - ((((n * tan) / r) * dSquared) * (0.5 - (((1.0 + (3.0 * tanSquared)) * dSquared) * 0.041666666666666664)));
            // The constants are 1/3 and 1/15 of the inverse series.
            result[num3] = (d * (1.0 + ((tanSquared * dSquared) * (-0.3333333333333333 + (((1.0 + (3.0 * tanSquared)) * dSquared) * 0.06666666666666667))))) / Math.Cos(latitude);
            num++;
        }
    }

    protected override void ApplyInverseFallback(double[] src, double[] result, int offset, int numPoints)
    {
        var num = offset;
        while (num < (offset + numPoints))
        {
            int num2 = num * 2 + 1;
            int num3 = num * 2;
            int num4 = num * 2;
            int num5 = num * 2 + 1;
            // d holds the latitude shifted back by the central latitude and is reused on the next
            // line.
            result[num2] = Math.Asin(Math.Sin(d = src[num5] + CentralLatitude()) * Math.Cos(src[num4]));
            result[num3] = Math.Atan2(Math.Tan(src[num4]), Math.Cos(d));
            num++;
        }
    }

    protected override void Initialize(ResourceHandle2 parameters)
    {
        // For a sphere, coefficients and meridianOrigin stay unset, and only the fallback methods
        // work without them.
        if (!IsEllipsoidal())
            return;
        coefficients = MathUtil.BuildCoefficients(EccentricitySquared());
        meridianOrigin = MathUtil.EvaluateTrigSeries(CentralLatitude(), Math.Sin(CentralLatitude()), Math.Cos(CentralLatitude()), coefficients);
    }
}
