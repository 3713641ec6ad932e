/*
 * Converts between geographic coordinates and plane coordinates for a projection whose centre lies
 * on the latitude of origin, using the cosine of each point's angular distance from that centre.
 * Initialize classifies the centre as north pole, south pole, equator or oblique, and caches its
 * sine and cosine for the oblique case. OnForward and OnInverse then branch on that mode for every
 * point. Both work on interleaved arrays where point i keeps longitude or x at index 2i and
 * latitude or y at 2i+1, processing points block through block+num-1.
 */
using System;

internal sealed class AzimuthalProjection : ProjectionBase
{
    private const double EPS10 = 1e-10;
    private const double HALFPI = 1.5707963267948966;

    double cosph0; /* cos(phi0) */
    Aspect mode;
    double sinph0; /* sin(phi0) */

    public AzimuthalProjection() : base()
    {
        SetName(StringResolver.GetString(1490176102));
        SetDescription(StringResolver.GetString(1490176123));
    }

    protected override void OnForward(double[] lp, double[] xy, int block, int num)
    {
        for (int i = block; i < block + num; i++)
        {
            int lat = i * 2 + 1;
            int lam = i * 2;
            int x = i * 2;
            int y = i * 2 + 1;
            double sinphi = Math.Sin(lp[lat]);
            double cosphi = Math.Cos(lp[lat]);
            double coslam = Math.Cos(lp[lam]);
            // xy[y] temporarily holds the cosine of the point's angular distance from the centre.
            switch (mode)
            {
                case Aspect.EQUIT:
                    xy[y] = cosphi * coslam;
                    break;
                case Aspect.OBLIQ:
                    xy[y] = this.sinph0 * sinphi + cosph0 * cosphi * coslam;
                    break;
                case Aspect.S_POLE:
                    xy[y] = -sinphi;
                    break;
                case Aspect.N_POLE:
                    xy[y] = sinphi;
                    break;
            }
            // Points 90 degrees or more from the centre, and those just short of it, would divide
            // by zero or flip sign, so they become NaN.
            if (xy[y] <= EPS10)
            {
                xy[x] = double.NaN;
                xy[y] = double.NaN;
            }
            else
            {
                // The scale 1/cos(z) is stored in xy[y] and reused below; for example, in
                // equatorial mode at latitude 0 and longitude 45 degrees, cos(z) is about 0.7071,
                // giving x = 1.414 * 1 * 0.7071 = 1 and y = 1.414 * 0 = 0.
                xy[x] = (xy[y] = 1.0 / xy[y]) * cosphi * Math.Sin(lp[lam]);

                switch (mode)
                {
                    case Aspect.EQUIT:
                        xy[y] *= sinphi;
                        break;
                    case Aspect.OBLIQ:
                        xy[y] *= this.cosph0 * sinphi - this.sinph0 * cosphi * coslam;
                        break;
                    case Aspect.N_POLE:
                        // Negating coslam makes y grow southward from the north pole; in
                        // south-pole mode it is left positive.
                        coslam = -coslam;
                        xy[y] *= cosphi * coslam;
                        break;
                    case Aspect.S_POLE:
                        xy[y] *= cosphi * coslam;
                        break;
                }
            }
        }
    }

    protected override void OnInverse(double[] xy, double[] lp, int block, int num)
    {
        for (int i = block; i < block + num; i++)
        {
            int lat = i * 2 + 1;
            int lam = i * 2;
            int x = i * 2;
            int y = i * 2 + 1;
            // rh is the distance from the plane origin, and atan(rh) is the angular distance z
            // from the centre, parked in lp[lat] until each case replaces it.
            double rh = MathUtil.Hypotenuse(xy[x], xy[y]);
            double sinz = Math.Sin(lp[lat] = Math.Atan(rh));
            double cosz = Math.Sqrt(1.0 - sinz * sinz);
            // At the origin the direction is undefined, so the centre itself is returned.
            if (Math.Abs(rh) <= EPS10)
            {
                lp[lat] = LatitudeOfOrigin();
                lp[lam] = 0.0;
                continue;
            }

            switch (mode)
            {
                case Aspect.OBLIQ:
                    lp[lat] = cosz * this.sinph0 + xy[y] * sinz * this.cosph0 / rh;
                    // Rounding can push the sine slightly past 1, so it is clamped to a pole
                    // instead of handing Asin an out-of-range value.
                    if (Math.Abs(lp[lat]) >= 1.0)
                    {
                        lp[lat] = lp[lat] > 0 ? HALFPI : -HALFPI;
                    }
                    else
                    {
                        lp[lat] = Math.Asin(lp[lat]);
                    }

                    // xy is overwritten in place here and below, so callers lose their input x and
                    // y values.
                    xy[y] = (cosz - this.sinph0 * Math.Sin(lp[lat])) * rh;
                    xy[x] *= sinz * this.cosph0;
                    break;
                case Aspect.EQUIT:
                    lp[lat] = xy[y] * sinz / rh;
                    if (Math.Abs(lp[lat]) >= 1.0)
                    {
                        lp[lat] = lp[lat] > 0 ? HALFPI : -HALFPI;
                    }
                    else
                    {
                        lp[lat] = Math.Asin(lp[lat]);
                    }

                    xy[y] = cosz * rh;
                    xy[x] *= sinz;
                    break;
                case Aspect.S_POLE:
                    lp[lat] -= HALFPI;
                    break;
                case Aspect.N_POLE:
                    lp[lat] = HALFPI - lp[lat];
                    xy[y] = -xy[y];
                    break;
            }
            // Every mode leaves xy[x] and xy[y] scaled so that Atan2 gives the longitude.
            lp[lam] = Math.Atan2(xy[x], xy[y]);
        }
    }

    protected override void Initialize(ResourceHandle2 handle)
    {
        // A latitude of origin within EPS10 of plus or minus pi/2 selects a polar mode; for
        // example, pi/2 gives N_POLE.
        if (Math.Abs(Math.Abs(LatitudeOfOrigin()) - HALFPI) < EPS10)
        {
            mode = LatitudeOfOrigin() < 0.0 ? Aspect.S_POLE : Aspect.N_POLE;
        }
        else if (Math.Abs(LatitudeOfOrigin()) < EPS10)
        {
            mode = Aspect.EQUIT;
        }
        else
        {
            // Only the oblique formulas read sinph0 and cosph0, so the other modes leave them
            // unset.
            mode = Aspect.OBLIQ;
            sinph0 = Math.Sin(LatitudeOfOrigin());
            cosph0 = Math.Cos(LatitudeOfOrigin());
        }
    }
}
