/*
 * Reads an XML element's attributes into a map and derives an encoding name, a primary data
 * encoding and a delta encoding type from it. The two encodings come from attributes whose names
 * contain a marker substring and whose values equal a flag string.
 */
using System;
using System.Xml;
using System.Linq;
using System.Text;
using System.Collections.Generic;

using BimServer.Rendering.DCCommon;

public sealed class XmlEncodingInfo
{
    public readonly IReadOnlyDictionary<String,String> AttributeMap;
    public readonly String EncodingName;
    public readonly DataEncoding PrimaryEncoding;
    public readonly DeltaEncodingType DeltaEncoding;

    public XmlEncodingInfo(XmlNode node)
    {
        AttributeMap = node.Attributes.Cast<XmlAttribute>().ToDictionary(attribute => attribute.Name, attribute => attribute.Value);
        // First throws InvalidOperationException when no attribute has the expected name.
        EncodingName = AttributeMap.First(entry => entry.Key == StringResolver.GetString(1490415823)).Value;
        // With no matching attribute, FirstOrDefault yields a pair with a null Key, so null is
        // passed on and the field becomes the enum's default. Parsing ignores case, but a name
        // that is no enum member makes Enum.Parse throw.
        PrimaryEncoding = ParseDataEncoding(AttributeMap.Where(entry => (entry.Key.Contains(StringResolver.GetString(1490411719)) && (entry.Value == StringResolver.GetString(1490411734)))).FirstOrDefault().Key?.Replace(StringResolver.GetString(1490411719), StringResolver.GetString(1490411775))).GetValueOrDefault();
        // Unlike the primary encoding, the whole attribute name is parsed, with no marker text
        // removed.
        DeltaEncoding = ParseDeltaEncodingType(AttributeMap.Where(entry => (entry.Key.Contains(StringResolver.GetString(1490411755)) && (entry.Value == StringResolver.GetString(1490411734)))).FirstOrDefault().Key).GetValueOrDefault();
    }

    private static DataEncoding? ParseDataEncoding(String value)
    {
        return ((value == null) ? default(DataEncoding?) : ((DataEncoding?)Enum.Parse(typeof(DataEncoding), value, true)));
    }

    private static DeltaEncodingType? ParseDeltaEncodingType(String value)
    {
        return ((value == null) ? default(DeltaEncodingType?) : ((DeltaEncodingType?)Enum.Parse(typeof(DeltaEncodingType), value, true)));
    }
}
