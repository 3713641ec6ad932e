/*
 * Applies a Where filter only when the flag is set, otherwise returning the sequence unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal static class EnumerableExtensions
{
    public static IEnumerable<T> WhereIf<T>(this IEnumerable<T> enumerable, bool condition, Func<T, bool> predicate)
    {
        if (condition)
        {
            return enumerable.Where(predicate);
        }
        return enumerable;
    }
}
