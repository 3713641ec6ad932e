/*
 * Reports whether two IComparableModel instances match through TryCompareWith, discarding the
 * differences list it produces.
 */
using System.Collections.Generic;

internal static class TypeExtensions
{
	public static bool IsCompatibleWith(this IComparableModel source, IComparableModel other)
	{
		bool compatible;
		List<string> differences;
		
		compatible = source.TryCompareWith(other, out differences);
		
		return compatible;
	}
}
