/// <summary>
/// A satellite as the sentences carry it: its number (zip), azimuth (ziq), elevation (zir),
/// signal-to-noise ratio (zis) and whether the fix uses it (ziu).
/// </summary>
internal struct Filter2
{
    public int zip;
    public Altitude2 ziq;
    public Elevation zir;
    public Range zis;
    public bool ziu;

    /// <summary>
    /// A satellite named only by its number, as a fix lists the satellites it uses.
    /// </summary>
    public Filter2(int number) : this(number, Altitude2.Empty, Elevation.Empty, Range.Zero, true)
    {
    }

    public Filter2(int number, Altitude2 azimuth, Elevation elevation, Range ratio, bool used)
    {
        zip = number;
        ziq = azimuth;
        zir = elevation;
        zis = ratio;
        ziu = used;
    }
}
