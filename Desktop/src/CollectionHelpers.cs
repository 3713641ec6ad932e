using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Checks on collections the code makes before using them.
/// </summary>
internal static class CollectionHelpers
{
    /// <summary>
    /// True when the collection is there and holds at least one item.
    /// </summary>
    public static bool HasElements<T>(IEnumerable<T> items)
    {
        return items != null && items.Any();
    }
}
