/// <summary>
/// Plane adjustment of a georeference, as MeasurementRecord.ApplySample fills it from the
/// settings: offset (czp, czq), scale (czr), rotation in radians (czs) and whether the axes swap
/// (czt).
/// </summary>
internal sealed class SampleStats
{
    public double czp;
    public double czq;
    public double czr = 1;
    public double czs;
    public bool czt;
}
