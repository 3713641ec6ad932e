/*
 * Projects between geographic coordinates in radians and a plane on which each point keeps its
 * great-circle distances to two control points. Initialize derives the separation, azimuth and
 * rotation terms from those two points. OnForward places a point from its two distances by
 * triangle construction. OnInverse measures plane distances back to the control positions and
 * rotates the result into geographic coordinates. Initialize must run before either transform,
 * since both read only its fields.
 */
using System;

internal sealed class GeodesicSolver2 : ProjectionBase
{
    private double cosAlpha;
    private double crossTerm;
    private double cosLat1;
    private double cosLat2;
    private double cosLat1SinLat2;
    /// <summary>
    /// After Initialize this holds half the longitude difference between the two points.
    /// </summary>
    private double deltaLon;
    private double halfDistance;
    private double lonOffset;
    private double angleOffset;
    private double halfInvDistance;
    private double halfInvSinHalfDistance;
    private double sinAlpha;
    private double sinLat1CosLat2;
    private double sinLat1;
    private double sinLat2;
    private double tanHalfDistance;
    /// <summary>
    /// Holds the angular separation of the two points, then its square once Initialize finishes;
    /// OnForward reads the square.
    /// </summary>
    private double distance;

    public GeodesicSolver2()
    {
        SetProjectionName(StringResolver.GetString(1490171763));
        SetProj4Name(StringResolver.GetString(1490171655));
    }

    protected override void Initialize(ResourceHandle2 handle)
    {
        double azimuth;
        double lat1 = handle.GetTrueScaleLatitudeRadians();
        double lon1 = handle.GetFirstPointLongitude();
        double lat2 = handle.GetSecondPointLatitude();
        double lon2 = handle.GetSecondPointLongitude();
        // Coincident points give a zero separation, which would make halfInvDistance infinite, so
        // they are rejected with code -25.
        if (lat1 == lat2 && lon1 == lon2)
        {
            throw new ProjectionException(-25);
        }
        AssignCentralMeridian(MathUtil.WrapAngle(0.5 * (lon1 + lon2)));
        deltaLon = MathUtil.WrapAngle(lon2 - lon1);
        cosLat1 = Math.Cos(lat1);
        cosLat2 = Math.Cos(lat2);
        sinLat1 = Math.Sin(lat1);
        sinLat2 = Math.Sin(lat2);
        cosLat1SinLat2 = cosLat1 * sinLat2;
        sinLat1CosLat2 = sinLat1 * cosLat2;
        crossTerm = cosLat1 * cosLat2 * Math.Sin(deltaLon);
        // Angular separation by the spherical law of cosines.
        distance = MathUtil.SafeArcCos(sinLat1 * sinLat2 + cosLat1 * cosLat2 * Math.Cos(deltaLon));
        halfDistance = 0.5 * distance;
        // Initial azimuth from the first point toward the second.
        azimuth = Math.Atan2(cosLat2 * Math.Sin(deltaLon), cosLat1 * sinLat2 - sinLat1 * cosLat2 * Math.Cos(deltaLon));
        cosAlpha = Math.Cos(MathUtil.SafeArcSin(cosLat1 * Math.Sin(azimuth)));
        sinAlpha = Math.Sin(MathUtil.SafeArcSin(cosLat1 * Math.Sin(azimuth)));
        angleOffset = MathUtil.WrapAngle(Math.Atan2(cosLat1 * Math.Cos(azimuth), sinLat1) - halfDistance);
        // Halved only after the full difference has fed crossTerm, distance and azimuth; lonOffset
        // and OnForward use the half.
        deltaLon *= 0.5;
        lonOffset = 1.5707963267948966 - Math.Atan2(Math.Sin(azimuth) * sinLat1, Math.Cos(azimuth)) - deltaLon;
        tanHalfDistance = Math.Tan(halfDistance);
        halfInvSinHalfDistance = 0.5 / Math.Sin(halfDistance);
        halfInvDistance = 0.5 / distance;
        // Squared last because halfDistance and halfInvDistance need the plain separation.
        distance *= distance;
    }

    protected override void OnForward(double[] input, double[] output, int start, int count)
    {
        for (int i = start; i < start + count; i++)
        {
            double dist1;
            double dist2;
            double diff;
            int yOut;
            double sinLat;
            double cosLat;
            int yIn = i * 2 + 1;
            int xIn = i * 2;
            int xOut = i * 2;
            yOut = i * 2 + 1;
            sinLat = Math.Sin(input[yIn]);
            cosLat = Math.Cos(input[yIn]);
            // With the input longitude counted from the midpoint meridian, these are the longitude
            // offsets to the first and second point.
            double lonPlus = input[xIn] + deltaLon;
            double lonMinus = input[xIn] - deltaLon;
            dist1 = MathUtil.SafeArcCos(sinLat1 * sinLat + cosLat1 * cosLat * Math.Cos(lonPlus));
            dist2 = MathUtil.SafeArcCos(sinLat2 * sinLat + cosLat2 * cosLat * Math.Cos(lonMinus));
            dist1 *= dist1;
            dist2 *= dist2;
            // For the first control point d1 is 0 and d2 is D, so x is -D²/(2D), that is -D/2.
            // diff becomes 2D², the root is 4D⁴ - 4D⁴ = 0, and y is 0.
            output[xOut] = halfInvDistance * (diff = dist1 - dist2);
            diff = distance - diff;
            output[yOut] = halfInvDistance * MathUtil.SafeSqrt(4d * distance * dist2 - diff * diff);
            // The sign of this test tells which side of the great circle through both points the
            // input lies on; the negative side gets a negative y.
            if (crossTerm * sinLat - cosLat * (cosLat1SinLat2 * Math.Sin(lonPlus) - sinLat1CosLat2 * Math.Sin(lonMinus)) < 0d)
            {
                output[yOut] = -output[yOut];
            }
        }
    }

    protected override void OnInverse(double[] input, double[] output, int start, int count)
    {
        for (int i = start; i < start + count; i++)
        {
            int y = i * 2 + 1;
            int x = i * 2;
            double sum, cosLat;
            // Cosines of the plane distances to the control positions at x = -halfDistance and x =
            // +halfDistance.
            double cosDist1 = Math.Cos(MathUtil.Hypotenuse(input[y], input[x] + halfDistance));
            double cosDist2 = Math.Cos(MathUtil.Hypotenuse(input[y], input[x] - halfDistance));
            sum = cosDist1 + cosDist2;
            double diff = cosDist1 - cosDist2;
            output[x] = -Math.Atan2(diff, sum * tanHalfDistance);
            output[y] = MathUtil.SafeArcCos(MathUtil.Hypotenuse(tanHalfDistance * sum, diff) * halfInvSinHalfDistance);
            // The arccosine gives only non-negative angles, so the sign of the plane y restores
            // the side.
            if (input[y] < 0d)
            {
                output[y] = -output[y];
            }
            double sinLat = Math.Sin(output[y]);
            cosLat = Math.Cos(output[y]);
            // Rotates from the auxiliary frame, shifted by angleOffset, back to latitude and
            // longitude using sinAlpha and cosAlpha. sum is reused here for the cosine of the
            // shifted longitude.
            output[y] = MathUtil.SafeArcSin(sinAlpha * sinLat + cosAlpha * cosLat * (sum = Math.Cos(output[x] = output[x] - angleOffset)));
            output[x] = Math.Atan2(cosLat * Math.Sin(output[x]), sinAlpha * cosLat * sum - cosAlpha * sinLat) + lonOffset;
        }
    }
}
