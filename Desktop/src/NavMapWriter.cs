/*
 * Serializes an AdjacencyGraph, built up through repeated MergeGraph calls, into an XML header
 * plus raw binary data files in a chosen directory, and clears earlier outputs from DataDirectory.
 * A full SaveGraph reads GraphData.RowStarts, NeighborIds and EdgeWeights directly, so MergeGraph
 * must have run first. SaveGraph fills in-memory buffers for the node/edge values and the weights,
 * and describes their counts and the chunk origin in the header. It then copies each buffer to its
 * own file and returns every path it produced. DeleteOldFiles removes header and data files under
 * two fixed base names, using the same suffix ids as the header file and its file-reference
 * elements.
 */
using System.Collections.Generic;
using System;

using System.IO;
using System.Xml;
using Serilog.Core;
using System.Text;

public sealed class NavMapWriter
{
    public string DataDirectory;
    public string FallbackDirectory;
    public string PrimaryDirectory;
    public ExtraFileProvider ExtraSource = null;
    public AdjacencyGraph GraphData;

    public NavMapWriter(string dataDirectory) { DataDirectory = dataDirectory; }

    /// <summary>
    /// Each factory becomes a graph through GraphFactory.BuildFrom. When RowStarts is still null,
    /// that graph replaces GraphData outright. Every later one is combined through CsrGraph.Union,
    /// so merging factories A, B and C yields Union(Union(A, B), C).
    /// </summary>
    public void MergeGraph(GraphFactory factory)
    {
        if (GraphData.RowStarts == null)
        {
            GraphData = GraphFactory.BuildFrom(factory);
            return;
        }

        GraphData = CsrGraph.Union(GraphData, GraphFactory.BuildFrom(factory));
    }

    /// <summary>
    /// With headerOnly, only the header is written, with a true flag and the given message, and the
    /// list holds one path. Otherwise message is ignored and the flag is false. The list then comes
    /// back as header, node/edge data file, weight file, then the ExtraSource path if one is set.
    /// </summary>
    public List<string> SaveGraph(string directory, double resolution, int pointCount, Vector3 origin, NodeKind kind, bool headerOnly, string message)
    {
        // CreateDirectory also builds any missing parent folders, so every FileStream below can
        // open its path.
        if (!Directory.Exists(directory))
        {
            Directory.CreateDirectory(directory);
        }

        List<string> files = new List<string>();

        // The header name is the node-kind description plus a fixed suffix. DeleteOldFiles removes
        // files built from the same suffix id.
        string headerPath = Path.Combine(directory, CsrGraph.DescribeNodeKind(kind) + StringResolver.GetString(1490416607));
        files.Add(headerPath);

        // Write only the header file
        if (headerOnly)
        {
            using (FileStream headerStream = new FileStream(headerPath, FileMode.Create, FileAccess.Write))
                using (XmlTextWriter headerWriter = new XmlTextWriter(headerStream, Encoding.UTF8))
            {
                headerWriter.WriteStartDocument();
                headerWriter.WriteStartElement(StringResolver.GetString(1490417263));

                // Writings buffer information in the header of the file
                headerWriter.WriteAttributeString(StringResolver.GetString(1490417275), CsrGraph.Label);
                headerWriter.WriteAttributeString(StringResolver.GetString(1490416116), true.ToString());
                headerWriter.WriteAttributeString(StringResolver.GetString(1490416029), message);

                headerWriter.WriteEndElement();
                headerWriter.WriteEndDocument();
                headerWriter.Flush();
                headerWriter.Close();
            }
            return (files);
        }

        // A list of binary writers that will hold buffer info in memory. This list will store two writers
        List<BinaryWriter> bufferWriters;
        bufferWriters = new List<BinaryWriter>();

        // The header stays open while both memory streams are filled. The data files reach disk
        // only after every header element has been written.
        using (XmlTextWriter xmlWriter = new XmlTextWriter(headerPath, Encoding.UTF8))
            using (BinaryWriter nodeWriter = new BinaryWriter(new MemoryStream()))
                using (BinaryWriter edgeWriter = new BinaryWriter(new MemoryStream()))
        {
            xmlWriter.WriteStartDocument();
            xmlWriter.WriteStartElement(StringResolver.GetString(1490417263));

            // Writings buffer information in the header of the file
            xmlWriter.WriteAttributeString(StringResolver.GetString(1490417275), CsrGraph.Label);
            xmlWriter.WriteAttributeString(StringResolver.GetString(1490416116), false.ToString());
            xmlWriter.WriteAttributeString(StringResolver.GetString(1490416029), string.Empty);
            xmlWriter.WriteAttributeString(StringResolver.GetString(1490415980), resolution.ToString(System.Globalization.CultureInfo.InvariantCulture));

            xmlWriter.WriteStartElement(StringResolver.GetString(1490416032));

            // Treat node and edge data as integers as they will be combined anyway
            List<int> nodeValues = new List<int>();
            List<int> edgeValues = new List<int>();
            // Row starts and neighbor ids pass through CsrGraph.ToDeltas as separate lists before
            // being joined, so neither list is processed together with the other's values.
            nodeValues.AddRange(GraphData.RowStarts);
            CsrGraph.ToDeltas(nodeValues);
            edgeValues.AddRange(GraphData.NeighborIds);
            CsrGraph.ToDeltas(edgeValues);

            // Combine the node and edge data into one array of integers
            nodeValues.AddRange(edgeValues);

            // Populate a memory stream with the integers
            for (int valueIndex = 0; valueIndex < nodeValues.Count; valueIndex++)
            { nodeWriter.Write(nodeValues[valueIndex]); }
            // Index 0 of bufferWriters holds one Int32 per value, four bytes each, with the node
            // part first and the edge part after it.
            bufferWriters.Add(nodeWriter);


            xmlWriter.WriteAttributeString(StringResolver.GetString(1490415985), StringResolver.GetString(1490415993));
            // This count is the length of the combined list, while the later attributes record the
            // raw NeighborIds and RowStarts lengths so a reader can split the block.
            xmlWriter.WriteAttributeString(StringResolver.GetString(1490415876), (nodeValues.Count).ToString());
            xmlWriter.WriteAttributeString(StringResolver.GetString(1490419126), StringResolver.GetString(1490419017));
            xmlWriter.WriteAttributeString(StringResolver.GetString(1490415812), StringResolver.GetString(1490415993));
            xmlWriter.WriteAttributeString(StringResolver.GetString(1490415912), (GraphData.NeighborIds.Length).ToString());  // Number of edge data
            xmlWriter.WriteAttributeString(StringResolver.GetString(1490415894), (GraphData.RowStarts).Length.ToString()); // Number of nodes
            xmlWriter.WriteEndElement();
            xmlWriter.WriteStartElement(StringResolver.GetString(1490415951));

            // Populate a memory stream with the edge values
            for (int edgeIndex = 0; edgeIndex < GraphData.EdgeWeights.Length; edgeIndex++)
            { edgeWriter.Write(GraphData.EdgeWeights[edgeIndex]); }

            // Index 1 of bufferWriters holds EdgeWeights in array order, and its count attribute
            // is EdgeWeights.Length.
            bufferWriters.Add(edgeWriter);

            xmlWriter.WriteAttributeString(StringResolver.GetString(1490415985), StringResolver.GetString(1490415993));
            xmlWriter.WriteAttributeString(StringResolver.GetString(1490415876), (GraphData.EdgeWeights.Length).ToString());
            xmlWriter.WriteAttributeString(StringResolver.GetString(1490419126), StringResolver.GetString(1490419038));
            xmlWriter.WriteAttributeString(StringResolver.GetString(1490415812), StringResolver.GetString(1490419027));
            xmlWriter.WriteEndElement();
            xmlWriter.WriteStartElement(StringResolver.GetString(1490415936));
            xmlWriter.WriteAttributeString(StringResolver.GetString(1490415985), string.Format(System.Globalization.CultureInfo.InvariantCulture, StringResolver.GetString(1490417506), origin.X, origin.Y, origin.Z)); // Supply origin of chunk
            // Seven values are counted per point, so a pointCount of 100 gives 700. The origin is
            // formatted with the invariant culture, so the decimal separator does not depend on
            // the machine locale.
            xmlWriter.WriteAttributeString(StringResolver.GetString(1490415876), (pointCount * 7).ToString()); // Number of values
            xmlWriter.WriteEndElement();
            xmlWriter.WriteStartElement(StringResolver.GetString(1490415932));
            // The two elements under this name refer to the node and weight files by the same
            // suffix ids that DeleteOldFiles later removes. The Flush calls between them only push
            // buffered bytes into the memory streams.
            xmlWriter.WriteAttributeString(StringResolver.GetString(1490415823), StringResolver.GetString(1490416547));

            // Flush the node stream
            nodeWriter.Flush();
            xmlWriter.WriteEndElement();
            xmlWriter.WriteStartElement(StringResolver.GetString(1490415932));
            xmlWriter.WriteAttributeString(StringResolver.GetString(1490415823), StringResolver.GetString(1490416564));

            // Flush the edge stream
            edgeWriter.Flush();
            xmlWriter.WriteEndElement();

            // Take data from the memory streams and write it to the chunk files
            for (int fileIndex = 0; fileIndex < bufferWriters.Count; fileIndex++)
            {
                string filePath;
                // The name is the node-kind description, a fixed separator, and fileIndex
                // formatted with a resolved format string. Index 0 is therefore the node/edge data
                // and index 1 the weights.
                filePath = Path.Combine(directory, CsrGraph.DescribeNodeKind(kind) + StringResolver.GetString(1490419051) + fileIndex.ToString(StringResolver.GetString(1490419070)));

                MemoryStream bufferStream;
                bufferStream = (MemoryStream)bufferWriters[fileIndex].BaseStream;

                // Writing left the stream's position at its end. Without rewinding, CopyTo would
                // copy nothing and the file would be empty.
                bufferStream.Seek(0, SeekOrigin.Begin);
                using (FileStream fileStream = new FileStream(filePath, FileMode.Create))
                { bufferStream.CopyTo(fileStream); }
                bufferStream.Close();

                files.Add(filePath);
            }

            xmlWriter.Flush();
        }

        // The extra record path is only listed here; nothing is written to it.
        if (ExtraSource != null)
        { files.Add(ExtraSource.GetRecordPath()); }

        return (files);
    }

    public void DeleteOldFiles()
    {
        // Works inside DataDirectory only. For two base names it deletes the header and both
        // data-file suffixes, and the Exists checks skip files that are not there.
        string fallbackBase = Path.Combine(DataDirectory, StringResolver.GetString(1490417245));
        string primaryBase = Path.Combine(DataDirectory, StringResolver.GetString(1490417292));
        if (File.Exists(fallbackBase + StringResolver.GetString(1490416607))) { File.Delete(fallbackBase + StringResolver.GetString(1490416607)); }
        if (File.Exists(primaryBase + StringResolver.GetString(1490416607))) { File.Delete(primaryBase + StringResolver.GetString(1490416607)); }
        if (File.Exists(fallbackBase + StringResolver.GetString(1490416547))) { File.Delete(fallbackBase + StringResolver.GetString(1490416547)); }
        if (File.Exists(primaryBase + StringResolver.GetString(1490416547))) { File.Delete(primaryBase + StringResolver.GetString(1490416547)); }
        if (File.Exists(fallbackBase + StringResolver.GetString(1490416564))) { File.Delete(fallbackBase + StringResolver.GetString(1490416564)); }
        if (File.Exists(primaryBase + StringResolver.GetString(1490416564))) { File.Delete(primaryBase + StringResolver.GetString(1490416564)); }
    }
}
