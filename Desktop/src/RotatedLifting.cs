using System;

internal sealed class RotatedLifting : ProjectionBase
{
	private bool rotated;

	public RotatedLifting()
	{
		SetName(StringResolver.GetString(1490177779));
		SetDescription(StringResolver.GetString(1490177672));
	}

	protected override void OnForward(double[] source, double[] target, int offset, int count)
	{
		for (int i = offset; i < offset + count; i++)
		{
			int latIndex = i * 2 + 1;
			int lonIndex = i * 2;
			int xIndex = i * 2;
			int yIndex = i * 2 + 1;
			double cosLat = Math.Cos(source[latIndex]);
			double sinLat = Math.Sin(source[latIndex]);
			double deltaLon = -0.3489497672625068 - source[lonIndex];
			double cosDeltaLon = Math.Cos(deltaLon);
			double sinDeltaLon = Math.Sin(deltaLon);
			double azimuth;
			double tanLat;
			// Within 1E-10 of a pole, tan is undefined, so the azimuth is fixed and tanLat holds
			// MaxValue as a marker checked at line 197.
			if (Math.Abs(Math.Abs(source[latIndex]) - 1.5707963267948966) < 1E-10)
			{
				azimuth = ((source[latIndex] < 0.0) ? Math.PI : 0.0);
				tanLat = double.MaxValue;
			}
			else
			{
				tanLat = sinLat / cosLat;
				azimuth = Math.Atan2(sinDeltaLon, 0.7071067811865476 * (tanLat - cosDeltaLon));
			}
			// The azimuth picks which of the two poles the point is measured from; Inverse picks
			// it by the sign of x.
			bool secondPole = azimuth > 1.8226184385618593;
			double distance;
			double poleAzimuth;
			if (secondPole)
			{
				double shiftedLon = source[lonIndex] + 1.9198621771937625;
				cosDeltaLon = Math.Cos(shiftedLon);
				sinDeltaLon = Math.Sin(shiftedLon);
				distance = -0.3420201433256687 * sinLat + 0.9396926207859084 * cosLat * cosDeltaLon;
				if (Math.Abs(distance) > 1.0)
				{
					// Rounding just past the valid range is clamped to the arc cosine of -1 or 1;
					// anything beyond 1.000000001 yields NaN for both outputs.
					if (Math.Abs(distance) > 1.000000001)
					{
						target[xIndex] = double.NaN;
						target[yIndex] = double.NaN;
						continue;
					}
					distance = ((distance < 0.0) ? Math.PI : 0.0);
				}
				else
				{
					distance = Math.Acos(distance);
				}
				if (tanLat != double.MaxValue)
				{
					azimuth = Math.Atan2(sinDeltaLon, 0.9396926207859084 * tanLat - -0.3420201433256687 * cosDeltaLon);
				}
				poleAzimuth = 0.8165004367468637;
				target[yIndex] = 1.2070912152156872;
			}
			else
			{
				distance = 0.7071067811865476 * (sinLat + cosLat * cosDeltaLon);
				if (Math.Abs(distance) > 1.0)
				{
					if (Math.Abs(distance) > 1.000000001)
					{
						target[xIndex] = double.NaN;
						target[yIndex] = double.NaN;
						continue;
					}
					distance = ((distance < 0.0) ? Math.PI : 0.0);
				}
				else
				{
					distance = Math.Acos(distance);
				}
				poleAzimuth = 1.8226184385618593;
				target[yIndex] = -1.2070912152156872;
			}
			if (distance < 0.0)
			{
				target[xIndex] = double.NaN;
				target[yIndex] = double.NaN;
				continue;
			}
			double tanPower = Math.Pow(Math.Tan(0.5 * distance), 0.6305584488127469);
			double radius = 1.8972474256746104 * tanPower;
			double rest = 0.5 * (1.8151424220741028 - distance);
			if (rest < 0.0)
			{
				target[xIndex] = double.NaN;
				target[yIndex] = double.NaN;
				continue;
			}
			double limit = (tanPower + Math.Pow(rest, 0.6305584488127469)) / 1.27246578267089;
			if (Math.Abs(limit) > 1.0)
			{
				if (Math.Abs(limit) > 1.000000001)
				{
					target[xIndex] = double.NaN;
					target[yIndex] = double.NaN;
					continue;
				}
				limit = ((limit < 0.0) ? Math.PI : 0.0);
			}
			else
			{
				limit = Math.Acos(limit);
			}
			double angle = 0.6305584488127469 * (poleAzimuth - azimuth);
			if (Math.Abs(angle) < limit)
			{
				radius /= Math.Cos(limit + (secondPole ? angle : (0.0 - angle)));
			}
			target[xIndex] = radius * Math.Sin(angle);
			target[yIndex] += (secondPole ? (0.0 - radius) : radius) * Math.Cos(angle);
			if (rotated)
			{
				double x = target[xIndex];
				target[xIndex] = (0.0 - target[xIndex]) * 0.6969152303867837 - target[yIndex] * 0.7171535133114361;
				target[yIndex] = (0.0 - target[yIndex]) * 0.6969152303867837 + x * 0.7171535133114361;
			}
		}
	}

	/// <summary>
	/// Overwrites source x and y in place (unrotation and pole shift), so callers lose their
	/// projected input.
	/// </summary>
	protected override void OnInverse(double[] source, double[] target, int offset, int count)
	{
		for (int i = offset; i < offset + count; i++)
		{
			int latIndex = i * 2 + 1;
			int lonIndex = i * 2;
			int xIndex = i * 2;
			int yIndex = i * 2 + 1;
			double colatitude = 0.0;
			// Undoes the rotation that Forward applies last, so it must come before the pole test.
			if (rotated)
			{
				double x = source[xIndex];
				source[xIndex] = (0.0 - source[xIndex]) * 0.6969152303867837 + source[yIndex] * 0.7171535133114361;
				source[yIndex] = (0.0 - source[yIndex]) * 0.6969152303867837 - x * 0.7171535133114361;
			}
			bool secondPole = source[xIndex] < 0.0;
			double sinPole;
			double cosPole;
			double poleAzimuth;
			if (secondPole)
			{
				source[yIndex] = 1.2070912152156872 - source[yIndex];
				sinPole = -0.3420201433256687;
				cosPole = 0.9396926207859084;
				poleAzimuth = 0.8165004367468637;
			}
			else
			{
				source[yIndex] += 1.2070912152156872;
				sinPole = 0.7071067811865476;
				cosPole = 0.7071067811865476;
				poleAzimuth = 1.8226184385618593;
			}
			double distance = MathUtil.Hypotenuse(source[xIndex], source[yIndex]);
			double radius = distance;
			double previous = distance;
			double azimuth = Math.Atan2(source[xIndex], source[yIndex]);
			double absAzimuth = Math.Abs(azimuth);
			int iterations;
			// Fixed-point search for the radius, at most 10 passes, stopping when two passes
			// differ by less than 1E-10. Line 311 inverts radius = 1.8972474256746104 *
			// tan(distance / 2)^0.6305584488127469.
			for (iterations = 10; iterations > 0; iterations--)
			{
				colatitude = 2.0 * Math.Atan(Math.Pow(radius / 1.8972474256746104, 1.585895806935677));
				double limit = Math.Acos((Math.Pow(Math.Tan(0.5 * colatitude), 0.6305584488127469) + Math.Pow(Math.Tan(0.5 * (1.8151424220741028 - colatitude)), 0.6305584488127469)) / 1.27246578267089);
				if (absAzimuth < limit)
				{
					radius = distance * Math.Cos(limit + (secondPole ? azimuth : (0.0 - azimuth)));
				}
				if (Math.Abs(previous - radius) < 1E-10)
				{
					break;
				}
				previous = radius;
			}
			// Only reached when no pass converged; the point gets NaN rather than an inaccurate
			// value.
			if (iterations == 0)
			{
				target[latIndex] = double.NaN;
				target[lonIndex] = double.NaN;
				continue;
			}
			azimuth = poleAzimuth - azimuth / 0.6305584488127469;
			target[latIndex] = Math.Asin(sinPole * Math.Cos(colatitude) + cosPole * Math.Sin(colatitude) * Math.Cos(azimuth));
			target[lonIndex] = Math.Atan2(Math.Sin(azimuth), cosPole / Math.Tan(colatitude) - sinPole * Math.Cos(azimuth));
			if (secondPole)
			{
				target[lonIndex] -= 1.9198621771937625;
			}
			else
			{
				target[lonIndex] = -0.3489497672625068 - target[lonIndex];
			}
		}
	}

	/// <summary>
	/// If the first optional value is absent, nothing changes. Otherwise rotated is set unless the
	/// second value is present and zero, so an absent second value also sets it. Nothing here
	/// clears it.
	/// </summary>
	protected override void Initialize(ResourceHandle2 handle)
	{
		int? value = handle.ReadOptionalInt();
		if (!value.HasValue)
		{
			return;
		}
		value = handle.ReadOptionalInt();
		if (!(value.GetValueOrDefault() == 0 && value.HasValue))
		{
			rotated = true;
		}
	}
}
