#region Namespaces

using System.Collections.Generic;
using System.Linq;

#endregion

internal sealed class PathFactory
{
    private static object CompleteNullReference(Vector33 paramPosition, object[] paramGroupElements, float[] paramTimespanSeconds)
    {
        if (paramGroupElements.Length == 0)
        {
            return null;
        }

        return paramGroupElements[0];
    }

    private static object EmptyRecordHandler(Vector33 paramPosition, object[] paramGroupElements, float[] paramTimespanSeconds)
    {
        return null;
    }

    public static int[] SyncronicallyRunRequest(List<List<Vector2D>> vertexBuckets, Options options)
    {
        // 2D points are lifted to 3D with Z set to zero before solving.
        return SyncronicallyRunRequest(vertexBuckets.Select((a) => a.Select((v) => new Vector3(v.X, v.Y, 0d)).ToList()).ToList(), options, Mode.Default);
    }

    public static int[] SyncronicallyRunRequest(List<List<Vector3>> vertexBuckets, Options options, Mode mode)
    {
        // Uses a fixed tolerance of 3, and the solver's callback returns the first group element,
        // or null when there are none.
        return RunRequest(vertexBuckets, 3, options, mode);
    }

    public static int[] RunRequest(List<List<Vector2D>> vertexBuckets, int tolerance, out List<Vector2D> addedVertices, Options options)
    {
        var verticesOfRun = vertexBuckets.Select((a) => a.Select((v) => new Vector3(v.X, v.Y, 0d)).ToList()).ToList();

        List<Vector3> addedVertices3D;
        var memRemainOpt = RunRequest(verticesOfRun, tolerance, out addedVertices3D, options);

        // Added vertices are returned in 2D by dropping Z.
        addedVertices = addedVertices3D.Select((v) => new Vector2D(v.X, v.Y)).ToList();

        return memRemainOpt;
    }

    public static int[] RunRequest(List<List<Vector3>> vertexBuckets, int tolerance, out List<Vector3> addedVertices, Options options)
    {
        Vector3 origin;
        var readyData = BuildGraph(vertexBuckets, out origin, Mode.Default);

        readyData.Solve(options, ExecutionFlags.None, tolerance, EmptyRecordHandler, default(Vector33));

        var existingVertexCount = 0;
        // The total supplied vertex count is the first index available for solver-added nodes.
        vertexBuckets.ForEach((bucket) => existingVertexCount += bucket.Count);

        addedVertices = new List<Vector3>();
        var addedIndex = 0;

        for (var nodeIdx = 0; nodeIdx < readyData.GetNodes().Length; nodeIdx++)
        {
            // A null Tag marks a node the solver created, because BuildGraph gives every supplied
            // vertex an integer Tag. With buckets of 3 and 2 vertices, the first added node gets
            // index 5.
            if (readyData.GetNodes()[nodeIdx].Tag == null)
            {
                // Nodes created by the solver are numbered after all of the provided vertexes.
                readyData.GetNodes()[nodeIdx].Tag = existingVertexCount + addedIndex++;

                // Positions are stored relative to the origin, so adding it back returns added
                // vertices in the caller's coordinates.
                addedVertices.Add(new Vector3(readyData.GetNodes()[nodeIdx].Position.X, readyData.GetNodes()[nodeIdx].Position.Y, readyData.GetNodes()[nodeIdx].Position.Z) + origin);
            }
        }

        return CollectIndices(readyData);
    }

    public static int[] RunRequest(List<List<Vector3>> vertexBuckets, int tolerance, Options options, Mode mode)
    {
        var readyData = BuildGraph(vertexBuckets, mode);

        readyData.Solve(options, ExecutionFlags.None, tolerance, CompleteNullReference, default(Vector33));

        return CollectIndices(readyData);
    }

    private static Graph BuildGraph(List<List<Vector3>> vertexBuckets, out Vector3 referenceOrigin, Mode mode)
    {
        var readyData = new Graph();

        var threadsExisting = 0;
        var originFound = false;

        referenceOrigin = Vector3.Zero();

        foreach (var sequenceConnection in vertexBuckets)
        {
            var offsetReserved = new GraphNode[sequenceConnection.Count];

            // The origin is taken from the first non-empty bucket, so empty buckets before it are
            // skipped. If every bucket is empty the origin stays at zero.
            if (!originFound && offsetReserved.Length != 0)
            {
                // We use the first coordinate that we discover as the origin.
                originFound = true;
                referenceOrigin = sequenceConnection[0];
            }

            for (var testIteratorIdx = 0; testIteratorIdx < offsetReserved.Length; testIteratorIdx++)
            {
                // Copies all of the vertex data into our structures in memory.
                offsetReserved[testIteratorIdx].Position.X = (float)(sequenceConnection[testIteratorIdx].X - referenceOrigin.X);
                offsetReserved[testIteratorIdx].Position.Y = (float)(sequenceConnection[testIteratorIdx].Y - referenceOrigin.Y);
                offsetReserved[testIteratorIdx].Position.Z = (float)(sequenceConnection[testIteratorIdx].Z - referenceOrigin.Z);

                // Tags count up across all buckets, so a vertex's index is its position in the
                // flattened input.
                offsetReserved[testIteratorIdx].Tag = threadsExisting++;
            }

            readyData.AddNodes(offsetReserved, mode);
        }

        return readyData;
    }

    private static Graph BuildGraph(List<List<Vector3>> vertexBuckets, Mode mode)
    {
        Vector3 reservedOutOrigin;
        return BuildGraph(vertexBuckets, out reservedOutOrigin, mode);
    }

    private static int[] CollectIndices(Graph readyData)
    {
        // An empty index set gives an empty array rather than null.
        if (readyData.GetIndexCount() == 0)
        {
            return new int[0];
        }

        var memRemainOpt = new int[readyData.GetIndices().Length];

        for (var indexIdx = 0; indexIdx < readyData.GetIndices().Length; indexIdx++)
        {
            var nodeIndex = readyData.GetIndices()[indexIdx];
            // A -1 entry in the solver's index list is passed through unchanged; every other entry
            // is mapped through the node's Tag, so results refer to caller vertex numbers rather
            // than graph node positions.
            memRemainOpt[indexIdx] = nodeIndex == -1 ? -1 : (int)readyData.GetNodes()[nodeIndex].Tag;
        }

        return memRemainOpt;
    }
}
