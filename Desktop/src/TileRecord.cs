/// <summary>
/// Plain data record for a tile. The two key methods build keys by appending different resolved
/// suffixes to BaseKey.
/// </summary>
public sealed class TileRecord
{
    public int Id;
    public int Level;
    public int Group;
    public uint? Version;
    public string Title;
    public string Description;
    public string BaseKey;
    public string Label;
    public string Tag;
    public Vector3 Position;

    public string GetPrimaryKey()
    {
        return BaseKey + StringResolver.GetString(1490392303);
    }

    public string GetSecondaryKey()
    {
        return BaseKey + StringResolver.GetString(1490389949);
    }
}
