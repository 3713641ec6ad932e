/// <summary>
/// Joins two projections at a latitude limit: each point is copied into target and projected in
/// place by the low-latitude projection when |φ| ≤ 0.71093078197902363, otherwise by the
/// high-latitude one, whose y then drops by 0.0528 for φ ≥ 0 and rises by 0.0528 below. The inverse
/// picks the projection by comparing |y| with the same limit and undoes the shift, signed by y,
/// before inverting. Initialize builds both from the same parameters and must run before either
/// direction.
/// </summary>
internal sealed class ShiftedProjection : ProjectionBase {
	public ShiftedProjection() {
		base.SetProjectionName(StringResolver.GetString(1490176012));
		this.SetProj4Name(StringResolver.GetString(1490176000));
	}

	protected override void OnForward(double[] source, double[] target, int start, int count) {
		System.Array.Copy(source, start * 2, target, start * 2, count * 2);
		for (int i = start; i < start + count; i++) {
			int latIndex = i * 2 + 1;
			int yIndex = i * 2 + 1;
			if (System.Math.Abs(source[latIndex]) <= 0.71093078197902363) {
				this.lowLatitudeProjection.Forward(target, i * 2, 1);
			} else {
				this.highLatitudeProjection.Forward(target, i * 2, 1);
				target[yIndex] -= ((source[latIndex] >= 0.0) ? 0.0528 : -0.0528);
			}
		}
	}

	protected override void OnInverse(double[] source, double[] target, int start, int count) {
		System.Array.Copy(source, start * 2, target, start * 2, count * 2);
		for (int i = start; i < start + count; i++) {
			int yIndex = i * 2 + 1;
			if (System.Math.Abs(target[yIndex]) <= 0.71093078197902363) {
				this.lowLatitudeProjection.Inverse(target, i * 2, 1);
			} else {
				target[yIndex] += ((target[yIndex] >= 0.0) ? 0.0528 : -0.0528);
				this.highLatitudeProjection.Inverse(target, i * 2, 1);
			}
		}
	}

	protected override void Initialize(ResourceHandle2 parameters) {
		this.highLatitudeProjection = new ShapeBase();
		this.highLatitudeProjection.Init(parameters);
		this.lowLatitudeProjection = new NarrowStageFilter();
		this.lowLatitudeProjection.Init(parameters);
	}

	private ShapeBase highLatitudeProjection;

	private NarrowStageFilter lowLatitudeProjection;
}
