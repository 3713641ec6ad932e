/// <summary>
/// Camera setup whose projection names come from resolved string resources.
/// </summary>
sealed class DefaultSegmentSetup : CameraBase
{
    public DefaultSegmentSetup()
    {
        SetProj4Name(StringResolver.GetString(1490177839));
        SetProjectionName(StringResolver.GetString(1490177841));
    }
}
