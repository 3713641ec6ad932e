/// <summary>
/// Texture descriptor whose key comes from a resolved string and which has no aliases.
/// </summary>
internal sealed class DefaultDescriptor : TextureBase
{
    public sealed override string Key()
    {
        return StringResolver.GetString(1490399485);
    }
    
    public sealed override System.Collections.Generic.IReadOnlyList<string> Aliases()
    {
        return new System.Collections.Generic.List<string>();
    }
}
