/// <summary>
/// Four plot styles built identically; they differ only in their resolved name and the value passed
/// to AssignName, and share every other setting.
/// </summary>
internal sealed class PlotStyles : ReflectiveModel
{
  public readonly ResourceHandle2 PrimaryStyle;
  public readonly ResourceHandle2 SecondaryStyle;
  public readonly ResourceHandle2 TertiaryStyle;
  public readonly ResourceHandle2 QuaternaryStyle;

  public PlotStyles()
  {
    this.PrimaryStyle = ResourceHandle2.FromProj4String(StringResolver.GetString(1490289480), null, -1);
    this.SecondaryStyle = ResourceHandle2.FromProj4String(StringResolver.GetString(1490289461), null, -1);
    this.TertiaryStyle = ResourceHandle2.FromProj4String(StringResolver.GetString(1490289314), null, -1);
    this.QuaternaryStyle = ResourceHandle2.FromProj4String(StringResolver.GetString(1490289199), null, -1);
    this.PrimaryStyle.AssignName(StringResolver.GetString(1490292218));
    this.SecondaryStyle.AssignName(StringResolver.GetString(1490292117));
    this.TertiaryStyle.AssignName(StringResolver.GetString(1490292150));
    this.QuaternaryStyle.AssignName(StringResolver.GetString(1490292049));
    // Every style gets the same SetSystemName and SetDatumName values, so changing one resource string changes all
    // four together.
    this.PrimaryStyle.GetGeographicPart().SetSystemName(StringResolver.GetString(1490295676));
    this.SecondaryStyle.GetGeographicPart().SetSystemName(StringResolver.GetString(1490295676));
    this.TertiaryStyle.GetGeographicPart().SetSystemName(StringResolver.GetString(1490295676));
    this.QuaternaryStyle.GetGeographicPart().SetSystemName(StringResolver.GetString(1490295676));
    this.PrimaryStyle.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337368));
    this.SecondaryStyle.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337368));
    this.TertiaryStyle.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337368));
    this.QuaternaryStyle.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337368));
  }
}
