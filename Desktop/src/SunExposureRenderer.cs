/*
 * Turns a list of spaces into stacked region trees and hands them to a shared cache for GPU
 * drawing. Each space is a triangulated plan footprint with a base and a top elevation. Render
 * first checks the cache. It then calls CreateFloorPlans on the calling thread, which rotates
 * every footprint to the dominant edge direction found by AccumulateEdgeDirections, slices the
 * footprints at every distinct elevation and removes overlaps. A background task builds one
 * RegionTree per pair of neighbouring elevations in parallel. Roughly every 200 ms, and after the
 * last build, it rebuilds bands, a layer-order texture and a view transform from all trees and
 * passes them to Cache.Update. previousBimId is shared state: it gates the cache check and lets
 * later calls drop stale updates.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Desktop.Commands;
using Vortice.Direct3D11;
using Vortice.DXGI;

public sealed class SunExposureRenderer : IDisposable
{
    /// <summary>
    /// Hash of the input last rendered. The background task compares it with its own hash before
    /// writing, so a newer Render or a Reset makes older tasks skip their updates.
    /// </summary>
    private string previousBimId;
    /// <summary>
    /// Replaced, not cleared, by Reset. The background task reads this field at the moment it
    /// updates, so it writes to whichever cache is current.
    /// </summary>
    public LayerGeometryModel Cache = new LayerGeometryModel();

    public SunExposureRenderer()
    {
    }

    /// <summary>
    /// Nulling the hash forces the next Render past its cache check. Unless the pending hash is
    /// also null, it makes any running task skip its update.
    /// </summary>
    public void Reset()
    {
        previousBimId = null;
        Cache = new LayerGeometryModel();
    }

    /// <summary>
    /// width is appended to the colour list, so a change of width alone also forces a rebuild. The
    /// method returns once the background task is started; results reach Cache in stages.
    /// </summary>
    public void Render(
        Vector3 origin,
        ViewportRenderer viewport,
        List<Space> lispWithEl,
        uint? defaultColor, uint? width,
        Action action, string bimIdHash)
    {
        // Nothing is drawn and the cache is left as it is when there are no spaces or no viewport.
        if (lispWithEl == null || lispWithEl.Count == 0 || viewport == null)
            return;

        // The list holds one colour per space plus the width as its last entry, so its count minus
        // one is the number of layers.
        var lispElColors = lispWithEl.Select(x => x.Color).ToList();
        lispElColors.Add(width.GetValueOrDefault());
        // Skips all work only when the same input was already fully rasterized with the same
        // colours and width.
        if (previousBimId == bimIdHash && Cache.Rasterized() && Cache.ColorsEqual(lispElColors))
        {
            return;
        }
        // Maps each colour to its position in the list. If two spaces share a colour, the later
        // index wins, and the width value is also a key.
        Dictionary<uint, int> colorToLayerIndexDict = new Dictionary<uint, int>();
        for (int i = 0; i < lispElColors.Count; i++)
        {
            colorToLayerIndexDict[lispElColors[i]] = i;
        }
        previousBimId = bimIdHash;
        Cache.ClearData();

        // maxWidth comes back as the rotation angle that was applied to every footprint, not a
        // width.
        var floorPlanModelDictionary = CreateFloorPlans(lispWithEl, origin, colorToLayerIndexDict, out var maxWidth);
        var elevations = floorPlanModelDictionary.Keys.ToList();
        elevations.Sort();
        // Everything below runs off the calling thread. The locals captured here are shared by
        // every parallel iteration.
        Task.Run(() =>
        {
            // Inverse Y rotation by the footprint rotation angle, so drawn geometry returns to the
            // original orientation.
            Matrix4x4 projection = Matrix4x4.Inverse(Matrix4x4.RotationY(maxWidth));
            BoundingBox2 camera = new BoundingBox2();
            // The camera box starts with the full elevation span and grows in plan as each tree
            // finishes.
            camera.Min.Y = elevations[0];
            camera.Max.Y = elevations[elevations.Count - 1];

            // One tree per gap between neighbouring elevations. For example, keys 0, 3 and 6 give
            // trees for 0–3 and 3–6. A single elevation gives no trees, and the task goes straight
            // to Finish.
            List<RegionTree> models = new RegionTree[elevations.Count - 1].ToList();
            for (int i = 0; i < elevations.Count - 1; i++)
            {
                // The layer count passed in is the number of spaces, excluding the appended width.
                models[i] = new RegionTree(elevations[i], elevations[i + 1], (uint)(lispElColors.Count - 1), 10, 4);
            }
            // Time of the last cache update. MinValue makes the first finished iteration publish
            // at once.
            DateTime BuildupdateDateTime = DateTime.MinValue;
            object locker = new object();
            int index = 0;
            // Indices of trees that are built but not yet finalised and published.
            ConcurrentQueue<int> modelQueue = new ConcurrentQueue<int>();
            Parallel.For(0, models.Count, i =>
            {
                RegionTree model = models[i];
                // A slab uses the contours keyed at its upper elevation. CreateFloorPlans puts a
                // space under every key above its base up to its top, so these are exactly the
                // spaces spanning the slab.
                List<Contour> floorPlanModel = floorPlanModelDictionary[model.MaxZ];
                if (floorPlanModel.Count > 0)
                {
                    // Snaps nearly overlapping edges within 0.5, then cleans and de-overlaps the
                    // contours before building.
                    Contour.SnapOverlappingEdges(ref floorPlanModel, 0.5);
                    floorPlanModel = CorrectErros(floorPlanModel);
                    model.Build(floorPlanModel);
                    modelQueue.Enqueue(i);
                }
                // Counts every iteration, including empty slabs, so the last one can be detected
                // for a final publish.
                Interlocked.Increment(ref index);
                // Publishes when more than 200 ms have passed since the last update, or when all
                // iterations are counted.
                if ((DateTime.Now - BuildupdateDateTime).TotalMilliseconds > 200 || index == models.Count)
                {
                    if (!modelQueue.IsEmpty)
                    {
                        // The lock serialises finalising trees, growing the camera and updating
                        // the cache, because several iterations can reach this point together.
                        lock (locker)
                        {
                            while (modelQueue.TryDequeue(out int currentIndex))
                            {
                                models[currentIndex].BuildParallel();
                                // The tree's plan X/Y bounds become world X/Z here, and its
                                // elevation range becomes Y.
                                camera.Extend(new Vector3(models[currentIndex].GetBounds().Min.X, models[currentIndex].MinZ, models[currentIndex].GetBounds().Min.Y));
                                camera.Extend(new Vector3(models[currentIndex].GetBounds().Max.X, models[currentIndex].MaxZ, models[currentIndex].GetBounds().Max.Y));
                            }
                            List<BoundarySegment.EdgeRecord> edges;
                            List<uint> keys;
                            // Bands are rebuilt from all trees each time, so every update carries
                            // the full current state.
                            List<ElevationBand> bands = BuildBands(models, projection, out edges, out keys);
                            // 4096 entries map the vertical range to band numbers. The texture
                            // below is created from them.
                            ushort[] bitmap = BuildLayerOrder(bands, 4096);
                            ID3D11Texture1D bitmapTexture = CreateOrderTexture(bitmap);
                            // Combines the inverse rotation with the transform of the camera box
                            // as it has grown so far.
                            Matrix4x4 transform = projection * BuildTransform(camera);

                            // A newer Render or a Reset has changed the hash, so this result is
                            // stale. The return skips only this iteration's update.
                            if (previousBimId != bimIdHash)
                                return;
                            Cache.Update(bands, edges.ToArray(), keys.ToArray(), bitmapTexture, transform,
                                width.GetValueOrDefault(), defaultColor.GetValueOrDefault(), action, lispElColors);

                            BuildupdateDateTime = DateTime.Now;
                        }
                    }
                }
            });
            // Runs after every parallel iteration has returned, including iterations that skipped
            // as stale.
            Cache.Finish();
        });
    }

    /// <summary>
    /// Concatenates every tree's edges and keys into two shared lists. Each tree exports its nodes
    /// with the current list lengths as offsets, so node references point into the combined arrays.
    /// Each band's offset buffer is the projection times that tree's own transform.
    /// </summary>
    private List<ElevationBand> BuildBands(List<RegionTree> models, Matrix4x4 projection, out List<BoundarySegment.EdgeRecord> edges, out List<uint> keys)
    {
        List<ElevationBand> bands = new List<ElevationBand>();
        edges = new List<BoundarySegment.EdgeRecord>();
        keys = new List<uint>();
        foreach (RegionTree model in models)
        {
            RegionTree.NodeInfo[] nodes = model.ExportNodes(edges.Count, keys.Count);
            bands.Add(new ElevationBand()
            {
                Cells = nodes,
                MinValue = model.MinZ,
                MaxValue = model.MaxZ,
                Offset = new CameraBuffer(projection * model.Transform)
            });
            edges.AddRange(model.ProjectEdges(model.Transform));
            keys.AddRange(model.GetKeys());
        }
        return bands;
    }

    /// <summary>
    /// Works on the calling thread in four steps. It collects the rounded base and top elevations,
    /// relative to origin.Y, as slice keys, and finds the dominant edge angle. It builds each
    /// space's rotated, merged footprint and bounds in parallel. It assigns footprints to keys.
    /// Finally it resolves overlaps per key and replaces colours with layer indices.
    /// </summary>
    private Dictionary<double, List<Contour>> CreateFloorPlans(List<Space> elementPolys, Vector3 origin, Dictionary<uint, int> colorToLayerIndexDictionary, out double maxWidth)
    {
        SortedDictionary<double, List<(TextLineList, uint)>> layeredFloorPlanModel = new SortedDictionary<double, List<(TextLineList, uint)>>();
        SortedDictionary<double, List<BoundingBox3>> layeredFloorPlanModelOfBbox = new SortedDictionary<double, List<BoundingBox3>>();
        BoundingBox3[] bBoxOfFloorPlanModels = new BoundingBox3[elementPolys.Count];
        // 90 one-degree buckets, so edge directions are counted modulo 90° and perpendicular walls
        // share a bucket.
        int directionCount = 90;
        double[] deltas = new double[directionCount];
        double[] sins = new double[directionCount];
        double[] maxes = new double[directionCount];
        foreach (var el in elementPolys)
        {
            double minElevation = el.MinElevation;
            double maxElevation = el.MaxElevation;
            minElevation -= origin.Y;
            maxElevation -= origin.Y;
            minElevation = Math.Round(minElevation, 2);
            maxElevation = Math.Round(maxElevation, 2);
            // Both the base and the top of every space become slice keys. Rounding to two decimals
            // merges elevations that differ by less than about a centimetre.
            if (!layeredFloorPlanModel.ContainsKey(minElevation))
            {
                layeredFloorPlanModel.Add(minElevation, new List<(TextLineList, uint)>());
                layeredFloorPlanModelOfBbox.Add(minElevation, new List<BoundingBox3>());
            }
            if (!layeredFloorPlanModel.ContainsKey(maxElevation))
            {
                layeredFloorPlanModel.Add(maxElevation, new List<(TextLineList, uint)>());
                layeredFloorPlanModelOfBbox.Add(maxElevation, new List<BoundingBox3>());
            }

            AccumulateEdgeDirections(el, directionCount, ref deltas, ref sins, ref maxes);
        }
        // Takes the bucket with the greatest total boundary length, using the first bucket on a
        // tie, and uses the raw angle in radians of that bucket's longest edge. With no boundary
        // edges, every bucket is zero and the angle is 0.
        double rotation = sins[Array.IndexOf(deltas, deltas.Max())];
        maxWidth = rotation;
        TextLineList[] listOfFloorPlanModels = new TextLineList[elementPolys.Count];
        Parallel.For(0, elementPolys.Count, i =>
        {
            listOfFloorPlanModels[i] = new TextLineList();
            // Indices are read in triples, one triangle each. The triangles of a space are then
            // unioned into one footprint.
            for (int j = 0; j < elementPolys[i].Indices.Count; j = j + 3)
            {
                Line2 triangle = new Line2();
                for (int l = 0; l < 3; l++)
                {
                    Vector2D vector = elementPolys[i].Positions[elementPolys[i].Indices[j + l]];
                    vector.X = vector.X - origin.X;
                    // Plan Y is the negated source Y, and origin.Z is subtracted from it, so the
                    // plan is mirrored before it is rotated.
                    vector.Y = -vector.Y - origin.Z;
                    vector.Rotate(rotation);
                    triangle.Add(new DoubleVector(vector.X, vector.Y));
                }
                listOfFloorPlanModels[i].Add(triangle);
            }
            listOfFloorPlanModels[i] = Metrics.Merge(listOfFloorPlanModels[i], null, Operation.Union, 2);
            listOfFloorPlanModels[i] = Metrics.Perturbate(listOfFloorPlanModels[i], 0.025, SnapMode.None, TurnStatus.Both, 10, 8, 0);
            bBoxOfFloorPlanModels[i] = new BoundingBox3();
            // These bounds only pre-filter overlap tests between footprints at the same elevation.
            bBoxOfFloorPlanModels[i].Expand(listOfFloorPlanModels[i].SelectMany(polygon => polygon.Select(point => new Vector2D(point.X, point.Y))));
        });
        for (int i = 0; i < elementPolys.Count; i++)
        {
            double minElevation = elementPolys[i].MinElevation;
            double maxElevation = elementPolys[i].MaxElevation;
            minElevation -= origin.Y;
            maxElevation -= origin.Y;
            // Adding 0.001 to the base excludes the key at the base itself. For example, a space
            // from 0 to 3 lands under keys 3 and any keys between, but not under 0.
            minElevation = Math.Round(minElevation, 2) + 0.001;
            maxElevation = Math.Round(maxElevation, 2);
            // Keys come in ascending order from the SortedDictionary, so the loop can stop at the
            // first key above the top.
            foreach (var elevation in layeredFloorPlanModel.Keys)
            {
                if (elevation > maxElevation)
                    break;
                if (minElevation <= elevation)
                {
                    layeredFloorPlanModel[elevation].Add((listOfFloorPlanModels[i], elementPolys[i].Color));
                    layeredFloorPlanModelOfBbox[elevation].Add(bBoxOfFloorPlanModels[i]);
                }
            }
        }
        Dictionary<double, List<Contour>> layeredFloorPlanModels = new Dictionary<double, List<Contour>>(layeredFloorPlanModel.Count);
        Parallel.ForEach(layeredFloorPlanModel.Keys, elevation =>
        {
            List<Contour> floorPlanFigpolys = CreateFloorPlans(layeredFloorPlanModel[elevation], layeredFloorPlanModelOfBbox[elevation]);
            for (int i = 0; i < floorPlanFigpolys.Count; i++)
            {
                // Weight enters as a colour and leaves as a layer index, via the dictionary built
                // in Render.
                floorPlanFigpolys[i].Weight = (uint)colorToLayerIndexDictionary[floorPlanFigpolys[i].Weight];
            }
            lock (layeredFloorPlanModels)
            {
                layeredFloorPlanModels[elevation] = floorPlanFigpolys;
            }
        });
        return layeredFloorPlanModels;
    }

    /// <summary>
    /// Fills a lookup over the full elevation range with the 1-based index of the band at each
    /// position; 0 means no band. Later bands overwrite shared boundary entries. For example, bands
    /// 0–3 and 3–6 with 4096 entries give 1 for entries 0–2047 and 2 for entries 2048–4095.
    /// </summary>
    private ushort[] BuildLayerOrder(List<ElevationBand> bands, int maxSize)
    {
        double minValue = double.PositiveInfinity, maxValue = double.NegativeInfinity;
        for (int i = 0; i < bands.Count; i++)
        {
            minValue = bands[i].MinValue < minValue ? bands[i].MinValue : minValue;
            maxValue = maxValue < bands[i].MaxValue ? bands[i].MaxValue : maxValue;
        }
        double range = maxValue - minValue;
        ushort[] bitmap = new ushort[maxSize];
        for (int i = 0; i < bands.Count; i++)
        {
            double bandMin = bands[i].MinValue;
            double bandMax = bands[i].MaxValue;
            // Bands touching the overall minimum or maximum are pinned to the ends. This also
            // avoids dividing when the range is zero.
            int start = bandMin == minValue ? 0 : (int)((bandMin - minValue) / range * bitmap.Length);
            int end = bandMax == maxValue ? bitmap.Length : (int)((bandMax - minValue) / range * bitmap.Length);
            for (int order = start; order < end; order++)
            {
                bitmap[order] = (ushort)(i + 1);
            }
        }
        return bitmap;
    }

    /// <summary>
    /// Uploads the lookup as a 16-bit unsigned 1D texture on the shared device. The texture is
    /// readable by shaders only and is initialised with the data.
    /// </summary>
    private ID3D11Texture1D CreateOrderTexture(ushort[] bitmap)
    {
        ID3D11Device2 device = GraphicsDevice.Device11;
        Texture1DDescription orderBuffer = new Texture1DDescription()
        {
            Width = bitmap.Length,
            Format = Format.R16_UInt,
            ArraySize = 1,
            CPUAccessFlags = CpuAccessFlags.None,
            MipLevels = 1,
            BindFlags = BindFlags.ShaderResource,
            Usage = ResourceUsage.Default,
            MiscFlags = ResourceOptionFlags.None
        };
        return D3D11BufferExtensions.CreateTexture1D<ushort>(device, bitmap, orderBuffer);
    }

    /// <summary>
    /// Uses corner 0 as the origin and the edges to corners 4, 2 and 1 as axes. Inverting that
    /// frame maps points into the box's own edge-relative coordinates.
    /// </summary>
    public Matrix4x4 BuildTransform(BoundingBox2 box)
    {
        Vector3[] corners = box.GetCorners();
        Vector3 xAxis = corners[4] - corners[0];
        Vector3 yAxis = corners[2] - corners[0];
        Vector3 zAxis = corners[1] - corners[0];
        return Matrix4x4.Inverse(new Matrix4x4(
            xAxis.X, xAxis.Y, xAxis.Z, 0d,
            yAxis.X, yAxis.Y, yAxis.Z, 0d,
            zAxis.X, zAxis.Y, zAxis.Z, 0d,
            corners[0].X, corners[0].Y, corners[0].Z, 1d));
    }

    /// <summary>
    /// Cleans each contour's rings, subtracts every earlier overlapping contour from each later
    /// one, and only then builds edges, so the edges reflect the final rings.
    /// </summary>
    private List<Contour> CorrectErros(List<Contour> floorPlanModel)
    {
        for (int i = 0; i < floorPlanModel.Count; i++)
        {
            floorPlanModel[i].Rings = Metrics.Simplify(Metrics.Perturbate(floorPlanModel[i].Rings, 0.025, SnapMode.None, TurnStatus.Both, 10, 8, 0), 0.001, true);
            BoundingBox3 bounds = floorPlanModel[i].Bounds;
            bounds.Expand(floorPlanModel[i].Rings.SelectMany(polygon => polygon.Select(point => new Vector2D(point.X, point.Y))));
        }

        // For each pair, the contour with the lower index keeps the shared area.
        for (int i = 0; i < floorPlanModel.Count; i++)
        {
            for (int j = 0; j < i; j++)
            {
                if (floorPlanModel[i].Bounds.Overlaps(floorPlanModel[j].Bounds))
                {
                    floorPlanModel[i].Rings = Metrics.Merge(floorPlanModel[i].Rings, floorPlanModel[j].Rings, Operation.Delete, 8);
                }
            }
        }

        for (int i = 0; i < floorPlanModel.Count; i++)
        {
            floorPlanModel[i].BuildEdges();
        }
        return floorPlanModel;
    }

    /// <summary>
    /// Subtracts each earlier overlapping footprint from each later one, so earlier spaces in the
    /// list win shared area. The simplified result becomes a contour weighted by the space's
    /// colour.
    /// </summary>
    private List<Contour> CreateFloorPlans(List<(TextLineList, uint)> elementPolys, List<BoundingBox3> bounds)
    {
        TextLineList[] listOfModelLists = elementPolys.Select(pair => pair.Item1).ToArray();
        for (int i = 0; i < elementPolys.Count; i++)
        {
            for (int j = 0; j < i; j++)
            {
                if (bounds[i].Overlaps(bounds[j]))
                {
                    listOfModelLists[i] = Metrics.Merge(listOfModelLists[i], listOfModelLists[j], Operation.Delete, 2);
                }
            }
        }
        List<Contour> floorPlans = new List<Contour>();
        for (int i = 0; i < listOfModelLists.Length; i++)
        {
            floorPlans.Add(new Contour(Metrics.Simplify(listOfModelLists[i], 0.001, true), elementPolys[i].Item2));
        }
        return floorPlans;
    }

    /// <summary>
    /// Puts first in the high 32 bits and second in the low 32 bits, so (a,b) and (b,a) get
    /// different keys.
    /// </summary>
    private static void PackEdge(int first, int second, ref ulong key)
    {
        key = 0ul;
        key = key | (ulong)first << 32;
        key = key | (ulong)second;
    }

    private static void UnpackEdge(ulong key, ref int first, ref int second)
    {
        first = (int)((key >> 32) & 0xFFFFFFFFul);
        second = (int)(key & 0xFFFFFFFFul);
    }

    /// <summary>
    /// Adds the boundary edges of one space to the shared buckets. Each bucket sums edge lengths,
    /// and the angle of the longest edge seen in it is kept in sins. The arrays span all spaces,
    /// because the caller passes the same ones each time.
    /// </summary>
    private static void AccumulateEdgeDirections(Space space, int directionCount, ref double[] deltas, ref double[] sins, ref double[] maxes)
    {
        double deg = Math.PI / 180;
        Dictionary<ulong, int> edges = new Dictionary<ulong, int>();
        // Stores each triangle's three edges directed in winding order. Duplicates collapse into
        // one key.
        for (int j = 2; j < space.Indices.Count; j = j + 3)
        {
            int first = space.Indices[j - 2];
            int second = space.Indices[j - 1];
            int third = space.Indices[j];
            ulong key = 0ul;
            foreach ((int, int) edge in new (int, int)[] { (first, second), (second, third), (third, first) })
            {
                PackEdge(edge.Item1, edge.Item2, ref key);
                edges[key] = 0;
            }
        }
        foreach (KeyValuePair<ulong, int> edge in edges)
        {
            int start = 0;
            int end = 0;
            UnpackEdge(edge.Key, ref start, ref end);
            ulong reversed = 0ul;
            PackEdge(end, start, ref reversed);
            // An edge whose reverse is also stored is shared by two triangles and is interior, so
            // only outline edges count.
            if (!edges.ContainsKey(reversed))
            {
                Vector2D startPoint = space.Positions[start];
                Vector2D direction = space.Positions[end] - startPoint;
                double length = direction.Length();
                double angle = Math.Atan2(direction.Y, direction.X);
                angle = angle == double.NaN ? 0d : angle;
                // Floor of the angle in degrees. Atan2 gives values in (-180°, 180°].
                int index = (int)Math.Floor(angle / deg);
                // Folds opposite directions together. For example, -30° gives 150.
                index = index < 0 ? 180 + index : index;
                // Folds to modulo 90°. For example, 150 gives 60, 135 gives 45, and 180 gives 90,
                // which the next line turns into 0.
                index = directionCount <= index ? index - directionCount : index;
                index = index == directionCount ? 0 : index;
                deltas[index] += length;
                // The stored angle is unfolded radians, so the chosen rotation aligns with one
                // real edge.
                if (maxes[index] < length)
                {
                    maxes[index] = length;
                    sins[index] = angle;
                }
            }
        }
    }

    /// <summary>
    /// Only resets state; the texture handed to Cache is not released here.
    /// </summary>
    public void Dispose()
    {
        Reset();
    }

    /// <summary>
    /// One slab for drawing. It holds the tree's nodes, the projection-times-tree transform, and
    /// the slab's lower and upper elevations.
    /// </summary>
    public struct ElevationBand
    {
        public RegionTree.NodeInfo[] Cells;
        public CameraBuffer Offset;
        public double MinValue;
        public double MaxValue;
    }
}
