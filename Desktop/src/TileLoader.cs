/// <summary>
/// Streams tiles around an origin. The constructor projects an area into a grid of cells and keeps
/// those the visibility grid can see. It wraps each cell in a TileEntry, gives them to a
/// CandidateQueue, then starts one update thread and up to five download threads. Download threads
/// fetch entries through TilesetLoader, measure their cost and requeue them, while the update
/// thread takes batches, releases dropped tiles, loads new ones and publishes the list. Consumers
/// are told through onTilesChanged and collect the list once with TakeChangedTiles, which also
/// feeds the summed cost into PendingTileCount and MipChainCache.ReservedBytes.
/// </summary>
public sealed class TileLoader : System.IDisposable {
    private FileCache fileCache;
    private TileRenderer2 renderer;
    private VisibilityGrid visibilityGrid;
    private RemoteClient remoteClient;
    private Vector3 origin;
    private double bearing;
    private TilesetLoader tilesetLoader;
    private CandidateQueue candidateQueue;
    /// <summary>
    /// Set true only after the update thread has started and set false in its finally block;
    /// download threads exit once they see it false.
    /// </summary>
    private bool isRunning;
    /// <summary>
    /// Limit error reports to the first load failure and the first reportable download failure for
    /// the lifetime of this loader.
    /// </summary>
    private bool loadErrorReported;
    private bool downloadErrorReported;
    public Vector3 Offset;
    /// <summary>
    /// Sum of the Cost values of the last list handed out by TakeChangedTiles, written by
    /// UpdateTileCount.
    /// </summary>
    public SyncBox<int> PendingTileCount;
    private System.Threading.Thread workerThread;
    private readonly System.Action onTilesChanged;
    /// <summary>
    /// Set when a new list is published and cleared when TakeChangedTiles hands it out, both under
    /// tilesLock.
    /// </summary>
    private bool hasChanges;
    private object stateLock = new object();
    /// <summary>
    /// Replaced as a whole by SetActiveTiles, never edited through this field.
    /// </summary>
    private System.Collections.Generic.List<TileLoader.TileEntry> activeTiles = new System.Collections.Generic.List<TileLoader.TileEntry>();
    private object tilesLock = new object();
    /// <summary>
    /// The update loop holds this while it releases removed tiles and publishes the current list,
    /// so outside code that takes the same lock keeps that step from running meanwhile.
    /// </summary>
    public object SyncRoot = new object();

    public TileLoader(TileRenderer2 renderer, BoundingBox2 area, System.Action onTilesChanged, string endpoint, Vector3 origin, FileCache fileCache, TilesetSession session, VisibilityGrid visibilityGrid, Vector3 offset) {
        this.renderer = renderer;
        this.fileCache = fileCache;
        remoteClient = new RemoteClient(endpoint);
        this.origin = origin;
        this.visibilityGrid = visibilityGrid;
        Offset = offset;
        tilesetLoader = new TilesetLoader(StringResolver.GetString(1490389503), session, 2.5);
        PendingTileCount = new SyncBox<int>(0);
        // The notifier adds the difference between the new and old value atomically; going from
        // 120 to 150 adds 30, and dropping back to 0 removes everything this loader added.
        PendingTileCount.Notifier += (newValue, oldValue) => System.Threading.Interlocked.Add(ref MipChainCache.ReservedBytes, newValue - oldValue);
        System.Collections.Generic.List<TileLoader.TileEntry> list = new System.Collections.Generic.List<TileLoader.TileEntry>();
        // Cells are computed only here, once per loader.
        BoundingBox3 box = ComputeBounds(area, origin);
        System.Collections.Generic.List<Vector2D> cells = ComputeVisibleCells(box);
        foreach (Vector2D cell in cells)
        {
            string path = GetTilePath(cell);
            MeshBuilder builder = new MeshBuilder(path);
            TileLoader.TileEntry entry = new TileLoader.TileEntry(path, cell, builder);
            list.Add(entry);
        }
        candidateQueue = new CandidateQueue(list, remoteClient, this);
        if (cells.Count > 0)
        {
            // The bearing comes from the first cell only and stays 0 when no cell is visible.
            bearing = RemoteClient.ComputeBearing(cells[0]);
        }
        // Stored before the update thread starts, because that thread invokes it from
        // SetActiveTiles.
        this.onTilesChanged = onTilesChanged;
        workerThread = new System.Threading.Thread(RunUpdateLoop)
        {
            IsBackground = true,
            Priority = System.Threading.ThreadPriority.BelowNormal
        };
        workerThread.Start();
        // Set before any download thread starts, so none of them exits on its first check.
        isRunning = true;
        // One download thread per entry on the larger priority side, capped at 5; counts 3 and 8
        // give 5 threads, and an empty queue starts none.
        int threadCount = System.Math.Min(5, System.Math.Max(candidateQueue.GetLowPriorityCount(), candidateQueue.GetHighPriorityCount()));
        for (int i = 0; i < threadCount; i++)
        {
            new System.Threading.Thread(RunDownloadLoop)
            {
                IsBackground = true,
                Priority = System.Threading.ThreadPriority.Lowest
            }.Start();
        }
    }

    /// <summary>
    /// Publishes a new list for TakeChangedTiles and raises the callback only after leaving
    /// tilesLock, so the handler runs on the update thread without holding that lock.
    /// </summary>
    private void SetActiveTiles(System.Collections.Generic.List<TileLoader.TileEntry> tiles)
    {
        lock (tilesLock)
        {
            activeTiles = tiles;
            hasChanges = true;
        }
        onTilesChanged?.Invoke();
    }

    /// <summary>
    /// Returns a copy of the published list at most once per publication and null otherwise, so
    /// callers can poll; the copy is unaffected when the field is later replaced.
    /// </summary>
    internal System.Collections.Generic.List<TileLoader.TileEntry> TakeChangedTiles()
    {
        lock (tilesLock)
        {
            if (hasChanges)
            {
                System.Collections.Generic.List<TileLoader.TileEntry> tiles = System.Linq.Enumerable.ToList(activeTiles);
                UpdateTileCount(tiles);
                hasChanges = false;
                return tiles;
            }
        }
        return null;
    }

    /// <summary>
    /// Tiles whose Cost is still null count as 0, so costs 12, null and 30 give a total of 42.
    /// </summary>
    internal void UpdateTileCount(System.Collections.Generic.List<TileLoader.TileEntry> tiles)
    {
        int total = 0;
        foreach (TileLoader.TileEntry tile in tiles)
        {
            total += tile.Cost.GetValueOrDefault();
        }
        // The update function ignores the current value and returns the new total.
        PendingTileCount.Update(current => total);
    }

    /// <summary>
    /// Returns the live list rather than a copy; the lock only orders the read of the field against
    /// SetActiveTiles.
    /// </summary>
    internal System.Collections.Generic.List<TileLoader.TileEntry> GetPendingTiles()
    {
        lock (tilesLock)
        {
            return activeTiles;
        }
    }

    /// <summary>
    /// Shifts the area by center with Z negated and moved into Y, inverse-projects its four corners
    /// and takes their XY extent. It then pads that extent by one step in X and by
    /// Geometry.ScaleForDiagonal(step) in Y on each side.
    /// </summary>
    private BoundingBox3 ComputeBounds(BoundingBox2 area, Vector3 center)
    {
        Vector3 shift = new Vector3(center.X, -center.Z, center.Y);
        Vector3 corner1 = remoteClient.ProjectInverse(new Vector3(area.Min.X, -area.Min.Z, 0.0) + shift);
        Vector3 corner2 = remoteClient.ProjectInverse(new Vector3(area.Min.X, -area.Max.Z, 0.0) + shift);
        Vector3 corner3 = remoteClient.ProjectInverse(new Vector3(area.Max.X, -area.Min.Z, 0.0) + shift);
        Vector3 corner4 = remoteClient.ProjectInverse(new Vector3(area.Max.X, -area.Max.Z, 0.0) + shift);
        BoundingBox3 box = new BoundingBox3();
        box.Expand(corner1.XY);
        box.Expand(corner2.XY);
        box.Expand(corner3.XY);
        box.Expand(corner4.XY);
        // The same grid step ComputeVisibleCells uses, to rounding, so the padding adds about one
        // cell on each side.
        double step = 0.001388888888888889;
        double stepY = Geometry.ScaleForDiagonal(step);
        Vector2D min = new Vector2D(box.Min.X - step, box.Min.Y - stepY);
        Vector2D max = new Vector2D(box.Max.X + step, box.Max.Y + stepY);
        return new BoundingBox3(min, max);
    }

    /// <summary>
    /// Interrupts the update thread, which ends its loop quietly and trims the cache, then releases
    /// the texture loaders and vertex buffers of the last published tiles. Download threads are not
    /// interrupted; they stop once the update thread sets isRunning to false.
    /// </summary>
    void System.IDisposable.Dispose()
    {
        workerThread?.Interrupt();
        workerThread = null;
        lock (activeTiles)
        {
            foreach (TileLoader.TileEntry item in activeTiles)
            {
                item.ReleaseResources();
            }
        }
    }

    private System.Collections.Generic.List<Vector2D> ComputeVisibleCells(BoundingBox3 bounds)
    {
        System.Collections.Generic.List<Vector2D> cells = new System.Collections.Generic.List<Vector2D>();
        double step = 0.0013888888888888887;
        double stepY = Geometry.ScaleForDiagonal(step);
        // Only grid lines inside the bounds are counted: ceiling for the first index and floor for
        // the last.
        int firstColumn = (int)System.Math.Ceiling(bounds.Min.X / step);
        int lastColumn = (int)System.Math.Floor(bounds.Max.X / step);
        int firstRow = (int)System.Math.Ceiling(bounds.Min.Y / stepY);
        int lastRow = (int)System.Math.Floor(bounds.Max.Y / stepY);
        // When the bounds lie between two grid lines the range is empty, and extending it keeps
        // one line: Min.X/step = 10.2 and Max.X/step = 10.8 give 11..10, which becomes 11..11.
        if (lastColumn < firstColumn)
        {
            lastColumn++;
        }
        if (lastRow < firstRow)
        {
            lastRow++;
        }
        for (int i = firstColumn; i <= lastColumn; i++)
        {
            for (int j = firstRow; j <= lastRow; j++)
            {
                // X takes the row coordinate j·stepY and Y the column coordinate i·step.
                Vector2D item = new Vector2D(j * stepY, i * step);
                // Nine samples are tested: the centre, four edge midpoints half a step away and
                // four corners, so a cell counts even when only its border reaches a visible area.
                System.Collections.Generic.List<Vector2D> samples = new System.Collections.Generic.List<Vector2D>();
                samples.Add(item);
                samples.Add(item + new Vector2D(0.0, step / 2.0));
                samples.Add(item + new Vector2D(0.0, -step / 2.0));
                samples.Add(item + new Vector2D(stepY / 2.0, 0.0));
                samples.Add(item + new Vector2D(-stepY / 2.0, 0.0));
                samples.Add(item + new Vector2D(-stepY / 2.0, -step / 2.0));
                samples.Add(item + new Vector2D(stepY / 2.0, -step / 2.0));
                samples.Add(item + new Vector2D(stepY / 2.0, step / 2.0));
                samples.Add(item + new Vector2D(-stepY / 2.0, step / 2.0));
                // The same −π/2 rotation about X that LoadGroups puts into each tile's world
                // transform, applied before the origin is subtracted.
                Matrix4x4 transform = Matrix4x4.RotationX(-1.5707963267948966);
                System.Collections.Generic.IEnumerable<Float2> points = System.Linq.Enumerable.Select(samples, sample =>
                {
                    Vector3 geographic = RemoteClient.ToGeographic(sample);
                    Vector3 projected = remoteClient.ProjectForward(geographic);
                    projected = transform.TransformPoint(projected);
                    return (projected.XZ - origin.XZ).ToFloatPoint();
                });
                // Any stops at the first visible sample, so the lazy projection runs only as far
                // as needed.
                if (System.Linq.Enumerable.Any(points, point => visibilityGrid.IsVisible(in point)))
                {
                    cells.Add(item);
                }
            }
        }
        return cells;
    }

    /// <summary>
    /// Formats Y and X with the same resolved format, removes a resolved substring from each and
    /// joins them with a separator. PathHelper.ComputeUrlToken turns that text into a token, and
    /// the path is the cache root, a separator and the token.
    /// </summary>
    private string GetTilePath(Vector2D position)
    {
        string token = PathHelper.ComputeUrlToken(position.Y.ToString(StringResolver.GetString(1490389393)).Replace(StringResolver.GetString(1490417977), string.Empty) + StringResolver.GetString(1490417376) + position.X.ToString(StringResolver.GetString(1490389393)).Replace(StringResolver.GetString(1490417977), string.Empty));
        return (string)fileCache.Root + StringResolver.GetString(1490412803) + token;
    }

    /// <summary>
    /// Trims when usedBytes exceeds half the capacity, clamped to 500..1500; capacity 4000 gives a
    /// limit of 1500, 2000 gives 1000 and 600 gives 500.
    /// </summary>
    private static bool ShouldTrim(long usedBytes, long capacity)
    {
        long maxLimit = 1500L;
        long minLimit = 500L;
        double ratio = 0.5;
        long limit = System.Math.Min(maxLimit, System.Math.Max(minLimit, (long)(ratio * capacity)));
        return limit < usedBytes;
    }

    private void RunUpdateLoop()
    {
        try
        {
            while (true)
            {
                // IsBuilding is checked first, so no batch is taken from the queue while the
                // renderer is not building.
                if (renderer.IsBuilding && candidateQueue.TryBuildBatchSafe(out var removedTiles, out var tilesToLoad, out var currentTiles, out var nextTiles))
                {
                    // Releasing removed tiles and publishing currentTiles happen as one step under
                    // SyncRoot.
                    lock (SyncRoot)
                    {
                        foreach (TileLoader.TileEntry item in removedTiles)
                        {
                            item.ReleaseResources();
                        }
                        SetActiveTiles(currentTiles);
                    }
                    // Loading runs outside SyncRoot, so other holders of that lock wait only for
                    // the release-and-publish step.
                    foreach (TileLoader.TileEntry item2 in tilesToLoad)
                    {
                        try
                        {
                            item2.LoadGroups(origin, bearing, remoteClient);
                        }
                        catch (System.Threading.ThreadInterruptedException)
                        {
                            // Rethrown so that Dispose can stop the loop even in the middle of a
                            // batch.
                            throw;
                        }
                        catch (System.Exception ex)
                        {
                            if (!loadErrorReported)
                            {
                                DiagnosticsReporter.TrySendError(StringResolver.GetString(1490389416), ex, false);
                            }
                            loadErrorReported = true;
                            // A tile that failed to load is dropped from the list about to be
                            // published, since its Groups were never assigned.
                            nextTiles.Remove(item2);
                        }
                    }
                    // This second publication makes the newly loaded tiles visible to consumers.
                    SetActiveTiles(nextTiles);
                }
                // Polls every 500 ms whether or not a batch was taken.
                System.Threading.Thread.Sleep(500);
            }
        }
        catch (System.Threading.ThreadInterruptedException)
        {
        }
        catch (System.Exception ex2)
        {
            DiagnosticsReporter.ReportFatal(ex2.Message, true, StringResolver.GetString(1490389315), ex2, false, false);
        }
        finally
        {
            isRunning = false;
            // Runs on every exit, including the quiet one after Dispose interrupts the thread, so
            // download threads always see isRunning turn false.
            fileCache.TrimIfDirty(ShouldTrim);
        }
    }

    /// <summary>
    /// Each download thread runs this loop; entries go from the queue through TilesetLoader and
    /// ComputeCost back into the queue.
    /// </summary>
    private void RunDownloadLoop()
    {
        // Keys handled by this thread, written to the file cache in batches.
        System.Collections.Generic.List<string> touchedKeys = new System.Collections.Generic.List<string>();
        try
        {
            while (true)
            {
                // Checked on every pass, so all download threads end soon after the update thread
                // stops.
                if (!isRunning)
                {
                    return;
                }
                if (!renderer.IsBuilding)
                {
                    System.Threading.Thread.Sleep(500);
                    continue;
                }
                TileLoader.TileEntry item = candidateQueue.TakeNext();
                // A null entry means the queue has nothing more for this thread, and the thread
                // ends.
                if (item == null)
                {
                    return;
                }
                try
                {
                    tilesetLoader.ProcessRequest(item);
                }
                catch (System.Exception ex)
                {
                    // A failed fetch skips the entry without requeuing it; failures in ComputeCost
                    // or Enqueue are not caught here and end the thread through the outer handler.
                    ReportDownloadError(ex);
                    continue;
                }
                // Cost is measured from the downloaded files before the entry goes back to the
                // queue, so later sums in UpdateTileCount include it.
                item.ComputeCost();
                candidateQueue.Enqueue(item);
                touchedKeys.Add(item.Key);
                // Flushes once 21 keys have gathered; the finally block writes whatever remains
                // and ignores its own errors.
                if (touchedKeys.Count > 20)
                {
                    fileCache.Touch(touchedKeys, null);
                    touchedKeys.Clear();
                }
            }
        }
        catch (System.Exception ex2)
        {
            DiagnosticsReporter.ReportFatal(ex2.Message, true, StringResolver.GetString(1490389368), ex2, false, false);
        }
        finally
        {
            try
            {
                if (touchedKeys.Count > 0)
                {
                    fileCache.Touch(touchedKeys, null);
                }
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Network errors and messages starting with the resolved prefix are never reported; any other
    /// failure is reported only the first time across all download threads of this loader.
    /// </summary>
    private void ReportDownloadError(System.Exception exception)
    {
        if (!(exception is System.Net.WebException) && !exception.Message.StartsWith(StringResolver.GetString(1490389290)))
        {
            if (!downloadErrorReported)
            {
                DiagnosticsReporter.TrySendError(StringResolver.GetString(1490389198), exception, false);
                downloadErrorReported = true;
            }
        }
    }

    /// <summary>
    /// Builds an affine approximation of ProjectForward around point, with basis rows equal to the
    /// projected image of one-unit steps along X, Y and Z minus the projected point. The result
    /// moves point to the origin, applies that basis and moves to the projected point, in the same
    /// left-to-right order LoadGroups uses. point maps exactly onto ProjectForward(point), and
    /// nearby points are approximated.
    /// </summary>
    private static Matrix4x4 ComputeLocalFrame(Vector3 point, RemoteClient client)
    {
        Vector3 unitX = new Vector3(point.X + 1.0, point.Y, point.Z);
        Vector3 unitY = new Vector3(point.X, point.Y + 1.0, point.Z);
        Vector3 unitZ = new Vector3(point.X, point.Y, point.Z + 1.0);
        Vector3 projected = client.ProjectForward(point);
        Vector3 axisX = client.ProjectForward(unitX) - projected;
        Vector3 axisY = client.ProjectForward(unitY) - projected;
        Vector3 axisZ = client.ProjectForward(unitZ) - projected;
        Matrix4x4 basis = new Matrix4x4(axisX.X, axisX.Y, axisX.Z, 0.0, axisY.X, axisY.Y, axisY.Z, 0.0, axisZ.X, axisZ.Y, axisZ.Z, 0.0, 0.0, 0.0, 0.0, 1.0);
        Matrix4x4 toLocal = Matrix4x4.Translation(-point);
        Matrix4x4 toProjected = Matrix4x4.Translation(projected);
        return toLocal * basis * toProjected;
    }

    /// <summary>
    /// One mesh ready to draw: its vertex and index buffers, the texture it samples, its world
    /// transform, and corners, which bound the unit cube after that transform.
    /// </summary>
    public sealed class TileDrawItem
    {
        public VertexBatch gpuBuffer;

        public TextureLoader resource;

        public Matrix4x4 worldTransform;

        public bool isLoaded;

        public BoundingBox2 corners = new BoundingBox2();
    }

    /// <summary>
    /// Meshes that share one texture path, so each texture is opened only once per tile.
    /// </summary>
    public sealed class TileGroup
    {
        public TextureLoader resource;

        public System.Collections.Generic.List<TileDrawItem> batches;

        public TileGroup(TextureLoader resource)
        {
            this.resource = resource;
            batches = new System.Collections.Generic.List<TileDrawItem>();
        }
    }

    /// <summary>
    /// One grid cell; Cost stays null until ComputeCost runs and Groups stays null until LoadGroups
    /// completes.
    /// </summary>
    public sealed class TileEntry
    {
        public string Key;

        public Vector2D Position;

        public MeshBuilder Handle;

        public System.Collections.Generic.List<TileGroup> Groups;

        public int? Cost;

        public TileEntry(string key, Vector2D position, MeshBuilder handle)
        {
            Key = key;
            Position = position;
            Handle = handle;
            Groups = null;
            Cost = default(int?);
        }

        /// <summary>
        /// Estimates the tile's size from its files on disk: the dimensions of each numbered
        /// texture through Geometry.ScaleSize, plus a share per mesh from the vertex and index
        /// counts in the XML description.
        /// </summary>
        public void ComputeCost()
        {
            // The handle must already be built, or the method throws before touching any file.
            if (!Handle.IsBuilt())
            {
                throw new System.Exception(StringResolver.GetString(1490390569));
            }
            int textureCost = 0;
            int index = 0;
            // Textures are probed from index 0 upward and the scan stops at the first missing
            // index, so a gap hides later files; a file whose header cannot be read adds nothing
            // but does not stop the scan.
            while (true)
            {
                string path = Key + StringResolver.GetString(1490387465) + index.ToString();
                if (!System.IO.File.Exists(path))
                {
                    break;
                }
                try
                {
                    DdsFile.ReadHeader(path, out var height, out var width);
                    textureCost += Geometry.ScaleSize(height, width);
                }
                catch
                {
                }
                index++;
            }
            int meshCost = 0;
            // The mesh list comes from the same XML description that LoadGroups reads.
            foreach (System.Xml.Linq.XElement item in System.Xml.Linq.XDocument.Load(Key + StringResolver.GetString(1490416607)).Element(StringResolver.GetString(1490412022)).Elements(StringResolver.GetString(1490413612)))
            {
                // Triangles are the index count divided by 3, and each mesh adds (vertices × 8 +
                // triangles × 6) / 1024 with integer division: 1000 vertices and 3000 indices give
                // (8000 + 6000) / 1024 = 13, while a total under 1024 adds 0.
                int triangles = int.Parse(item.Element(StringResolver.GetString(1490414583)).Element(StringResolver.GetString(1490414285)).Attribute(StringResolver.GetString(1490415876)).Value) / 3;
                int vertices = int.Parse(item.Element(StringResolver.GetString(1490414583)).Element(StringResolver.GetString(1490408868)).Attribute(StringResolver.GetString(1490415876)).Value);
                meshCost += (vertices * 8 + triangles * 6) / 1024;
            }
            Cost = textureCost + meshCost;
        }

        /// <summary>
        /// Reads the tile's XML description and builds one TileDrawItem per mesh element, grouped
        /// by texture path; Groups is assigned only at the end, so an exception part-way leaves it
        /// unchanged.
        /// </summary>
        public void LoadGroups(Vector3 origin, double bearing, RemoteClient client)
        {
            System.Xml.Linq.XDocument xDocument;
            using (System.IO.FileStream stream = System.IO.File.OpenRead(Key + StringResolver.GetString(1490416607)))
            {
                xDocument = System.Xml.Linq.XDocument.Load(stream);
            }
            System.Xml.Linq.XElement xElement = xDocument.Element(StringResolver.GetString(1490412022));
            System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
            // Paths of the tile's data files, each the key plus the extension of one listed file;
            // TextureFile.FromXml resolves vertex and index data against this list.
            list.AddRange(System.Linq.Enumerable.Select(xElement.Elements(StringResolver.GetString(1490415932)), element => Key + System.IO.Path.GetExtension(element.Attribute(StringResolver.GetString(1490415823)).Value)));
            System.Collections.Generic.Dictionary<string, TileGroup> dictionary = new System.Collections.Generic.Dictionary<string, TileGroup>();
            foreach (System.Xml.Linq.XElement item in xElement.Elements(StringResolver.GetString(1490413612)))
            {
                // These defaults give identity placement when the placement element or any of its
                // attributes is missing.
                Vector3 position = Vector3.Zero();
                Vector3 scale = new Vector3(1.0, 1.0, 1.0);
                Vector3 axis = new Vector3(1.0, 0.0, 0.0);
                double angle = 0.0;
                System.Xml.Linq.XElement xElement2 = item.Element(StringResolver.GetString(1490413600));
                if (xElement2 != null)
                {
                    if (xElement2.Attribute(StringResolver.GetString(1490414539)) != null)
                    {
                        position = Vector3.Parse(xElement2.Attribute(StringResolver.GetString(1490414539)).Value);
                    }
                    if (xElement2.Attribute(StringResolver.GetString(1490412606)) != null)
                    {
                        scale = Vector3.Parse(xElement2.Attribute(StringResolver.GetString(1490412606)).Value);
                    }
                    if (xElement2.Attribute(StringResolver.GetString(1490414553)) != null)
                    {
                        // Four space-separated numbers parsed with the invariant culture: axis X,
                        // Y and Z, then the angle.
                        double[] array = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(xElement2.Attribute(StringResolver.GetString(1490414553)).Value.Split(new char[1] { ' ' }), text => double.Parse(text, System.Globalization.CultureInfo.InvariantCulture)));
                        axis = new Vector3(array[0], array[1], array[2]);
                        angle = array[3];
                    }
                }
                // The local matrix is built as scale, then axis rotation, then translation.
                Matrix4x4 local = Matrix4x4.Scale(scale) * Matrix4x4.RotationAxis(angle, axis) * Matrix4x4.Translation(position);
                // The frame is linearised at position + 0.5 × scale, the centre of the scaled unit
                // cube before rotation, so the approximation is closest in the middle of the mesh.
                Matrix4x4 frame = TileLoader.ComputeLocalFrame(position + 0.5 * scale, client);
                Matrix4x4 rotation = Matrix4x4.RotationX(-1.5707963267948966);
                Matrix4x4 shift = Matrix4x4.Translation(-origin);
                // After the origin is removed, everything is shifted along Y by minus bearing.
                Matrix4x4 lift = Matrix4x4.Translation(new Vector3(0.0, -bearing, 0.0));
                string path = Key + item.Element(StringResolver.GetString(1490414472)).Element(StringResolver.GetString(1490414489)).Attribute(StringResolver.GetString(1490413476)).Value;
                // The dictionary lets meshes with the same texture path share one TextureLoader.
                if (!dictionary.ContainsKey(path))
                {
                    TileGroup group = new TileGroup(new TextureLoader(path, true, 1, false));
                    dictionary.Add(path, group);
                }
                System.Xml.Linq.XElement geometry = item.Element(StringResolver.GetString(1490414583));
                TextureFile vertexFile = TextureFile.FromXml(list, geometry, StringResolver.GetString(1490408868), StringResolver.GetString(1490413297));
                TextureFile indexFile = TextureFile.FromXml(list, geometry, StringResolver.GetString(1490414285), StringResolver.GetString(1490412745));
                TileDrawItem drawItem = new TileDrawItem
                {
                    resource = dictionary[path].resource,
                    gpuBuffer = new VertexBatch(true),
                    worldTransform = local * frame * rotation * shift * lift
                };
                // Corner i takes X, Y and Z from bits 0, 1 and 2 of i, so i = 6 gives (0, 1, 1);
                // all eight corners of the unit cube are transformed and added to corners.
                for (int i = 0; i < 8; i++)
                {
                    drawItem.corners.Extend(drawItem.worldTransform.TransformPoint(new Vector3(i & 1, (i & 2) / 2, (i & 4) / 4)));
                }
                // Vertices are 8 bytes each in R32G32_UInt format, and indices are 2 bytes each.
                drawItem.gpuBuffer.AddVertexData(vertexFile.ReadBytes(), 8, StringResolver.GetString(1490389467), Vortice.DXGI.Format.R32G32_UInt);
                drawItem.gpuBuffer.SetIndices(indexFile.ReadBytes(), 2);
                dictionary[path].batches.Add(drawItem);
            }
            Groups = new System.Collections.Generic.List<TileGroup>();
            foreach (TileGroup value in dictionary.Values)
            {
                Groups.Add(value);
            }
        }

        /// <summary>
        /// Disposes each group's texture loader and frees each mesh's buffers and input layouts;
        /// Groups must already have been set by LoadGroups.
        /// </summary>
        public void ReleaseResources()
        {
            foreach (TileGroup item in Groups)
            {
                item.resource.Dispose();
                foreach (TileDrawItem item2 in item.batches)
                {
                    item2.gpuBuffer?.ReleaseBuffers();
                    item2.gpuBuffer?.ReleaseInputLayouts();
                }
            }
        }
    }
}
