/*
 * Checks text against a fixed table of key/replacement pairs plus one regex pattern. It rewrites
 * text by applying every pair in table order and then deleting regex matches. EscapeXml is
 * separate and defers to SecurityElement.Escape.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Security;

internal sealed class TextSanitizer
{
	/// <summary>
	/// Order matters: ReplaceKeys applies the pairs top to bottom, so the output of an earlier pair
	/// can be matched by a later key. The first two entries share the value that a non-null
	/// substitute overrides.
	/// </summary>
	private static readonly KeyValuePair<string, string>[] Replacements =
	{
		new KeyValuePair<string, string>(StringResolver.GetString(1490410875), StringResolver.GetString(1490418005)),
		new KeyValuePair<string, string>(StringResolver.GetString(1490410867), StringResolver.GetString(1490418005)),
		new KeyValuePair<string, string>(StringResolver.GetString(1490410759), StringResolver.GetString(1490418392)),
		new KeyValuePair<string, string>(StringResolver.GetString(1490410782), StringResolver.GetString(1490418392)),
		new KeyValuePair<string, string>(StringResolver.GetString(1490410773), StringResolver.GetString(1490414976)),
		new KeyValuePair<string, string>(StringResolver.GetString(1490410797), string.Empty),
		new KeyValuePair<string, string>(StringResolver.GetString(1490410789), string.Empty),
		new KeyValuePair<string, string>(StringResolver.GetString(1490410813), string.Empty),
		new KeyValuePair<string, string>(StringResolver.GetString(1490410805), string.Empty),
		new KeyValuePair<string, string>(StringResolver.GetString(1490410701), string.Empty)
	};
	
	/// <summary>
	/// Returns false as soon as any table key appears or the regex matches anywhere.
	/// </summary>
	public static bool IsSafeText(string text)
	{
		foreach (var kvp in Replacements)
		{
			if (text.Contains(kvp.Key))
			{
				return false;
			}
		}
		
		return !Regex.IsMatch(text, StringResolver.GetString(1490410693));
	}
	
	public static string ReplaceKeys(string text, string substitute)
	{
		if (text == null)
		{
			return text;
		}
		
		string replacement;
		
		foreach (var entry in Replacements)
		{
			replacement = entry.Value;
			
			// A null substitute keeps every table value unchanged.
			if (substitute != null)
			{
				if (replacement == StringResolver.GetString(1490418005))
				{
					replacement = substitute;
				}
			}
			
			var key = entry.Key;
			
			text = text.Replace(key, replacement);
		}
		
		return Regex.Replace(text, StringResolver.GetString(1490410693), string.Empty);
	}
	
	public static string GetPlaceholder()
	{
		return StringResolver.GetString(1490410631);
	}
	
	public static string EscapeXml(string text)
	{
		// Replaces <, >, &, quote and apostrophe with XML entities.
		string escaped = SecurityElement.Escape(text);
		
		return escaped;
	}
}
