/// <summary>
/// The datum's name, under the names the catalogs and the coordinate-system code set it by.
/// </summary>
internal sealed partial class SectionHeader
{
    public string GetName() => GetLabel();
    public void SetName(string value) => SetLabel(value);
    public void SetDatumName(string value) => SetLabel(value);
    private void SetInitialName(string value) => SetLabel(value);

    public GeoPoint GetEllipsoid() => GetReference();
}
