/// <summary>
/// Kind of coordinates a georeference gives its points in; LatLon and Utm list them northing first.
/// </summary>
internal enum DisplayMode
{
    LatLon,
    Mercator,
    Utm,
    Wgs84,
    NotAvailable
}
