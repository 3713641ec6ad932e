/*
 * Reads a navigation graph and its box samples from header XML, loose chunk files and cluster
 * archives. ReadHeader parses the header into NavHeader, whose file list and chunk indices tell
 * BuildAdjacency and LoadNavGraph which loaded file holds the per-node counts and delta-coded edge
 * targets, and which holds the 16-bit edge weights. ReadManifest turns a bundle manifest into
 * ordered cluster entries. ReadPointData and BuildSamples pull each cluster's floats, seven per
 * box, out of its archive and shift them by the cluster origin. ExtractFiles writes the header's
 * files out of an archive under a name prefix, and LoadNavGraph reads files with the same prefixes
 * from writer.DataDirectory to fill a row-start graph.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Globalization;
using System.Xml.Linq;
using System.Runtime.ExceptionServices;

/// <summary>
/// Every member is static and no state is kept between calls; each loader calls ReadHeader itself.
/// </summary>
internal sealed class NavMapIO
{
    // A struct to store and transfer information during the deserialization process
    public struct NavHeader
    {
        public int Version;             // xml version
        /// <summary>
        /// Set either when the version is older than CsrGraph.Label or when the file flags an
        /// error. In the first case every later field keeps its default.
        /// </summary>
        public bool HasError;
        public string ErrorMessage;
        public int NodeCount;           // Node count
        public int EdgeCount;           // Edge count
        /// <summary>
        /// Parsed from the node element, using the same attribute name that gives PointCount and
        /// EdgeIndexCount on their own elements.
        /// </summary>
        public int ChunkCount;
        /// <summary>
        /// Number of 16-bit weights LoadNavGraph copies into EdgeWeights. It must not exceed
        /// EdgeCount, or that copy throws.
        /// </summary>
        public int EdgeIndexCount;
        public int PointCount;          // Number of point values
        /// <summary>
        /// Both chunk indices count into FileNames, and so into the stream lists built from it in
        /// the same order.
        /// </summary>
        public int NodeIndexFile;       // Index of chunk containing node info
        public int EdgeIndexFile;       // Index of chunk containing edge info
        /// <summary>
        /// Left at 0 when parsing fails. ExtractFiles treats any positive value as the cue for its
        /// first name prefix.
        /// </summary>
        public float Resolution;
        public Vector3 Origin;          // Model origin
        public string[] FileNames;      // Names of the binary files
    }

    // Extract basic file info from the header file
    public static NavMapIO.NavHeader ReadHeader(string path)
    {
        // Initialize and parse xml
        XElement root = XDocument.Load(path).Element(StringResolver.GetString(1490417263));

        NavMapIO.NavHeader header = new NavMapIO.NavHeader();

        // Read xml version
        header.Version = (root.Attribute(StringResolver.GetString(1490417275)) == null ? 0 : int.Parse(root.Attribute(StringResolver.GetString(1490417275)).Value));

        // Check if xml version is outdated
        if (header.Version < int.Parse(CsrGraph.Label))
        {
            // Returning here leaves FileNames null and all counts 0, so callers must check
            // HasError before using the rest.
            header.HasError = true;
            header.ErrorMessage = StringResolver.GetString(1490417165);
            return header;
        }
        // Once the version passes, the flag and message attributes are required. A missing one
        // throws NullReferenceException, and a flag that is not a boolean throws FormatException.
        header.HasError = bool.Parse(root.Attribute(StringResolver.GetString(1490416116)).Value);
        header.ErrorMessage = root.Attribute(StringResolver.GetString(1490416029)).Value;

        // Exit if the header is flagged
        if (header.HasError)
        { return header; }

        // Read attributes from xml
        int index;
        XElement nodeElement = root.Element(StringResolver.GetString(1490416032));
        List<XElement> fileElements = root.Elements(StringResolver.GetString(1490415932)).ToList();

        XElement edgeElement = root.Element(StringResolver.GetString(1490415951));
        XElement pointElement = root.Element(StringResolver.GetString(1490415936));

        // The fallback string is parsed when the attribute is absent, and InvariantCulture keeps a
        // dot as the decimal separator on any locale. Any parse failure is swallowed and
        // Resolution stays 0.
        try
        { header.Resolution = float.Parse((root.Attribute(StringResolver.GetString(1490415980)) != null ? root.Attribute(StringResolver.GetString(1490415980)).Value : StringResolver.GetString(1490415993)), System.Globalization.CultureInfo.InvariantCulture); }
        catch { }
        header.Origin = Vector3.Parse(pointElement.Attribute(StringResolver.GetString(1490415985)).Value);
        header.PointCount = int.Parse(pointElement.Attribute(StringResolver.GetString(1490415876)).Value);
        header.NodeCount = int.Parse(nodeElement.Attribute(StringResolver.GetString(1490415894)).Value);
        header.EdgeCount = int.Parse(nodeElement.Attribute(StringResolver.GetString(1490415912)).Value);
        header.ChunkCount = int.Parse(nodeElement.Attribute(StringResolver.GetString(1490415876)).Value);
        header.EdgeIndexCount = int.Parse(edgeElement.Attribute(StringResolver.GetString(1490415876)).Value);
        // File names keep document order, which is the order that NodeIndexFile and EdgeIndexFile
        // count in.
        header.FileNames = new string[fileElements.Count];
        for (index = 0; index < fileElements.Count; index++)
        {
            XElement fileElement = fileElements[index];
            header.FileNames[index] = fileElement.Attribute(StringResolver.GetString(1490415823)).Value;
        }
        header.NodeIndexFile = int.Parse(nodeElement.Attribute(StringResolver.GetString(1490415812)).Value);
        header.EdgeIndexFile = int.Parse(edgeElement.Attribute(StringResolver.GetString(1490415812)).Value);

        return header;
    }

    // Reads point cloud data from the chunks and converts it to a float array
    private static float[] ReadPointData(string directory, NavMapIO.NavHeader header, List<CacheEntry3> entries, out List<Vector3> origins)
    {
        // Find the largest cluster end and total data size
        int index;
        // The size is worked out in floats and then multiplied by 4 for bytes. It is the larger of
        // PointCount and seven floats per box up to the highest cluster end plus one box. For
        // example, clusters at box 0 with 10 boxes and at box 10 with 5 boxes end at 16, giving
        // 112 floats; with PointCount 100 the buffer is 448 bytes. An empty entry list makes Max
        // throw.
        byte[] buffer = new byte[Math.Max(entries.Max(box => box.FirstBoxIndex + box.BoxCount + 1) * 7, header.PointCount) * 4];
        origins = new List<Vector3>();

        // Parser variables
        int offset = 0;
        MemoryStream manifestStream;
        string archivePath;
        MemoryStream dataStream;

        for (index = 0; index < entries.Count; index++)
        {
            // One origin is added per entry, in entry order, whether or not its archive is read
            // below.
            origins.Add(entries[index].lai - header.Origin); // relative origin
            archivePath = entries[index].ArchivePath; // archive filepath
            // Entries whose archive path lacks this marker are skipped, and their part of the new
            // buffer stays zero.
            if (archivePath.Contains(StringResolver.GetString(1490415827)))
            {
                manifestStream = new MemoryStream();

                ArchiveAccess.ExtractEntryToStream(archivePath, manifestStream, StringResolver.GetString(1490415848), default(ArchiveContext));
                // Rewinding when the extract moved the position lets XDocument read the manifest
                // from its start.
                if (manifestStream.Position > 0)
                { manifestStream.Position = 0; }

                XElement pointElement = XDocument.Load(manifestStream).Element(StringResolver.GetString(1490415936));
                int count = int.Parse(pointElement.Attribute(StringResolver.GetString(1490415876)).Value);
                string entryName = pointElement.Element(StringResolver.GetString(1490415932)).Attribute(StringResolver.GetString(1490415823)).Value;

                // Seek and read the chunk data
                dataStream = new MemoryStream();

                ArchiveAccess.ExtractEntryToStream(archivePath, dataStream, entryName, default(ArchiveContext));

                dataStream.Seek(0, SeekOrigin.Begin);
                // offset holds the value set at the end of the previous pass. The first entry
                // therefore starts at float 0, and each later one at its FirstBoxIndex * 7; an
                // entry starting at box 10 is written from float 70, which is byte 280.
                dataStream.Read(buffer, offset * 4, count * 4);
            }
            // The next entry's place is set whether or not this one was read.
            offset = (index == entries.Count - 1 ? 0 : entries[index + 1].FirstBoxIndex * 7);
        }
        float[] points;
        points = new float[header.PointCount];
        // Only the first PointCount floats are returned, so any extra room reserved for cluster
        // ends is dropped.
        Buffer.BlockCopy(buffer, 0, points, 0, header.PointCount * 4);

        return points;
    }

    // Extract basic file info from the manifest file
    public static BundleResult ReadManifest(string path)
    {
        // Initialize and parse xml
        XElement root = XDocument.Load(path).Element(StringResolver.GetString(1490415860));

        BundleResult result = new BundleResult();
        // Label, Name, Origin, Id and Bounds are required and throw when missing. Only Description
        // may be absent, and then it is null.
        result.Label = root.Attribute(StringResolver.GetString(1490415772)).Value;
        result.Name = root.Attribute(StringResolver.GetString(1490415807)).Value;
        result.Description = root.Attribute(StringResolver.GetString(1490415687))?.Value;
        result.Origin = Vector3.Parse(root.Attribute(StringResolver.GetString(1490415697)).Value);
        result.Id = int.Parse(root.Attribute(StringResolver.GetString(1490415742)).Value);
        result.Bounds = new BoundingBox2(root.Attribute(StringResolver.GetString(1490415630)).Value);
        // Parsed the same way as in ReadHeader, so a missing or bad value leaves 0.
        try
        { result.Resolution = float.Parse((root.Attribute(StringResolver.GetString(1490415980)) != null ? root.Attribute(StringResolver.GetString(1490415980)).Value : StringResolver.GetString(1490415993)), System.Globalization.CultureInfo.InvariantCulture); }
        catch { }

        // Read the cluster info from xml
        IEnumerable<XElement> clusterElements = root.Elements(StringResolver.GetString(1490415618));
        List<CacheEntry3> entries = new List<CacheEntry3>();
        foreach (XElement clusterElement in clusterElements)
        {
            // Each cluster element becomes one entry in document order. ReadPointData and
            // LoadNavGraph rely on that order, taking the next entry's FirstBoxIndex as the place
            // where the current one ends.
            CacheEntry3 entry = new CacheEntry3();
            entry.lai = Vector3.Parse(clusterElement.Attribute(StringResolver.GetString(1490415985)).Value);
            entry.FirstBoxIndex = int.Parse(clusterElement.Attribute(StringResolver.GetString(1490415638)).Value);
            entry.BoxCount = int.Parse(clusterElement.Attribute(StringResolver.GetString(1490415655)).Value);
            entry.ArchivePath = clusterElement.Attribute(StringResolver.GetString(1490415675)).Value;
            entry.ArchiveKey = clusterElement.Attribute(StringResolver.GetString(1490416591)).Value;
            entries.Add(entry);
        }
        result.Items = entries;

        return result;
    }

    // Extracts node and edge info from the graph files
    public static Dictionary<int, List<KeyValuePair<int, int>>> BuildAdjacency(string basePath)
    {
        MemoryStream memoryStream;

        // Parse the header xml file for chunk file names
        NavMapIO.NavHeader header = ReadHeader(basePath + StringResolver.GetString(1490416607));

        // Store chunks in a list
        List<MemoryStream> streams = new List<MemoryStream>();
        // Each file is copied whole into memory, so stream index i matches FileNames[i].
        foreach (string fileName in header.FileNames)
        {
            using (FileStream fileStream = new FileStream(basePath + fileName, FileMode.Open, FileAccess.Read))
            {
                // Copy chunk values from the file to the list in memory
                memoryStream = new MemoryStream();
                fileStream.CopyTo(memoryStream);
                streams.Add(memoryStream);
            }
        }

        // Read node info from the chunk in memory
        byte[] nodeBytes;
        int[] nodeCounts;
        // The node chunk starts with NodeCount 32-bit counts. The EdgeCount 32-bit target deltas
        // follow them at byte NodeCount * 4.
        nodeBytes = new byte[header.NodeCount * 4];
        streams[header.NodeIndexFile].Seek(0, SeekOrigin.Begin);
        streams[header.NodeIndexFile].Read(nodeBytes, 0, header.NodeCount * 4);
        nodeCounts = new int[header.NodeCount];
        Buffer.BlockCopy(nodeBytes, 0, nodeCounts, 0, header.NodeCount * 4);

        // Read edge offsets from the chunk in memory
        byte[] edgeBytes;
        int[] edgeDeltas;
        edgeBytes = new byte[header.EdgeCount * 4];
        streams[header.NodeIndexFile].Seek(header.NodeCount * 4, SeekOrigin.Begin);
        streams[header.NodeIndexFile].Read(edgeBytes, 0, header.EdgeCount * 4);
        edgeDeltas = new int[header.EdgeCount];
        Buffer.BlockCopy(edgeBytes, 0, edgeDeltas, 0, header.EdgeCount * 4);

        // Read edge info from the chunk in memory
        byte[] costBytes;
        short[] edgeCosts;
        // The edge chunk holds one 16-bit weight per edge, starting at its first byte.
        costBytes = new byte[header.EdgeCount * 2];
        edgeCosts = new short[header.EdgeCount];
        streams[header.EdgeIndexFile].Seek(0, SeekOrigin.Begin);
        streams[header.EdgeIndexFile].Read(costBytes, 0, header.EdgeCount * 2);
        Buffer.BlockCopy(costBytes, 0, edgeCosts, 0, header.EdgeCount * 2);

        // All needed bytes have been copied out, so the streams are released before the graph is
        // built.
        foreach (MemoryStream stream in streams)
        { stream.Dispose(); }

        // Bind the nodes to their edges using dictionary
        int target = 0;
        int edgeStart = 0;
        int edgeEnd = 0;
        int index;

        Dictionary<int, List<KeyValuePair<int, int>>> adjacency;
        adjacency = new Dictionary<int, List<KeyValuePair<int, int>>>();
        // Every node gets a list up front, because the reverse edges below add to targets that
        // have not been visited yet.
        for (index = 0; index < header.NodeCount; index++)
        { adjacency[index] = new List<KeyValuePair<int, int>>(); }

        for (int node = 0; node < header.NodeCount; node++)
        {
            // nodeCounts[0] is never read. Node i's edges end at the sum of nodeCounts[1] through
            // nodeCounts[i + 1], and the last node takes the rest up to EdgeCount. With counts x,
            // 2, 3 and EdgeCount 6, node 0 owns edges 0–1, node 1 owns edges 2–4 and node 2 owns
            // edge 5.
            if (node + 1 < header.NodeCount)
            { edgeEnd += nodeCounts[node + 1]; }
            else
            {
                edgeEnd = header.EdgeCount;
            }
            for (int edge = edgeStart; edge < edgeEnd; edge++)
            {
                // target is never reset between nodes, so the deltas run across the whole edge
                // list: deltas 3, 1, -2 give targets 3, 4, 2.
                target += edgeDeltas[edge];

                // Add the edge in both directions
                adjacency[node].Add(new KeyValuePair<int, int>(target, (int)(edgeCosts[edge])));
                // A target outside 0 to NodeCount - 1 has no list, and this line throws
                // KeyNotFoundException.
                adjacency[target].Add(new KeyValuePair<int, int>(node, (int)(edgeCosts[edge])));
            }
            edgeStart = edgeEnd;
        }

        return adjacency;
    }

    // Builds positioned boxes for every cluster of the bundle
    public static List<RotatedBox> BuildSamples(BundleResult bundle)
    {
        List<RotatedBox> samples = new List<RotatedBox>();

        int previousTotal = 0;
        int total = 0;
        for (int clusterIndex = 0; clusterIndex < bundle.Items.Count; clusterIndex++)
        {
            CacheEntry3 cluster = bundle.Items[clusterIndex];

            // Computed once per cluster and added to each sample position, which moves local
            // coordinates into the bundle frame.
            Vector34 offset = cluster.lai.ToFloatVector() - bundle.Origin.ToFloatVector();

            string archivePath = bundle.Items[clusterIndex].ArchivePath;

            // The directory is the text before the last occurrence of this string. A path without
            // it makes LastIndexOf return -1, and Substring then throws.
            string directory = archivePath.Substring(0, archivePath.LastIndexOf(StringResolver.GetString(1490416596)));

            // The manifest entry is written to a file in that directory and then loaded back from
            // it.
            ArchiveAccess.ExtractEntry(bundle.Items[clusterIndex].ArchivePath, Path.Combine(directory, StringResolver.GetString(1490416620)), StringResolver.GetString(1490415848), default(ArchiveContext));
            XElement pointElement = XDocument.Load(Path.Combine(directory, StringResolver.GetString(1490416620))).Element(StringResolver.GetString(1490415936));

            int count = int.Parse(pointElement.Attribute(StringResolver.GetString(1490415876)).Value);
            string entryName = pointElement.Element(StringResolver.GetString(1490415932)).Attribute(StringResolver.GetString(1490415823)).Value;
            MemoryStream dataStream = new MemoryStream();
            ArchiveAccess.ExtractEntryToStream(bundle.Items[clusterIndex].ArchivePath, dataStream, entryName, default(ArchiveContext));

            // Parse point cloud info from byte array
            byte[] bytes;
            bytes = new byte[count * 4];
            dataStream.Seek(0, SeekOrigin.Begin);
            dataStream.Read(bytes, 0, count * 4);
            float[] values;
            values = new float[count];
            Buffer.BlockCopy(bytes, 0, values, 0, count * 4);

            // Each cluster reserves the low 24 bits of BoxCount plus 64 slots. For BoxCount 100
            // and 700 floats, sampleCount is 100, total grows by 164 and padding adds 64 null
            // slots. A cluster with more samples than slots gets no padding and pushes later
            // clusters back.
            total += (bundle.Items[clusterIndex].BoxCount & 0xFFFFFF) + 64;
            int sampleCount = count / 7;
            int padding = Math.Max(total - previousTotal - sampleCount, 0);

            // Convert point cloud info from local coordinates to global coordinates
            for (int i = 0; i < sampleCount; i++)
            {
                // A sample with any zero size component becomes null, which keeps its slot so
                // later indices still line up.
                if (values[i * 7 + 3] == 0.0f || values[i * 7 + 4] == 0.0f || values[i * 7 + 5] == 0.0f)
                    samples.Add(null);
                else
                    samples.Add(new RotatedBox { Position = new Vector3(values[i * 7] + (float)offset.X, values[i * 7 + 1] + (float)offset.Y2, values[i * 7 + 2] + (float)offset.Z), Size = new Vector34(values[i * 7 + 3], values[i * 7 + 4], values[i * 7 + 5]), Angle = values[i * 7 + 6] });
            }

            // Account for possible cluster size changes
            for (int i = 0; i < padding; i++)
            {
                samples.Add(null);
            }

            previousTotal = total;
        }

        return samples;
    }

    private static bool IsInsideDirectory(string directory, string path)
    {
        // An empty directory means the current one. The trailing separator stops a sibling from
        // matching: with a base of C:\maps\, the path C:\maps2\a is rejected. The comparison
        // ignores case.
        string basePath = Path.GetFullPath(string.IsNullOrEmpty(directory) ? "." : directory);
        if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
        { basePath += Path.DirectorySeparatorChar; }
        return Path.GetFullPath(path).StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
    }

    public static List<string> ExtractFiles(string archivePath, string directory, NavMapIO.NavHeader header, bool skipExisting)
    {
        MemoryStream entryStream;
        bool hasResolution = (header.Resolution > 0 ? true : false);

        string filePath;
        List<string> files = new List<string>();

        foreach (string fileName in header.FileNames)
        {
            // The prefix depends only on whether Resolution is positive. LoadNavGraph picks
            // between the same two prefixes.
            filePath = System.IO.Path.Combine(directory, (hasResolution ? StringResolver.GetString(1490417292) : StringResolver.GetString(1490417245)) + fileName);
            // The check runs before this file is written, so a name that leaves the directory
            // aborts the whole call with InvalidDataException. Files written for earlier names
            // stay on disk.
            if (!IsInsideDirectory(directory, filePath))
            { throw new InvalidDataException("File name in header points outside the target directory: " + fileName); }
            files.Add(filePath);
            // Skipped files are still listed, so the result names every header file.
            if (System.IO.File.Exists(filePath) && skipExisting) { continue; }
            entryStream = new MemoryStream();
            ArchiveAccess.ExtractEntryToStream(archivePath, entryStream, fileName, default(ArchiveContext));
            // FileMode.Create replaces any file already there when skipExisting is false.
            using (System.IO.FileStream fileStream = new System.IO.FileStream(filePath, FileMode.Create))
            {
                entryStream.Seek(0, SeekOrigin.Begin);
                entryStream.CopyTo(fileStream);
            }
            entryStream.Dispose();
        }
        return files;
    }

    public static CsrGraph LoadNavGraph(NavMapWriter writer, List<CacheEntry3> entries, bool usePrimary)
    {
        // usePrimary picks the header directory here and the file name prefix below. The data
        // files themselves always come from DataDirectory.
        NavMapIO.NavHeader header = ReadHeader((usePrimary ? writer.PrimaryDirectory : writer.FallbackDirectory) + StringResolver.GetString(1490416607));

        // Row and box arrays are sized in whole boxes of seven floats: PointCount 700 gives 100
        // rows and 700 box floats, and any remainder is dropped. RowStarts[0] is never written and
        // stays 0.
        AdjacencyGraph graph = new AdjacencyGraph
        {
            RowStarts = new int[header.PointCount / 7],
            NeighborIds = new int[header.EdgeCount],
            EdgeWeights = new short[header.EdgeCount],
            NodeBoxes = new float[(header.PointCount / 7) * 7],
            xqf = header.Origin,
            xqg = header.Resolution,
        };

        // An outdated header returns with zero counts, so the arrays above are empty and this
        // throw is what stops the load. An empty message is replaced by a default one.
        if (header.HasError) { throw new BuildException(header.ErrorMessage == string.Empty ? StringResolver.GetString(1490416627) : header.ErrorMessage); }

        List<MemoryStream> streams;
        streams = new List<MemoryStream>();
        for (int fileIndex = 0; fileIndex < header.FileNames.Length; fileIndex++)
        {
            using (FileStream fileStream = new FileStream(Path.Combine(writer.DataDirectory, (usePrimary ? StringResolver.GetString(1490417292) : StringResolver.GetString(1490417245)) + header.FileNames[fileIndex]), FileMode.Open, FileAccess.Read))
            {
                MemoryStream memoryStream;
                memoryStream = new MemoryStream();
                fileStream.CopyTo(memoryStream);
                streams.Add(memoryStream);
            }
        }

        byte[] nodeBytes;
        int[] nodeCounts;
        nodeBytes = new byte[header.NodeCount * 4];
        // Same chunk layout as in BuildAdjacency: counts first, then deltas from byte NodeCount *
        // 4.
        streams[header.NodeIndexFile].Seek(0, SeekOrigin.Begin);
        streams[header.NodeIndexFile].Read(nodeBytes, 0, header.NodeCount * 4);
        nodeCounts = new int[header.NodeCount];
        Buffer.BlockCopy(nodeBytes, 0, nodeCounts, 0, header.NodeCount * 4);

        byte[] edgeBytes;
        int[] edgeDeltas;
        edgeBytes = new byte[header.EdgeCount * 4];
        streams[header.NodeIndexFile].Seek(header.NodeCount * 4, SeekOrigin.Begin);
        streams[header.NodeIndexFile].Read(edgeBytes, 0, header.EdgeCount * 4);
        edgeDeltas = new int[header.EdgeCount];

        Buffer.BlockCopy(edgeBytes, 0, edgeDeltas, 0, header.EdgeCount * 4);

        List<Vector3> origins;
        // Box floats come from each entry's archive and are placed by FirstBoxIndex. Origins hold
        // one offset per entry for the loop below.
        float[] points = ReadPointData(writer.DataDirectory, header, entries, out origins);

        byte[] costBytes;
        costBytes = new byte[header.EdgeIndexCount * 2];
        streams[header.EdgeIndexFile].Seek(0, SeekOrigin.Begin); // Start position
        streams[header.EdgeIndexFile].Read(costBytes, 0, header.EdgeIndexCount * 2);
        // Weights are copied straight into graph.EdgeWeights. An EdgeIndexCount above EdgeCount
        // would overrun that array and throw.
        Buffer.BlockCopy(costBytes, 0, graph.EdgeWeights, 0, header.EdgeIndexCount * 2);

        foreach (MemoryStream stream in streams)
        { stream.Dispose(); }

        int target = 0;
        int edgeStart = 0;
        int lastNode = 0;
        int edgeEnd = 0;
        for (int node = 0; node < header.NodeCount; node++)
        {
            // Edge ranges follow the same rule as in BuildAdjacency, so nodeCounts[0] is ignored
            // here too.
            if (node + 1 < header.NodeCount)
            { edgeEnd += nodeCounts[node + 1]; }
            else
            {
                edgeEnd = header.EdgeCount;
            }

            // Storing each node's end as the next row's start gives the row layout: node i's
            // neighbours run from RowStarts[i] up to RowStarts[i + 1]. The bound check is needed
            // because the row count comes from PointCount, not NodeCount.
            if (node + 1 < graph.RowStarts.Length)
            { graph.RowStarts[node + 1] = edgeEnd; }

            Vector3 origin = default(Vector3);
            // Picks the first entry whose next entry starts after this node, or else the last
            // entry. With starts 0, 50 and 120, node 60 takes the origin of the second entry.
            for (int originIndex = 0; originIndex < origins.Count; originIndex++)
            {
                origin = origins[originIndex];
                if ((originIndex == origins.Count - 1) || node < entries[originIndex + 1].FirstBoxIndex)
                { break; }
            }

            // A box whose three size values are all zero is left as zeros in NodeBoxes.
            if (points[node * 7 + 3] != 0f || points[node * 7 + 4] != 0f || points[node * 7 + 5] != 0f)
            {
                float padding = 0.0025f;
                graph.NodeBoxes[node * 7] = points[node * 7] + (float)origin.X;
                graph.NodeBoxes[node * 7 + 1] = points[node * 7 + 1] + (float)origin.Y;
                graph.NodeBoxes[node * 7 + 2] = points[node * 7 + 2] + (float)origin.Z;
                // Zero size components get 0.0025 added so a flat box has some thickness: sizes 2,
                // 0, 3 become 2, 0.0025, 3.
                graph.NodeBoxes[node * 7 + 3] = points[node * 7 + 3] + (points[node * 7 + 3] == 0.0f ? padding : 0f);
                graph.NodeBoxes[node * 7 + 4] = points[node * 7 + 4] + (points[node * 7 + 4] == 0.0f ? padding : 0f);
                graph.NodeBoxes[node * 7 + 5] = points[node * 7 + 5] + (points[node * 7 + 5] == 0.0f ? padding : 0f);
                graph.NodeBoxes[node * 7 + 6] = points[node * 7 + 6];
            }

            for (int i = edgeStart; i < edgeEnd; i++)
            {
                // Same running delta sum as in BuildAdjacency, stored as one target per edge
                // index.
                target += edgeDeltas[i];
                graph.NeighborIds[i] = target;
            }

            for (int j = lastNode + 1; j < node + 1; j++)
            {
                if (j < graph.RowStarts.Length)
                {
                    graph.RowStarts[j] = graph.RowStarts[lastNode + 1];
                }
            }

            lastNode = node;
            edgeStart = edgeEnd;
        }
        // Rows past the last node, up to the box count, get EdgeCount as their start, so they have
        // no edges. With 80 nodes and 100 rows, rows 80 to 99 hold EdgeCount.
        for (int k = lastNode + 1; k < graph.RowStarts.Length; k++)
        {
            graph.RowStarts[k] = edgeDeltas.Length;
        }

        return new CsrGraph(graph);
    }
}
