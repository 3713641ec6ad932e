/*
 * Maps points in both directions through a projection. The forward step turns a scaled latitude
 * offset into a real power series, pairs it with longitude as a complex number and evaluates a
 * complex series. The inverse solves that complex series by Newton's method and then maps back
 * through a second real series. The constructor fills the three coefficient tables and sets the
 * names, Initialize sets the axis, origin and false offsets, and each point is an interleaved pair
 * in the arrays.
 */
using System;

internal sealed class ProjectionTransform2 : ProjectionBase
{
    /// <summary>
    /// Six complex coefficients stored as (real, imaginary) pairs and passed to MathUtil with
    /// degree 5 in both directions.
    /// </summary>
    private readonly double[][] complexCoefficients;

    /// <summary>
    /// Inverse latitude series, evaluated by Horner's rule and then multiplied by the converged
    /// real part.
    /// </summary>
    private readonly double[] latitudeCoefficients;

    /// <summary>
    /// Forward latitude series; multiplying by the scaled offset afterwards leaves the result
    /// without a constant term.
    /// </summary>
    private readonly double[] isometricCoefficients;

    public ProjectionTransform2()
    {
        SetProjectionName(StringResolver.GetString(1490171159));
        SetProj4Name(StringResolver.GetString(1490171180));
        complexCoefficients = new double[6][]
        {
            new double[2] { 0.7557853228, 0.0 },
            new double[2] { 0.249204646, 0.003371507 },
            new double[2] { -0.001541739, 0.04105856 },
            new double[2] { -0.10162907, 0.01727609 },
            new double[2] { -0.26623489, -0.36249218 },
            new double[2] { -0.6870983, -1.1651967 }
        };
        latitudeCoefficients = new double[9] { 1.5627014243, 0.5185406398, -0.03333098, -0.1052906, -0.0368594, 0.007317, 0.0122, 0.00394, -0.0013 };
        isometricCoefficients = new double[10] { 0.6399175073, -0.1358797613, 0.063294409, -0.02526853, 0.0117879, -0.0055161, 0.0026906, -0.001333, 0.00067, -0.00034 };
    }

    protected override void Initialize(ResourceHandle2 handle)
    {
        double radius = 6378388.0;
        double scale = 1.0;
        SetSemiMajorAxis(radius);
        // The inverse axis is scale / radius, that is 1 / 6378388.
        SetInverseSemiMajorAxis(scale / radius);
        AssignCentralMeridian(3.01941960595019);
        SetLatitudeOfOrigin(-0.7155849933176751);
        SetFalseEasting(2.51E+06);
        SetFalseNorthing(6.02315E+06);
    }

    /// <summary>
    /// Lon sits at even and lat at odd indexes of each pair. The input lat slot is overwritten with
    /// the scaled offset from GetOriginLatitude(), so xy does not keep its values.
    /// </summary>
    protected override void OnForward(double[] xy, double[] uv, int offset, int points)
    {
        for (int i = offset; i < offset + points; i++)
        {
            int latIndex = i * 2 + 1;
            int lonIndex = i * 2;
            double[] z = new double[2];
            // For example, a latitude equal to GetOriginLatitude() gives 0 here, so the real part
            // becomes 0.
            xy[latIndex] = (xy[latIndex] - GetOriginLatitude()) * 2.0626480624709638;
            z[0] = isometricCoefficients[9];
            // Horner's rule from index 9 down; the later multiply by the offset makes a degree-10
            // polynomial.
            for (int k = 8; k >= 0; k--)
            {
                z[0] = isometricCoefficients[k] + xy[latIndex] * z[0];
            }
            z[0] *= xy[latIndex];
            z[1] = xy[lonIndex];
            // The real part carries the latitude series and the imaginary part carries the
            // longitude.
            z = MathUtil.ClenshawComplex(z, complexCoefficients, 5);
            // The imaginary result goes to the even slot and the real result to the odd slot.
            uv[lonIndex] = z[1];
            uv[latIndex] = z[0];
        }
    }

    protected override void OnInverse(double[] xy, double[] uv, int offset, int points)
    {
        for (int i = offset; i < offset + points; i++)
        {
            int latIndex = i * 2 + 1;
            int lonIndex = i * 2;
            double[] z = new double[2];
            double[] step = new double[2];
            // Newton's method starts from the projected pair itself, with the odd slot as the real
            // part and the even slot as the imaginary part.
            z[0] = xy[latIndex];
            z[1] = xy[lonIndex];
            int iterations = 20;
            for (; iterations > 0; iterations--)
            {
                double[] w = MathUtil.ClenshawComplexWithDerivative(z, complexCoefficients, 5, out double[] dw);
                w[0] -= xy[latIndex];
                w[1] -= xy[lonIndex];
                double denominator = dw[0] * dw[0] + dw[1] * dw[1];
                step[0] = -(w[0] * dw[0] + w[1] * dw[1]) / denominator;
                z[0] += step[0];
                step[1] = -(w[1] * dw[0] - w[0] * dw[1]) / denominator;
                z[1] += step[1];
                // Stops once the summed absolute step is at most 1E-10, so no more than 20 passes
                // run.
                if (Math.Abs(step[0]) + Math.Abs(step[1]) <= 1E-10)
                {
                    break;
                }
            }
            // iterations reaches 0 only when all 20 passes finish without the break, since a break
            // leaves it positive.
            if (iterations > 0)
            {
                uv[lonIndex] = z[1];
                uv[latIndex] = latitudeCoefficients[8];
                for (int k = 7; k >= 0; k--)
                {
                    uv[latIndex] = latitudeCoefficients[k] + z[0] * uv[latIndex];
                }
                // 0.484813681109536 is the reciprocal of the forward factor 2.0626480624709638, so
                // this undoes the forward scaling before GetOriginLatitude() is added back.
                uv[latIndex] = GetOriginLatitude() + z[0] * uv[latIndex] * 0.484813681109536;
            }
            else
            {
                // A point that does not converge gets double.MaxValue in both slots.
                uv[latIndex] = double.MaxValue;
                uv[lonIndex] = double.MaxValue;
            }
        }
    }
}
