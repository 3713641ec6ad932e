using System.Collections.Generic;

internal static class TypeExtensions
{
	/// <summary>
	/// The list of differences is discarded; only the yes or no result is returned.
	/// </summary>
	public static bool IsCompatibleWith(this bdt source, bdt other)
	{
		bool compatible;
		List<string> differences;
		
		compatible = source.__n306d10319808ac9f78fc07d0(other, out differences);
		
		return compatible;
	}
}
