/// <summary>
/// The viewport's video memory estimate, kept while rendering is limited to the video memory
/// (Limit Video Memory in the settings).
/// </summary>
internal static class VideoMemoryEstimate
{
	/// <summary>The last estimate in megabytes.</summary>
	public static int EstimatedMegabytes;

	public static bool IsMemoryLimited() => Desktop.Settings.Instance.LimitRenderingToMemory;

	public static void SetEstimatedMegabytes(int megabytes) => EstimatedMegabytes = megabytes;
}
