/*
 * Maps between geographic and plane coordinates using a series built from the eccentricity
 * squared, with a separate inverse governed by the shape values m and n. Initialize always builds
 * the en coefficients and, when IsEllipsoid is false, fixes m = 0 and n = 1 and derives the scale
 * factors. Otherwise m and n must come from SetShapeM and SetShapeN, followed by ComputeScale,
 * before cx and cy can be used. Points are interleaved, with longitude or x at index 2i and
 * latitude or y at 2i+1.
 */
using System;

internal class NarrowStageFilter : DualStepSolver
{
    private const double EPS10 = 1e-10;
    private const double HALFPI = 1.5707963267948966;

    double cx;
    double cy;
    double[] en;
    double m;
    double n;

    public NarrowStageFilter() : base()
    {
        SetName(StringResolver.GetString(1490171858));
        SetDescription(StringResolver.GetString(1490171879));
    }

    protected override void ApplyForwardFallback(double[] lp, double[] xy, int block, int num)
    {
        int i = block;
        while (i < block + num)
        {
            int lat = i * 2 + 1;
            int lam = i * 2;
            int x = i * 2;
            int y = i * 2 + 1;
            double s, c;
            xy[y] = MathUtil.EvaluateTrigSeries(lp[lat], s = Math.Sin(lp[lat]), c = Math.Cos(lp[lat]), en);
            // The longitude is scaled by cos(phi) / sqrt(1 - e^2 sin^2(phi)).
            xy[x] = lp[lam] * c / Math.Sqrt(1.0 - EccentricitySquared() * s * s);
            i++;
        }
    }

    protected override void ApplyInverseFallback(double[] xy, double[] lp, int block, int num)
    {
        for (int i = block; i < block + num; i++)
        {
            int lat = i * 2 + 1;
            int lam = i * 2;
            int x = i * 2;
            int y = i * 2 + 1;
            // xy[y] is divided in place, so the caller's input array is changed.
            xy[y] /= cy;
            // With m = 0 and n = 1 the latitude is just the scaled y; otherwise an arcsine of (m*y
            // + sin y)/n is taken.
            lp[lat] = m > 0.0 ? MathUtil.SafeArcSin((m * xy[y] + Math.Sin(xy[y])) / n)
                : n != 1.0 ? MathUtil.SafeArcSin(Math.Sin(xy[y]) / n) : xy[y];
            // With m = 0 and n = 1, cx and cy are both 1, so the longitude is x / cos(y).
            lp[lam] = xy[x] / (cx * (m + Math.Cos(xy[y])));
        }
    }

    protected override void ApplyForwardCore(double[] lp, double[] xy, int block, int num)
    {
        int i = block;
        while (i < block + num)
        {
            int lat = i * 2 + 1;
            int lam = i * 2;
            int x = i * 2;
            int y = i * 2 + 1;
            double s, c;
            xy[y] = MathUtil.EvaluateTrigSeries(lp[lat], s = Math.Sin(lp[lat]), c = Math.Cos(lp[lat]), en);
            xy[x] = lp[lam] * c / Math.Sqrt(1.0 - EccentricitySquared() * s * s);
            i++;
        }
    }

    protected override void ApplyInverseCore(double[] xy, double[] lp, int block, int num)
    {
        for (int i = block; i < block + num; i++)
        {
            int lat = i * 2 + 1;
            int lam = i * 2;
            int x = i * 2;
            int y = i * 2 + 1;
            double s;
            if ((s = Math.Abs(lp[lat] = MathUtil.EvaluateClenshawSeries(xy[y], EccentricitySquared(), en))) < HALFPI)
            {
                s = Math.Sin(lp[lat]);
                lp[lam] = xy[x] * Math.Sqrt(1.0 - EccentricitySquared() * s * s) / Math.Cos(lp[lat]);
            }
            else if (s - EPS10 < HALFPI)
            {
                lp[lam] = 0.0;
            }
            else
            {
                lp[lam] = double.NaN;
                lp[lat] = double.NaN;
            }
        }
    }

    /// <summary>
    /// Must run after m and n are set; for example, m = 0 and n = 1 give cy = 1 and cx = 1.
    /// </summary>
    protected void ComputeScale()
    {
        cy = Math.Sqrt((m + 1.0) / n);
        cx = cy / (m + 1.0);
    }

    protected override void Initialize(ResourceHandle2 handle)
    {
        en = MathUtil.BuildCoefficients(EccentricitySquared());
        if (!IsEllipsoid())
        {
            n = 1.0;
            m = 0.0;
            ComputeScale();
        }
    }

    protected double GetShapeM() => m;

    protected void SetShapeM(double value)
    {
        m = value;
    }

    protected double GetShapeN() => n;

    protected void SetShapeN(double value)
    {
        n = value;
    }
}
