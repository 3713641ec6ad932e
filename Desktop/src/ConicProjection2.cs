/*
 * Projects interleaved coordinate pairs in two stages: first through a ConformalProjection2, then
 * through oblique stereographic formulas centred on latitude phi0 on a sphere of radius R. The
 * inverse runs the same stages in reverse order. Initialize must run first, because it creates the
 * conformal stage and fills phi0 and R through ref parameters; sinPhi0, cosPhi0 and twoR are
 * cached from those for both directions.
 */
using System;

internal sealed class ConicProjection2 : ProjectionBase
{
    private double cosPhi0;
    private ConformalProjection2 conformal;
    private double phi0;
    private double twoR;
    private double sinPhi0;

    public ConicProjection2()
    {
        SetProjectionName(StringResolver.GetString(1490177574));
        SetProj4Name(StringResolver.GetString(1490171011));
        SetAliases(new[] { StringResolver.GetString(1490177593) });
    }

    /// <summary>
    /// Offset and count are in points, while the arrays hold two doubles per point (x or longitude
    /// at 2i, y or latitude at 2i+1), hence the doubled copy bounds.
    /// </summary>
    protected override void OnForward(double[] input, double[] output, int offset, int count)
    {
        System.Array.Copy(input, offset * 2, output, offset * 2, count * 2);
        conformal.Forward(output, offset, count);
        for (int i = offset; i < offset + count; i++)
        {
            int i1 = i * 2 + 1, i0 = i * 2;
            double lat = output[i1], lon = output[i0];

            double sdsin, cdsin, cosc;

            sdsin = Math.Sin(lat);
            cdsin = Math.Cos(lat);
            cosc = Math.Cos(lon);
            // At the origin itself (lat = phi0, lon = 0) the denominator is 1 + sin² + cos² = 2,
            // so k is ScaleFactor times R and both outputs come out 0.
            double k = ScaleFactor() * twoR / (1 + sinPhi0 * sdsin + cosPhi0 * cdsin * cosc);

            output[i0] = k * cdsin * Math.Sin(lon);
            output[i1] = k * (cosPhi0 * sdsin - sinPhi0 * cdsin * cosc);
        }
    }

    protected override void OnInverse(double[] input, double[] output, int offset, int count)
    {
        int i;
        for (i = offset; i < offset + count; i++)
        {
            int i1 = i * 2 + 1, i0 = i * 2;
            // The input array is divided in place, so the caller's x and y values stay rescaled
            // after the call.
            input[i0] /= ScaleFactor();
            input[i1] /= ScaleFactor();
            double rh;
            // rh is the distance from the projection centre; a zero distance would divide by zero
            // below, so that point maps straight to (0, phi0).
            if ((rh = MathUtil.Hypotenuse(input[i0], input[i1])) > 0)
            {
                double z = 2 * Math.Atan2(rh, twoR);
                double sz = Math.Sin(z);
                double cz = Math.Cos(z);
                output[i0 + 1] = Math.Asin(cz * sinPhi0 + input[i1] * sz * cosPhi0 / rh);
                output[i0] = Math.Atan2(input[i0] * sz, rh * cosPhi0 * cz - input[i1] * sinPhi0 * sz);
            }
            else
            {
                output[i0 + 1] = phi0;
                output[i0] = 0;
            }
        }
        conformal.Inverse(output, offset, count);
    }

    protected override void Initialize(ResourceHandle2 resource)
    {
        double R = 0;
        conformal = new ConformalProjection2(EccentricityValue(), GetOriginLatitude(), ref phi0, ref R);
        sinPhi0 = Math.Sin(phi0);
        cosPhi0 = Math.Cos(phi0);
        twoR = 2 * R;
    }
}
