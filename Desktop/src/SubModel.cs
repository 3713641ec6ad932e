/*
 * Builds a clipped shape from an XML element: two attributes feed the base constructor, one as an
 * invariant-culture number. An integer id picks the image from the dictionary, and BinaryAccessor
 * reads the overlay from the streams. Release disposes and clears the image before disposing the
 * object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
public sealed class SubModel : ClippedShape
{
    public ImageEntry source;

    public BinaryAccessor overlay;

    public int sourceId;

    public SubModel(List<Stream> streams, XElement element, Dictionary<int, ImageEntry> images)
        : base(Vector2D.Parse(element.Attribute(StringResolver.GetString(1490412612)).Value), double.Parse(element.Attribute(StringResolver.GetString(1490412655)).Value, CultureInfo.InvariantCulture))
    {
        sourceId = int.Parse(element.Attribute(StringResolver.GetString(1490412667)).Value);
        // The indexer throws KeyNotFoundException when the id has no entry.
        source = images[sourceId];
        overlay = BinaryAccessor.FromElement(streams, element, StringResolver.GetString(1490412557), StringResolver.GetString(1490412834));
    }

    public void Release()
    {
        source?.Dispose();
        source = null;
        Dispose();
    }

    public override void ReleaseResources()
    {
        source?.ReleaseSources();
        overlay?.Release();
    }
}
