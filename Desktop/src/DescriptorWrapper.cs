/*
 * Presents an Asset as a TextureBase whose key is derived from the wrapped asset's key and whose
 * aliases are the wrapped asset's own.
 */
using System.Collections.Generic;

internal sealed class DescriptorWrapper : TextureBase
{
    public readonly Asset Wrapped;

    public DescriptorWrapper(Asset wrapped)
    {
        Wrapped = wrapped;
    }

    public sealed override string Key()
    {
        // A CompositeConverter's key is enclosed between two resolved strings; any other asset
        // gets one resolved string appended.
        CompositeConverter composite = (object)Wrapped as CompositeConverter;
        if (composite != null)
        {
            return StringResolver.GetString(1490410378) + composite.Key() + StringResolver.GetString(1490399440);
        }
        return Wrapped.Key() + StringResolver.GetString(1490399462);
    }

    public sealed override IReadOnlyList<string> Aliases()
    {
        return Wrapped.Aliases();
    }
}
