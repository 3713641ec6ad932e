/*
 * Turns grouped tile meshes into a two-file bundle: an indented XML description and a binary blob
 * of 16-bit triangle indices and 64-bit packed vertices. TileBundleWriter fills TileMeshPart
 * objects from each atlas's tiles, starting a new part when one would pass 64000 vertices. Save
 * then has each part, in order, write its XML element while appending to one shared BinaryWriter,
 * so the XML offsets point into that stream. StringSplitter and ReplacementRules are small string
 * helpers for splitting on '@' and for key-based text substitution.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Desktop.GoogleTiles;

public sealed class TileBundleWriter
{
    /// <summary>
    /// Subtracted from every vertex in ComputeTransform and, unless skipOffset is set, added back
    /// to each part's translation in WriteMatrixElement.
    /// </summary>
    private readonly Vector3 offset;
    private List<TileBundleWriter.TileMeshPart> parts;
    /// <summary>
    /// Start is applied to vertices while parts are built; End and Kind are used only when each
    /// part's placement is written.
    /// </summary>
    private readonly OrientationResult orientation;
    private readonly bool localFrame;
    private readonly bool skipOffset;

    public TileBundleWriter(Vector3 offset, List<PageAtlas> atlases, IDictionary<int, TileBinding> bindings, List<TileContent> contents, bool localFrame, bool skipOffset)
    {
        this.offset = offset;
        this.localFrame = localFrame;
        this.skipOffset = skipOffset;
        // The orientation must exist before BuildParts, because AppendTile uses its Start matrix.
        orientation = Geometry.AverageRotation(contents);
        BuildParts(atlases, bindings);
    }

    /// <summary>
    /// Every number in the matrix attributes is written through this single fixed culture, so the
    /// output does not depend on the machine's locale.
    /// </summary>
    private static NumberFormatInfo numberFormat = new CultureInfo(StringResolver.GetString(1490408381), false).NumberFormat;

    /// <summary>
    /// Each atlas gets at least one part, even if it has no tiles. A tile goes into the current
    /// part only if the part stays at or under 64000 vertices. So a part never passes 64000, which
    /// keeps the remapped indices within the ushort range WriteBinaryData writes. A single tile
    /// above 64000 cannot fit in any part, so it throws.
    /// </summary>
    private void BuildParts(List<PageAtlas> atlases, IDictionary<int, TileBinding> bindings)
    {
        parts = new List<TileMeshPart>();
        foreach (PageAtlas atlas in atlases)
        {
            TileMeshPart part = new TileMeshPart(atlas, this);
            parts.Add(part);
            for (int i = 0; i < atlas.Tiles.Count; i++)
            {
                TileImage image = atlas.Tiles[i];
                // Every tile's TextureId must be a key in bindings, or the dictionary lookup
                // throws.
                TileBinding binding = bindings[image.TextureId];
                if (binding.Source.PositionData.Length > 64000)
                {
                    throw new Exception();
                }
                if (part.vertices.Count + binding.Source.PositionData.Length > 64000)
                {
                    part = new TileMeshPart(atlas, this);
                    parts.Add(part);
                }
                part.AppendTile(binding, image, atlas.TilePositions[i], offset, orientation.Start);
            }
        }
    }

    /// <summary>
    /// XML and binary data are both built in memory and saved only after the document is complete,
    /// each to the path plus its own suffix.
    /// </summary>
    public void Save(string path)
    {
        MemoryStream xmlStream = new MemoryStream();
        XmlTextWriter writer = new XmlTextWriter(xmlStream, System.Text.Encoding.ASCII);
        writer.Formatting = Formatting.Indented;
        writer.Indentation = 1;
        writer.IndentChar = '\t';
        BinaryWriter binaryWriter = new BinaryWriter(new MemoryStream());
        writer.WriteStartDocument();
        writer.WriteStartElement(StringResolver.GetString(1490412022));
        int index = 0;
        foreach (TileBundleWriter.TileMeshPart part in parts)
        {
            // Parts must be written in this order with the same binaryWriter, because each records
            // the stream position where its data starts.
            part.WriteBundle(writer, binaryWriter, index, localFrame, skipOffset, orientation, offset);
            index++;
        }
        writer.WriteStartElement(StringResolver.GetString(1490415932));
        writer.WriteAttributeString(StringResolver.GetString(1490415823), StringResolver.GetString(1490416547));
        binaryWriter.Flush();
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
        using (FileStream xmlFile = new FileStream(path + StringResolver.GetString(1490416607), FileMode.Create, FileAccess.Write))
        {
            xmlStream.Seek(0L, SeekOrigin.Begin);
            xmlStream.CopyTo(xmlFile);
            xmlFile.Flush();
        }
        // The BinaryWriter was created over a MemoryStream, so this cast holds; it is rewound
        // before being copied to the file.
        MemoryStream binaryStream = (MemoryStream)binaryWriter.BaseStream;
        binaryStream.Seek(0L, SeekOrigin.Begin);
        using (FileStream binaryFile = new FileStream(path + StringResolver.GetString(1490413705), FileMode.Create, FileAccess.Write))
        {
            binaryStream.CopyTo(binaryFile);
            binaryFile.Flush();
        }
    }

    public sealed class TileMeshPart
    {
        public PageAtlas tile;
        public TileBundleWriter owner;
        public List<Vector3> vertices = new List<Vector3>();
        public List<ValueTuple<int, int>> screenPoints = new List<ValueTuple<int, int>>();
        public List<int> triangleIndices = new List<int>();

        public TileMeshPart(PageAtlas tile, TileBundleWriter owner)
        {
            this.tile = tile;
            this.owner = owner;
        }

        /// <summary>
        /// Triangle indices from the source are shifted by the vertex count before this tile, so
        /// they still point at this tile's own vertices inside the shared list.
        /// </summary>
        public void AppendTile(TileBinding binding, TileImage image, ValueTuple<int, int> position, Vector3 offset, Matrix4x4 transform)
        {
            int baseIndex = vertices.Count;
            Matrix4x4 matrix = ComputeTransform(binding, offset, transform);
            foreach (Vector34 vertex in binding.Source.PositionData)
            {
                // Components are reordered to X, Z, -Y2 with w = 1 before the transform.
                Vector4D point = new Vector4D((double)vertex.X, (double)vertex.Z, -(double)vertex.Y2, 1.0d);
                Vector3 transformed = matrix.Transform(point).XYZ;
                vertices.Add(transformed);
            }
            foreach (Float2 coord in binding.Source.UvData)
            {
                // Converts a UV to a pixel on the atlas page: scale by the image size, subtract
                // the image bounds origin, and add the tile's position on the page. For example, U
                // 0.5 on a 256-wide image with Bounds.X 100 placed at x 512 gives 128 - 100 + 512
                // = 540.
                int x = (int)(coord.X * image.ImageWidth) - image.Bounds.X + position.Item1;
                int y = (int)(coord.Y * image.ImageHeight) - image.Bounds.Y + position.Item2;
                screenPoints.Add(new ValueTuple<int, int>(x, y));
            }
            foreach (int index in binding.Source.Indices)
            {
                triangleIndices.Add(index + baseIndex);
            }
        }

        public Matrix4x4 ComputeTransform(TileBinding binding, Vector3 offset, Matrix4x4 transform)
        {
            // Built as the product, in this order, of identity, the content's translation, a
            // quarter turn about X, a shift by minus the offset, and the caller's transform.
            return Matrix4x4.Identity() * Matrix4x4.Translation(binding.Content.Translation) * Matrix4x4.RotationX(Math.PI / 2.0) * Matrix4x4.Translation(-offset) * transform;
        }

        /// <summary>
        /// Quantizes each vertex into one 64-bit key: x 14 bits at bit 50, y 13 bits at 37, z 14
        /// bits at 23, u 9 bits at 14 and v 14 bits at 0. Identical keys are merged. For example,
        /// keys A, B, A, C give packed [A, B, C] and remap [0, 1, 0, 2]. The triangle indices are
        /// then rewritten through remap.
        /// </summary>
        public List<ulong> BuildVertexBuffer(BoundingBox2 bounds, out List<int> indices)
        {
            List<int> remap = new List<int>();
            int duplicates = 0;
            Dictionary<ulong, int> seen = new Dictionary<ulong, int>();
            List<ulong> packed = new List<ulong>();
            for (int i = 0; i < vertices.Count; i++)
            {
                Vector3 vertex = vertices[i];
                // Each axis is mapped from the part's bounds onto 0 to 16383 (y uses 0 to 8191),
                // so the quantization step depends on the part's extent.
                ulong x = (ulong)Math.Round(16383.0 * (vertex.X - bounds.Min.X) / (bounds.Max.X - bounds.Min.X));
                ulong y = (ulong)Math.Round(8191.0 * (vertex.Y - bounds.Min.Y) / (bounds.Max.Y - bounds.Min.Y));
                ulong z = (ulong)Math.Round(16383.0 * (vertex.Z - bounds.Min.Z) / (bounds.Max.Z - bounds.Min.Z));
                ValueTuple<int, int> point = screenPoints[i];
                // Page pixel coordinates are normalized by page size minus one, and v is flipped
                // so it counts from the bottom.
                double u = (double)point.Item1 / (double)(tile.GetPageWidth() - 1);
                double v = (double)point.Item2 / (double)(tile.GetPageHeight() - 1);
                v = 1.0d - v;
                ulong packedU = (ulong)Math.Round(511.0 * u);
                ulong packedV = (ulong)Math.Round(16383.0 * v);
                ulong key = x << 50 | y << 37 | z << 23 | packedU << 14 | packedV;
                if (seen.TryGetValue(key, out int existing))
                {
                    duplicates = duplicates + 1;
                    remap.Add(existing);
                }
                else
                {
                    packed.Add(key);
                    // Subtracting the duplicates seen so far gives the key's position in packed,
                    // since only unique keys are appended.
                    int newIndex = i - duplicates;
                    seen[key] = newIndex;
                    remap.Add(newIndex);
                }
            }
            indices = new List<int>();
            for (int i = 0; i < triangleIndices.Count; i++)
            {
                indices.Add(remap[triangleIndices[i]]);
            }
            return packed;
        }

        public void WriteMatrixElement(BoundingBox2 bounds, XmlTextWriter writer, bool localFrame, bool skipOffset, OrientationResult orientation, Vector3 offset)
        {
            // The scale is the extent of the part's bounds, which matches the normalization in
            // BuildVertexBuffer.
            var scale = bounds.Max - bounds.Min;
            Vector4D rotation;
            if (!localFrame)
            {
                rotation = orientation.Kind;
            }
            else
            {
                // In the local frame the rotation is an all-zero vector, so its W is 0 and no
                // rotation attribute is written.
                rotation = new Vector4D();
            }
            var quaternion = rotation;
            var translation = bounds.Min;
            if (!localFrame)
            {
                // Outside the local frame, the bounds minimum is carried through the orientation's
                // End matrix.
                translation = orientation.End.Transform(new Vector4D(translation, 1.0d)).XYZ;
            }
            if (!skipOffset)
            {
                translation = translation + offset;
            }
            // Each attribute is written only when its test passes. Translation needs a nonzero
            // length, rotation a nonzero W, and scale needs all three extents to differ from 1.
            bool hasTranslation = translation.Length() > 0;
            bool hasRotation = quaternion.W != 0;
            bool hasScale = scale.X != 1.0d && scale.Y != 1.0d && scale.Z != 1.0d;
            writer.WriteStartElement(StringResolver.GetString(1490413600));
            if (hasTranslation)
            {
                writer.WriteAttributeString(StringResolver.GetString(1490414539), translation.X.ToString(numberFormat) + StringResolver.GetString(1490414976) + translation.Y.ToString(numberFormat) + StringResolver.GetString(1490414976) + translation.Z.ToString(numberFormat));
            }
            if (hasRotation)
            {
                writer.WriteAttributeString(StringResolver.GetString(1490414553), quaternion.X.ToString(numberFormat) + StringResolver.GetString(1490414976) + quaternion.Y.ToString(numberFormat) + StringResolver.GetString(1490414976) + quaternion.Z.ToString(numberFormat) + StringResolver.GetString(1490414976) + quaternion.W.ToString(numberFormat));
            }
            if (hasScale)
            {
                writer.WriteAttributeString(StringResolver.GetString(1490412606), scale.X.ToString(numberFormat) + StringResolver.GetString(1490414976) + scale.Y.ToString(numberFormat) + StringResolver.GetString(1490414976) + scale.Z.ToString(numberFormat));
            }
            writer.WriteEndElement();
        }

        public void WriteTextureInfo(XmlTextWriter writer)
        {
            // Apart from the extension of the atlas output path, every value written here is a
            // constant.
            writer.WriteStartElement(StringResolver.GetString(1490414472));
            writer.WriteAttributeString(StringResolver.GetString(1490390217), StringResolver.GetString(1490390238));
            writer.WriteStartElement(StringResolver.GetString(1490414489));
            writer.WriteAttributeString(StringResolver.GetString(1490414428), 0.ToString() + StringResolver.GetString(1490414976) + 0.ToString() + StringResolver.GetString(1490414976) + 0.ToString());
            writer.WriteAttributeString(StringResolver.GetString(1490390254), 255.ToString() + StringResolver.GetString(1490414976) + 255.ToString() + StringResolver.GetString(1490414976) + 255.ToString());
            writer.WriteAttributeString(StringResolver.GetString(1490414446), 0.ToString() + StringResolver.GetString(1490414976) + 0.ToString() + StringResolver.GetString(1490414976) + 0.ToString());
            writer.WriteAttributeString(StringResolver.GetString(1490390240), 30.ToString());
            writer.WriteAttributeString(StringResolver.GetString(1490414415), 0.ToString());
            writer.WriteAttributeString(StringResolver.GetString(1490413476), Path.GetExtension(tile.OutputPath));
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        public void WriteBinaryData(XmlTextWriter writer, BinaryWriter binaryWriter, List<ulong> packedVertices, List<int> indices)
        {
            writer.WriteStartElement(StringResolver.GetString(1490414583));
            writer.WriteStartElement(StringResolver.GetString(1490414285));
            int[] indexArray = indices.ToArray();
            // The offset is the binary stream position before the indices are written. Each index
            // takes 2 bytes, so 300 indices at offset 0 put the vertex block at offset 600.
            writer.WriteAttributeString(StringResolver.GetString(1490415985), ((long)binaryWriter.BaseStream.Position).ToString());
            writer.WriteAttributeString(StringResolver.GetString(1490415876), indexArray.Length.ToString());
            writer.WriteAttributeString(StringResolver.GetString(1490419126), StringResolver.GetString(1490412745));
            for (int i = 0; i < indexArray.Length; i++)
                binaryWriter.Write((ushort)indexArray[i]);
            writer.WriteEndElement();
            writer.WriteStartElement(StringResolver.GetString(1490408868));
            // Vertices follow the indices directly, 8 bytes each, written with BinaryWriter's
            // little-endian layout.
            writer.WriteAttributeString(StringResolver.GetString(1490415985), ((long)binaryWriter.BaseStream.Position).ToString());
            writer.WriteAttributeString(StringResolver.GetString(1490415876), packedVertices.Count.ToString());
            writer.WriteAttributeString(StringResolver.GetString(1490419126), StringResolver.GetString(1490413297));
            foreach (ulong value in packedVertices)
                binaryWriter.Write(value);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        public void WriteBundle(XmlTextWriter writer, BinaryWriter binaryWriter, int index, bool localFrame, bool skipOffset, OrientationResult orientation, Vector3 offset)
        {
            writer.WriteStartElement(StringResolver.GetString(1490413612));
            // Each part is named by a fixed prefix plus its position in Save's loop.
            writer.WriteAttributeString(StringResolver.GetString(1490390217), StringResolver.GetString(1490390260) + index.ToString());
            // Bounds are taken from the unquantized vertices and shared by the matrix element and
            // the vertex quantization, so both use the same extent.
            BoundingBox2 bounds = new BoundingBox2();
            bounds.Extend(vertices);
            WriteMatrixElement(bounds, writer, localFrame, skipOffset, orientation, offset);
            WriteTextureInfo(writer);
            List<int> indices;
            List<ulong> packedVertices = BuildVertexBuffer(bounds, out indices);
            WriteBinaryData(writer, binaryWriter, packedVertices, indices);
            writer.WriteEndElement();
        }
    }
}

internal sealed class StringSplitter
{
    /// <summary>
    /// Splits on '@' into at most three pieces, with any later '@' kept in the last one. For
    /// example, "a@b@c@d" gives "a", "b" and "c@d".
    /// </summary>
    public static string[] SplitAtSeparator(string text)
    {
        string str = text;
        char[] separator = new char[1] { '@' };
        int count = 3;
        return str.Split(separator, count);
    }
}

internal sealed class ReplacementRules
{
    private string currentValue;
    /// <summary>
    /// Never assigned elsewhere, so GetDefaultValue always returns null.
    /// </summary>
    private readonly string defaultValue = null;
    private readonly string openMarkup = StringResolver.GetString(1490399946);
    private readonly string closeMarkup = StringResolver.GetString(1490399962);
    private readonly string emptyValue = string.Empty;
    public bool enableRewrite = false;
    public bool enableFallback = false;
    public bool enableTrace = false;
    public string labelText;
    public string titleText;
    public Dictionary<string, string> replacements = new Dictionary<string, string>();

    public string GetOpenMarkup()
    {
        return openMarkup;
    }

    public string GetCloseMarkup()
    {
        return closeMarkup;
    }

    public string GetEmptyValue()
    {
        return emptyValue;
    }

    public string GetCurrentValue()
    {
        return currentValue;
    }

    public void SetCurrentValue(string value)
    {
        currentValue = value;
    }

    public string GetDefaultValue()
    {
        return defaultValue;
    }

    /// <summary>
    /// When a key appears more than once, only the first pair's value is kept.
    /// </summary>
    public void LoadReplacements(List<Tuple<string, string>> pairs)
    {
        replacements = pairs.ToLookup(pair => pair.Item1, pair => pair.Item2).ToDictionary(group => group.Key, group => group.First());
    }

    /// <summary>
    /// Only the first key found in the text, in dictionary order, is applied. The text is cut to
    /// start at that key's first occurrence, then every occurrence is replaced by the value, the
    /// open markup, a resolved string and the key. If no key matches, the text comes back
    /// unchanged.
    /// </summary>
    public string ApplyReplacements(string text)
    {
        foreach (KeyValuePair<string, string> pair in replacements)
        {
            if (!text.Contains(pair.Key))
            {
                continue;
            }
            text = text.Substring(text.IndexOf(pair.Key));
            return text.Replace(pair.Key, (pair.Value + GetOpenMarkup()) + StringResolver.GetString(1490412803) + pair.Key);
        }
        return text;
    }

    /// <summary>
    /// Uses ordinal substring search; with no replacements loaded it returns false.
    /// </summary>
    public bool ContainsAnyKeyIn(string text)
    {
        return replacements.Any(pair => text.Contains(pair.Key));
    }

    /// <summary>
    /// Uses string.StartsWith(string), which compares with the current culture; with no
    /// replacements loaded it returns false.
    /// </summary>
    public bool StartsWithAnyKey(string text)
    {
        return replacements.Any(pair => text.StartsWith(pair.Key));
    }
}
