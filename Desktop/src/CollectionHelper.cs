/*
 * Extension that treats a null sequence the same as one with no elements.
 */
using System.Collections.Generic;
using System.Linq;

internal static class CollectionHelper
{
	public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
	{
		return source == null || !source.Any();
	}
}
