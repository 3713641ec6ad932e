/// <summary>
/// Sets two names through string lookups, then fixed cylindrical parameters 1.50488 and 1.35439
/// when initialized.
/// </summary>
internal sealed class ScalingPreset : CylindricalProjection {
    public ScalingPreset() {
        this.SetProjectionName(StringResolver.GetString(1490176954));
        this.SetProj4Name(StringResolver.GetString(1490176847));
    }
    
    protected override void Initialize(ResourceHandle2 a) {
        this.SetParameters(1.50488, 1.35439, false);
    }
}
