/// <summary>
/// Plane adjustment of a georeference, as MeasurementRecord.ApplySample fills it from the
/// settings: offset (OffsetX, OffsetY), scale (Scale), rotation in radians (Rotation) and whether the axes swap
/// (SwapAxes).
/// </summary>
internal sealed class SampleStats
{
    public double OffsetX;
    public double OffsetY;
    public double Scale = 1;
    public double Rotation;
    public bool SwapAxes;
}
