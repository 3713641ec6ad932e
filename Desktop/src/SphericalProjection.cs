/// <summary>
/// Equal-area cylindrical mapping over interleaved arrays, where element 2n is the longitude or x
/// of point n and 2n+1 its latitude or y. Initialize derives the scale factor from a latitude of
/// true scale. On the ellipsoid it also computes the series coefficients and the polar authalic
/// value that the Core methods read, while the Fallback methods use the spherical formulas.
/// </summary>
internal sealed class SphericalProjection : DualStepSolver {
	private double[] seriesCoefficients;
	private double authalicQ;

	public SphericalProjection() {
		SetProj4Name(StringResolver.GetString(1490177549));
		SetProjectionName(StringResolver.GetString(1490177552));
	}
	protected override void ApplyForwardCore(double[] src, double[] dst, int offset, int count) {
		for (int ll = offset; ll < (offset + count); ++ll) {
			int i = 2 * ll + 1;
			int j = 2 * ll;
			var ii = 2 * ll;
			var jj = 2 * ll + 1;
			dst[ii] = ScaleFactor() * src[j];
			// Ellipsoidal y = q(sin φ)/(2·k), using the eccentricity set in Initialize; x = k·λ,
			// as in the spherical form.
			dst[jj] = 0.5 * MathUtil.AuthalicQ(System.Math.Sin(src[i]), EccentricityValue(), GetOneMinusEccentricitySquared()) / ScaleFactor();
		}
	}
	protected override void ApplyForwardFallback(double[] src, double[] dst, int offset, int count) {
		for (int ll = offset; ll < (offset + count); ++ll) {
			int i = 2 * ll + 1;
			int j = 2 * ll;

			var ii = 2 * ll;
			var jj = 2 * ll + 1;
			dst[ii] = ScaleFactor() * src[j];
			// Spherical form: y = sin φ / ScaleFactor().
			dst[jj] = System.Math.Sin(src[i]) / ScaleFactor();
		}
	}
	protected override void ApplyInverseCore(double[] src, double[] dst, int offset, int count) {
		for (int ll = offset; ll < (offset + count); ++ll) {
			int i = 2 * ll + 1;
			int j = 2 * ll;

			var ii = 2 * ll;
			var jj = 2 * ll + 1;
			// 2·y·k/authalicQ is the sine of the authalic latitude, and the sine series with
			// seriesCoefficients converts that angle back to a latitude.
			dst[i] = MathUtil.EvaluateSineSeries(System.Math.Asin(2.0 * src[jj] * ScaleFactor() / authalicQ), seriesCoefficients);
			dst[j] = src[ii] / ScaleFactor();
		}
	}
	protected override void ApplyInverseFallback(double[] src, double[] dst, int offset, int count) {
		for (int ll = offset; ll < (offset + count); ++ll) {
			int i = 2 * ll + 1;
			int j = 2 * ll, ii = 2 * ll, jj = 2 * ll + 1;
			double t;
			// The *= scales the caller's src y value in place. Values up to 1e-10 beyond ±1 count
			// as the pole, so 1.00000000005 gives π/2; anything larger sets both outputs to NaN.
			if ((t = System.Math.Abs(src[jj] *= ScaleFactor())) - 1e-10 <= 1.0) {
				if (t >= 1.0)
					dst[i] = src[jj] < 0.0 ? -0.5 * System.Math.PI : 0.5 * System.Math.PI;
				else
					dst[i] = System.Math.Asin(src[jj]);
				dst[ii] = src[j] / ScaleFactor();
			} else
				dst[ii] = dst[i] = double.NaN;
		}
	}
	protected override void Initialize(ResourceHandle2 pcs) {
		double phi;
		// Uses GetOptionalLatitudeOfTrueScale() when it has a value, otherwise GetOptionalStandardParallel1(). If both are empty, .Value throws.
		if (pcs.GetOptionalLatitudeOfTrueScale().HasValue)
			phi = AngleExtensions.ToRadians(pcs.GetOptionalLatitudeOfTrueScale().Value);
		else
			phi = AngleExtensions.ToRadians(pcs.GetOptionalStandardParallel1().Value);
		double cosPhi;
		AssignScaleFactor(cosPhi = System.Math.Cos(phi));
		// Cos φ is negative for latitudes such as 100°, and these throw ProjectionException(-24).
		if (cosPhi < 0)
			throw new ProjectionException(-24);
		// When UsesEllipsoid() is false, AssignScaleFactor stays cos φ and no series or authalic values are computed.
		if (!UsesEllipsoid())
			return;
		double t = System.Math.Sin(phi);
		// Replaces AssignScaleFactor with ScaleFactor()/sqrt(1 − EccentricitySquaredValue()·sin²φ).
		AssignScaleFactor(ScaleFactor()/System.Math.Sqrt(1.0 - EccentricitySquaredValue()*t*t));
		SetEccentricity(System.Math.Sqrt(EccentricitySquaredValue()));
		seriesCoefficients = MathUtil.ComputeSeriesCoefficients(EccentricitySquaredValue());
		authalicQ = MathUtil.AuthalicQ(1.0, EccentricityValue(), GetOneMinusEccentricitySquared());
	}
}
