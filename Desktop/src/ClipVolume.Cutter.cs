public sealed partial class ClipVolume
{
	/// <summary>The measuring plane as a plane shape, or null without one.</summary>
	private ShapeInstance GetCutterShape()
	{
		return Cutter == null ? null : ShapeInstance.Create(Cutter.NormalPlane);
	}
}
