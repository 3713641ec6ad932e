/// <summary>
/// Four plot styles built identically; they differ only in their resolved name and the value passed
/// to hnn, and share every other setting.
/// </summary>
internal sealed class PlotStyles : ReflectiveModel
{
  public readonly ResourceHandle2 PrimaryStyle;
  public readonly ResourceHandle2 SecondaryStyle;
  public readonly ResourceHandle2 TertiaryStyle;
  public readonly ResourceHandle2 QuaternaryStyle;

  public PlotStyles()
  {
    this.PrimaryStyle = ResourceHandle2.hpv(StringResolver.GetString(1490289480), null, -1);
    this.SecondaryStyle = ResourceHandle2.hpv(StringResolver.GetString(1490289461), null, -1);
    this.TertiaryStyle = ResourceHandle2.hpv(StringResolver.GetString(1490289314), null, -1);
    this.QuaternaryStyle = ResourceHandle2.hpv(StringResolver.GetString(1490289199), null, -1);
    this.PrimaryStyle.hnn(StringResolver.GetString(1490292218));
    this.SecondaryStyle.hnn(StringResolver.GetString(1490292117));
    this.TertiaryStyle.hnn(StringResolver.GetString(1490292150));
    this.QuaternaryStyle.hnn(StringResolver.GetString(1490292049));
    // Every style gets the same rqw and vla values, so changing one resource string changes all
    // four together.
    this.PrimaryStyle.hmx().rqw(StringResolver.GetString(1490295676));
    this.SecondaryStyle.hmx().rqw(StringResolver.GetString(1490295676));
    this.TertiaryStyle.hmx().rqw(StringResolver.GetString(1490295676));
    this.QuaternaryStyle.hmx().rqw(StringResolver.GetString(1490295676));
    this.PrimaryStyle.hmx().rqr().vla(StringResolver.GetString(1490337368));
    this.SecondaryStyle.hmx().rqr().vla(StringResolver.GetString(1490337368));
    this.TertiaryStyle.hmx().rqr().vla(StringResolver.GetString(1490337368));
    this.QuaternaryStyle.hmx().rqr().vla(StringResolver.GetString(1490337368));
  }
}
