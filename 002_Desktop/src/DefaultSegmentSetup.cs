sealed class DefaultSegmentSetup : CameraBase
{
    public DefaultSegmentSetup()
    {
        // Both view settings come from numbered resource strings.
        __n978826d366502e3cb71d3fd1(StringResolver.GetString(1490177839));
        SetProjectionName(StringResolver.GetString(1490177841));
    }
}
