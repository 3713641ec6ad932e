/// <summary>
/// A satellite as the sentences carry it: its number (zip), azimuth (Azimuth), elevation (ElevationAngle),
/// signal-to-noise ratio (SignalToNoise) and whether the fix uses it (UsedInFix).
/// </summary>
internal struct Filter2
{
    public int zip;
    public Altitude2 Azimuth;
    public Elevation ElevationAngle;
    public Range SignalToNoise;
    public bool UsedInFix;

    /// <summary>
    /// A satellite named only by its number, as a fix lists the satellites it uses.
    /// </summary>
    public Filter2(int number) : this(number, Altitude2.Empty, Elevation.Empty, Range.Zero, true)
    {
    }

    public Filter2(int number, Altitude2 azimuth, Elevation elevation, Range ratio, bool used)
    {
        zip = number;
        Azimuth = azimuth;
        ElevationAngle = elevation;
        SignalToNoise = ratio;
        UsedInFix = used;
    }
}
