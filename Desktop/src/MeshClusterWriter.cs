/*
 * Splits mesh clusters into chunks small enough for byte-sized indices, then writes three binary
 * files and an XML metadata file named after the output path. WriteClusters does the split first.
 * PackMeshData then appends each chunk to three in-memory writers in turn while summing primitive
 * counts and overall bounds. WriteFiles saves the writers and the metadata. Triangles and edges
 * always end up in separate chunks, and positions are quantized against a per-chunk origin and
 * packed into 64-bit values after each chunk's index bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

internal static class MeshClusterWriter
{
    /// <summary>
    /// Index bytes keep only 7 bits (&amp; 0x7F), so a chunk can address at most 128 vertices; the
    /// primitive cap applies to edges as well as triangles.
    /// </summary>
    public static readonly int MaxUniqueVertices = 128;
    public static readonly int MaxTrianglesPerCluster = 192;

    /// <summary>
    /// TriangleIndices hold three entries and EdgeIndices two entries per primitive, all indexing
    /// Positions; ColorSeed sets the chunk colours.
    /// </summary>
    public sealed class Cluster
    {
        public uint ColorSeed;
        public List<int> TriangleIndices = new List<int>();
        public List<int> EdgeIndices = new List<int>();
        public List<Vector34> Positions = new List<Vector34>();
    }

    public static void WriteClusters(
        List<Cluster> meshes,
        string path
        )
    {
        int i;
        List<Cluster> clusters = SplitObjectsToMaximumCapacity(meshes);
        int count = clusters.Count;
        BinaryWriter[] dataDst;
        BoundingBox2 combinedBounds = new BoundingBox2();
        int Triangles = 0;
        int Quads = 0;

        // Writer 0 receives one descriptor and writer 1 one region record per chunk, in chunk
        // order; writer 2 receives each chunk's index bytes and positions.
        dataDst = new BinaryWriter[3] {
            new BinaryWriter(new System.IO.MemoryStream()),
            new BinaryWriter(new System.IO.MemoryStream()),
            new BinaryWriter(new System.IO.MemoryStream()) };

        for (i = 0; i < count; i++)
        {
            PackMeshData(clusters[i], dataDst, i, ref Triangles, ref Quads, ref combinedBounds);
        }

        WriteFiles(path, dataDst, combinedBounds, count, Triangles, Quads);
    }

    private static void WriteFiles(string path, BinaryWriter[] dataDst, BoundingBox2 combinedBounds, int count, int triangleCount, int quadCount)
    {
        // Writer 0 goes to .super, writer 1 to .superindex and writer 2 to .superguide, while the
        // .superdata file receives the XML metadata.
        string odFile = Path.ChangeExtension(path, ".super");
        string odIFile = Path.ChangeExtension(path, ".superindex");
        string odDFile = Path.ChangeExtension(path, ".superdata");
        string odIDFile = Path.ChangeExtension(path, ".superguide");

        MemoryStream parsedI = (MemoryStream)dataDst[0].BaseStream;
        MemoryStream guiding = (MemoryStream)dataDst[1].BaseStream;
        MemoryStream parsedIG = (MemoryStream)dataDst[2].BaseStream;

        File.WriteAllBytes(odFile, parsedI.ToArray());
        File.WriteAllBytes(odIFile, guiding.ToArray());
        File.WriteAllBytes(odIDFile, parsedIG.ToArray());

        MetaXML(odDFile, combinedBounds, count, triangleCount, quadCount);
    }

    /// <summary>
    /// The centre is the mean position and the radius is the distance to the farthest point, so the
    /// sphere contains every point without being the smallest one. Example: (0,0,0), (2,0,0) and
    /// (2,2,0) give a centre of about (1.33, 0.67, 0) and a radius of about 1.49.
    /// </summary>
    private static Sphere MeasureBounds(List<Vector34> positions)
    {
        Vector34 center = Vector34.Zero();
        foreach (Vector34 v in positions)
        {
            center += v;
        }
        center *= 1.0f / positions.Count;

        float maxDist = 0;
        foreach (Vector34 v in positions)
        {
            float d = center.DistanceSquared(v);
            if (d > maxDist)
                maxDist = d;
        }

        return new Sphere { Center = center, Radius = (float)Math.Sqrt(maxDist) };
    }

    /// <summary>
    /// The triangle and edge lists of a source cluster are handled independently. A list that fits
    /// both caps is kept whole: the source itself is reused when the other list is empty; otherwise
    /// ReduceTo copies it with every primitive, leaving the other list out. A list that does not
    /// fit is cut by SplitToMaximumUniqueVertices. Clusters with neither list are dropped.
    /// </summary>
    private static List<Cluster> SplitObjectsToMaximumCapacity(List<Cluster> source)
    {
        List<Cluster> r = new List<Cluster>();
        foreach (Cluster currentObject in source)
        {
            if (currentObject.TriangleIndices.Count > 0)
            {
                if (currentObject.TriangleIndices.Count / 3 <= MaxTrianglesPerCluster && currentObject.Positions.Count <= MaxUniqueVertices)
                {
                    if (currentObject.EdgeIndices.Count > 0)
                    {
                        r.Add(ReduceTo(currentObject, new List<int>(System.Linq.Enumerable.Range(0, currentObject.TriangleIndices.Count / 3)), 3));
                    }
                    else
                    {
                        r.Add(currentObject);
                    }
                }
                else
                {
                    List<List<int>> objectContents = SplitToMaximumUniqueVertices(currentObject.TriangleIndices, 3);
                    foreach (List<int> eachObject in objectContents)
                    {
                        r.Add(ReduceTo(currentObject, eachObject, 3));
                    }
                }
            }

            if (currentObject.EdgeIndices.Count > 0)
            {
                if (currentObject.EdgeIndices.Count / 2 <= MaxTrianglesPerCluster && currentObject.Positions.Count <= MaxUniqueVertices)
                {
                    if (currentObject.TriangleIndices.Count > 0)
                    {
                        r.Add(ReduceTo(currentObject, new List<int>(System.Linq.Enumerable.Range(0, currentObject.EdgeIndices.Count / 2)), 2));
                    }
                    else
                    {
                        r.Add(currentObject);
                    }
                }
                else
                {
                    List<List<int>> objectContents = SplitToMaximumUniqueVertices(currentObject.EdgeIndices, 2);
                    foreach (List<int> eachObject in objectContents)
                    {
                        r.Add(ReduceTo(currentObject, eachObject, 2));
                    }
                }
            }
        }

        return r;
    }

    /// <summary>
    /// Greedy split in primitive order. A group closes before it would exceed 192 primitives. When
    /// a primitive pushes the distinct vertices past 128, it is removed, the group is closed, and
    /// --i retries it in a fresh group, where its three vertices always fit. E.g. a group at 127
    /// vertices plus a triangle bringing two new ones reaches 129, so that triangle opens the next
    /// group. Groups hold primitive numbers, not index positions.
    /// </summary>
    private static List<List<int>> SplitToMaximumUniqueVertices(List<int> indices, int indexStride)
    {
        List<List<int>> r = new List<List<int>>();
        List<int> current = new List<int>();
        HashSet<int> temp = new HashSet<int>();

        for ( int i = 0; i < indices.Count / indexStride; i++ )
        {
            if (current.Count + 1 > MaxTrianglesPerCluster)
            {
                r.Add(new List<int>(current));
                current.Clear();
                temp.Clear();
            }

            int a = indices[i * indexStride + 0];
            int b = indices[i * indexStride + 1];
            int c = (indexStride > 2) ? indices[i * indexStride + 2] : -1;
            current.Add(i);

            temp.Add(a);
            temp.Add(b);
            if (c >= 0)
                temp.Add(c);

            if (temp.Count > MaxUniqueVertices)
            {
                current.RemoveRange(current.Count - 1, 1);
                r.Add(new List<int>(current));
                current.Clear();
                temp.Clear();
                --i;
            }
        }

        r.Add(current);

        return r;
    }

    /// <summary>
    /// The first pass numbers each used source vertex in first-use order, the second rewrites the
    /// indices through that map, and then Positions copies only the used vertices. Example:
    /// triangles (5,9,2) and (9,7,5) become (0,1,2) and (1,3,0), with positions from source
    /// vertices 5, 9, 2 and 7. Only the list chosen by indexStride is filled; the other stays
    /// empty.
    /// </summary>
    private static Cluster ReduceTo(Cluster source, List<int> validIndices, int indexStride)
    {
        Cluster target;
        List<int> sourceToTarget;
        int s, t;
        int ptIndex, ptTarget;
        Dictionary<int, int> lookup = new Dictionary<int, int>();
        List<int> sourceIndices = (indexStride == 3) ? source.TriangleIndices : source.EdgeIndices;

        // count vertices

        sourceToTarget = new List<int>();

        for (s = 0; s < validIndices.Count; s++)
        {
            int i = validIndices[s];
            for (t = 0; t < indexStride; t++)
            {
                ptIndex = sourceIndices[i * indexStride + t];
                if (!lookup.ContainsKey(ptIndex))
                {
                    lookup[ptIndex] = sourceToTarget.Count;
                    sourceToTarget.Add(ptIndex);
                }
            }
        }

        // remap vertices
        target = new Cluster() { ColorSeed = source.ColorSeed };
        if (indexStride == 3)
        {
            target.TriangleIndices = new List<int>(validIndices.Count * 3);
        }
        else
        {
            target.EdgeIndices = new List<int>(validIndices.Count * 2);
        }

        for (s = 0; s < validIndices.Count; s++)
        {
            int i = validIndices[s];
            for (t = 0; t < indexStride; t++)
            {
                ptIndex = sourceIndices[i * indexStride + t];
                ptTarget = lookup[ptIndex];
                ((indexStride == 3) ? target.TriangleIndices : target.EdgeIndices).Add(ptTarget);
            }
        }

        // push new original data

        target.Positions = new List<Vector34>(sourceToTarget.Count);

        foreach (int i in sourceToTarget)
        {
            target.Positions.Add(source.Positions[i]);
        }

        return target;
    }

    /// <summary>
    /// Scales, rounds and subtracts the origin, then requires X to fit 22 signed bits and Y and Z
    /// to fit 21, the widths PackMeshData masks them to; anything outside throws instead of
    /// wrapping. Example: X 1.5 scales to 2999.99985 and rounds to 3000, and an origin X of 1000
    /// leaves 2000. Y is read from Y2.
    /// </summary>
    public static int[][] QuantizePositions(List<Vector34> values, ChunkCodec.QuantizedOrigin dir)
    {
        float scale = 1999.9999f;

        int[][] toReturn = new int[values.Count][];

        for (int vector = 0; vector < values.Count; vector++)
        {
            Vector34 pt = values[vector] * scale;

            toReturn[vector] = new int[3] {
                (int)Math.Round(pt.X) - dir.X,
                (int)Math.Round(pt.Y2) - dir.Y,
                (int)Math.Round(pt.Z) - dir.Z
            };

            if (toReturn[vector][0] > 0x1FFFFF || toReturn[vector][0] < -0x200000 || toReturn[vector][1] > 0xFFFFF || toReturn[vector][1] < -0x100000 || toReturn[vector][2] > 0xFFFFF || toReturn[vector][2] < -0x100000)
            {
                throw new ArgumentOutOfRangeException("Positional packed error");
            }
        }

        return toReturn;

    }

    private static void PackMeshData(Cluster target, BinaryWriter[] dataDst, int objectIndex, ref int runningTriCount, ref int runningQuadCount, ref BoundingBox2 worldOrientation)
    {
        int[][] dataReal;
        int dstIndex;

        uint[] buff;

        int triCount = target.TriangleIndices.Count / 3;
        int quadCount = target.EdgeIndices.Count / 2;

        // Number of index bytes written below: three per triangle and two per edge.
        int totalVertexCount = triCount * 3 + quadCount * 2;
        int totalIndexCount = triCount + quadCount;

        runningTriCount += triCount;
        runningQuadCount += quadCount;

        worldOrientation.Extend(target.Positions);
        Sphere m = MeasureBounds(target.Positions);
        // The origin comes from the bounding-sphere centre; QuantizePositions stores every
        // position relative to it.
        ChunkCodec.QuantizedOrigin dir = new ChunkCodec.QuantizedOrigin(m.Center, 0.0005f);
        dataReal = QuantizePositions(target.Positions, dir);

        BinaryWriter indexDst = dataDst[2];

        // Pads with zero bytes so the index bytes end on a 4-byte boundary and the 8-byte
        // positions after them start on one. Example: position 10 with 5 index bytes gives 15,
        // which rounds up to 16; minus 5 is 11, so one pad byte is written.
        long packPos = indexDst.BaseStream.Position + totalVertexCount;
        packPos = (packPos + 3) & ~(long)(3);
        packPos -= totalVertexCount;

        while (indexDst.BaseStream.Position < packPos)
        {
            indexDst.Write((byte)(0));
        }

        // Triangles go out last to first as C, B, A, with 0x80 set only on A, so the flagged byte
        // is the last one written for each primitive.
        for (dstIndex = triCount - 1; dstIndex >= 0; dstIndex--)
        {
            byte indexA = (byte)(target.TriangleIndices[dstIndex * 3] & 0x7F);
            byte indexB = (byte)(target.TriangleIndices[dstIndex * 3 + 1] & 0x7F);
            byte indexC = (byte)(target.TriangleIndices[dstIndex * 3 + 2] & 0x7F);
            indexDst.Write(indexC);
            indexDst.Write(indexB);
            indexDst.Write((byte)(indexA | 0x80));
        }

        for (dstIndex = quadCount - 1; dstIndex >= 0; dstIndex--)
        {
            byte indexA = (byte)(target.EdgeIndices[dstIndex * 2] & 0x7F);
            byte indexB = (byte)(target.EdgeIndices[dstIndex * 2 + 1] & 0x7F);
            indexDst.Write(indexB);
            indexDst.Write((byte)(indexA | 0x80));
        }

        uint offsetPos = (uint)indexDst.BaseStream.Position;
        long dataPacked;

        for (dstIndex = 0; dstIndex < target.Positions.Count; dstIndex++)
        {
            // X fills bits 42–63, Y bits 21–41 and Z bits 0–20; masking keeps negative values as
            // two's complement of that width, e.g. X = -1 becomes 0x3FFFFF.
            dataPacked =
                (long)(dataReal[dstIndex][0] & 0x3FFFFF) << 42 |
                (long)(dataReal[dstIndex][1] & 0x1FFFFF) << 21 |
                (long)(dataReal[dstIndex][2] & 0x1FFFFF) << 0;
            indexDst.Write(dataPacked);
        }

        bool isQuad = target.EdgeIndices.Count > 0;

        byte localFlags = (byte)(0x06 | (isQuad ? 0x08 : 0x00));

        // Seed 1 gives channels 80, 212 and 135, combined as 0x50D487.
        buff = new uint[3] { target.ColorSeed * 80u, target.ColorSeed * 212u, target.ColorSeed * 135u };

        // VertexCount and the primitive counts are bytes; the split caps of 128 vertices and 192
        // primitives of one kind keep them in range.
        ChunkCodec.ChunkDescriptor od = new ChunkCodec.ChunkDescriptor
        {
            DataOffset = offsetPos,
            VertexColor = new ChunkCodec.PackedColor((buff[0] << 16) | (buff[1] << 8) | buff[2]),
            VertexCount = (byte)target.Positions.Count,
            CullDistance = 0x0,
            PrimitiveCount = (byte)(triCount + quadCount),
            Flags = localFlags,
            Reserved0 = 0,
            Reserved1 = 0,
            Reserved2 = 0,
            PackedPrimitiveCount = (byte)(triCount + quadCount)
        };

        dataDst[0].Write(StructToBytes(od));

        ChunkCodec.GridRegion dataB =
        new ChunkCodec.GridRegion
        {
            Origin = dir,
            ClusterIndex = (uint)objectIndex,
            DefaultColor = new ChunkCodec.PackedColor(target.ColorSeed),
            DefaultAlpha = 0xFF,
            ExcludeFlags = 0x0,
            RangeSteps = (ushort)Math.Ceiling(m.Radius / 0.016f)
        };

        dataDst[1].Write(StructToBytes(dataB));
    }

    /// <summary>
    /// ASCII XML with a Metadata root containing a Border element, whose low and high corners are
    /// in exponent notation. Border in turn holds two Flags elements, both carrying the chunk
    /// count. VerticesGenerated receives the edge total passed as quadCount.
    /// </summary>
    private static void MetaXML(string filename, BoundingBox2 bounds, int count, int triangleCount, int quadCount)
    {
        using (System.Xml.XmlTextWriter xmlFile = new System.Xml.XmlTextWriter(filename, System.Text.Encoding.ASCII))
        {
            xmlFile.WriteStartDocument();
            xmlFile.WriteStartElement("Metadata");
            xmlFile.WriteAttributeString("CALBEDEX_Type", "Calbedex.Terrain");
            xmlFile.WriteAttributeString("Version", uint.MaxValue.ToString());
            xmlFile.WriteStartElement("Border");
            xmlFile.WriteAttributeString("low", string.Format("{0:E} {1:E} {2:E}", bounds.Min.X, bounds.Min.Y, bounds.Min.Z));
            xmlFile.WriteAttributeString("high", string.Format("{0:E} {1:E} {2:E}", bounds.Max.X, bounds.Max.Y, bounds.Max.Z));
            xmlFile.WriteStartElement("Flags");
            xmlFile.WriteAttributeString("QuantizedMeshes", count.ToString());
            xmlFile.WriteAttributeString("LoadType", "Sparse");
            xmlFile.WriteAttributeString("ShadowCaster", "false");
            xmlFile.WriteEndElement();
            xmlFile.WriteStartElement("Flags");
            xmlFile.WriteAttributeString("QuantizedMeshes", count.ToString());
            xmlFile.WriteAttributeString("LoadType", "Terrain");
            xmlFile.WriteAttributeString("ShadowCaster", StringResolver.GetString(1490169904));
            xmlFile.WriteAttributeString("TrianglesGenerated", triangleCount.ToString());
            xmlFile.WriteAttributeString("VerticesGenerated", quadCount.ToString());
            xmlFile.WriteEndElement();
            xmlFile.WriteEndElement();
            xmlFile.WriteEndElement();
            xmlFile.WriteEndDocument();
        }
    }

    /// <summary>
    /// Marshals the struct into a temporary unmanaged block and copies Marshal.SizeOf bytes out, so
    /// layout padding is included; the block is freed before returning.
    /// </summary>
    public static byte[] StructToBytes<T>(T obj)
    {
        int rawsize = Marshal.SizeOf(obj);
        byte[] rawdatas = new byte[rawsize];
        IntPtr handle = Marshal.AllocHGlobal(rawsize);
        Marshal.StructureToPtr(obj, handle, false);
        Marshal.Copy(handle, rawdatas, 0, rawsize);
        Marshal.FreeHGlobal(handle);
        return rawdatas;
    }
}
