/*
 * Wraps one XML element's attributes in a name-to-value dictionary and parses individual
 * attributes on demand. "pid" is read as colon-separated integers, "image_x" and "layout" combine
 * into a scaled value, and "offset" and "length" are read as 64-bit numbers. Each getter throws if
 * its attribute is missing or does not parse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

public sealed class EntryHeader
{
    public readonly IReadOnlyDictionary<string, string> Attributes;

    public EntryHeader(XmlNode aElement)
    {
        Attributes = aElement.Attributes.Cast<XmlAttribute>().ToDictionary(aX => aX.Name, aX => aX.Value);
    }

    public int GetLeadingInt()
    {
        // Takes the text before the first colon, so a pid of "12:34" gives 12.
        return int.Parse(Attributes["pid"].Split(':')[0]);
    }

    public String BuildKeyName()
    {
        // The "x8" format pads to eight lowercase hex digits, so 255 gives "outputs/000000ff".
        return "outputs/" + GetLeadingInt().ToString("x8");
    }

    public int GetIntValue()
    {
        return int.Parse(Attributes["image_x"]);
    }

    public String GetStringValue()
    {
        return Attributes["layout"];
    }

    /// <summary>
    /// Where the entry's data starts in its decoded stream, and how many bytes it has.
    /// </summary>
    public long GetOffset()
    {
        return long.Parse(Attributes["offset"]);
    }

    public long GetLength()
    {
        return long.Parse(Attributes["length"]);
    }

    public int GetLastInt()
    {
        // Takes the text after the last colon, so "12:34" gives 34; a pid with no colon gives the
        // same value as GetLeadingInt.
        return int.Parse(Attributes["pid"].Split(':').Last());
    }

    public int GetScaledValue()
    {
        // For example, image_x "10" with layout "4" gives 10 * 4 = 40.
        return GetIntValue() * GetImageBlockSize(GetStringValue());
    }

    private static int GetImageBlockSize(String aImageLayout)
    {
        switch (aImageLayout)
        {
            // A layout equal to the resolved string maps to block size 1; the other supported
            // layouts are literal numbers.
            case var layout when layout == StringResolver.GetString(1490411892): return 1;
            case @"2": return 2;
            case @"4": return 4;
            case @"6": return 6;
            case @"8": return 8;
            case @"16": return 16;
            case @"24": return 24;
            default:
                throw new ArgumentException("Image block size doesn't support the value " + aImageLayout + " by the PC Perfstrumentation system. Please use 1/2/4/6/8/16/24.");
        }
    }
}
