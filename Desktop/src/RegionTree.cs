/*
 * Builds a spatial subdivision tree over the boundary edges of a set of weighted contours and
 * flattens it into a node table. Build collects the contours' edges, grows the bounds and sets up
 * the key list and index lists. BuildParallel then splits the bounds into 64 root cells and
 * recursively subdivides any cell that more than one edge crosses, and Flatten lays the tree out
 * breadth-first. Each leaf names either one edge (ItemIndex) or one key (KeyIndex). ExportNodes,
 * ProjectEdges and GetKeys return the table, the transformed edges and the keys that those indices
 * refer to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

public sealed class RegionTree
{
    /// <summary>
    /// For each contour index, the indices of the edges that cross that contour's bounds; filled by
    /// Build.
    /// </summary>
    private Dictionary<int, List<int>> contourEdges = new Dictionary<int, List<int>>();
    private List<BoundarySegment> edges = new List<BoundarySegment>();
    private List<Contour> contours = new List<Contour>();
    /// <summary>
    /// Contour weights in contour order with SeedValue appended last, so KeyIndex values point into
    /// this list and keys.Count - 1 is the fallback key.
    /// </summary>
    private List<uint> keys = new List<uint>();

    /// <summary>
    /// Maps each contour to its position in the list given to Build; ResolveLeaf uses it to turn a
    /// containing contour into a key index.
    /// </summary>
    private Dictionary<Contour, int> contourIndex = new Dictionary<Contour, int>();
    /// <summary>
    /// Maps a weight to a contour position; when two contours share a weight, the later one wins.
    /// </summary>
    private Dictionary<uint, int> keyIndex = new Dictionary<uint, int>();

    public Matrix4x4 Transform;
    private TreeNode root;
    /// <summary>
    /// Breadth-first node table; it starts with only the root and is rebuilt by Flatten.
    /// </summary>
    private List<NodeInfo> nodes;
    private List<int> edgeIndices = new List<int>();
    private List<int> contourIndices = new List<int>();
    public uint SeedValue;
    public double MinZ;
    public double MaxZ;
    /// <summary>
    /// Only ever grows through Expand, so repeated Build calls widen it rather than reset it.
    /// </summary>
    private BoundingBox3 bounds;
    private int depthLimit;
    private int subdivisionCount;
    /// <summary>
    /// 64 root cells, which GetSubCell lays out as an 8 by 8 grid.
    /// </summary>
    private int rootChildCount = 64;

    public RegionTree(double minZ, double maxZ, uint seedValue, int maxDepth, int childCount = 4)
    {
        bounds = new BoundingBox3();
        depthLimit = maxDepth;
        subdivisionCount = childCount;
        SeedValue = seedValue;
        MinZ = minZ;
        MaxZ = maxZ;
        // Bounds are still empty here; Build recomputes Transform once the edges have grown them.
        Transform = CreateProjection();

        // Until BuildParallel runs, the tree is a single leaf whose key is the seed value.
        var rootNode = NodeInfo.Create();
        keys.Add(seedValue);
        rootNode.KeyIndex = keys.Count - 1;

        root = new TreeNode
        {
            Info = rootNode,
            Children = null
        };

        nodes = new List<NodeInfo>
            {
                rootNode
            };
    }

    public BoundingBox3 GetBounds()
    {
        return bounds;
    }

    public void Build(List<Contour> f)
    {
        // Replacing keys makes index i the weight of contour i; the seed is appended after the
        // loop so that it sits last.
        keys = f.Select(x => x.Weight).ToList();
        var segments = new List<Edge>();
        for (var i = 0; i < f.Count; i++)
        {
            segments.AddRange(f[i].Edges);
            contourIndex[f[i]] = i;
            keyIndex[f[i].Weight] = i;
        }
        keys.Add(SeedValue);
        // NodeInfo is a struct, so the root leaf's new seed index must be written back to both
        // nodes[0] and root.Info. This is skipped once BuildParallel has given the root children.
        if (root.Children == null)
        {
            var seedNode = nodes[0];
            seedNode.KeyIndex = keys.Count - 1;
            nodes[0] = seedNode;
            root.Info = seedNode;
        }

        foreach (var item in segments)
        {
            bounds.Expand(item.Start);
            bounds.Expand(item.End);
        }
        Transform = CreateProjection();

        edges = BoundarySegment.BuildEdges(segments, SeedValue, 0.01);
        // These index lists cover every edge and every contour; BuildNode narrows them per cell.
        edgeIndices = Enumerable.Range(0, edges.Count).ToList();

        contours = f;
        contourIndices = Enumerable.Range(0, contours.Count).ToList();

        // Checks every edge against every contour's bounds, so the cost grows with contours times
        // edges.
        for (var i = 0; i < f.Count; i++)
        {
            contourEdges[i] = new List<int>();
            for (var j = 0; j < edges.Count; j++)
            {
                if (edges[j].CrossesBox(f[i].Bounds))
                {
                    contourEdges[i].Add(j);
                }
            }
        }
    }

    /// <summary>
    /// Returns a copy of the table with its indices shifted so that it can sit after other tables;
    /// -1 (no item or no key) is left as is, and ChildIndex is not shifted. Because NodeInfo is a
    /// struct, ToArray copies the values and nodes itself is unchanged. For example, offset 10
    /// turns ItemIndex 3 into 13 and leaves -1 alone.
    /// </summary>
    public NodeInfo[] ExportNodes(int offset, int streetOffset)
    {
        var r = nodes.ToArray();
        for (var i = 0; i < r.Length; i++)
        {
            r[i].ItemIndex += r[i].ItemIndex == -1 ? 0 : offset;
            r[i].KeyIndex += r[i].KeyIndex == -1 ? 0 : streetOffset;
        }

        return r;
    }

    /// <summary>
    /// Picks what a depth-limit leaf shows. BuildNode only calls this when at least two edges cross
    /// the cell, so closest is never empty. Edges are grouped by a ratio that is nonzero only when
    /// an end of the clipped edge is not covered. The highest group wins, with SplitScore breaking
    /// ties. When every ratio is below 0.001, the leaf takes the key of the first contour
    /// containing the cell center, or else the seed key.
    /// </summary>
    private NodeInfo ResolveLeaf(List<int> current, BoundingBox3 nodeSpace)
    {
        var node = NodeInfo.Create();
        var closest = new Dictionary<double, List<int>>();

        foreach (var item in current)
        {
            edges[item].ClipToBox(nodeSpace, out Vector2D start, out Vector2D end, out var coversStart, out var coversEnd);

            // Squared clipped length over the longer cell side; for example, a clip from (0,0) to
            // (3,4) in a 10 by 4 cell gives 25 / 10 = 2.5.
            var lengthRatio = (end - start).SquaredLength() / Math.Max(nodeSpace.Size().X, nodeSpace.Size().Y);
            var discreteRatio = !coversStart || !coversEnd ? lengthRatio : 0d;

            // Groups use the exact double as their key, so only exactly equal ratios share a
            // group.
            if (closest.TryGetValue(discreteRatio, out List<int> t))
            {
                closest[discreteRatio].Add(item);
            }
            else
            {
                closest[discreteRatio] = new List<int> { item };
            }
        }

        var greatestKey = closest.Keys.Max();
        if (greatestKey < 0.001)
        {
            foreach (var item in contours)
            {
                if (item.ContainsPointWithinBounds(nodeSpace.Center()))
                {
                    node.KeyIndex = contourIndex[item];
                    return node;
                }
            }

            node.KeyIndex = keys.Count - 1;
            return node;
        }
        // When several edges tie, each is scored by how evenly its clipped part divides a region
        // of the cell, and because of >= the last of equal best scores wins.
        if (closest[greatestKey].Count > 1)
        {
            var maxScore = -1.0;
            var maxIndex = -1;
            foreach (var item in closest[greatestKey])
            {
                BoundingBox3 n1;
                edges[item].ClipToBox(nodeSpace, out var s1, out var s2, out var cs, out var ce);
                // When both ends are covered, the region is the clipped segment's own bounding
                // box.
                if (cs && ce)
                {
                    n1 = new BoundingBox3();
                    n1.Expand(s1);
                    n1.Expand(s2);
                }
                else if (cs || ce)
                {
                    // When one end is covered and both clipped points lie strictly inside the
                    // cell's x range, the region is a full-width band between the points' y
                    // values, clamped to the cell. The next branch does the same with x and y
                    // swapped.
                    if (nodeSpace.Min.X < s1.X && s1.X < nodeSpace.Max.X && nodeSpace.Min.X < s2.X && s2.X < nodeSpace.Max.X)
                    {
                        n1 = new BoundingBox3(
                            new Vector2D(nodeSpace.Min.X, Math.Max(nodeSpace.Min.Y, Math.Min(s1.Y, s2.Y))),
                            new Vector2D(nodeSpace.Max.X, Math.Min(nodeSpace.Max.Y, Math.Max(s1.Y, s2.Y)))
                        );

                    }
                    else if (nodeSpace.Min.Y < s1.Y && s1.Y < nodeSpace.Max.Y && nodeSpace.Min.Y < s2.Y && s2.Y < nodeSpace.Max.Y)
                    {
                        n1 = new BoundingBox3(
                            new Vector2D(Math.Max(nodeSpace.Min.X, Math.Min(s1.X, s2.X)), nodeSpace.Min.Y),
                            new Vector2D(Math.Min(nodeSpace.Max.X, Math.Max(s1.X, s2.X)), nodeSpace.Max.Y)
                        );
                    }
                    else
                    {
                        n1 = nodeSpace;
                    }
                }
                else
                {
                    n1 = nodeSpace;
                }

                // Corners in order around the rectangle, as SplitScore walks them.
                var nodeShape = new Vector2D[] { n1.Min, new Vector2D(n1.Max.X, n1.Min.Y), n1.Max, new Vector2D(n1.Min.X, n1.Max.Y) };
                var score = SplitScore(nodeShape, s1, s2);

                if (score >= maxScore)
                {
                    maxScore = score;
                    maxIndex = item;
                }
            }

            node.ItemIndex = maxIndex;
            return node;
        }
        node.ItemIndex = closest[greatestKey][0];
        return node;
    }

    /// <summary>
    /// Returns the contour whose bounds overlap the cell most, among those whose shape contains the
    /// cell center; otherwise returns keys.Count - 1, which is the seed key after Build. The strict
    /// &gt; keeps the first of equal areas and never picks a zero-area overlap.
    /// </summary>
    private int FindLargestOverlap(BoundingBox3 nodeSpace, List<int> current)
    {
        var maxArea = 0.0;
        var maxIndex = keys.Count - 1;
        foreach (var item in current)
        {
            if (contours[item].Bounds.Overlaps(nodeSpace) && contours[item].ContainsPointWithinBounds(nodeSpace.Center()))
            {
                var v = BoundingBox3.Intersection(nodeSpace, contours[item].Bounds);
                if (v.Size().X * v.Size().Y > maxArea)
                {
                    maxArea = v.Size().X * v.Size().Y;
                    maxIndex = item;
                }
            }
        }
        return maxIndex;
    }

    /// <summary>
    /// Half the absolute 2D cross product; for example, (0,0), (2,0), (0,3) gives |2*3 - 0*0| / 2 =
    /// 3.
    /// </summary>
    private double TriangleArea(Vector2D a, Vector2D p, Vector2D c)
    {
        var area = ((p.X - a.X) * (c.Y - a.Y) - (c.X - a.X) * (p.Y - a.Y)) / 2d;
        return area > 0 ? area : -area;
    }

    /// <summary>
    /// Returns cell ind of a row-major grid over p with sqrt(comp) columns and rows. For example,
    /// comp 4 gives a 2 by 2 grid, and ind 3 gives ix 1, iy 1, the cell at the Max corner. The size
    /// uses the exact root while c truncates it, so only perfect squares tile p exactly.
    /// </summary>
    private BoundingBox3 GetSubCell(BoundingBox3 p, int ind, int comp)
    {
        var sz = (p.Max - p.Min) * (1 / Math.Sqrt(comp));
        var c = (int)Math.Sqrt(comp);
        var ix = ind % c;
        var iy = ind / c;
        var a = p.Min + new Vector2D(sz.X * ix, sz.Y * iy);
        var v = p.Min + new Vector2D(sz.X * (ix + 1), sz.Y * (iy + 1));
        return new BoundingBox3(a, v);
    }

    /// <summary>
    /// Sends each corner of nodeShape to A or B by its side of the line through start and end.
    /// Where start or end lies on a side between consecutive corners, that point is added to both
    /// lists. Returns the smaller PolygonArea over the larger, from 0 to 1, where equal values give
    /// 1 and two near-zero values give 0.
    /// </summary>
    private double SplitScore(Vector2D[] nodeShape, Vector2D start, Vector2D end)
    {
        var line = new BoundarySegment(start, end, 1, 0);

        var A = new List<Vector2D>();
        var B = new List<Vector2D>();

        if (line.SideFlag(nodeShape[0]) >= 0)
        {
            A.Add(nodeShape[0]);
        }
        else
        {
            B.Add(nodeShape[0]);
        }

        for (var i = 1; i < nodeShape.Length; i++)
        {
            // Only start is checked when start and end lie on the same side, because the else-if
            // then skips end.
            if (IsOnSegment(nodeShape[i - 1], nodeShape[i], start))
            {
                A.Add(start);
                B.Add(start);
                if (line.SideFlag(nodeShape[i]) >= 0)
                {
                    A.Add(nodeShape[i]);
                }
                else
                {
                    B.Add(nodeShape[i]);
                }
            }
            else if (IsOnSegment(nodeShape[i - 1], nodeShape[i], end))
            {
                A.Add(end);
                B.Add(end);
                if (line.SideFlag(nodeShape[i]) >= 0)
                {
                    A.Add(nodeShape[i]);
                }
                else
                {
                    B.Add(nodeShape[i]);
                }
            }
            else if (line.SideFlag(nodeShape[i]) >= 0)
            {
                A.Add(nodeShape[i]);
            }
            else
            {
                B.Add(nodeShape[i]);
            }
        }

        var areaA = PolygonArea(A);
        var areaB = PolygonArea(B);

        if (areaA <= 0.00000001 && areaB <= 0.00000001)
        {
            return 0.0;
        }

        return Math.Min(areaA, areaB) / Math.Max(areaA, areaB);
    }

    /// <summary>
    /// Averages the vertices to a center. Then, for each side, it adds Heron's product
    /// s(s-a)(s-b)(s-c), with a, b and c the squared distances of the side and of its two ends to
    /// the center. Here j is the previous index, starting at the last so the polygon closes.
    /// SplitScore only compares the values of two parts.
    /// </summary>
    private double PolygonArea(List<Vector2D> p)
    {
        double area = 0, s = 0, a = 0, b = 0, c = 0;


        var center = Vector2D.Zero();

        foreach (var i in p)
        {
            center += i;
        }
        center /= p.Count;

        for (int i = 0, j = p.Count - 1; i < p.Count; j = i++)
        {
            a = (p[j] - p[i]).SquaredLength();
            b = (p[j] - center).SquaredLength();
            c = (center - p[i]).SquaredLength();


            s = (a + b + c) / 2d;
            area += (s * (s - a) * (s - b) * (s - c));
        }
        return area;
    }

    /// <summary>
    /// True when |an|² + |ne|² is at most |ae|² + 0.0001, which holds when the angle at n is right
    /// or obtuse. For example, a (0,0), e (2,0), n (1,0) gives 1 + 1 = 2 against 4.
    /// </summary>
    private bool IsOnSegment(Vector2D a, Vector2D e, Vector2D n)
    {
        var A = n - a;
        double an = A.SquaredLength();
        var B = e - n;
        var totalLength = an + B.SquaredLength();
        var corANE = e - a;
        double ane = corANE.SquaredLength();
        bool dif = totalLength - ane < 0.0001;
        return dif;
    }

    /// <summary>
    /// Edges are 2D with Y as depth, so each end is lifted to (X, 0, Y), transformed by nt and read
    /// back through XZ. The result is indexed like edges, so ItemIndex values in the node table
    /// point into it; start and end flags are kept.
    /// </summary>
    public BoundarySegment.EdgeRecord[] ProjectEdges(Matrix4x4 nt)
    {
        var rs = new BoundarySegment.EdgeRecord[edges.Count];

        for (var i = 0; i < edges.Count; i++)
        {
            var s = edges[i].Start;
            var e = edges[i].End;
            var rs1 = nt.TransformPoint(new Vector3((float)s.X, 0, (float)s.Y)).XZ;
            var re1 = nt.TransformPoint(new Vector3((float)e.X, 0, (float)e.Y)).XZ;

            var s1 = new BoundarySegment(rs1, re1, edges[i].StartFlag, edges[i].EndFlag);
            rs[i] = s1.ToRecord();
        }

        return rs;
    }

    /// <summary>
    /// Builds a box over the edge bounds in X and Z (the 2D Y), with ptMin to ptMax as height. The
    /// matrix rows hold the edge vectors from corner 0 to corners 4, 2 and 1, then corner 0 as the
    /// translation; the inverse expresses points relative to that box.
    /// </summary>
    public CameraBuffer CreateProjection(float ptMin, float ptMax)
    {
        var bb = new BoundingBox2(new Vector3(bounds.Min.X, ptMin, bounds.Min.Y), new Vector3(bounds.Max.X, ptMax, bounds.Max.Y));
        var pt = bb.GetCorners();
        var dx = pt[4] - pt[0];
        var dy = pt[2] - pt[0];
        var dz = pt[1] - pt[0];
        return new CameraBuffer(Matrix4x4.Inverse(new Matrix4x4(dx.X, dx.Y, dx.Z, 0d, dy.X, dy.Y, dy.Z, 0d, dz.X, dz.Y, dz.Z, 0d, pt[0].X, pt[0].Y, pt[0].Z, 1d)));
    }

    /// <summary>
    /// Same as the overload above, with MinZ and MaxZ as the height range, but returns the bare
    /// matrix.
    /// </summary>
    public Matrix4x4 CreateProjection()
    {
        var bb = new BoundingBox2(new Vector3(bounds.Min.X, MinZ, bounds.Min.Y), new Vector3(bounds.Max.X, MaxZ, bounds.Max.Y));
        var pt = bb.GetCorners();
        var dx = pt[4] - pt[0];
        var dy = pt[2] - pt[0];
        var dz = pt[1] - pt[0];
        return Matrix4x4.Inverse(new Matrix4x4(dx.X, dx.Y, dx.Z, 0, dy.X, dy.Y, dy.Z, 0, dz.X, dz.Y, dz.Z, 0, pt[0].X, pt[0].Y, pt[0].Z, 1));
    }

    /// <summary>
    /// Returns a copy; index i matches KeyIndex i, with the seed key last.
    /// </summary>
    public uint[] GetKeys()
    {
        return keys.ToArray();
    }

    /// <summary>
    /// Maps a pixel linearly onto the bounds; for example, bounds X 0 to 100 with imageWidth 200
    /// and p 50 gives X 25.
    /// </summary>
    public Vector2D GetPoint(int p, int y, int imageWidth, int imageHeight)
    {
        var lon = bounds.Min.X + (bounds.Size().X * ((float)p / (float)imageWidth));
        var lat = bounds.Min.Y + (bounds.Size().Y * ((float)y / (float)imageHeight));
        return new Vector2D(lon, lat);
    }

    /// <summary>
    /// Each parallel task writes only its own slot of root.Children and reads the shared edges and
    /// contours.
    /// </summary>
    private void BuildRootChild(int i)
    {
        var ctx = GetSubCell(bounds, i, rootChildCount);
        root.Children[i] = BuildNode(ctx, edgeIndices, contourIndices, 1);
    }

    /// <summary>
    /// Replaces the root with 64 cell children and rebuilds the node table. With no contours it
    /// returns and leaves the previous tree in place.
    /// </summary>
    public void BuildParallel()
    {
        if (contours.Count == 0)
        {
            return;
        }

        root = new TreeNode { 
            Info = NodeInfo.Create(), 
            Children = new TreeNode[rootChildCount] 
        };
        // Parallel.For returns only after every cell has finished, which Flatten needs.
        Parallel.For(0, rootChildCount, BuildRootChild);

        Flatten();
    }

    /// <summary>
    /// Lays the tree out breadth-first, so each node's children are contiguous and ChildIndex names
    /// the first of them.
    /// </summary>
    private void Flatten()
    {
        nodes = new List<NodeInfo>();

        var s = new Queue<TreeNode>();
        s.Enqueue(root);

        NodeInfo nd;
        while (s.Count > 0)
        {
            TreeNode cnN = s.Dequeue();
            nd = cnN.Info;
            if (cnN.Children != null)
            {
                // The emitted nodes, the queued nodes ahead, and this node itself all come before
                // its first child. For example, the root gets 1, and a first root child with
                // children, dequeued with 1 emitted and 63 queued, gets 65.
                nd.ChildIndex = nodes.Count + s.Count + 1;

                foreach (var item in cnN.Children)
                {
                    s.Enqueue(item);
                }
            }
            else
            {
                nd.ChildIndex = -1;
            }
            nodes.Add(nd);
        }
    }

    /// <summary>
    /// Recursively builds the subtree for one cell from the edges and contours of its parent. A
    /// cell crossed by one edge is a leaf for that edge, and a cell crossed by none is a leaf keyed
    /// by FindLargestOverlap. A cell at depthLimit goes to ResolveLeaf. Any other cell splits into
    /// subdivisionCount cells, which receive only the edges that cross this one.
    /// </summary>
    private TreeNode BuildNode(BoundingBox3 space, List<int> line, List<int> polygon, int depth)
    {
        NodeInfo node = NodeInfo.Create();

        var c = line.Where(b => edges[b].CrossesBox(space)).ToList();
        // Contours are filtered by overlap only at depth 1; deeper cells reuse that list
        // unchanged.
        var poly = depth == 1 ? polygon.Where(b => contours[b].TryGetOverlapArea(space, out _)).ToList() : polygon;

        if (c.Count == 1)
        {
            node.ItemIndex = c[0];
            return new TreeNode { Info = node, Children = null };
        }
        if (c.Count == 0)
        {
            node.KeyIndex = FindLargestOverlap(space, poly);
            return new TreeNode { Info = node, Children = null };
        }

        if (depth == depthLimit)
        {
            node = ResolveLeaf(c, space);
            return new TreeNode { Info = node, Children = null };
        }

        // Inner nodes keep all indices at -1 until Flatten sets ChildIndex.
        var childrens = new TreeNode
        {
            Info = node,
            Children = new TreeNode[subdivisionCount]
        };

        for (var i = 0; i < subdivisionCount; i++)
        {
            var ctx = GetSubCell(space, i, subdivisionCount);

            childrens.Children[i] = BuildNode(ctx, c, poly, depth + 1);
        }

        return childrens;
    }

    /// <summary>
    /// ItemIndex names an edge, KeyIndex an entry of keys, and ChildIndex the first child in the
    /// flat table; -1 means none.
    /// </summary>
    public struct NodeInfo
    {
        public int ItemIndex;
        public int KeyIndex;
        public int ChildIndex;

        public static NodeInfo Create()
        {
            return new NodeInfo { ItemIndex = -1, KeyIndex = -1, ChildIndex = -1 };
        }
    }

    /// <summary>
    /// Tree form before Flatten; Children is null for leaves.
    /// </summary>
    public struct TreeNode
    {
        public NodeInfo Info;
        public TreeNode[] Children;
    }
}
