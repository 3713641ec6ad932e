/*
 * Builds a decal shape from an XML element: vertex, normal and index accessors are read against a
 * shared stream list, and a separate source stream and a compression flag are kept beside them;
 * ReleaseResources frees all four.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

/// <summary>
/// Decal shape backed by binary data streams.
/// </summary>
public sealed class Decal : ClippedShape {
  internal Decal(List<Stream> a, XElement e, Stream p) : base(e, false) {
    Vertices = BinaryAccessor.FromElement(a, e, StringResolver.GetString(1490412776), StringResolver.GetString(1490413221));
    Normals = BinaryAccessor.FromElement(a, e, StringResolver.GetString(1490411986), StringResolver.GetString(1490413200));
    Indices = BinaryAccessor.FromElement(a, e, StringResolver.GetString(1490412855), StringResolver.GetString(1490412745));
    Source = p;
    // bool.Parse accepts only true or false, in any letter case; a missing attribute fails
    // earlier, at .Value on null.
    Compressed = bool.Parse(e.Attribute(StringResolver.GetString(1490412002)).Value);
  }

  /// <summary>
  /// Releases the data streams of this instance.
  /// </summary>
  public override void ReleaseResources() {
    Vertices?.Release();
    Normals?.Release();
    Indices?.Release();
    Source?.Dispose();
    Source = null;
  }

  public BinaryAccessor Vertices;
  public BinaryAccessor Normals;
  public BinaryAccessor Indices;

  public Stream Source;
  public bool Compressed;
}
