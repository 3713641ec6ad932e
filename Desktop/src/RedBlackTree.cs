/*
 * Keeps a half-edge mesh in three circular lists headed by sentinels: Face records linked by
 * nextFace and prevFace, Loop records linked by next and prev, and an edge list starting at
 * RootNode with NullNode as the other half of the head pair. Accept must run before any other
 * method, and Reject frees everything and clears the heads. AllocateNode, InsertAfter,
 * InsertBefore and CopySubtree add edges, ReplaceNode splices two rings, and RemoveNode,
 * RemoveRange and RemoveDegenerate take edges out. Changes go through MeshOps.SwapEdgeLinks, after
 * which face.edge and loop.edge are repointed so the records still name edges in their own rings.
 */
using System.Diagnostics;

internal sealed class RedBlackTree : IPoolItem<RedBlackTree>
{
    /// <summary>
    /// Sentinel head of the Face ring; it holds no edges, and walks over the ring stop on reaching
    /// it.
    /// </summary>
    internal MeshOps.Face LeafSentinel;
    internal MeshOps.Loop HeaderNode;
    internal MeshOps.HalfEdge RootNode;
    internal MeshOps.HalfEdge NullNode;

    /// <summary>
    /// Starts an empty mesh: the vertex and loop rings hold only their heads, the edge list only
    /// the head pair.
    /// </summary>
    public void Accept(NodeAllocator allocator) {
        LeafSentinel = allocator.Get<MeshOps.Face>();
        // A self-linked head is an empty ring, so the walks in CheckInvariants end at once.
        LeafSentinel.nextFace = LeafSentinel.prevFace = LeafSentinel;
        HeaderNode = allocator.Get<MeshOps.Loop>();
        HeaderNode.next = HeaderNode.prev = HeaderNode;
        MeshOps.EdgePair pair = MeshOps.EdgePair.Create(allocator);
        RootNode = pair.first;
        NullNode = pair.last;
        RootNode.next = RootNode;
        NullNode.next = NullNode;
    }

    /// <summary>
    /// Each ring is walked by next links until a node whose next is null, reading the next node
    /// before freeing the current one. Each edge frees its twin along with it. The heads are nulled
    /// afterwards, so Accept must run again before the tree is reused.
    /// </summary>
    public void Reject(NodeAllocator allocator) {
        MeshOps.HalfEdge edge;
        MeshOps.Loop loop = HeaderNode;
        MeshOps.Face face;
        MeshOps.Loop nextLoop = HeaderNode;
        while (loop.next != null)
        {
            nextLoop = loop.next;
            allocator.Free(ref loop);
            loop = nextLoop;
        }

        face = LeafSentinel;
        MeshOps.Face nextFace = LeafSentinel;
        for (; face.nextFace != null; face = nextFace)
        {
            nextFace = face.nextFace;
            allocator.Free(ref face);
        }

        edge = RootNode;
        MeshOps.HalfEdge nextEdge = RootNode;
        for (; edge.next != null; edge = nextEdge)
        {
            nextEdge = edge.next;
            allocator.Free(ref edge.twin);
            allocator.Free(ref edge);
        }

        LeafSentinel = null;
        HeaderNode = null;
        RootNode = NullNode = null;
    }

    /// <summary>
    /// Creates an edge joined to nothing else: it is placed after RootNode in the edge list, each
    /// half gets its own new Face record, and one new Loop is made from edge.
    /// </summary>
    public MeshOps.HalfEdge AllocateNode(NodeAllocator allocator) {
        MeshOps.HalfEdge edge = MeshOps.AddEdge(allocator, RootNode);
        MeshOps.AddFace(allocator, edge, LeafSentinel);
        MeshOps.AddFace(allocator, edge.twin, LeafSentinel);
        MeshOps.AddLoop(allocator, edge, HeaderNode);
        return edge;
    }

    /// <summary>
    /// Splices the rings of target and source. If their Face records differ, the one on source's
    /// side is deleted into target's. If they are the same, the splice splits that ring, so a new
    /// Face is made for source's side and target.face.edge is reset to target so the old record
    /// names an edge still in its ring. Loops follow the same rule.
    /// </summary>
    public void ReplaceNode(NodeAllocator allocator, MeshOps.HalfEdge target, MeshOps.HalfEdge source) {
        if (target == source)
        {
            return;
        }

        bool faceDeleted = false;
        if (source.face != target.face)
        {
            faceDeleted = true;
            MeshOps.DeleteFace(allocator, source.face, target.face);
        }

        bool loopDeleted = false;
        if (source.loop != target.loop)
        {
            loopDeleted = true;
            MeshOps.DeleteLoop(allocator, source.loop, target.loop);
        }

        // Deletions run before the splice, while source and target still sit in their old rings.
        MeshOps.SwapEdgeLinks(source, target);

        if (!faceDeleted)
        {
            MeshOps.AddFace(allocator, source, target.face);
            target.face.edge = target;
        }
        if (!loopDeleted)
        {
            MeshOps.AddLoop(allocator, source, target.loop);
            target.loop.edge = target;
        }
    }

    /// <summary>
    /// Removes edge together with its twin. If the two halves border different loops, the loop on
    /// edge's side is merged away first. Each half is then detached from the ring around its Face:
    /// when it is the only edge there (rotation equals itself), that Face is deleted; otherwise the
    /// Face and loop are repointed to neighbouring edges before SwapEdgeLinks, so no record keeps
    /// pointing at the removed edge.
    /// </summary>
    public void RemoveNode(NodeAllocator allocator, MeshOps.HalfEdge edge) {
        MeshOps.HalfEdge twin = edge.twin;

        bool loopDeleted = false;
        if (edge.loop != edge.GetLoop())
        {
            loopDeleted = true;
            MeshOps.DeleteLoop(allocator, edge.loop, edge.GetLoop());
        }

        if (edge.rotation == edge)
        {
            MeshOps.DeleteFace(allocator, edge.face, null);
        }
        else
        {
            edge.GetLoop().edge = edge.GetTwinPrev();
            edge.face.edge = edge.rotation;
            MeshOps.SwapEdgeLinks(edge, edge.GetTwinPrev());
            // With a single shared loop, detaching edge cut it in two, so a new Loop is made for
            // edge's side.
            if (!loopDeleted)
            {
                MeshOps.AddLoop(allocator, edge, edge.loop);
            }
        }

        // An isolated twin means nothing else touched this edge, so its last loop is deleted too.
        if (twin.rotation == twin)
        {
            MeshOps.DeleteFace(allocator, twin.face, null);
            MeshOps.DeleteLoop(allocator, twin.loop, null);
        }
        else
        {
            edge.loop.edge = twin.GetTwinPrev();
            twin.face.edge = twin.rotation;
            MeshOps.SwapEdgeLinks(twin, twin.GetTwinPrev());
        }

        MeshOps.DeleteEdge(allocator, edge);
    }

    /// <summary>
    /// Adds an edge starting where origin ends: it is spliced in after origin and takes
    /// origin.GetFace() as its Face, its twin gets a fresh Face record, and both halves join
    /// origin.loop without changing it.
    /// </summary>
    public MeshOps.HalfEdge InsertAfter(NodeAllocator allocator, MeshOps.HalfEdge origin) {
        MeshOps.HalfEdge edge = MeshOps.AddEdge(allocator, origin);
        MeshOps.HalfEdge twin = edge.twin;

        MeshOps.SwapEdgeLinks(edge, origin.previous);
        edge.face = origin.GetFace();
        MeshOps.AddFace(allocator, twin, edge.face);
        edge.loop = twin.loop = origin.loop;

        return edge;
    }

    /// <summary>
    /// Splits origin by inserting a new edge after it, then moving origin.twin so the new edge lies
    /// between origin and origin's old end. The Face record made by InsertAfter becomes origin's
    /// new end, and flags on both halves are copied from origin so both pieces carry the same
    /// markings.
    /// </summary>
    public MeshOps.HalfEdge CopySubtree(NodeAllocator allocator, MeshOps.HalfEdge origin) {
        MeshOps.HalfEdge copy = InsertAfter(allocator, origin).twin;
        MeshOps.SwapEdgeLinks(origin.twin, origin.twin.GetTwinPrev());
        MeshOps.SwapEdgeLinks(origin.twin, copy);

        origin.SetFace(copy.face);
        copy.GetFace().edge = copy.twin;
        copy.SetLoop(origin.GetLoop());

        copy.flags = origin.flags;
        copy.twin.flags = origin.twin.flags;

        return copy;
    }

    /// <summary>
    /// Adds an edge from origin's end to destination's Face. If the two lie in different loops,
    /// destination's loop is merged into origin.loop first. Otherwise the splice cuts the loop in
    /// two: origin.loop stays on twin's side through loop.edge = twin, and a new Loop is made for
    /// edge's side.
    /// </summary>
    public MeshOps.HalfEdge InsertBefore(NodeAllocator allocator, MeshOps.HalfEdge origin, MeshOps.HalfEdge destination) {
        MeshOps.HalfEdge edge = MeshOps.AddEdge(allocator, origin);
        MeshOps.HalfEdge twin = edge.twin;

        bool loopDeleted = false;
        if (destination.loop != origin.loop)
        {
            loopDeleted = true;
            MeshOps.DeleteLoop(allocator, destination.loop, origin.loop);
        }

        MeshOps.SwapEdgeLinks(edge, origin.previous);
        MeshOps.SwapEdgeLinks(twin, destination);

        edge.face = origin.GetFace();
        twin.face = destination.face;
        edge.loop = twin.loop = origin.loop;

        origin.loop.edge = twin;

        if (!loopDeleted)
        {
            MeshOps.AddLoop(allocator, edge, origin.loop);
        }

        return edge;
    }

    /// <summary>
    /// Removes a loop. Each of its edges has loop cleared, and an edge whose other side also has no
    /// loop is deleted outright, together with any Face record left with no edges. The walk starts
    /// at first.previous and reads the next edge before the current one can be freed, so first is
    /// handled last and the stop test still holds.
    /// </summary>
    public void RemoveRange(NodeAllocator allocator, MeshOps.Loop loop) {
        MeshOps.HalfEdge first = loop.edge;
        MeshOps.HalfEdge nextEdge = first.previous;
        MeshOps.HalfEdge current, twin;
        do
        {
            current = nextEdge;
            nextEdge = current.previous;
            current.loop = null;
            if (current.GetLoop() == null)
            {
                if (current.rotation == current)
                {
                    MeshOps.DeleteFace(allocator, current.face, null);
                }
                else
                {
                    current.face.edge = current.rotation;
                    MeshOps.SwapEdgeLinks(current, current.GetTwinPrev());
                }
                twin = current.twin;
                if (twin.rotation == twin)
                {
                    MeshOps.DeleteFace(allocator, twin.face, null);
                }
                else
                {
                    twin.face.edge = twin.rotation;
                    MeshOps.SwapEdgeLinks(twin, twin.GetTwinPrev());
                }
                MeshOps.DeleteEdge(allocator, current);
            }
        } while (current != first);

        // Unlinks the Loop from the loop ring before freeing it, since none of its edges point to
        // it any more.
        MeshOps.Loop prevLoop = loop.prev;
        MeshOps.Loop nextLoop = loop.next;
        nextLoop.prev = prevLoop;
        prevLoop.next = nextLoop;

        allocator.Free(ref loop);
    }

    /// <summary>
    /// For each marked loop, this removes an edge shared with another marked loop when the merged
    /// edge count stays within maxEdges and both IsCounterClockwise tests pass. For example, 3 + 3 - 2 = 4 is
    /// allowed when maxEdges is 4.
    /// </summary>
    public void RemoveDegenerate(NodeAllocator allocator, int maxEdges) {
        MeshOps.HalfEdge edge, twin;
        MeshOps.Loop loop = HeaderNode.next;
        for (; loop != HeaderNode; loop = loop.next)
        {
            if (!loop.isMarked)
            {
                continue;
            }

            edge = loop.edge;
            MeshOps.HalfEdge nextEdge;
            MeshOps.Face startFace = edge.face;
            while (true)
            {
                nextEdge = edge.previous;
                twin = edge.twin;
                // twin.loop is null for an edge that borders no loop, as after RemoveRange; such
                // edges are never merged.
                if (twin != null && twin.loop != null && twin.loop.isMarked)
                {
                    int count = loop.CountEdges();
                    int twinCount = twin.loop.CountEdges();
                    // The shared edge is counted once on each side and disappears in the merge,
                    // hence the minus 2.
                    if (count + twinCount - 2 <= maxEdges
                        && TriangleTests.IsCounterClockwise(edge.GetNextTwin().face, edge.face, twin.previous.previous.face)
                        && TriangleTests.IsCounterClockwise(twin.GetNextTwin().face, twin.face, edge.previous.previous.face))
                    {
                        // The walk resumes at twin.previous, which survives the removal. edge is
                        // nulled so the stop test is skipped this round, because the removed edge
                        // can no longer be read.
                        nextEdge = twin.previous;
                        RemoveNode(allocator, twin);
                        edge = null;
                    }
                }
                if (edge != null && edge.previous.face == startFace)
                {
                    break;
                }
                edge = nextEdge;
            }
        }
    }

    /// <summary>
    /// Compiled only in DEBUG builds. It asserts nothing explicitly: it just walks every loop by
    /// previous, every Face by rotation and the edge list by next, expecting each walk to come back
    /// to its start.
    /// </summary>
    [Conditional("DEBUG")]
    public void CheckInvariants() {
        MeshOps.Loop loop = HeaderNode;
        MeshOps.Loop nextLoop;
        MeshOps.HalfEdge edge;
        for (; (nextLoop = loop.next) != HeaderNode; loop = nextLoop)
        {
            edge = nextLoop.edge;
            do
            {
                edge = edge.previous;
            } while (edge != nextLoop.edge);
        }

        MeshOps.Face face = LeafSentinel;
        MeshOps.Face nextFace;
        for (; (nextFace = face.nextFace) != LeafSentinel; face = nextFace)
        {
            edge = nextFace.edge;
            do
            {
                edge = edge.rotation;
            } while (edge != nextFace.edge);
        }

        MeshOps.HalfEdge current = RootNode;
        for (; (edge = current.next) != RootNode; current = edge)
        {
        }
    }
}
