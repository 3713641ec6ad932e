/// <summary>
/// Projects interleaved coordinate pairs, with longitude at even and latitude at odd indices, using
/// Mercator formulas scaled by ScaleFactor() as k. The fallback methods use x = k·λ and y = k·ln
/// tan(π/4 + φ/2) with its arctangent inverse, while the core methods pass the eccentricity to
/// MathUtil. Going forward, points within 1e-10 of ±π/2 become NaN, and the core inverse gives NaN
/// when MathUtil returns double.MaxValue. Initialize sets k from an optional latitude of true
/// scale: cos φ without an ellipsoid, or MathUtil's curvature term with one. It throws
/// ProjectionException for a latitude at or above π/2.
/// </summary>
internal sealed class ProjectionTransform : DualStepSolver {
	public ProjectionTransform() {
		base.SetProjectionName(StringResolver.GetString(1490176543));
		this.SetProj4Name(StringResolver.GetString(1490176532));
	}

	protected override void ApplyForwardCore(double[] source, double[] target, int start, int count) {
		for (int i = start; i < start + count; i++) {
			int latIndex = i * 2 + 1;
			int outX = i * 2;
			int outY = i * 2 + 1;
			int lonIndex = i * 2;
			if (System.Math.Abs(System.Math.Abs(source[latIndex]) - 1.5707963267948966) <= 1E-10) {
				target[outX] = double.NaN;
				target[outY] = double.NaN;
			} else {
				target[outX] = base.ScaleFactor() * source[lonIndex];
				// Ellipsoidal path: y = -k·ln(zbr(...)), with the scale taken from ScaleFactor().
				target[outY] = -base.ScaleFactor() * System.Math.Log(MathUtil.ComputeIsometricTerm(source[latIndex], System.Math.Sin(source[latIndex]), base.EccentricityValue()));
			}
		}
	}

	protected override void ApplyForwardFallback(double[] source, double[] target, int start, int count) {
		for (int i = start; i < start + count; i++) {
			int latIndex = i * 2 + 1;
			int outX = i * 2;
			int outY = i * 2 + 1;
			int lonIndex = i * 2;
			if (System.Math.Abs(System.Math.Abs(source[latIndex]) - 1.5707963267948966) <= 1E-10) {
				target[outX] = double.NaN;
				target[outY] = double.NaN;
			} else {
				target[outX] = base.ScaleFactor() * source[lonIndex];
				target[outY] = base.ScaleFactor() * System.Math.Log(System.Math.Tan(0.78539816339744828 + 0.5 * source[latIndex]));
			}
		}
	}

	protected override void ApplyInverseCore(double[] source, double[] target, int start, int count) {
		for (int i = start; i < start + count; i++) {
			int outLat = i * 2 + 1;
			int outLon = i * 2;
			int xIndex = i * 2;
			int yIndex = i * 2 + 1;
			if ((target[outLat] = MathUtil.InverseIsometricLatitude(System.Math.Exp(-source[yIndex] / base.ScaleFactor()), base.EccentricityValue())) == 1.7976931348623157E+308) {
				target[outLon] = double.NaN;
				target[outLat] = double.NaN;
			} else {
				target[outLon] = source[xIndex] / base.ScaleFactor();
			}
		}
	}

	protected override void ApplyInverseFallback(double[] source, double[] target, int start, int count) {
		for (int i = start; i < start + count; i++) {
			int outLat = i * 2 + 1;
			int outLon = i * 2;
			int xIndex = i * 2;
			int yIndex = i * 2 + 1;
			target[outLat] = 1.5707963267948966 - 2.0 * System.Math.Atan(System.Math.Exp(-source[yIndex] / base.ScaleFactor()));
			target[outLon] = source[xIndex] / base.ScaleFactor();
		}
	}

	protected override void Initialize(ResourceHandle2 parameters) {
		double latitude = 0.0;
		bool hasLatitude = false;
		if (parameters.GetOptionalLatitudeOfTrueScale() != null) {
			hasLatitude = true;
			latitude = parameters.GetTrueScaleLatitudeRadians();
			if (latitude >= 1.5707963267948966) {
				throw new ProjectionException(-24);
			}
		}
		if (base.UsesEllipsoid()) {
			if (hasLatitude) {
				// When the latitude is missing, the scale factor from AssignScaleFactor is left unchanged.
				base.AssignScaleFactor(MathUtil.ComputeRadiusOfCurvature(System.Math.Sin(latitude), System.Math.Cos(latitude), base.EccentricitySquaredValue()));
				return;
			}
		} else if (hasLatitude) {
			base.AssignScaleFactor(System.Math.Cos(latitude));
		}
	}
}
