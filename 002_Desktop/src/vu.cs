/// <summary>
/// The viewport's video memory estimate, kept while rendering is limited to the video memory
/// (Limit Video Memory in the settings).
/// </summary>
internal static class vu
{
	/// <summary>The last estimate in megabytes.</summary>
	public static int EstimatedMegabytes;

	public static bool jdv() => Desktop.Settings.Instance.LimitRenderingToMemory;

	public static void jdy(int megabytes) => EstimatedMegabytes = megabytes;
}
