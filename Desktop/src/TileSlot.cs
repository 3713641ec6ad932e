/// <summary>
/// Immutable holder of one LongPoint key with minimum and maximum SceneLink values, all set by the
/// constructor.
/// </summary>
internal readonly struct TileSlot
{
    public readonly LongPoint key;
    public readonly SceneLink minimum;
    public readonly SceneLink maximum;

    public TileSlot(LongPoint key, SceneLink minimum, SceneLink maximum)
    {
        this.key = key;
        this.minimum = minimum;
        this.maximum = maximum;
    }
}
