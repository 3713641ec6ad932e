/*
 * Supplies a texture descriptor whose key is the fixed string "Loading" and which has no aliases.
 */
using System.Collections.Generic;
using System.IO.Compression;

internal sealed class DefaultPluginDescriptor : TextureBase
{
    public sealed override System.Collections.Generic.IReadOnlyList<string> Aliases()
    {
        return new System.Collections.Generic.List<string>();
    }

    public sealed override string Key()
    {
        return "Loading";
    }
    
}
