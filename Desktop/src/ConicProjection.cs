/*
 * Converts between longitude/latitude and x/y for a conic-type projection with one standard
 * parallel, where each parallel maps to a circle about a common apex. Point i sits at index 2i and
 * 2i+1. Each pass handles @as points from index p, reading a and writing e. Initialize runs first:
 * with a positive eccentricity squared it fills the ellipsoid fields that the Core methods use,
 * and otherwise it fills sphericalRadius for the Fallback methods.
 */
using System;

internal sealed class ConicProjection : DualStepSolver
{
	private double ellipticRadius;

	private double sphericalRadius;

	private double[] meridianCoefficients;

	private double meridianArc;

	private double standardParallel;

	public ConicProjection()
	{
		SetName(StringResolver.GetString(1490177698));
		SetProj4Name(StringResolver.GetString(1490177718));
	}

	protected override void ApplyForwardCore(double[] a, double[] e, int p, int @as)
	{
		for (int bb = p; bb < p + @as; bb++)
		{
			double @do = a[((bb << 1) | 1)];
			double id = Math.Sin(@do);
			double num = Math.Cos(@do);
			double num2 = ellipticRadius + meridianArc - MathUtil.EvaluateTrigSeries(@do, id, num, meridianCoefficients);
			@do = num * a[bb << 1] / (num2 * Math.Sqrt(1.0 - GetEccentricitySquared() * id * id));
			e[bb << 1] = num2 * Math.Sin(@do);
			e[(bb << 1) | 1] = ellipticRadius - num2 * Math.Cos(@do);
		}
	}

	protected override void ApplyForwardFallback(double[] a, double[] e, int p, int @as)
	{
		for (int bb = p; bb < p + @as; bb++)
		{
			double @do = sphericalRadius + standardParallel - a[(bb << 1) | 1];
			// Within 1E-10 of the apex the output is set to (0, 0) instead of dividing by a
			// near-zero radius.
			if (Math.Abs(@do) > 1E-10)
			{
				double num2;
				e[bb << 1] = @do * Math.Sin(num2 = a[bb << 1] * Math.Cos(a[(bb << 1) | 1]) / @do);
				e[(bb << 1) | 1] = sphericalRadius - @do * Math.Cos(num2);
			}
			else
			{
				e[bb << 1] = (e[(bb << 1) | 1] = 0.0);
			}
		}
	}

	protected override void ApplyInverseFallback(double[] a, double[] e, int p, int @as)
	{
		for (int bb = p; bb < p + @as; bb++)
		{
			// Overwrites the caller's y in a. The Core inverse does the same.
			a[(bb << 1) | 1] = sphericalRadius - a[(bb << 1) | 1];
			double num2 = MathUtil.Hypotenuse(a[bb << 1], a[(bb << 1) | 1]);
			e[(bb << 1) | 1] = sphericalRadius + standardParallel - num2;
			// The strict test comes first, so any overshoot past ±π/2 becomes NaN. Only latitudes
			// up to 1E-10 below a pole get longitude 0.
			if (Math.Abs(e[(bb << 1) | 1]) > 1.5707963267948966)
			{
				e[bb << 1] = (e[(bb << 1) | 1] = double.NaN);
			}
			else if (Math.Abs(Math.Abs(e[(bb << 1) | 1]) - 1.5707963267948966) <= 1E-10)
			{
				e[bb << 1] = 0.0;
			}
			else
			{
				e[bb << 1] = num2 * Math.Atan2(a[bb << 1], a[(bb << 1) | 1]) / Math.Cos(e[(bb << 1) | 1]);
			}
		}
	}

	protected override void ApplyInverseCore(double[] a, double[] e, int p, int @as)
	{
		for (int bb = p; bb < p + @as; bb++)
		{
			a[(bb << 1) | 1] = ellipticRadius - a[(bb << 1) | 1];
			double num = MathUtil.Hypotenuse(a[bb << 1], a[(bb << 1) | 1]);
			e[(bb << 1) | 1] = MathUtil.EvaluateClenshawSeries(ellipticRadius + meridianArc - num, GetEccentricitySquared(), meridianCoefficients);
			double num2;
			// Here the tolerance test follows the < π/2 test, so latitudes up to 1E-10 past a pole
			// still get longitude 0.
			if ((num2 = Math.Abs(e[(bb << 1) | 1])) < 1.5707963267948966)
			{
				num2 = Math.Sin(e[(bb << 1) | 1]);
				e[bb << 1] = num * Math.Atan2(a[bb << 1], a[(bb << 1) | 1]) * Math.Sqrt(1.0 - GetEccentricitySquared() * num2 * num2) / Math.Cos(e[(bb << 1) | 1]);
			}
			else if (Math.Abs(num2 - 1.5707963267948966) <= 1E-10)
			{
				e[bb << 1] = 0.0;
			}
			else
			{
				e[bb << 1] = (e[(bb << 1) | 1] = double.NaN);
			}
		}
	}

	protected override void Initialize(ResourceHandle2 a)
	{
		double num = default(double);
		standardParallel = a.GetStandardParallel1();
		// φ1 = 0 is rejected because sin φ1 and tan φ1 are divisors below.
		if (Math.Abs(standardParallel) < 1E-10)
		{
			throw new ProjectionException(-23);
		}
		if (GetEccentricitySquared() > 0.0)
		{
			meridianCoefficients = MathUtil.BuildCoefficients(GetEccentricitySquared());
			ellipticRadius = (num = Math.Sin(standardParallel));
			meridianArc = MathUtil.EvaluateTrigSeries(standardParallel, num, Math.Cos(standardParallel), meridianCoefficients);
			ellipticRadius = Math.Cos(standardParallel) / (Math.Sqrt(1.0 - GetEccentricitySquared() * ellipticRadius * ellipticRadius) * ellipticRadius);
		}
		else if (Math.Abs(standardParallel) + 1E-10 >= 1.5707963267948966)
		{
			sphericalRadius = 0.0;
		}
		else
		{
			// For example, φ1 = π/4 gives 1, so a forward point at latitude π/4 lies at radius 1 +
			// π/4 − π/4 = 1.
			sphericalRadius = 1.0 / Math.Tan(standardParallel);
		}
	}
}
