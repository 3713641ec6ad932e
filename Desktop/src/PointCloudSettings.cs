/// <summary>
/// Point-cloud display settings: the distance up to which points are compared with the model (0:
/// no comparison), its upper limit, and whether tiles are kept on the GPU with per-point data even
/// without a comparison, reusing the prepared data saved on disk.
/// </summary>
public static class PointCloudSettings
{
    public static float MaxDistanceComparison;

    public static readonly float MaxPointDistanceComparison = 1f;

    public static bool ForceGpuTiles;

    public static bool UseDiskCache = true;
}
