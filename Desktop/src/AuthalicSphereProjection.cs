/*
 * Converts interleaved longitude/latitude pairs in radians to planar x/y and back, with output
 * scaled so that a pole lands at y = π. Both passes walk points f through f+l-1, read o[2j] and
 * o[2j+1], and write the same slots of t. Points outside the mappable range become NaN rather than
 * throwing. Values that overshoot a boundary by less than Tolerance are clamped instead. The
 * inverse recovers latitude by solving a cubic with the cosine method.
 */
using System;

internal sealed class AuthalicSphereProjection : ProjectionBase
{
	private const double HalfPi = Math.PI / 2;
	private const double Tolerance = 1e-10;
	private const double Third = 0.3333333333333333;
	private const double PiSquared = 9.869604401089358;
	private const double HalfPiSquared = 4.934802200544679;
	private const double TwoPiSquared = 19.739208802178716;
	private const double TwoPi = 2d * Math.PI;
	private const double TwoTwentySevenths = 0.07407407407407407;
	private const double FourThirdsPi = 4.188790204786391;

	public AuthalicSphereProjection()
	{
		SetProjectionName(StringResolver.GetString(1490171603));
		SetProj4Name(StringResolver.GetString(1490171623));
	}

	protected override void OnForward(double[] o, double[] t, int f, int l)
	{
		for (int j = f; j < f + l; j++)
		{
			int lonIndex = j * 2;
			int latIndex = j * 2 + 1;
			// ratio is |lat| measured against π/2, so 1 means a pole; an overshoot within
			// Tolerance is clamped to 1 just below.
			double ratio = Math.Abs(o[latIndex] / HalfPi);
			if (ratio - Tolerance > 1d)
			{
				t[lonIndex] = double.NaN;
				t[latIndex] = double.NaN;
				continue;
			}

			if (ratio > 1d)
			{
				ratio = 1d;
			}

			// On the equator the longitude passes straight through as x.
			if (Math.Abs(o[latIndex]) <= Tolerance)
			{
				t[lonIndex] = o[lonIndex];
				t[latIndex] = 0d;
			}
			else if (Math.Abs(o[lonIndex]) <= Tolerance || Math.Abs(ratio - 1d) < Tolerance)
			{
				// Central meridian or pole: x is 0 and y = π·tan(asin(ratio)/2); at a pole ratio 1
				// gives π·tan(π/4) = π.
				t[lonIndex] = 0d;
				t[latIndex] = Math.PI * Math.Tan(0.5 * Math.Asin(ratio));
				if (o[latIndex] < 0d)
				{
					t[latIndex] = -t[latIndex];
				}
			}
			else
			{
				double al = 0.5 * Math.Abs(Math.PI / o[lonIndex] - o[lonIndex] / Math.PI);
				double al2 = al * al;
				double g = Math.Sqrt(1d - ratio * ratio);
				g /= ratio + g - 1d;
				double g2 = g * g;
				double p2 = g * (2d / ratio - 1d);
				p2 *= p2;
				t[lonIndex] = g - p2;
				g = p2 + al2;
				t[lonIndex] = Math.PI * (al * t[lonIndex] + Math.Sqrt(al2 * t[lonIndex] * t[lonIndex] - g * (g2 - p2))) / g;
				if (o[lonIndex] < 0d)
				{
					t[lonIndex] = -t[lonIndex];
				}

				t[latIndex] = Math.Abs(t[lonIndex] / Math.PI);
				t[latIndex] = 1d - t[latIndex] * (t[latIndex] + 2d * al);
				// A negative radicand within Tolerance is rounded to 0; anything further below
				// means there is no valid point.
				if (t[latIndex] < -Tolerance)
				{
					t[lonIndex] = double.NaN;
					t[latIndex] = double.NaN;
				}
				else if (t[latIndex] < 0d)
				{
					t[latIndex] = 0d;
				}
				else
				{
					t[latIndex] = Math.Sqrt(t[latIndex]) * (o[latIndex] < 0d ? -Math.PI : Math.PI);
				}
			}
		}
	}

	protected override void OnInverse(double[] o, double[] t, int f, int l)
	{
		for (int j = f; j < f + l; j++)
		{
			int xIndex = j * 2;
			int yIndex = j * 2 + 1;
			double x2 = o[xIndex] * o[xIndex];
			double ay = Math.Abs(o[yIndex]);
			double q;

			// On the x axis the latitude is 0 and the longitude comes from a quadratic in x.
			if (ay < Tolerance)
			{
				t[yIndex] = 0d;
				q = x2 * x2 + TwoPiSquared * (x2 + HalfPiSquared);
				t[xIndex] = Math.Abs(o[xIndex]) <= Tolerance ? 0d : 0.5 * (x2 - PiSquared + Math.Sqrt(q)) / o[xIndex];
				continue;
			}

			double y2 = o[yIndex] * o[yIndex];
			double r = x2 + y2;
			double r2 = r * r;
			double c1 = -Math.PI * ay * (r + PiSquared);
			double c3 = r2 + TwoPi * (ay * r + Math.PI * (y2 + Math.PI * (ay + HalfPi)));
			double c2 = c1 + PiSquared * (r - 3d * y2);
			double c0 = Math.PI * ay;
			c2 /= c3;
			// After dividing by c3, al, m and d form the trigonometric root formula, where d must
			// lie in [-1, 1] as an arccos argument.
			double al = c1 / c3 - Third * c2 * c2;
			double m = 2d * Math.Sqrt(-Third * al);
			double d = TwoTwentySevenths * c2 * c2 * c2 + (c0 * c0 - Third * c2 * c1) / c3;
			d = 3d * d / (al * m);

			if ((q = Math.Abs(d)) - Tolerance > 1d)
			{
				t[xIndex] = double.NaN;
				t[yIndex] = double.NaN;
			}
			else
			{
				// A |d| slightly above 1 is treated as ±1, which picks angle 0 or π so that Acos
				// never returns NaN.
				double angle = q > 1d ? d > 0d ? 0d : Math.PI : Math.Acos(d);
				t[yIndex] = Math.PI * (m * Math.Cos(angle * Third + FourThirdsPi) - Third * c2);
				if (o[yIndex] < 0d)
				{
					t[yIndex] = -t[yIndex];
				}

				q = r2 + TwoPiSquared * (x2 - y2 + HalfPiSquared);
				// An x of zero maps to longitude 0 to avoid dividing by zero, and a negative q is
				// treated as 0.
				t[xIndex] = Math.Abs(o[xIndex]) <= Tolerance ? 0d : 0.5 * (r - PiSquared + (q <= 0d ? 0d : Math.Sqrt(q))) / o[xIndex];
			}
		}
	}
}
