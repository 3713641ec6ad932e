/// <summary>
/// Mutable static settings shared process-wide, so any assignment is seen by every reader.
/// </summary>
public sealed class ProjectionDefaults
{
	public static bool ClampInput = false;
	public static bool UseNormalizedInput = true;
	public static float ScaleFactor = 1f;
	public static float Offset = 0f;
}
