/// <summary>
/// Cylindrical projection with resource-resolved names whose Initialize ignores the handle and
/// passes 2.0, 2.0 and true to SetParameters.
/// </summary>
internal sealed class FixedCylindricalProjection : CylindricalProjection
{
    public FixedCylindricalProjection()
    {
        SetProjectionName(StringResolver.GetString(1490176306));
        SetProj4Name(StringResolver.GetString(1490176199));
    }

    protected override void Initialize(ResourceHandle2 handle)
    {
        SetParameters(2.0, 2.0, true);
    }
}
