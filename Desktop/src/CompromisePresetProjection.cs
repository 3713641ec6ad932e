/// <summary>
/// Reuses ShapeBase's forward and inverse formulas but replaces the latitude-derived parameters
/// with three fixed values set during Initialize.
/// </summary>
internal sealed class CompromisePresetProjection : ShapeBase
{
	/// <summary>
	/// Constructor
	/// </summary>
	public CompromisePresetProjection()
	{
		SetProjectionName(StringResolver.GetString(1490171540));
		SetProj4Name(StringResolver.GetString(1490171561));
	}

	protected override void Initialize(ResourceHandle2 e)
	{
		SetParamA(0.90977);
		SetParamB(1.65014);
		SetParamC(3.00896);
	}
}
