/*
 * Evaluates a spherical-harmonic geoid height for a latitude and longitude in degrees up to degree
 * and order 360. ComputeGeoidHeight converts the point to a colatitude, radius and gravity value,
 * fills a triangular table of normalised Legendre values one order at a time, builds sine and
 * cosine multiples of the longitude, and SumHarmonics combines these with the GeoidCoefficients
 * tables. The static square-root tables are shared by every call and must cover index 721.
 */
using System;

internal static class GeoidUndulation
{
	private static double[] _sqrt;

	private static double[] _inverseSqrt;

	/// <summary>
	/// Only indices 1 through 721 are filled; the largest index used is 2*360+1 = 721 in
	/// ComputeLegendre, and index 0 stays 0.
	/// </summary>
	static GeoidUndulation()
	{
		_sqrt = new double[1301];
		_inverseSqrt = new double[1301];
		for (int i = 1; i <= 721; i++)
		{
			_sqrt[i] = Math.Sqrt(i);
			_inverseSqrt[i] = 1.0 / _sqrt[i];
		}
	}

	public static double ComputeGeoidHeight(double latitude, double longitude)
	{
		double num = latitude * Math.PI / 180.0;
		double num2 = longitude * Math.PI / 180.0;
		int num3 = 360;
		num3++;
		// With num3 = 361 the table has 361*362/2+1 = 65342 slots, index 0 unused.
		double[] dir = new double[num3 * (num3 + 1) / 2 + 1];
		ToGeocentric(num, num2, out var xa, out var sla, out var rr);
		// The angle from ToGeocentric is turned into a colatitude, which ComputeLegendre expects.
		xa = Math.PI / 2.0 - xa;
		double[] array = new double[num3 + 1];
		double[] array2 = new double[num3 + 1];
		double[] array3 = new double[num3 + 1];
		for (int j = 1; j <= num3; j++)
		{
			int n = j - 1;
			// The same result array is reused for every order; only entries from index j upward
			// are copied out, so values left from earlier orders are never read.
			ComputeLegendre(n, xa, array3);
			for (int k = j; k <= num3; k++)
			{
				// Slot for degree k-1 and order n is k*(k-1)/2+n+1; e.g. degree 2, order 1 (k=3,
				// n=1) lands in slot 5.
				dir[k * (k - 1) / 2 + n + 1] = array3[k];
			}
		}
		ComputeTrigTerms(num2, array, array2);
		return SumHarmonics(dir, array, array2, sla, rr);
	}

	/// <summary>
	/// Returns the point's distance from the centre as rr, atan(z / horizontal distance) as xa, and
	/// a gravity value sla computed from the sine squared of a_geoc.
	/// </summary>
	private static void ToGeocentric(double a_geoc, double a_ell, out double xa, out double sla, out double rr)
	{
		double num = Math.Sin(a_geoc) * Math.Sin(a_geoc);
		double num2 = 6378137.0 / Math.Sqrt(1.0 - 0.00669437999013 * num);
		double num3 = num2 * Math.Cos(a_geoc);
		double num4 = num3 * Math.Cos(a_ell);
		double num5 = num3 * Math.Sin(a_ell);
		double num6 = num2 * 0.99330562000987 * Math.Sin(a_geoc);
		rr = Math.Sqrt(num4 * num4 + num5 * num5 + num6 * num6);
		xa = Math.Atan(num6 / Math.Sqrt(num4 * num4 + num5 * num5));
		sla = 9.7803253359 * (1.0 + 0.00193185265246 * num) / Math.Sqrt(1.0 - 0.00669437999013 * num);
	}

	/// <summary>
	/// Fills result[j] with the normalised value of degree j-1 for the given order, for j from
	/// order+1 up to 361.
	/// </summary>
	private static void ComputeLegendre(int order, double colatitude, double[] result)
	{
		int num = 361;
		int num2 = order + 1;
		int num3 = order + 2;
		int num4 = order + 3;
		double num5 = Math.Cos(colatitude);
		double num6 = Math.Sin(colatitude);
		double[] array = new double[362];
		array[1] = 1.0;
		array[2] = num6 * _sqrt[3];
		// Builds the diagonal term of degree i-1 from the previous one by multiplying by sin *
		// sqrt((2n+1)/(2n)).
		for (int i = 3; i <= num2; i++)
		{
			int num7 = i - 1;
			int num8 = 2 * num7;
			array[i] = _sqrt[num8 + 1] * _inverseSqrt[num8] * num6 * array[num7];
		}
		switch (order)
		{
		case 0:
			result[1] = 1.0;
			result[2] = num5 * _sqrt[3];
			break;
		case 1:
			result[2] = array[2];
			result[3] = _sqrt[5] * num5 * result[2];
			break;
		}
		result[num2] = array[num2];
		if (num3 <= num)
		{
			result[num3] = _sqrt[num2 * 2 + 1] * num5 * result[num2];
			if (num4 <= num)
			{
				// Two-term recurrence in degree: each value uses the two lower-degree values of
				// the same order.
				for (int j = num4; j <= num; j++)
				{
					int num9 = j - 1;
					if ((order != 0 || num9 >= 2) && (order != 1 || num9 >= 3))
					{
						int num10 = 2 * num9;
						result[j] = _sqrt[num10 + 1] * _inverseSqrt[num9 + order] * _inverseSqrt[num9 - order] * (_sqrt[num10 - 1] * num5 * result[j - 1] - _sqrt[num9 + order - 1] * _sqrt[num9 - order - 1] * _inverseSqrt[num10 - 3] * result[j - 2]);
					}
				}
			}
		}
	}

	private static double SumHarmonics(double[] legendre, double[] sinTerms, double[] cosTerms, double gravity, double radius)
	{
		// a2 is multiplied by the radius ratio once per degree, so at degree i it holds that ratio
		// to the power i.
		double a2 = 6378137.0 / radius;
		double num2 = 0.0;
		double num4 = 0.0;
		// num5 walks the triangular layout in step with ComputeGeoidHeight; degree 2 order 0 is
		// slot 4 and degree 2 order 2 is slot 6.
		int num5 = 3;
		for (int i = 2; i <= 360; i++)
		{
			a2 *= 6378137.0 / radius;
			num5++;
			double num6 = legendre[num5] * GeoidCoefficients.PotentialCos[num5];
			double num7 = legendre[num5] * GeoidCoefficients.CorrectionCos[num5];
			for (int j = 1; j <= i; j++)
			{
				num5++;
				double num8 = GeoidCoefficients.CorrectionCos[num5] * cosTerms[j] + GeoidCoefficients.CorrectionSin[num5] * sinTerms[j];
				double num9 = GeoidCoefficients.PotentialCos[num5] * cosTerms[j] + GeoidCoefficients.bus[num5] * sinTerms[j];
				num7 += legendre[num5] * num8;
				num6 += legendre[num5] * num9;
			}
			num4 += num7;
			num2 += num6 * a2;
		}
		// Degrees 0 and 1 (slots 1 to 3) add only to the correction sum, which enters the result
		// divided by 100.
		num4 += GeoidCoefficients.CorrectionCos[1] + legendre[2] * GeoidCoefficients.CorrectionCos[2] + legendre[3] * (GeoidCoefficients.CorrectionCos[3] * cosTerms[1] + GeoidCoefficients.CorrectionSin[3] * sinTerms[1]);
		return num2 * 3.986004418E+14 / (gravity * radius) + num4 / 100.0 - 0.53;
	}

	private static void ComputeTrigTerms(double longitude, double[] sinTerms, double[] cosTerms)
	{
		// Fills entries 1 to 360 by the recurrence f(i) = 2cos(x)f(i-1) - f(i-2); e.g. sin 3x =
		// 2cos x sin 2x - sin x.
		double num = Math.Sin(longitude);
		double num2 = Math.Cos(longitude);
		sinTerms[1] = num;
		cosTerms[1] = num2;
		sinTerms[2] = 2.0 * num2 * num;
		cosTerms[2] = 2.0 * num2 * num2 - 1.0;
		for (int i = 3; i <= 360; i++)
		{
			sinTerms[i] = 2.0 * num2 * sinTerms[i - 1] - sinTerms[i - 2];
			cosTerms[i] = 2.0 * num2 * cosTerms[i - 1] - cosTerms[i - 2];
		}
	}
}
