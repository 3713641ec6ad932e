/*
 * Maps longitude/latitude pairs to planar x/y and back with a cylindrical formula whose scale
 * factors come from SetParameters. Both arrays hold interleaved pairs, with longitude or x at
 * index 2i and latitude or y at 2i+1, and each transform handles points start through
 * start+count-1. Initialize sets the defaults (2, 2, false); until SetParameters runs, every scale
 * field is zero.
 */
using System;

internal class CylindricalProjection : ProjectionBase
{
    private double latitudeFactor;

    private double longitudeScale;

    private double northingScale;

    private bool useTangent;

    public CylindricalProjection()
    {
        this.SetProjectionName(StringResolver.GetString(1490170898));
        this.SetProj4Name(StringResolver.GetString(1490170916));
    }

    protected override void OnForward(double[] P, double[] path, int start, int numPts)
    {
        int i = start;
        while (i < start + numPts)
        {
            // num and num3 address the same slot, the latitude or y of point i.
            int num = i * 2 + 1;
            int num2 = i * 2;
            int num3 = i * 2 + 1;
            // x starts from the unscaled latitude. The next lines then scale latitude in place, so
            // the caller's P comes back with latitudes multiplied by latitudeFactor.
            path[num2] = this.longitudeScale * P[num2] * Math.Cos(P[num]);
            path[num3] = this.northingScale;
            P[num] *= this.latitudeFactor;
            double num4 = Math.Cos(P[num]);
            // With the defaults, the sine branch gives x = lon·cos(lat)/cos(lat/2) and y =
            // 2·sin(lat/2), so lat = 0 maps to (lon, 0).
            if (this.useTangent)
            {
                path[num2] *= num4 * num4;
                path[num3] *= Math.Tan(P[num]);
            }
            else
            {
                path[num2] /= num4;
                path[num3] *= Math.Sin(P[num]);
            }
            i++;
        }
    }

    protected override void OnInverse(double[] x, double[] c, int start, int count)
    {
        int i = start;
        while (i < start + count)
        {
            int num = i * 2 + 1;
            int num2 = i * 2;
            int num3 = i * 2 + 1;
            // Divides the caller's y in place, then reverses the sine or tangent step to recover
            // the scaled latitude. num6 keeps its cosine so the longitude factor from OnForward
            // can be undone after latitude is unscaled.
            x[num3] /= this.northingScale;
            c[num] = this.useTangent ? Math.Atan(x[num3]) : MathUtil.SafeArcSin(x[num3]);
            double num6 = Math.Cos(c[num]);
            c[num] /= this.latitudeFactor;
            c[num2] = x[num2] / (this.longitudeScale * Math.Cos(c[num]));
            if (this.useTangent)
            {
                c[num2] /= num6 * num6;
            }
            else
            {
                c[num2] *= num6;
            }
            i++;
        }
    }

    protected override void Initialize(ResourceHandle2 coordinate)
    {
        this.SetParameters(2.0, 2.0, false);
    }

    protected void SetParameters(double northing, double latitudeDivisor, bool tangent)
    {
        // With the defaults 2 and 2, longitudeScale = 1, northingScale = 2 and latitudeFactor =
        // 0.5.
        this.longitudeScale = latitudeDivisor / northing;
        this.northingScale = northing;
        this.latitudeFactor = 1.0 / latitudeDivisor;
        this.useTangent = tangent;
    }
}
