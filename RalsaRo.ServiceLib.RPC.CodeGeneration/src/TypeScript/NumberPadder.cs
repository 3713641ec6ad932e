/*
 * Left-pads every run of numeric characters shorter than 10 with zeros up to 10 characters, which
 * makes ordinal comparison order embedded numbers by value. For example, "v2x" becomes
 * "v0000000002x" and "v10x" becomes "v0000000010x". Runs of 10 or more characters are copied
 * unchanged, and Char.IsNumber also counts non-ASCII digits as numeric.
 */
using System;
using System.Text;

namespace RalsaRo.ServiceLib.RPC.CodeGeneration.TypeScript;

internal sealed class NumberPadder
{
    public static String PadNumericRuns(String text)
    {
        if (String.IsNullOrEmpty(text)) return text;

        // AppendRun creates the builder at the first run boundary, or at the end for an
        // all-numeric string.
        StringBuilder builder = null;
        Int32 start = 0;
        Boolean isNumber = Char.IsNumber(text[0]);
        for (Int32 index = 1; index != text.Length; index++)
        {
            Boolean current = Char.IsNumber(text[index]);
            if (isNumber != current)
            {
                AppendRun(ref builder, text, start, index - 1, isNumber);
                start = index;
                isNumber = current;
            }
        }
        // With no boundary seen and a single non-numeric run, nothing needs padding and the
        // original string is returned.
        if ((builder == null) && !isNumber) return text;

        AppendRun(ref builder, text, start, text.Length - 1, isNumber);
        return builder.ToString();
    }

    private static void AppendRun(ref StringBuilder builder, String text, Int32 start, Int32 end, Boolean isNumber)
    {
        if (builder == null) builder = new StringBuilder(text.Length + 10);
        Int32 length = end - start + 1;
        if (isNumber && length < 10) builder.Append(new String('0', 10 - length));
        builder.Append(text, start, length);
    }
}

/// <summary>
/// Both extensions forward to PadNumericRuns.
/// </summary>
internal static class StringExtensions
{
    public static string Normalize(this string path)
    {
        return NumberPadder.PadNumericRuns(path);
    }
    public static string Pad10(this string path)
    {
        return NumberPadder.PadNumericRuns(path);
    }
}
