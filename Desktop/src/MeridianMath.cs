/*
 * Evaluates a five-term series in n for an arc along a meridian, and inverts it by Newton
 * iteration to recover an angle from an arc value.
 */
using System;

internal static class MeridianMath {
	public static double[] MeridianSeriesCoefficients(double n) {
		double[] Cn = new double[5] { 1
			- n * (0.25 + n * (3.0 / 64.0 + n * (5.0 / 256.0 + n * (175.0 / 16384.0)))),
			n * (0.75 - n * (3.0 / 64.0 + n * (5.0 / 256.0 + n * (175.0 / 16384.0)))),
			0, 0, 0
		};
		double n2 = n * n, f2 = n2 * n;
		Cn[2] = n2 * (15.0 / 32.0 - n * (5.0 / 384.0 + n * (175.0 / 24576.0)));
		double x = f2;
		Cn[3] = x * (35.0 / 96.0 - n * (175.0 / 30720.0));
		Cn[4] = f2 * n * (315.0 / 1024.0);
		return Cn;
	}

	public static double MeridianArcSeries(double gauss, double cos, double sinCos, double[] CnMercator) {
		// Uses the product of the second and third arguments and the square of the second. With n
		// = 0 the coefficients are [1,0,0,0,0], so the result is just gauss.
		sinCos *= cos;
		cos *= cos;
		return CnMercator[0] * gauss - sinCos * (CnMercator[1] + cos * (CnMercator[2] + cos * (CnMercator[3] + cos * CnMercator[4])));
	}

	public static double InverseMeridianLatitude(double tauPrimes, double tau, double[] CnInvMercator) {
		double f, invResolution,
		a = 1.0 / (1.0 - tau);
		f = tauPrimes;
		// Runs at most ten steps from f = tauPrimes. Each step subtracts the arc error times
		// w^1.5/(1-tau), where w = 1 - tau·sin²f, and the loop stops once a step is below 1e-11;
		// otherwise the tenth estimate is returned.
		for (int i = 10; i > 0; --i) {
			double sin = Math.Sin(f);
			invResolution = 1.0 - tau * sin * sin;
			f -= invResolution = (MeridianArcSeries(f, sin, Math.Cos(f), CnInvMercator) - tauPrimes) * (invResolution * Math.Sqrt(invResolution)) * a;
			if (Math.Abs(invResolution) < 1e-11)
				return f;
		}
		return f;
	}
}
