/*
 * Combines two or more distinct Asset instances into one composite whose key joins the members'
 * keys with a separator and whose aliases are all the members' tags in order. Simplify removes
 * EndConverter members and returns this composite, a single remaining asset, or a smaller
 * composite.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class CompositeConverter : TextureBase
{
    public readonly System.Collections.Generic.IReadOnlyList<Asset> items;

    public CompositeConverter(params Asset[] converters)
    {
        // Distinct removes repeated assets before the count check, so passing the same asset twice
        // leaves one item and the constructor throws.
        items = (
            from x in converters
            select x
        ).Distinct<Asset>().ToList<Asset>();

        if (items.Count < 2)
        {
            throw new CompositeConverter.TooFewItemsException(items.Count);
        }
    }

    public sealed override string Key()
    {
        return string.Join(
            StringResolver.GetString(1490400199),
            items.Select(
               (Asset e) => e.GetKey()
            )
        );
    }

    public sealed override System.Collections.Generic.IReadOnlyList<string> Aliases()
    {
        return items.SelectMany(
            (Asset e) => e.GetTags()
        ).ToList();
    }

    public Asset Simplify()
    {
        Asset[] array = items.Where((Asset f) => !(f is EndConverter)).ToArray<Asset>();

        // No EndConverter was removed, so the composite is returned unchanged and no new object is
        // built.
        if (array.Length == items.Count)
        {
            return this;
        }

        int remaining = array.Length;

        if (remaining != 0)
        {
            if (remaining == 1)
            {
                return array[0];
            }
            return new CompositeConverter(array);
        }

        // Reached only when every member was an EndConverter.
        throw new InvalidOperationException(
            StringResolver.GetString(1490400221)
        );
    }
}
