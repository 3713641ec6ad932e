/// <summary>
/// The measuring plane (ClipVolume.Cutter), set by Commands.SetMeasuringPlane: it clips like the
/// other planes and is where Snap2D and LaserTrace2D work. BiasAlongRayInWorldUnits is the band
/// around it that traces skip and cut lines are drawn across.
/// </summary>
public sealed class ClipPlane
{
	public Line3 NormalPlane;

	public float BiasAlongRayInWorldUnits;
}
