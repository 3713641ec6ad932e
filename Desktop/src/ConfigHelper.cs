/*
 * Helpers for start-up configuration: building a text measurer, opening embedded resource streams,
 * reading key/value command-line arguments, and parsing comma-separated numbers and quote-aware
 * splits. ArgSet and Args both go through ArgV, so every argument lookup shares its key matching
 * and quote stripping. The methods keep no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

static class ConfigHelper
{
    /// <summary>
    /// The measurer of a font (null: the program's own). The glyph tables of the fonts are
    /// resources not in the tree, so a font has no glyphs and one blank atlas page: text gets its
    /// frames and no characters.
    /// </summary>
    public static TextMeasurer CreateTextMeasurer(string fontName)
    {
        TextMeasurer measurer = new TextMeasurer();
        measurer.SetGlyphs(new Dictionary<char, Token>());
        measurer.SetKerningPairs(new Dictionary<KerningKey, int>());
        // The single segment has index 0, and its resource name is the assembly's own name, a dot,
        // then the same resolved string that OpenResourceStream puts in front of the paths it maps
        // into this assembly.
        measurer.SetSegments(new[] { new GlyphSource(0, typeof(ConfigHelper).Assembly.GetName().Name + "." + StringResolver.GetString(1490418033)) });
        return measurer;
    }

    public static Stream OpenResourceStream(string asset_path)
    {
        // Paths with the resolved prefix are looked up in this assembly, with their first 12
        // characters dropped and the resolved name put in front. Any other path names its assembly
        // by the text before its first '.', and the full path is the resource name, so a path
        // without a '.' makes Substring throw. GetManifestResourceStream gives null when no
        // resource has the name.
        if (asset_path.StartsWith(StringResolver.GetString(1490418020)))
        return typeof(ConfigHelper).Assembly.GetManifestResourceStream(StringResolver.GetString(1490418033) + asset_path.Substring(12));
        
        // Get name of assembly
        return System.Reflection.Assembly.Load(new System.Reflection.AssemblyName(asset_path.Substring(0, asset_path.IndexOf('.')))).GetManifestResourceStream(asset_path);
    }

    static bool ArgSet(string[] args, string pref)
    {
        // True only when the key's value is a nonzero integer: a value of 0 and a missing key both
        // give false.
        return (Args(args, pref) != 0);
    }

    static int Args(string[] args, string pref)
    {
        string a2 = ArgV(args, pref);
        if (a2 != string.Empty) {
            // A missing key gives the empty string and so 0, while a non-numeric value throws
            // FormatException from Convert.ToInt32.
            return Convert.ToInt32(a2);
        }
        return 0;
    }

    static string ArgV(string[] args, string pref)
    {
        string text = string.Empty;
        // Key matching ignores case, since both the wanted key and each argument's key are
        // lower-cased invariantly. Each argument is split at the first occurrence of the resolved
        // separator, and arguments without it are skipped. The first matching argument wins, and
        // no match gives the empty string.
        pref = pref.ToLowerInvariant();
        foreach (string text2 in args) {
            int num = text2.IndexOf(StringResolver.GetString(1490418368));
            if (num != -1) {
                string text3 = text2.Substring(0, num).ToLowerInvariant();
                string text4 = text2.Substring(num + 1);
                if (text3 == pref) {
                    // A value that both starts and ends with the resolved quote string loses one
                    // character at each end.
                    if (text4.StartsWith(StringResolver.GetString(1490418392)) && text4.EndsWith(StringResolver.GetString(1490418392))) {
                        text4 = text4.Substring(1, text4.Length - 2);
                    }
                    text = text4;
                    break;
                }
            }
        }
        return text;
    }


    static BoundsRect ParseRect(string text)
    {
        // The parts are read as left=0, right=1, bottom=2, top=3, with spaces around each number
        // trimmed. Fewer than four parts throws IndexOutOfRangeException.
        string[] array  = text.Split(new char[]{','});
        BoundsRect rect = default(BoundsRect);
        rect.SetTop(Convert.ToInt32(array[3].Trim()));
        rect.SetLeft(Convert.ToInt32(array[0].Trim()));
        rect.SetRight(Convert.ToInt32(array[1].Trim()));
        rect.SetBottom(Convert.ToInt32(array[2].Trim()));
        return rect;
    }

    static Extent ParseInt2(string text)
    {
        string[] sarray  = text.Split(new char[]{','});
        Extent extent = default(Extent);
        // The first number goes to czy and the second to czz. Any parts after the second are
        // ignored.
        extent.czy = Convert.ToInt32(sarray[0].Trim());
        extent.czz = Convert.ToInt32(sarray[1].Trim());
        return extent;
    }

    // Seperate on a <char> skipping any <char> The are surrounded in quotes
    static string[] Split(string line, char by)
    {
        string[] parts;
        // Check if present within quotes
        if (line.Contains(StringResolver.GetString(1490418392)))
        {
            // Without the quote string, String.Split with RemoveEmptyEntries drops empty pieces,
            // so "a,,b" split on ',' gives two parts, while this quoted branch keeps empty pieces.
            // iStart holds the index of the separator that ended the previous piece, and starts at
            // -1 so the first piece begins at index 0.
            int iStart = -1;
            int iShort = -1;
            var l = new List<string>();
            var iQuote = 0;
            var iQuoteEnd = 0;
            do
            {
                iQuote = line.IndexOf(StringResolver.GetString(1490418392), iStart + 1);
                iQuoteEnd = line.IndexOf(StringResolver.GetString(1490418392), iQuote + 1);
                iShort = line.IndexOf(by, iStart + 1);
                if (iShort == -1)
                    iShort = line.Length;
                // A separator lying between the next opening quote and its closing quote counts as
                // text, and the piece then runs on to the first separator after the closing quote.
                // The quotes stay in the piece.
                bool bIsInQuote = iQuote != -1 && iShort > iQuote && iShort < iQuoteEnd;
                if (bIsInQuote)
                {
                    iShort = line.IndexOf(by, iQuoteEnd + 1);
                    if (iShort == -1)
                        iShort = line.Length;
                }
                // add item
                l.Add(line.Substring(iStart + 1, iShort - iStart - 1));
                // Backing iStart up by one makes the next search find the separator at iShort
                // itself. The loop ends once no separator is left after the current piece.
                if (bIsInQuote)
                    iStart = iShort - 1;
                iStart = line.IndexOf(by, iStart + 1);
            } while (iStart != -1);
            parts = l.ToArray();
        }
        else
            parts = line.Split(new char[]{by}, StringSplitOptions.RemoveEmptyEntries);
        return parts;
    }
    
    static T[] ToSerializableArray<T>(ICollection<T> collection)
    {
        // Copies into a new array sized by Count, so an empty collection gives an empty array.
        var array = new T[collection.Count];
        collection.CopyTo(array, 0);
        return array;
    }
}
