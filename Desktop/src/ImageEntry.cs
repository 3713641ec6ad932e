/*
 * Builds one image record from an XML element. Two binary sources come from the shared stream list
 * through BinaryAccessor, and the scale, offset, depth and label attributes are parsed with the
 * invariant culture. Dispose releases the handle and then both sources, while ReleaseSources frees
 * only the sources.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

public sealed class ImageEntry : IDisposable
{
    public BinaryAccessor FirstSource;
    public BinaryAccessor SecondSource;
    public float Scale;
    public float Offset;
    public float Depth;
    public string Label;
    public ResourceHandle Handle;

    public ImageEntry(List<Stream> streams, XElement element)
    {
        FirstSource = BinaryAccessor.FromElement(streams, element, StringResolver.GetString(1490412776), StringResolver.GetString(1490412792));
        SecondSource = BinaryAccessor.FromElement(streams, element, StringResolver.GetString(1490412855), StringResolver.GetString(1490412745));
        Scale = float.Parse(element.Attribute(StringResolver.GetString(1490412685)).Value, CultureInfo.InvariantCulture);
        XAttribute offsetAttribute = element.Attribute(StringResolver.GetString(1490412693));
        // Offset is the only optional attribute here and defaults to 0. A missing scale, depth or
        // label attribute makes element.Attribute return null, so reading .Value throws.
        Offset = offsetAttribute != null ? float.Parse(offsetAttribute.Value, CultureInfo.InvariantCulture) : 0f;
        Depth = float.Parse(element.Attribute(StringResolver.GetString(1490412705)).Value, CultureInfo.InvariantCulture);
        Label = element.Attribute(StringResolver.GetString(1490412724)).Value;
    }

    public void Dispose()
    {
        Handle?.Dispose();
        // Clearing Handle means a repeated Dispose skips the handle.
        Handle = null;
        ReleaseSources();
    }

    public void ReleaseSources()
    {
        FirstSource?.Release();
        SecondSource?.Release();
    }
}
