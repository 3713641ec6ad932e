/*
 * Converts points between geodetic angles with height and earth-centred Cartesian coordinates on
 * the ellipsoid passed to the constructor. The ellipsoid's axes give the squared eccentricity that
 * both directions use. The array methods overwrite their inputs in place: point i keeps its
 * longitude and latitude in radians at source[2i] and source[2i+1], and its height or third
 * coordinate at target[i].
 */
using System;

internal sealed class GeodeticConverter
{
	private readonly double semiMajorAxis;
	private readonly double semiMajorAxisSquared;
	private readonly double semiMinorAxis;
	private readonly double semiMinorAxisSquared;
	private readonly double eccentricitySquared;

	public GeodeticConverter(GeoPoint ellipsoid)
	{
		this.semiMajorAxis = ellipsoid.GetSemiMajorAxis();
		this.semiMinorAxis = ellipsoid.GetSemiMinorAxis();
		this.semiMajorAxisSquared = semiMajorAxis * semiMajorAxis;
		this.semiMinorAxisSquared = semiMinorAxis * semiMinorAxis;
		// The squared eccentricity is (a² − b²) / a², so a sphere gives 0.
		this.eccentricitySquared = (semiMajorAxisSquared - semiMinorAxisSquared) / semiMajorAxisSquared;
	}

	public void GeodeticToEcefArray(double[] source, double[] target, int start, int count)
	{
		// Processes point indices from start up to, but not including, count.
		for (int ptr = start; ptr < count; ptr++)
		{
			GeodeticToEcef(ref source[ptr * 2], ref source[((ptr * 2) + 1)], ref target[ptr]);
		}
	}

	private void GeodeticToEcef(ref double phi, ref double lambda, ref double h)
	{
		double tmpPhi = phi;
		double tmpLambda = lambda;
		double tmpHeight = h;

		// Here lambda is used as the latitude. Values just beyond ±π/2, up to the fixed bound, are
		// clamped to ±π/2. Values further out set all three outputs to NaN.
		if (tmpLambda < -(Math.PI / 2) && tmpLambda > -1.5723671231216914)
		{
			tmpLambda = -(Math.PI / 2);
		}
		else if (tmpLambda > Math.PI / 2 && tmpLambda < 1.5723671231216914)
		{
			tmpLambda = Math.PI / 2;
		}
		else if (tmpLambda < -(Math.PI / 2) || tmpLambda > Math.PI / 2)
		{
			phi = double.NaN;
			lambda = double.NaN;
			h = double.NaN;
			return;
		}

		// A longitude above π is shifted down by 2π. For example, 4 rad becomes about −2.28 rad.
		if (tmpPhi > Math.PI)
		{
			tmpPhi -= 2 * Math.PI;
		}

		double sinLat = Math.Sin(tmpLambda);
		double cosLat = Math.Cos(tmpLambda);
		double sinLat2 = sinLat * sinLat;
		double rn = semiMajorAxis / Math.Sqrt(1 - (eccentricitySquared * sinLat2));
		phi = (rn + tmpHeight) * cosLat * Math.Cos(tmpPhi);
		lambda = (rn + tmpHeight) * cosLat * Math.Sin(tmpPhi);
		h = ((rn * (1 - eccentricitySquared)) + tmpHeight) * sinLat;
	}

	public void EcefToGeodeticArray(double[] source, double[] target, int start, int count)
	{
		for (int ptr = start; ptr < count; ptr++)
		{
			EcefToGeodetic(ref source[ptr * 2], ref source[((ptr * 2) + 1)], ref target[ptr]);
		}
	}

	private void EcefToGeodetic(ref double lam, ref double varphi, ref double h)
	{
		double tmpVarphi;
		double tmpH;
		double n, u, w, t, td, v, l;
		double nDotL;
		double difference;

		double norm = Math.Sqrt((lam * lam) + (varphi * varphi));
		double size = Math.Sqrt((lam * lam) + (varphi * varphi) + (h * h));

		// Near the polar axis the longitude is set to 0. At the centre the method returns and
		// leaves the three values unchanged.
		if (norm / semiMajorAxis < 1e-12)
		{
			tmpVarphi = 0;

			if (size / semiMajorAxis < 1e-12) { return; }
		}
		else
		{
			tmpVarphi = Math.Atan2(varphi, lam);
		}

		double sinU = h / size;

		u = norm / size;

		n = 1 / Math.Sqrt(1 - (eccentricitySquared * (2 - eccentricitySquared) * u * u));

		td = u * (1 - eccentricitySquared) * n;

		l = sinU * n;

		int i = 0;

		// Refines the height and the latitude terms until the squared change is at most 1e-24, or
		// until 30 passes have run.
		do
		{
			i++;

			v = semiMajorAxis / Math.Sqrt(1 - (eccentricitySquared * l * l));

			tmpH = (norm * td) + (h * l) - (v * (1 - (eccentricitySquared * l * l)));

			w = eccentricitySquared * v / (v + tmpH);

			n = 1 / Math.Sqrt(1 - (w * (2 - w) * u * u));

			t = u * (1 - w) * n;

			nDotL = sinU * n;

			difference = (nDotL * td) - (t * l);

			td = t;
			l = nDotL;
		} while ((difference * difference) > 1e-24 && i < 30);

		double atan = Math.Atan(nDotL / Math.Abs(t));

		lam = tmpVarphi;
		varphi = atan;
		h = tmpH;
	}
}
