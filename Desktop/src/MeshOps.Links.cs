internal static partial class MeshOps
{
    internal partial struct EdgePair
    {
        /// <summary>
        /// Two new halves, each the other's twin, both knowing the pair.
        /// </summary>
        internal static EdgePair Create(NodeAllocator allocator)
        {
            EdgePair pair;
            pair.first = allocator.Get<HalfEdge>();
            pair.last = allocator.Get<HalfEdge>();
            pair.first.twin = pair.last;
            pair.last.twin = pair.first;
            pair.first.ring = pair;
            pair.last.ring = pair;
            return pair;
        }
    }

    /// <summary>
    /// A new vertex, put before next in the vertex ring, becomes the origin of every edge in
    /// edge's rotation.
    /// </summary>
    public static void AddFace(NodeAllocator allocator, HalfEdge edge, Face next)
    {
        Face face = allocator.Get<Face>();
        Face prior = next.prevFace;
        face.prevFace = prior;
        prior.nextFace = face;
        face.nextFace = next;
        next.prevFace = face;
        face.edge = edge;
        HalfEdge current = edge;
        do
        {
            current.face = face;
            current = current.rotation;
        }
        while (current != edge);
    }

    /// <summary>
    /// A new loop, put before next in the loop ring and marked as next is, becomes the loop of
    /// every edge around edge's loop.
    /// </summary>
    public static void AddLoop(NodeAllocator allocator, HalfEdge edge, Loop next)
    {
        Loop loop = allocator.Get<Loop>();
        Loop prior = next.prev;
        loop.prev = prior;
        prior.next = loop;
        loop.next = next;
        next.prev = loop;
        loop.edge = edge;
        loop.isMarked = next.isMarked;
        HalfEdge current = edge;
        do
        {
            current.loop = loop;
            current = current.previous;
        }
        while (current != edge);
    }
}
