/*
 * Turns the contours given to AddNodes into polygons over one shared mesh. Project flattens every
 * vertex to two coordinates. Sweep then takes the vertices in VertexLeq order and keeps the sweep
 * line ordered by EdgeLeq against the current event; along the way it splits crossing edges and
 * marks each closed loop inside or not. Triangulate then cuts each marked loop. The mesh, the
 * Newell sum, events and the sweep line hold state for one run only, and Solve drops the mesh and
 * the sum at its end. An edge finds its region through texture, and a loop's isMarked carries the
 * inside flag through to Output.
 */
using System;
using Face = MeshOps.Face;
using HalfEdge = MeshOps.HalfEdge;
using Loop = MeshOps.Loop;

/// <summary>
/// Polygon tessellator over the half-edge mesh (RedBlackTree). AddNodes adds one contour; Solve
/// projects the contours on a plane, sweeps them from left to right (splitting edges where they
/// cross and merging equal vertices), keeps the regions whose winding number the Options rule
/// counts as inside, cuts those into triangles and, for a polygon size above 3, merges them back
/// into convex polygons of at most that many vertices. GetNodes and GetIndices give the result:
/// polygonSize indices per polygon, -1 padding the shorter ones.
/// </summary>
internal sealed class Graph
{
    /// <summary>
    /// A region of the sweep line: from its upper edge down to the upper edge of the region below.
    /// </summary>
    internal sealed class Shader
    {
        /// <summary>
        /// Its texture points back to this region while the region is on the sweep line:
        /// AddRegionBelow sets the link and DeleteRegion clears it.
        /// </summary>
        internal HalfEdge upper;

        /// <summary>
        /// Its place in sweepLine, kept so that Above, Below and removal need no search.
        /// </summary>
        internal CircularList<Shader>.Node node;

        /// <summary>
        /// Either the winding of the region above plus the upper edge's flags (ComputeWinding), or
        /// the winding above minus the new edge's flags (AddRightEdges).
        /// </summary>
        internal int winding;

        /// <summary>
        /// IsInside of winding under the current rule; FinishRegion copies it to the loop's
        /// isMarked.
        /// </summary>
        internal bool inside;

        /// <summary>
        /// Set only on the two regions AddSentinel creates.
        /// </summary>
        internal bool sentinel;

        // Its edges must be checked for crossings and order.
        internal bool dirty;

        // The upper edge was only added to give a vertex a right-going edge; it is replaced later.
        internal bool temporary;
    }

    /// <summary>
    /// Supplies every mesh object and sweep-line node, and is passed to each mesh operation.
    /// </summary>
    private readonly NodeAllocator allocator = new ObjectFactory();

    /// <summary>
    /// Null until the first AddNodes call, and null again after Solve.
    /// </summary>
    private RedBlackTree mesh;

    // Newell's normal of the contours added (twice their area vector).
    private Vector33 contourNormal;

    /// <summary>
    /// Winding rule of the current Solve, read by IsInside.
    /// </summary>
    private Options rule;

    /// <summary>
    /// Tag combiner of the current Solve; when it is null, vertices made at crossings get a null
    /// tag.
    /// </summary>
    private Func<Vector33, object[], float[], object> combine;

    /// <summary>
    /// Exists only while Sweep runs.
    /// </summary>
    private CircularList<Shader> sweepLine;

    /// <summary>
    /// Vertices not yet swept, popped with PopMax. Crossings found during the sweep are added here
    /// too. Null outside Sweep.
    /// </summary>
    private SortedCollection<Face> events;

    /// <summary>
    /// The vertex being swept. EdgeLeq and the crossing tests measure against it, so it must be set
    /// before any insert into or search of the sweep line.
    /// </summary>
    private Face current;

    private GraphNode[] nodes = new GraphNode[0];

    private int[] indices = new int[0];

    /// <summary>
    /// Number of polygons Output wrote; the index array holds this many times polygonSize entries.
    /// </summary>
    private int polygonCount;

    public GraphNode[] GetNodes()
    {
        return nodes;
    }

    public int[] GetIndices()
    {
        return indices;
    }

    public int GetIndexCount()
    {
        return polygonCount;
    }

    /// <summary>
    /// Adds a closed contour; its vertices keep their Tag through Solve.
    /// </summary>
    public void AddNodes(GraphNode[] contour, Mode mode)
    {
        // The mesh is created lazily, so several calls before Solve add to one mesh.
        if (mesh == null)
        {
            mesh = allocator.Get<RedBlackTree>();
        }
        HalfEdge edge = null;
        for (int i = 0; i < contour.Length; i++)
        {
            if (edge == null)
            {
                edge = mesh.AllocateNode(allocator);
                mesh.ReplaceNode(allocator, edge, edge.twin);
            }
            else
            {
                mesh.CopySubtree(allocator, edge);
                edge = edge.previous;
            }
            edge.face.material = contour[i].Position;
            edge.face.tag = contour[i].Tag;
            // Each contour edge counts +1 on its own side and -1 on its twin; ComputeWinding and
            // AddRightEdges sum these flags into winding numbers.
            edge.flags = 1;
            edge.twin.flags = -1;
            // Newell's terms for the edge from vertex i to the next, wrapping to vertex 0 after
            // the last. For the square (0,0,0),(1,0,0),(1,1,0),(0,1,0) only the edge from (1,1) to
            // (0,1) adds to Z: (1−0)·(1+1) = 2.
            Vector33 a = contour[i].Position, b = contour[(i + 1) % contour.Length].Position;
            contourNormal.X += (a.Y - b.Y) * (a.Z + b.Z);
            contourNormal.Y += (a.Z - b.Z) * (a.X + b.X);
            contourNormal.Z += (a.X - b.X) * (a.Y + b.Y);
        }
    }

    /// <summary>
    /// Tessellates the contours added so far. A zero normal takes the contours' own, oriented so
    /// that they enclose a positive area. combine gives the Tag of a vertex made where edges cross,
    /// from the Tags of the four ends and their weights.
    /// </summary>
    public void Solve(Options options, ExecutionFlags flags, int polygonSize, Func<Vector33, object[], float[], object> combine, Vector33 normal)
    {
        rule = options;
        this.combine = combine;
        // The outputs are cleared before the null check, so a Solve with no contours leaves empty
        // arrays and a count of zero.
        nodes = new GraphNode[0];
        indices = new int[0];
        polygonCount = 0;
        if (mesh == null)
        {
            return;
        }
        // Project must run first, because every order test in the sweep reads the centerX and
        // centerY it sets.
        Project(normal);
        Sweep();
        Loop next;
        // next is saved before Triangulate because triangulating adds loops to this list; only
        // loops marked inside are cut.
        for (Loop loop = mesh.HeaderNode.next; loop != mesh.HeaderNode; loop = next)
        {
            next = loop.next;
            if (loop.isMarked)
            {
                Triangulate(loop);
            }
        }
        if (polygonSize > 3)
        {
            mesh.RemoveDegenerate(allocator, polygonSize);
        }
        Output(polygonSize);
        // Dropping the mesh and the Newell sum makes the next AddNodes start a new set of
        // contours; the outputs stay readable until the next Solve.
        mesh = null;
        contourNormal = Vector33.Zero;
    }

    private void Project(Vector33 normal)
    {
        // A zero normal asks for the contours' Newell normal; if that is zero too, the z axis is
        // used.
        if (normal.X == 0f && normal.Y == 0f && normal.Z == 0f)
        {
            normal = contourNormal;
            if (normal.X == 0f && normal.Y == 0f && normal.Z == 0f)
            {
                normal.Z = 1f;
            }
        }
        // The two coordinates other than the dominant axis become centerX and centerY in cyclic
        // order. centerY is negated when the normal points down that axis, which mirrors the
        // plane. If DominantAxis gives 2 for (0,0,-3), centerX is x and centerY is −y.
        int axis = Vector33.DominantAxis(ref normal);
        float sign = normal[axis] > 0f ? 1f : -1f;
        for (Face v = mesh.LeafSentinel.nextFace; v != mesh.LeafSentinel; v = v.nextFace)
        {
            v.centerX = v.material[(axis + 1) % 3];
            v.centerY = v.material[(axis + 2) % 3] * sign;
        }
    }

    /// <summary>
    /// Maps a winding number to inside or outside. Winding 2 is outside under EvenOdd but inside
    /// under NonZero and Positive. -1 &amp; 1 is 1, so negative odd windings count as inside under
    /// EvenOdd. Any other rule value needs |winding| ≥ 2.
    /// </summary>
    private bool IsInside(int winding)
    {
        switch (rule)
        {
            case Options.EvenOdd:
                return (winding & 1) == 1;
            case Options.NonZero:
                return winding != 0;
            case Options.Positive:
                return winding > 0;
            case Options.Negative:
                return winding < 0;
            default:
                return winding >= 2 || winding <= -2;
        }
    }

    /// <summary>
    /// Above is the next node and Below the previous one. Sweep's loop shows the list's header has
    /// a null value, so stepping past the top or bottom region yields null.
    /// </summary>
    private static Shader Above(Shader region)
    {
        return region.node.GetNext().GetValue();
    }

    private static Shader Below(Shader region)
    {
        return region.node.GetPrevious().GetValue();
    }

    /// <summary>
    /// Folds source's flags into target on both sides before source's edge is removed, so the kept
    /// edge counts for both; two coincident +1 edges become one +2 edge.
    /// </summary>
    private static void AddWinding(HalfEdge target, HalfEdge source)
    {
        target.flags += source.flags;
        target.twin.flags += source.twin.flags;
    }

    private void Sweep()
    {
        // Degenerate edges go before the vertices are queued, so no zero-length edge or two-edge
        // contour enters the sweep.
        RemoveDegenerateEdges();
        int count = 0;
        for (Face v = mesh.LeafSentinel.nextFace; v != mesh.LeafSentinel; v = v.nextFace)
        {
            count++;
        }
        events = new SortedCollection<Face>(count + 1, TriangleTests.VertexLeq);
        for (Face v = mesh.LeafSentinel.nextFace; v != mesh.LeafSentinel; v = v.nextFace)
        {
            // The handle is kept so that CheckForRightSplice can later remove a merged vertex from
            // the queue.
            v.handle = events.Add(v);
        }
        events.Sort();
        StartSweepLine();
        Face vertex;
        // PopMax yields vertices in VertexLeq order and returns null when the queue is empty;
        // crossings queued by CheckForIntersect are popped in their turn.
        while ((vertex = events.PopMax()) != null)
        {
            // Vertices at one place become one.
            Face same;
            while ((same = events.PeekMax()) != null && TriangleTests.SameVertex(same, vertex))
            {
                // Each duplicate is joined onto vertex's edges and popped, so it is never swept on
                // its own.
                mesh.ReplaceNode(allocator, vertex.edge, events.PopMax().edge);
            }
            SweepEvent(vertex);
        }
        // Left: the two sentinels and at most one temporary edge.
        Shader region;
        while ((region = sweepLine.First().GetValue()) != null)
        {
            DeleteRegion(region);
        }
        events = null;
        sweepLine = null;
        // The sweep can leave loops of only two edges; they are removed once the sweep is done.
        RemoveTwoEdgeLoops();
    }

    /// <summary>
    /// Drops edges of zero length and contours of fewer than three edges.
    /// </summary>
    private void RemoveDegenerateEdges()
    {
        HalfEdge head = mesh.RootNode;
        HalfEdge next;
        // next is saved before e can be removed. When a removal takes next or its twin, next is
        // moved on, so the walk never lands on a removed edge.
        for (HalfEdge e = head.next; e != head; e = next)
        {
            next = e.next;
            HalfEdge following = e.previous;
            // An edge whose ends are the same vertex is removed unless its contour has just two
            // edges; the check below handles that case.
            if (TriangleTests.SameVertex(e.face, e.GetFace()) && e.previous.previous != e)
            {
                mesh.ReplaceNode(allocator, following, e);
                mesh.RemoveNode(allocator, e);
                e = following;
                following = e.previous;
            }
            // A contour of one or two edges: all of its edges are removed.
            if (following.previous == e)
            {
                if (following != e)
                {
                    if (following == next || following == next.twin)
                    {
                        next = next.next;
                    }
                    mesh.RemoveNode(allocator, following);
                }
                if (e == next || e == next.twin)
                {
                    next = next.next;
                }
                mesh.RemoveNode(allocator, e);
            }
        }
    }

    private void RemoveTwoEdgeLoops()
    {
        Loop next;
        for (Loop loop = mesh.HeaderNode.next; loop != mesh.HeaderNode; loop = next)
        {
            next = loop.next;
            HalfEdge e = loop.edge;
            // A loop whose edge's previous previous is the edge itself has two edges; its winding
            // moves onto e.rotation before e is removed.
            if (e.previous.previous == e)
            {
                AddWinding(e.rotation, e);
                mesh.RemoveNode(allocator, e);
            }
        }
    }

    private void StartSweepLine()
    {
        sweepLine = new CircularList<Shader>(allocator, EdgeLeq);
        // Finds the bounding box of the projected vertices; first seeds all four bounds from the
        // first vertex.
        bool first = true;
        float minS = 0f, maxS = 0f, minT = 0f, maxT = 0f;
        for (Face v = mesh.LeafSentinel.nextFace; v != mesh.LeafSentinel; v = v.nextFace)
        {
            if (first || v.centerX < minS) minS = v.centerX;
            if (first || v.centerX > maxS) maxS = v.centerX;
            if (first || v.centerY < minT) minT = v.centerY;
            if (first || v.centerY > maxT) maxT = v.centerY;
            first = false;
        }
        // The margin is the box's size plus 0.01, so even a zero-size box gets sentinels strictly
        // outside it. s running from 0 to 10 gives width 10.01, and the sentinels then span −10.01
        // to 20.01.
        float width = maxS - minS + 0.01f, height = maxT - minT + 0.01f;
        AddSentinel(minS - width, maxS + width, minT - height);
        AddSentinel(minS - width, maxS + width, maxT + height);
    }

    private void AddSentinel(float left, float right, float t)
    {
        // Each sentinel is one horizontal edge across the margin; one lies below all vertices and
        // one above.
        HalfEdge e = mesh.AllocateNode(allocator);
        e.face.centerX = right;
        e.face.centerY = t;
        e.GetFace().centerX = left;
        e.GetFace().centerY = t;
        // current is set to the sentinel's left end so that EdgeLeq has an event to compare
        // against while this sentinel is inserted.
        current = e.GetFace();
        Shader region = new Shader { upper = e, sentinel = true };
        region.node = sweepLine.Add(region);
    }

    /// <summary>
    /// Sweep-line order of two regions at the current event: by the height of their upper edges
    /// there, edges ending at the event by their slope.
    /// </summary>
    private bool EdgeLeq(Shader first, Shader second)
    {
        HalfEdge e1 = first.upper, e2 = second.upper;
        // An edge ending at the event is compared by which side of the other edge the event lies
        // on, because its height at the event is the event itself.
        if (e1.GetFace() == current)
        {
            if (e2.GetFace() == current)
            {
                if (TriangleTests.VertexLeq(e1.face, e2.face))
                {
                    return TriangleTests.EdgeSign(e2.GetFace(), e1.face, e2.face) <= 0f;
                }
                return TriangleTests.EdgeSign(e1.GetFace(), e2.face, e1.face) >= 0f;
            }
            return TriangleTests.EdgeSign(e2.GetFace(), current, e2.face) <= 0f;
        }
        if (e2.GetFace() == current)
        {
            return TriangleTests.EdgeSign(e1.GetFace(), current, e1.face) >= 0f;
        }
        // Neither edge ends at the event: their EdgeEval values at the event decide the order.
        return TriangleTests.EdgeEval(e1.GetFace(), current, e1.face) >= TriangleTests.EdgeEval(e2.GetFace(), current, e2.face);
    }

    private Shader AddRegionBelow(Shader above, HalfEdge upper)
    {
        Shader region = new Shader { upper = upper };
        // Inserted directly after above in the list, which puts it just below that region.
        region.node = sweepLine.InsertAfter(above.node, region);
        upper.texture = region;
        return region;
    }

    private void DeleteRegion(Shader region)
    {
        // Clearing texture first means a null texture again marks the edge as off the sweep line,
        // which SweepEvent's search relies on.
        region.upper.texture = null;
        sweepLine.Remove(region.node);
    }

    private void ComputeWinding(Shader region)
    {
        // Winding of the region above plus the upper edge's flag: winding 0 above and a flag of +1
        // give 1, which is inside under NonZero.
        region.winding = Above(region).winding + region.upper.flags;
        region.inside = IsInside(region.winding);
    }

    // The region is closed: its loop takes the region's inside flag.
    private void FinishRegion(Shader region)
    {
        HalfEdge e = region.upper;
        e.loop.isMarked = region.inside;
        // loop.edge is reset to the region's upper edge, and Triangulate and Output start their
        // walks from loop.edge.
        e.loop.edge = e;
        DeleteRegion(region);
    }

    private void ReplaceTemporary(Shader region, HalfEdge edge)
    {
        // The temporary edge leaves the mesh, and edge takes over the region with its texture
        // link.
        mesh.RemoveNode(allocator, region.upper);
        region.temporary = false;
        region.upper = edge;
        edge.texture = region;
    }

    /// <summary>
    /// Walks up past every region whose upper edge starts at the same origin. If the region reached
    /// is temporary, its edge is swapped for a real one and the region above that is returned.
    /// </summary>
    private Shader TopLeftRegion(Shader region)
    {
        Face origin = region.upper.face;
        do
        {
            region = Above(region);
        }
        while (region.upper.face == origin);
        if (region.temporary)
        {
            ReplaceTemporary(region, mesh.InsertBefore(allocator, Below(region).upper.twin, region.upper.previous));
            region = Above(region);
        }
        return region;
    }

    private static Shader TopRightRegion(Shader region)
    {
        // Same walk for edges sharing a destination, with no replacement.
        Face destination = region.upper.GetFace();
        do
        {
            region = Above(region);
        }
        while (region.upper.GetFace() == destination);
        return region;
    }

    /// <summary>
    /// Closes the regions from first down to last (or down to the last edge ending at the event)
    /// and returns the lowest left-going edge.
    /// </summary>
    private HalfEdge FinishLeftRegions(Shader first, Shader last)
    {
        Shader previous = first;
        HalfEdge previousEdge = first.upper;
        // With last null, the walk stops only at a region whose upper edge starts at another
        // origin.
        while (previous != last)
        {
            previous.temporary = false;
            Shader region = Below(previous);
            HalfEdge e = region.upper;
            // Such a region ends the walk unless it is temporary. A temporary one gets a real edge
            // built from previousEdge, which takes its place.
            if (e.face != previousEdge.face)
            {
                if (!region.temporary)
                {
                    FinishRegion(previous);
                    break;
                }
                e = mesh.InsertBefore(allocator, previousEdge.GetNextTwin(), e.twin);
                ReplaceTemporary(region, e);
            }
            // Relinks e to sit next to previousEdge around their shared origin, so the mesh keeps
            // sweep-line order.
            if (previousEdge.rotation != e)
            {
                mesh.ReplaceNode(allocator, e.GetTwinPrev(), e);
                mesh.ReplaceNode(allocator, previousEdge, e);
            }
            FinishRegion(previous);
            previousEdge = region.upper;
            previous = region;
        }
        return previousEdge;
    }

    /// <summary>
    /// Puts the right-going edges first..last (exclusive) below above, sets their winding and
    /// relinks the mesh to the sweep-line order; cleanUp then resolves the crossings.
    /// </summary>
    private void AddRightEdges(Shader above, HalfEdge first, HalfEdge last, HalfEdge topLeft, bool cleanUp)
    {
        HalfEdge e = first;
        // Each new region goes directly under above, so edges later in the rotation end up higher.
        do
        {
            AddRegionBelow(above, e.twin);
            e = e.rotation;
        }
        while (e != last);
        if (topLeft == null)
        {
            // Without a given topLeft, it is taken from the region just under above.
            topLeft = Below(above).upper.GetTwinNext();
        }
        Shader previous = above;
        HalfEdge previousEdge = topLeft;
        bool firstTime = true;
        while (true)
        {
            Shader region = Below(previous);
            e = region.upper.twin;
            if (e.face != previousEdge.face)
            {
                // The walk stops at the first region whose edge does not share previousEdge's
                // origin.
                break;
            }
            if (e.rotation != previousEdge)
            {
                mesh.ReplaceNode(allocator, e.GetTwinPrev(), e);
                mesh.ReplaceNode(allocator, previousEdge.GetTwinPrev(), e);
            }
            // The region's winding is the one above minus e's flag: 1 above and e.flags of 1 give
            // 0.
            region.winding = previous.winding - e.flags;
            region.inside = IsInside(region.winding);
            previous.dirty = true;
            // From the second edge on, a splice that made two edges coincide moves previousEdge's
            // winding onto e and removes its region and edge.
            if (!firstTime && CheckForRightSplice(previous))
            {
                AddWinding(e, previousEdge);
                DeleteRegion(previous);
                mesh.RemoveNode(allocator, previousEdge);
            }
            firstTime = false;
            previous = region;
            previousEdge = e;
        }
        previous.dirty = true;
        if (cleanUp)
        {
            WalkDirtyRegions(previous);
        }
    }

    private void SweepEvent(Face vertex)
    {
        // current is set first because every order test below compares against it.
        current = vertex;
        HalfEdge e = vertex.edge;
        // Turns around the vertex until it finds an edge that already has a region.
        while (e.texture == null)
        {
            e = e.rotation;
            if (e == vertex.edge)
            {
                // No edge of the vertex is on the sweep line yet.
                ConnectLeftVertex(vertex);
                return;
            }
        }
        // Regions whose edges end at the vertex are closed from the top-left region downward.
        Shader above = TopLeftRegion(e.texture);
        Shader region = Below(above);
        HalfEdge topLeft = region.upper;
        HalfEdge bottomLeft = FinishLeftRegions(region, null);
        // No edge is left after the left-going ones, so the vertex has nothing going right.
        if (bottomLeft.rotation == topLeft)
        {
            ConnectRightVertex(above, bottomLeft);
        }
        else
        {
            AddRightEdges(above, bottomLeft.rotation, topLeft, topLeft, true);
        }
    }

    /// <summary>
    /// A vertex with only left-going edges: joins it to a vertex on the right with a temporary edge
    /// (after dealing with crossings and edges passing through it).
    /// </summary>
    private void ConnectRightVertex(Shader above, HalfEdge bottomLeft)
    {
        // The order here matters: crossings are checked first, then coincidence with either edge's
        // origin, and only then is a temporary edge added.
        HalfEdge topLeft = bottomLeft.rotation;
        Shader below = Below(above);
        HalfEdge upper = above.upper, lower = below.upper;
        bool degenerate = false;
        // The edges above and below the vertex may cross to its right, so that is checked first.
        if (upper.GetFace() != lower.GetFace())
        {
            CheckForIntersect(above);
        }
        // The vertex sits on the upper edge's origin: the two are joined and the left regions are
        // closed again from the new top-left.
        if (TriangleTests.SameVertex(upper.face, current))
        {
            mesh.ReplaceNode(allocator, topLeft.GetTwinPrev(), upper);
            above = TopLeftRegion(above);
            topLeft = Below(above).upper;
            FinishLeftRegions(Below(above), below);
            degenerate = true;
        }
        if (TriangleTests.SameVertex(lower.face, current))
        {
            mesh.ReplaceNode(allocator, bottomLeft, lower.GetTwinPrev());
            bottomLeft = FinishLeftRegions(below, null);
            degenerate = true;
        }
        if (degenerate)
        {
            AddRightEdges(above, bottomLeft.rotation, topLeft, topLeft, true);
            return;
        }
        // Otherwise a temporary edge runs to whichever of the two origins comes first in VertexLeq
        // order.
        HalfEdge target = TriangleTests.VertexLeq(lower.face, upper.face) ? lower.GetTwinPrev() : upper;
        HalfEdge added = mesh.InsertBefore(allocator, bottomLeft.GetNextTwin(), target);
        AddRightEdges(above, added, added.rotation, added.rotation, false);
        // The new region is flagged temporary; WalkDirtyRegions or a later vertex removes or
        // replaces its edge.
        added.twin.texture.temporary = true;
        WalkDirtyRegions(above);
    }

    /// <summary>
    /// A vertex that lies on the upper edge of its region: merged with that edge's origin, or
    /// spliced into the edge.
    /// </summary>
    private void ConnectLeftDegenerate(Shader above, Face vertex)
    {
        HalfEdge e = above.upper;
        // Same position as the edge's origin: the vertex is joined into that origin and not swept
        // here.
        if (TriangleTests.SameVertex(e.face, vertex))
        {
            mesh.ReplaceNode(allocator, e, vertex.edge);
            return;
        }
        // If the vertex equals the destination, nothing is done. Otherwise the edge is split at
        // the vertex and a temporary region loses its extra edge. The vertex is then swept with
        // the split edge attached.
        if (!TriangleTests.SameVertex(e.GetFace(), vertex))
        {
            mesh.CopySubtree(allocator, e.twin);
            if (above.temporary)
            {
                mesh.RemoveNode(allocator, e.rotation);
                above.temporary = false;
            }
            mesh.ReplaceNode(allocator, vertex.edge, e);
            SweepEvent(vertex);
        }
    }

    /// <summary>
    /// A vertex with only right-going edges: joined to the region around it when that is inside,
    /// then swept as usual.
    /// </summary>
    private void ConnectLeftVertex(Face vertex)
    {
        // The probe exists only so that Find, using EdgeLeq at the current vertex, can locate the
        // region containing the vertex.
        Shader probe = new Shader { upper = vertex.edge.twin };
        Shader above = sweepLine.Find(probe).GetValue();
        Shader below = Below(above);
        if (below == null)
        {
            return;
        }
        HalfEdge upper = above.upper, lower = below.upper;
        // A vertex lying on the upper edge's line is handled as a degenerate case.
        if (TriangleTests.EdgeSign(upper.GetFace(), vertex, upper.face) == 0f)
        {
            ConnectLeftDegenerate(above, vertex);
            return;
        }
        // above is chosen when lower's destination comes first in VertexLeq order, below
        // otherwise.
        Shader region = TriangleTests.VertexLeq(lower.GetFace(), upper.GetFace()) ? above : below;
        // An edge from the vertex is added when the region is inside or the chosen region is
        // temporary. The edge then replaces the temporary one or opens a new region with its own
        // winding. The vertex is swept again, now with an edge on the line.
        if (above.inside || region.temporary)
        {
            HalfEdge added = region == above
                ? mesh.InsertBefore(allocator, vertex.edge.twin, upper.previous)
                : mesh.InsertBefore(allocator, lower.GetNextFaceEdge(), vertex.edge).twin;
            if (region.temporary)
            {
                ReplaceTemporary(region, added);
            }
            else
            {
                ComputeWinding(AddRegionBelow(above, added));
            }
            SweepEvent(vertex);
        }
        else
        {
            AddRightEdges(above, vertex.edge, vertex.edge, null, true);
        }
    }

    /// <summary>
    /// Keeps the origins of the region's upper and lower edges in sweep-line order, splitting the
    /// edge one of them lies on (or merging the two). False when they already are.
    /// </summary>
    private bool CheckForRightSplice(Shader above)
    {
        Shader below = Below(above);
        HalfEdge upper = above.upper, lower = below.upper;
        // Upper's origin comes first. Order holds when it lies on the positive side of lower.
        // Otherwise lower is split at it, or, when the two origins are equal positions but
        // separate objects, upper's origin is taken out of events and the two are merged.
        if (TriangleTests.VertexLeq(upper.face, lower.face))
        {
            if (TriangleTests.EdgeSign(lower.GetFace(), upper.face, lower.face) > 0f)
            {
                return false;
            }
            if (!TriangleTests.SameVertex(upper.face, lower.face))
            {
                mesh.CopySubtree(allocator, lower.twin);
                mesh.ReplaceNode(allocator, upper, lower.GetTwinPrev());
                above.dirty = below.dirty = true;
            }
            else if (upper.face != lower.face)
            {
                events.Remove(upper.face.handle);
                mesh.ReplaceNode(allocator, lower.GetTwinPrev(), upper);
            }
        }
        else
        {
            // Mirror case: lower's origin splits upper unless it lies on the holding side.
            if (TriangleTests.EdgeSign(upper.GetFace(), lower.face, upper.face) < 0f)
            {
                return false;
            }
            Above(above).dirty = above.dirty = true;
            mesh.CopySubtree(allocator, upper.twin);
            mesh.ReplaceNode(allocator, lower.GetTwinPrev(), upper);
        }
        return true;
    }

    /// <summary>
    /// The same for the destinations (both left of the sweep line).
    /// </summary>
    private bool CheckForLeftSplice(Shader above)
    {
        Shader below = Below(above);
        HalfEdge upper = above.upper, lower = below.upper;
        HalfEdge e;
        // The destination that comes first is tested against the other edge. If it is on the wrong
        // side, the other edge is split there and joined to it, and the loop this makes gets
        // above's inside flag.
        if (TriangleTests.VertexLeq(upper.GetFace(), lower.GetFace()))
        {
            if (TriangleTests.EdgeSign(upper.GetFace(), lower.GetFace(), upper.face) < 0f)
            {
                return false;
            }
            Above(above).dirty = above.dirty = true;
            e = mesh.CopySubtree(allocator, upper);
            mesh.ReplaceNode(allocator, lower.twin, e);
            e.loop.isMarked = above.inside;
        }
        else
        {
            if (TriangleTests.EdgeSign(lower.GetFace(), upper.GetFace(), lower.face) > 0f)
            {
                return false;
            }
            above.dirty = below.dirty = true;
            e = mesh.CopySubtree(allocator, lower);
            mesh.ReplaceNode(allocator, upper.previous, lower.twin);
            e.GetLoop().isMarked = above.inside;
        }
        return true;
    }

    /// <summary>
    /// Splits the region's upper and lower edges where they cross, at a new vertex queued as an
    /// event. True when the sweep line was already walked again from here.
    /// </summary>
    private bool CheckForIntersect(Shader above)
    {
        Shader below = Below(above);
        HalfEdge upper = above.upper, lower = below.upper;
        Face originUp = upper.face, originLow = lower.face;
        Face endUp = upper.GetFace(), endLow = lower.GetFace();
        // A shared origin leaves nothing to cross beyond.
        if (originUp == originLow)
        {
            return false;
        }
        // Quick rejection: the upper edge's lowest t lies above the lower edge's highest.
        if (Math.Min(originUp.centerY, endUp.centerY) > Math.Max(originLow.centerY, endLow.centerY))
        {
            return false;
        }
        // The later origin lying on the holding side of the other edge rules out a crossing.
        if (TriangleTests.VertexLeq(originUp, originLow))
        {
            if (TriangleTests.EdgeSign(endLow, originUp, originLow) > 0f)
            {
                return false;
            }
        }
        else if (TriangleTests.EdgeSign(endUp, originLow, originUp) < 0f)
        {
            return false;
        }
        Face crossing = new Face();
        TriangleTests.Intersect(endUp, originUp, endLow, originLow, crossing);
        // The crossing can't be left of the event nor right of the leftmost origin.
        if (TriangleTests.VertexLeq(crossing, current))
        {
            crossing.centerX = current.centerX;
            crossing.centerY = current.centerY;
        }
        Face leftOrigin = TriangleTests.VertexLeq(originUp, originLow) ? originUp : originLow;
        if (TriangleTests.VertexLeq(leftOrigin, crossing))
        {
            crossing.centerX = leftOrigin.centerX;
            crossing.centerY = leftOrigin.centerY;
        }
        // A crossing at one of the origins is handled as a splice rather than as a new vertex.
        if (TriangleTests.SameVertex(crossing, originUp) || TriangleTests.SameVertex(crossing, originLow))
        {
            CheckForRightSplice(above);
            return false;
        }
        if ((!TriangleTests.SameVertex(endUp, current) && TriangleTests.EdgeSign(endUp, current, crossing) >= 0f)
            || (!TriangleTests.SameVertex(endLow, current) && TriangleTests.EdgeSign(endLow, current, crossing) <= 0f))
        {
            // Rounding put the crossing on the wrong side of the event: splice the event in instead.
            if (endLow == current)
            {
                // The lower edge ends at the event: upper is split and joined to the event, the
                // left regions are closed again, and the right edges are added from there.
                mesh.CopySubtree(allocator, upper.twin);
                mesh.ReplaceNode(allocator, lower.twin, upper);
                above = TopLeftRegion(above);
                upper = Below(above).upper;
                FinishLeftRegions(Below(above), below);
                AddRightEdges(above, upper.GetTwinPrev(), upper, upper, true);
                return true;
            }
            if (endUp == current)
            {
                // Mirror case for the upper edge ending at the event.
                mesh.CopySubtree(allocator, lower.twin);
                mesh.ReplaceNode(allocator, upper.previous, lower.GetTwinPrev());
                below = above;
                above = TopRightRegion(above);
                HalfEdge e = Below(above).upper.GetTwinNext();
                below.upper = lower.GetTwinPrev();
                lower = FinishLeftRegions(below, null);
                AddRightEdges(above, lower.rotation, upper.GetTwinNext(), e, true);
                return true;
            }
            // Otherwise each edge whose far end is on the wrong side is split, and the new piece's
            // origin is moved onto the event.
            if (TriangleTests.EdgeSign(endUp, current, crossing) >= 0f)
            {
                Above(above).dirty = above.dirty = true;
                mesh.CopySubtree(allocator, upper.twin);
                upper.face.centerX = current.centerX;
                upper.face.centerY = current.centerY;
            }
            if (TriangleTests.EdgeSign(endLow, current, crossing) <= 0f)
            {
                above.dirty = below.dirty = true;
                mesh.CopySubtree(allocator, lower.twin);
                lower.face.centerX = current.centerX;
                lower.face.centerY = current.centerY;
            }
            return false;
        }
        // Normal case: both edges are split and the new pieces' origins are joined into one vertex
        // at the crossing. That vertex is queued so it is swept later, and Combine gives it a
        // position and tag.
        mesh.CopySubtree(allocator, upper.twin);
        mesh.CopySubtree(allocator, lower.twin);
        mesh.ReplaceNode(allocator, lower.GetTwinPrev(), upper);
        Face vertex = upper.face;
        vertex.centerX = crossing.centerX;
        vertex.centerY = crossing.centerY;
        vertex.handle = events.Add(vertex);
        Combine(vertex, originUp, endUp, originLow, endLow);
        Above(above).dirty = above.dirty = below.dirty = true;
        return false;
    }

    // Position of a crossing from the four ends, weighted by their nearness; its Tag from combine.
    private void Combine(Face vertex, Face originUp, Face endUp, Face originLow, Face endLow)
    {
        float[] weights = new float[4];
        Weigh(vertex, originUp, endUp, weights, 0);
        Weigh(vertex, originLow, endLow, weights, 2);
        Face[] ends = { originUp, endUp, originLow, endLow };
        // The weights apply to the ends' original 3-D positions, not to the projected ones.
        // combine receives that position, the tags in the order originUp, endUp, originLow,
        // endLow, and the weights.
        Vector33 position = Vector33.Zero;
        object[] tags = new object[4];
        for (int i = 0; i < 4; i++)
        {
            position.X += weights[i] * ends[i].material.X;
            position.Y += weights[i] * ends[i].material.Y;
            position.Z += weights[i] * ends[i].material.Z;
            tags[i] = ends[i].tag;
        }
        vertex.material = position;
        vertex.tag = combine != null ? combine(position, tags, weights) : null;
    }

    /// <summary>
    /// Each edge's two ends share half the weight, each end weighted by the other end's distance.
    /// With the origin 1 away and the end 3 away, the origin gets 0.5·3/4 = 0.375 and the end
    /// 0.125, so the four weights sum to 1.
    /// </summary>
    private static void Weigh(Face vertex, Face origin, Face end, float[] weights, int at)
    {
        float toOrigin = TriangleTests.Distance(origin, vertex), toEnd = TriangleTests.Distance(end, vertex);
        weights[at] = 0.5f * toEnd / (toOrigin + toEnd);
        weights[at + 1] = 0.5f * toOrigin / (toOrigin + toEnd);
    }

    /// <summary>
    /// Walks the dirty regions from the bottom up, restoring the sweep-line order of their edges
    /// and splitting crossings, until none is dirty.
    /// </summary>
    private void WalkDirtyRegions(Shader above)
    {
        Shader below = Below(above);
        while (true)
        {
            // Moves down to the lowest dirty region in a run. If the current region is clean it
            // moves up one, and it returns when neither that region nor the one above is dirty.
            while (below.dirty)
            {
                above = below;
                below = Below(below);
            }
            if (!above.dirty)
            {
                below = above;
                above = Above(above);
                if (above == null || !above.dirty)
                {
                    return;
                }
            }
            above.dirty = false;
            HalfEdge upper = above.upper, lower = below.upper;
            // Distinct destinations: their order is fixed first.
            if (upper.GetFace() != lower.GetFace() && CheckForLeftSplice(above))
            {
                // A temporary edge is no longer needed once the splice gave its vertex another.
                if (below.temporary)
                {
                    DeleteRegion(below);
                    mesh.RemoveNode(allocator, lower);
                    below = Below(above);
                    lower = below.upper;
                }
                else if (above.temporary)
                {
                    DeleteRegion(above);
                    mesh.RemoveNode(allocator, upper);
                    above = Above(below);
                    upper = above.upper;
                }
            }
            if (upper.face != lower.face)
            {
                // A crossing is tested only when one edge ends at the event and neither region is
                // temporary; otherwise the origins are only reordered.
                if (upper.GetFace() != lower.GetFace() && !above.temporary && !below.temporary
                    && (upper.GetFace() == current || lower.GetFace() == current))
                {
                    // true means CheckForIntersect already walked the sweep line again, so this
                    // walk stops.
                    if (CheckForIntersect(above))
                    {
                        return;
                    }
                }
                else
                {
                    CheckForRightSplice(above);
                }
            }
            if (upper.face == lower.face && upper.GetFace() == lower.GetFace())
            {
                // Two edges between the same two vertices: keep one, with both windings.
                AddWinding(lower, upper);
                DeleteRegion(above);
                mesh.RemoveNode(allocator, upper);
                // The walk continues from the surviving region.
                above = Above(below);
            }
        }
    }

    /// <summary>
    /// Cuts a loop that is monotone along s into triangles.
    /// </summary>
    private void Triangulate(Loop loop)
    {
        HalfEdge up = loop.edge;
        // For a monotone loop, the two walks leave up on the edge whose origin is the loop's last
        // vertex in VertexLeq order; low starts on the edge next to it, reached by GetNextTwin.
        while (TriangleTests.VertexLeq(up.GetFace(), up.face))
        {
            up = up.GetNextTwin();
        }
        while (TriangleTests.VertexLeq(up.face, up.GetFace()))
        {
            up = up.previous;
        }
        HalfEdge low = up.GetNextTwin();
        // Each step takes the chain whose next vertex comes earlier. It adds diagonals from that
        // chain while the turn allows one, and each InsertBefore cuts off a triangle, with the
        // walk continuing on the new edge.
        while (up.previous != low)
        {
            if (TriangleTests.VertexLeq(up.GetFace(), low.face))
            {
                while (low.previous != up && (TriangleTests.GoesLeft(low.previous)
                    || TriangleTests.EdgeSign(low.face, low.GetFace(), low.previous.GetFace()) <= 0f))
                {
                    low = mesh.InsertBefore(allocator, low.previous, low).twin;
                }
                low = low.GetNextTwin();
            }
            else
            {
                while (low.previous != up && (TriangleTests.GoesRight(up.GetNextTwin())
                    || TriangleTests.EdgeSign(up.GetFace(), up.face, up.GetNextTwin().face) >= 0f))
                {
                    up = mesh.InsertBefore(allocator, up, up.GetNextTwin()).twin;
                }
                up = up.previous;
            }
        }
        // What remains is a fan; diagonals from low are added until only one triangle is left.
        while (low.previous.previous != up)
        {
            low = mesh.InsertBefore(allocator, low.previous, low).twin;
        }
    }

    private void Output(int polygonSize)
    {
        // -1 marks a vertex that has not been numbered yet.
        for (Face v = mesh.LeafSentinel.nextFace; v != mesh.LeafSentinel; v = v.nextFace)
        {
            v.index = -1;
        }
        int vertexCount = 0;
        // Vertices are numbered in the order they first appear on marked loops, so vertices used
        // only by outside loops are left out. Two triangles sharing an edge give 4 nodes, not 6.
        for (Loop loop = mesh.HeaderNode.next; loop != mesh.HeaderNode; loop = loop.next)
        {
            if (!loop.isMarked)
            {
                continue;
            }
            HalfEdge e = loop.edge;
            do
            {
                if (e.face.index == -1)
                {
                    e.face.index = vertexCount++;
                }
                e = e.previous;
            }
            while (e != loop.edge);
            polygonCount++;
        }
        nodes = new GraphNode[vertexCount];
        for (Face v = mesh.LeafSentinel.nextFace; v != mesh.LeafSentinel; v = v.nextFace)
        {
            if (v.index != -1)
            {
                nodes[v.index] = new GraphNode(v.material, v.tag);
            }
        }
        // Each marked loop fills polygonSize slots in loop order; a triangle with polygonSize 4 is
        // written as a, b, c, -1.
        indices = new int[polygonCount * polygonSize];
        int n = 0;
        for (Loop loop = mesh.HeaderNode.next; loop != mesh.HeaderNode; loop = loop.next)
        {
            if (!loop.isMarked)
            {
                continue;
            }
            HalfEdge e = loop.edge;
            int count = 0;
            do
            {
                indices[n++] = e.face.index;
                count++;
                e = e.previous;
            }
            while (e != loop.edge);
            for (; count < polygonSize; count++)
            {
                indices[n++] = -1;
            }
        }
    }
}
