/*
 * Numeric helpers for angles and latitudes on an ellipsoid. The Safe methods absorb inputs that
 * rounding pushes just outside a function's domain, and WrapAngle folds angles into a ±π range.
 * ComputeSeriesCoefficients makes the three weights EvaluateSineSeries applies, while three
 * methods forward straight to MeridianMath. The rest are closed-form or iterative latitude terms
 * and two complex polynomial evaluators over [real, imaginary] pairs.
 */
using System;

internal static class MathUtil
{
    public static double SafeArcSin(double value)
    {
        double abs = Math.Abs(value);
        // Magnitudes from 1 up to 1 + 1e-14 count as rounding error and snap to ±π/2; larger ones
        // give NaN, and a NaN input reaches Math.Asin.
        if (abs >= 1.0)
        {
            if (abs > 1.00000000000001)
            {
                return double.NaN;
            }
            return value < 0.0 ? -Math.PI / 2.0 : Math.PI / 2.0;
        }
        return Math.Asin(value);
    }

    public static double SafeArcCos(double value)
    {
        // Same tolerance: -1.000000000000005 gives π, 1.0 gives 0.
        double abs = Math.Abs(value);
        if (abs >= 1.0)
        {
            if (abs > 1.00000000000001)
            {
                return double.NaN;
            }
            return value < 0.0 ? Math.PI : 0.0;
        }
        return Math.Acos(value);
    }

    public static double SafeSqrt(double value)
    {
        // Zero and negative residue give 0 instead of NaN.
        if (value <= 0.0)
        {
            return 0.0;
        }
        return Math.Sqrt(value);
    }

    public static double SafeAtan2(double y, double x)
    {
        // Below 1e-50 on both axes the direction is undefined, so 0 is returned.
        if (Math.Abs(y) < 1e-50 && Math.Abs(x) < 1e-50)
        {
            return 0.0;
        }
        return Math.Atan2(y, x);
    }

    public static double Hypotenuse(double x, double y)
    {
        return Math.Sqrt(x * x + y * y);
    }

    public static double WrapAngle(double angle)
    {
        // Angles within [-π, π] return unchanged, so +π stays +π; others land in [-π, π). Example:
        // 4 becomes 7.1416, one 2π is removed, minus π gives -2.2832.
        if (Math.Abs(angle) <= Math.PI)
        {
            return angle;
        }
        angle += Math.PI;
        angle -= 2.0 * Math.PI * Math.Floor(angle / (2.0 * Math.PI));
        angle -= Math.PI;
        return angle;
    }

    public static double[] ComputeSeriesCoefficients(double n)
    {
        // Index 0 has terms in n, n² and n³, index 1 in n² and n³, index 2 only n³; n = 0 gives
        // all zeros.
        double[] coefficients = new double[] { n * 0.3333333333333333, 0.0, 0.0 };
        double power = n * n;
        coefficients[0] += power * 0.17222222222222222;
        coefficients[1] = power * 0.06388888888888888;
        power *= n;
        coefficients[0] += power * 0.10257936507936508;
        coefficients[1] += power * 0.0664021164021164;
        coefficients[2] = power * 0.016415012942191543;
        return coefficients;
    }

    public static double EvaluateSineSeries(double angle, double[] coefficients)
    {
        // Needs three coefficients; all zeros return the angle unchanged.
        double twice = angle + angle;
        return angle
            + coefficients[0] * Math.Sin(twice)
            + coefficients[1] * Math.Sin(twice + twice)
            + coefficients[2] * Math.Sin(twice + twice + twice);
    }

    public static double[] BuildCoefficients(double eccentricitySquared)
    {
        return MeridianMath.MeridianSeriesCoefficients(eccentricitySquared);
    }

    public static double EvaluateTrigSeries(double phi, double sinPhi, double cosPhi, double[] coefficients)
    {
        return MeridianMath.MeridianArcSeries(phi, sinPhi, cosPhi, coefficients);
    }

    public static double EvaluateClenshawSeries(double arc, double eccentricitySquared, double[] coefficients)
    {
        return MeridianMath.InverseMeridianLatitude(arc, eccentricitySquared, coefficients);
    }

    public static double AuthalicQ(double sinPhi, double eccentricity, double oneMinusEccentricitySquared)
    {
        // Below 1e-7 the 0.5 / eccentricity factor is avoided by using the limit: as e tends to 0
        // the log term tends to sinPhi, so the bracket nears 2·sinPhi.
        if (eccentricity >= 1e-07)
        {
            double con = eccentricity * sinPhi;
            return oneMinusEccentricitySquared * (sinPhi / (1.0 - con * con) - 0.5 / eccentricity * Math.Log((1.0 - con) / (1.0 + con)));
        }
        return sinPhi + sinPhi;
    }

    public static double ComputeIsometricTerm(double phi, double sinPhi, double eccentricity)
    {
        // sinPhi is reused as e·sinφ; with e = 0 the divisor is 1.
        sinPhi *= eccentricity;
        return Math.Tan(0.5 * (Math.PI / 2.0 - phi)) / Math.Pow((1.0 - sinPhi) / (1.0 + sinPhi), 0.5 * eccentricity);
    }

    public static double ComputeRadiusOfCurvature(double sinPhi, double semiMajorAxis, double eccentricitySquared)
    {
        return semiMajorAxis / Math.Sqrt(1.0 - eccentricitySquared * sinPhi * sinPhi);
    }

    public static double InverseIsometricLatitude(double ts, double eccentricity)
    {
        double halfEccentricity = 0.5 * eccentricity;
        // Starts from the e = 0 solution, then refines by fixed-point steps.
        double phi = Math.PI / 2.0 - 2.0 * Math.Atan(ts);
        int iterations = 15;
        int remaining;
        do
        {
            double con = eccentricity * Math.Sin(phi);
            double deltaPhi = Math.PI / 2.0 - 2.0 * Math.Atan(ts * Math.Pow((1.0 - con) / (1.0 + con), halfEccentricity)) - phi;
            phi += deltaPhi;
            // The negated comparison also ends the loop on a NaN step, leaving phi NaN.
            if (!(Math.Abs(deltaPhi) > 1e-10))
            {
                break;
            }
            // Only passes that fail to converge decrement, so 15 of them reach 0 and give NaN.
            remaining = iterations - 1;
            iterations = remaining;
        }
        while (remaining > 0);

        if (iterations <= 0)
        {
            return double.NaN;
        }
        return phi;
    }

    public static double[] ClenshawComplex(double[] argument, double[][] coefficients, int count)
    {
        // Horner evaluation with complex products: from coefficients[count], each step forms c_k +
        // z·result, and the last multiply by z yields the sum of c_k·z^(k+1). Example count = 1:
        // c1, then c0 + z·c1, then c0·z + c1·z².
        int length = coefficients[count].Length;
        double[] result = new double[length];
        Array.Copy(coefficients[count], result, length);
        double previous;
        while (count-- > 0)
        {
            result[0] = coefficients[count][0] + argument[0] * (previous = result[0]) - argument[1] * result[1];
            result[1] = coefficients[count][1] + argument[0] * result[1] + argument[1] * previous;
        }
        result[0] = argument[0] * (previous = result[0]) - argument[1] * result[1];
        result[1] = argument[0] * result[1] + argument[1] * previous;
        return result;
    }

    public static double[] ClenshawComplexWithDerivative(double[] argument, double[][] coefficients, int count, out double[] derivative)
    {
        double previous;
        double[] deriv = new double[2];
        // deriv follows the derivative Σ(k+1)·c_k·z^k using sum before each update; count = 1 ends
        // with c0 + 2c1·z.
        bool first = true;
        double[] sum = (double[])coefficients[count].Clone();
        while (count-- > 0)
        {
            if (first)
            {
                first = false;
                // The clone keeps deriv apart from sum; with count = 0 deriv stays zero until the
                // final step makes it c0.
                deriv = (double[])sum.Clone();
            }
            else
            {
                previous = deriv[0];
                deriv[0] = sum[0] + argument[0] * previous - argument[1] * deriv[1];
                deriv[1] = sum[1] + argument[0] * deriv[1] + argument[1] * previous;
            }
            sum[0] = coefficients[count][0] + argument[0] * (previous = sum[0]) - argument[1] * sum[1];
            sum[1] = coefficients[count][1] + argument[0] * sum[1] + argument[1] * previous;
        }
        deriv[0] = sum[0] + argument[0] * (previous = deriv[0]) - argument[1] * deriv[1];
        deriv[1] = sum[1] + argument[0] * deriv[1] + argument[1] * previous;
        sum[0] = argument[0] * (previous = sum[0]) - argument[1] * sum[1];
        sum[1] = argument[0] * sum[1] + argument[1] * previous;
        derivative = deriv;
        return sum;
    }
}
