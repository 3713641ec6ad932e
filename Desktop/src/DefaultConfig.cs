/// <summary>
/// Transverse Mercator configured with a name and proj4 name read from resources.
/// </summary>
internal sealed class DefaultConfig : ComponentBase
{
    public DefaultConfig()
    {
        SetName(StringResolver.GetString(1490176245));
        SetProj4Name(StringResolver.GetString(1490176130));
    }
};
