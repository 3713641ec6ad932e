/*
 * Combines two assets into one texture source. The key wraps both assets' keys in fixed strings.
 * The aliases are the first asset's followed by the second's, with duplicates kept. The
 * constructor throws unless the first asset passes IsSupported; the second asset is not checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class CompositeSource : TextureBase
{
    private readonly Asset first;
    private readonly Asset second;

    public CompositeSource(Asset first, Asset second)
    {
        this.first = first;
        this.second = second;
        if (!IsSupported(first))
            throw new Exception(StringResolver.GetString(1490399421));
    }

    public sealed override string Key()
    {
        return string.Concat(StringResolver.GetString(1490399319), first.Key(), StringResolver.GetString(1490417470), second.Key(), StringResolver.GetString(1490409640));
    }

    public sealed override IReadOnlyList<string> Aliases()
    {
        IReadOnlyList<string> firstAliases = first.Aliases();
        return firstAliases.Concat(second.Aliases()).ToList();
    }

    /// <summary>
    /// Recurses into composite converters and skips EndConverter items. A composite with no other
    /// items passes, because All is true on an empty sequence.
    /// </summary>
    private static bool IsSupported(Asset source)
    {
        CompositeConverter composite = source as CompositeConverter;
        if (composite != null)
            return composite.fdn.Where(item => !(item is EndConverter)).All(IsSupported);
        return source is EmptyNameProvider || source is EmptyDescriptor || source is ProtocolMarkerConverter;
    }
}
