using System;
using System.Collections.Generic;
using System.Linq;

internal static class ParallelTree
{
    public static List<T> CollectDescendants<T>(this IEnumerable<T> items, Func<T, IEnumerable<T>> childSelector, Func<T, bool> predicate) where T : class
    {
        // Null input gives null rather than an empty list.
        if (items is null) return null;
        var results = new List<T>();
        ForEachDescendant(items, childSelector, item =>
        {
            if (predicate(item)) results.Add(item);
        }, true);
        return results;
    }
    public static void ForEachDescendant<T>(IEnumerable<T> items, Func<T, IEnumerable<T>> childSelector, Action<T> action, bool topFirst) where T : class
    {
        if (items is null) return;
        foreach (var item in items)
        {
            // topFirst true visits a parent before its children and false visits it after them. A
            // null children sequence ends that branch.
            if (topFirst) action(item);
            var children = childSelector(item);
            ForEachDescendant(children, childSelector, action, topFirst);
            if (!topFirst) action(item);
        }
    }
    /// <summary>
    /// A leaf counts 1, and an inner node adds 1 only when leavesOnly is false. For a root with two
    /// leaf children this gives 2 with leavesOnly and 3 without. childSelector must return an empty
    /// sequence, not null, for leaves.
    /// </summary>
    public static int CountDescendants<T>(this IEnumerable<T> items, Func<T, IEnumerable<T>> childSelector, bool leavesOnly) { return items.Select<T, int>(item => { var children = childSelector(item); return ((children.Count() != 0) ? (children.CountDescendants(childSelector, leavesOnly) + (leavesOnly ? 0 : 1)) : 1); }).Aggregate<int, int>(0, (sum, count) => { return sum + count; }); }
    public static int MaxDepth<T>(this IEnumerable<T> items, Func<T, IEnumerable<T>> childSelector) { return items.MaxDepthFrom(childSelector, 1); }
    /// <summary>
    /// An empty sequence returns the seed depth, so MaxDepth of an empty list is 1, as is a single
    /// leaf; root plus one child gives 2.
    /// </summary>
    static int MaxDepthFrom<T>(this IEnumerable<T> items, Func<T, IEnumerable<T>> childSelector, int depth) { return items.Aggregate<T, int>(depth, (max, item) => { var children = childSelector(item); var childDepth = ((children.Count() == 0) ? depth : children.MaxDepthFrom(childSelector, depth + 1)); return (max > childDepth) ? max : childDepth; }); }
    /// <summary>
    /// ToList enumerates the lazy Where again, so predicate runs twice for each top-level item and
    /// must answer the same both times. Child lists are pruned in place, and only the top level is
    /// a new list.
    /// </summary>
    public static List<T> PruneTree<T>(this List<T> items, Func<T, List<T>> childSelector, Func<T, bool> predicate) { if (items is null) return null; if (items.Count == 0) return new List<T>(); var kept = items.Where(item => { return predicate(item); }); foreach (var item in kept) item.PruneChildren(childSelector, predicate); return kept.ToList(); }
    /// <summary>
    /// The loop walks a copy so RemoveAt does not break the enumeration. A removed child's subtree
    /// is not visited, and with duplicate entries IndexOf removes the first equal one.
    /// </summary>
    static void PruneChildren<T>(this T node, Func<T, List<T>> childSelector, Func<T, bool> predicate) { var res = childSelector(node); if (res is null) return; foreach (var child in new List<T>(res)) { if (!predicate(child)) { var idx = res.IndexOf(child); res.RemoveAt(idx); continue; } child.PruneChildren(childSelector, predicate); } }
}
