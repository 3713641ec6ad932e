/*
 * Maps interleaved longitude/latitude pairs (x at 2i, y at 2i+1) in two stages. The conformal
 * sphere step runs first, then oblique stereographic formulas about the origin latitude, all
 * scaled by ScaleFactor(). Inverse undoes these in the opposite order: planar to sphere, then
 * conformal.Inverse. Initialize must run before either direction, because it creates the conformal
 * helper and the cached origin sine, cosine and doubled radius.
 */
using System;

internal sealed class ProjectionAdapter : ProjectionBase
{
    private double cosOrigin;
    private ConformalProjection2 conformal;
    private double originLatitude;
    private double doubleRadius;
    private double sinOrigin;

    public ProjectionAdapter()
    {
        SetProjectionName(StringResolver.GetString(1490177574));
        SetProj4Name(StringResolver.GetString(1490177593));
    }

    protected override void OnForward(double[] source, double[] target, int start, int count)
    {
        // conformal.Forward works in place, so the pairs are first copied into target. With
        // start=3 and count=2, elements 6 to 9 are copied.
        Array.Copy(source, start * 2, target, start * 2, count * 2);
        conformal.Forward(target, start, count);
        for (int i = start; i < start + count; i++)
        {
            int x = i * 2;
            int y = i * 2 + 1;
            double latitude = target[y];
            double longitude = target[x];
            double sinLatitude = Math.Sin(latitude);
            double cosLatitude = Math.Cos(latitude);
            double cosLongitude = Math.Cos(longitude);
            // This is the stereographic point scale 2R/(1 + sinφ0·sinφ + cosφ0·cosφ·cosλ), times
            // ScaleFactor(). At the origin (φ=φ0, λ=0) the denominator is 2, so the scale is
            // ScaleFactor()·R.
            double scale = ScaleFactor() * doubleRadius / (1d + sinOrigin * sinLatitude + cosOrigin * cosLatitude * cosLongitude);
            target[x] = scale * cosLatitude * Math.Sin(longitude);
            target[y] = scale * (cosOrigin * sinLatitude - sinOrigin * cosLatitude * cosLongitude);
        }
    }

    /// <summary>
    /// Divides the source coordinates by ScaleFactor() in place, so the caller's array is changed.
    /// </summary>
    protected override void OnInverse(double[] source, double[] target, int start, int count)
    {
        for (int i = start; i < start + count; i++)
        {
            int x = i * 2;
            int y = i * 2 + 1;
            source[x] /= ScaleFactor();
            source[y] /= ScaleFactor();
            double rho = MathUtil.Hypotenuse(source[x], source[y]);
            // A zero distance is the projection centre; there the Asin and Atan2 terms would
            // divide by rho, so the origin is returned directly.
            if (rho > 0d)
            {
                // This is the angular distance from the centre, c = 2·atan(ρ/2R), which reverses
                // the forward scale formula.
                double angle = 2d * Math.Atan2(rho, doubleRadius);
                double sinAngle = Math.Sin(angle);
                double cosAngle = Math.Cos(angle);
                target[y] = Math.Asin(cosAngle * sinOrigin + source[y] * sinAngle * cosOrigin / rho);
                target[x] = Math.Atan2(source[x] * sinAngle, rho * cosOrigin * cosAngle - source[y] * sinOrigin * sinAngle);
            }
            else
            {
                target[y] = originLatitude;
                target[x] = 0d;
            }
        }
        conformal.Inverse(target, start, count);
    }

    protected override void Initialize(ResourceHandle2 parameters)
    {
        double radius = 0d;
        // The constructor fills originLatitude and radius through the ref arguments. The sines and
        // the doubled radius below depend on those values, so they must be computed after it.
        conformal = new ConformalProjection2(EccentricityValue(), GetOriginLatitude(), ref originLatitude, ref radius);
        sinOrigin = Math.Sin(originLatitude);
        cosOrigin = Math.Cos(originLatitude);
        doubleRadius = 2d * radius;
    }
}
