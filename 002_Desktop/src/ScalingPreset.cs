internal sealed class ScalingPreset : CylindricalProjection {
    public ScalingPreset() {
        this.SetProjectionName(StringResolver.GetString(1490176954));
        this.__n978826d366502e3cb71d3fd1(StringResolver.GetString(1490176847));
    }
    
    /// <summary>
    /// Uses fixed parameters and ignores the handle that is passed in.
    /// </summary>
    protected override void Initialize(ResourceHandle2 a) {
        this.SetParameters(1.50488, 1.35439, false);
    }
}
