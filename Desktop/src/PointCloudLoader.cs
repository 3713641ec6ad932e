/*
 * Builds and drives a tree of point cloud cache nodes: Create or CreateFromFile assembles layer
 * sets, places them around one origin and constructs the loader, which joins a static cache entry
 * keyed by the layers' document ids. Each load call classifies every node against filter planes
 * and the view frustum, sorts the nodes by a geometric-error priority and hands the list to the
 * presenter. Content notifiers keep Budget as a running megabyte estimate, and Budget's own
 * notifier starts background eviction of low-priority nodes once it passes MemoryLimitMb.
 * GetResults works only after Start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BimServer.Rendering.PointClouds.Contracts;

public sealed class PointCloudLoader : IDisposable
{
    /// <summary>
    /// Shared by all loaders. An entry is created on first use of a key, and the constructor
    /// acquires it for each loader.
    /// </summary>
    private static Dictionary<ulong, CacheEntry2> sharedCaches = new Dictionary<ulong, CacheEntry2>();

    public readonly PointCloudLayerSet[] Nodes;

    public List<CacheEntry> Results = new List<CacheEntry>();

    public readonly Context2 Provider;

    public readonly double Tolerance;

    public readonly BoundingBox2 Bounds;

    /// <summary>
    /// Threshold checked by the Budget notifier; crossing it evicts down to about half of this
    /// value.
    /// </summary>
    public double MemoryLimitMb = 128.0;

    /// <summary>
    /// Running estimate in megabytes of memory held by node content. The node notifiers and
    /// UpdateBudget adjust it, and Dispose resets it to zero.
    /// </summary>
    public readonly SyncBox<double> Budget = new SyncBox<double>(0.0);

    private int pointBudget = 8000;

    public bool IsEnabled;

    /// <summary>
    /// Last eviction run; EvictMemory starts no new run while this one is still going.
    /// </summary>
    private Task evictionTask;

    private PersistentCache presenter;

    private ulong cacheKey;

    /// <summary>
    /// Zero leaves every index and chunk term out of the memory estimates.
    /// </summary>
    private int chunkSize;

    private bool isDisposed;

    /// <summary>
    /// Set by Start. It guards GetResults and tells Dispose whether the shared cache was already
    /// released.
    /// </summary>
    private bool isReady;

    public PointCloudLoader(PointCloudLayerSet[] nodes, Context2 provider, double tolerance, BoundingBox2 bounds, PersistentCache presenter, Action<CacheEntry> onNodeChanged, int chunkSize = 0)
    {
        this.Nodes = nodes;
        this.Provider = provider;
        this.Tolerance = tolerance;
        this.Bounds = bounds;
        this.cacheKey = ComputeCacheKey(nodes);
        this.SetPresenter(presenter);
        // The entry is created once per key and then acquired for this loader; the matching
        // Release is in Start, or in Dispose if Start was not called.
        if (!sharedCaches.ContainsKey(this.cacheKey))
        {
            sharedCaches[this.cacheKey] = new CacheEntry2();
        }
        sharedCaches[this.cacheKey].Acquire(() => { });
        this.chunkSize = chunkSize;
        this.ForEachNode(delegate (CacheEntry node)
        {
            // Each content swap adds the estimate for the new content and subtracts the estimate
            // for the old, so replacing a 2 MB reader with a 5 MB one raises Budget by 3.
            node.Content.Notifier += delegate (ScopedReader current, ScopedReader previous)
            {
                this.Budget.Update((double used) => used + this.EstimateMemoryMb(current, node.HasPostProcessor(), node.IsPrepared) - this.EstimateMemoryMb(previous, node.HasPostProcessor(), node.IsPrepared));
                onNodeChanged(node);
            };
        });
        this.Budget.Notifier += delegate (double current, double previous)
        {
            if (current > this.MemoryLimitMb)
            {
                // Evicts down to half the limit: with the default 128 MB and a total of 140, it
                // asks for 140 - 64 = 76 MB.
                this.EvictMemory(current - this.MemoryLimitMb / 2.0);
            }
        };
    }

    private static ulong ComputeCacheKey(PointCloudLayerSet[] layers)
    {
        // Layer sets without a document all share key 1. Only the first layer's document is
        // checked for null, the loop reads every layer's document id, and an empty array makes
        // First throw.
        if (layers.First().GetDocument() == null)
        {
            return 1UL;
        }
        int count = layers.Length;
        ulong key = 1UL;
        for (int i = 0; i < count; i++)
        {
            // Plain product that wraps on overflow, and a zero GetId() value makes the key 0. Order
            // of layers does not change the result.
            key *= (ulong)layers[i].GetDocument().GetId() * 6151UL;
        }
        return key;
    }

    public int GetPointBudget()
    {
        return this.pointBudget;
    }

    public void SetPointBudget(int budget)
    {
        this.pointBudget = budget;
    }

    public PersistentCache GetPresenter()
    {
        return this.presenter;
    }

    private void SetPresenter(PersistentCache value)
    {
        this.presenter = value;
    }

    public void UpdateBudget(CacheEntry node)
    {
        // Subtracts only the index estimate of the node's current content, read inside the update
        // function.
        this.Budget.Update(delegate (double current)
        {
            double size = 0.0;
            node.Content.Read(delegate (ScopedReader reader)
            {
                size = this.EstimateIndexMemoryMb(reader);
            });
            return current - size;
        });
    }

    private double EstimateMemoryMb(ScopedReader reader, bool includeIndex, bool skipChunks)
    {
        double num = 0.0;
        if (reader != null)
        {
            // Counts eight bytes per point. It adds four more per point when an index is included
            // and chunkSize is non-zero, plus the chunk index unless skipChunks, and converts the
            // byte total to megabytes. For example, 1,048,576 points without an index come to
            // exactly 8 MB.
            num += reader.position * 8.0;
            if (includeIndex)
            {
                if (this.chunkSize != 0)
                {
                    num += reader.position * 4.0;
                    if (!skipChunks)
                    {
                        num += this.EstimateIndexMemoryMb(reader);
                    }
                }
            }
        }
        return num / 1048576.0;
    }

    private double EstimateIndexMemoryMb(ScopedReader reader)
    {
        double num = 0.0;
        if (reader != null)
        {
            if (this.chunkSize != 0)
            {
                // Ceiling division: 1000 points with chunkSize 256 give 4 chunks, so 4000 + 96 +
                // 16 = 4112 bytes.
                int chunks = (reader.position + this.chunkSize - 1) / this.chunkSize;
                num += reader.position * 4.0;
                num += chunks * 6.0 * 4.0;
                num += chunks * 4.0;
            }
        }
        return num / 1048576.0;
    }

    public bool IsDisposed()
    {
        return this.isDisposed;
    }

    private void SetDisposed(bool value)
    {
        this.isDisposed = value;
    }

    public bool IsReady()
    {
        return this.isReady;
    }

    private void SetReady(bool value)
    {
        this.isReady = value;
    }

    public void Start()
    {
        if (this.IsReady())
        {
            return;
        }
        // Releases the reference taken in the constructor and hands over a callback that disposes
        // the presenter. Setting the ready flag makes a second Start a no-op.
        sharedCaches[this.cacheKey].Release(delegate
        {
            this.GetPresenter().Dispose();
        });
        this.SetReady(true);
    }

    public List<CacheEntry> GetResults()
    {
        if (!this.IsReady())
        {
            throw new Exception(StringResolver.GetString(1490413995));
        }
        return this.Results;
    }

    public void Dispose()
    {
        if (this.IsDisposed())
        {
            return;
        }
        // Skips the release when Start has already made it.
        if (!this.IsReady())
        {
            sharedCaches[this.cacheKey].Release(delegate
            {
                this.GetPresenter().Dispose();
            });
        }
        this.ForEachNode(delegate (CacheEntry node)
        {
            node.ResetContent();
        });
        // Forces Budget to zero after the per-node resets, whatever those left behind.
        this.Budget.Update((double _) => 0.0);
        this.SetDisposed(true);
    }

    public void ForEachNode(Action<CacheEntry> action)
    {
        // Visits every node of every layer set's tree, descending through Children.
        this.Nodes.ToList().ForEach(delegate (PointCloudLayerSet layer)
        {
            ParallelTree.ForEachDescendant<CacheEntry>(layer.GetLayers(), (CacheEntry node) => node.Children(), delegate (CacheEntry node)
            {
                action(node);
            }, true);
        });
    }

    public void LoadPointsAndPresent(int lodLevel, Matrix4x4 lookAt, Matrix4x4 offset, Matrix4x4 viewTransform, List<Line3> filters, ulong maxIterations)
    {
        // Runs alongside the node classification below. It waits for the presenter's workers and
        // flushes its stores when more than three iterations are requested.
        Task task = Task.Run(delegate ()
        {
            this.GetPresenter().WaitForWorkers();
            if (3UL < maxIterations)
            {
                this.GetPresenter().FlushStores();
            }
        });
        Frustum frustum = new Frustum();
        frustum.SetFrustum(viewTransform);
        frustum.LookAt(lookAt);
        List<CacheEntry> list = new List<CacheEntry>();
        this.ForEachNode(delegate (CacheEntry p)
        {
            p.UpdateGeometricError(lodLevel, offset, viewTransform);
            // Loaded marks nodes that meet the filter planes. Visible covers any node not wholly
            // outside the frustum, so partly visible nodes count.
            p.SetLoaded(p.IntersectsPlanes(filters));
            p.SetVisible(frustum.ClassifyBox(p.Bounds) != Frustum.Containment.Outside);
            list.Add(p);
        });
        Func<CacheEntry, double> func = delegate (CacheEntry p)
        {
            // Levels 0 and 1 use the squared error, which raises errors above 1 and lowers those
            // below. Error 3 at level 1 scores 9 and outranks error 5 at level 3.
            if (p.Level() >= 2)
            {
                return p.GeometricError();
            }
            return p.GeometricError() * p.GeometricError();
        };
        // Sorts highest priority first; EvictMemory walks this order backwards.
        list.Sort((CacheEntry x, CacheEntry y) => func(y).CompareTo(func(x)));
        // The presenter run starts only after the background wait and flush have finished.
        task.Wait();
        this.Results = list;
        this.GetPresenter().BeginRun(this.Provider, this.Results, maxIterations, frustum, filters);
    }

    public Task LoadPointsAsync(int lodLevel, Matrix4x4 lookAt, Matrix4x4 offset, Matrix4x4 viewTransform, List<Line3> filters, ulong maxIterations)
    {
        Task task = Task.Run(delegate ()
        {
            this.GetPresenter().WaitForWorkers();
            if (3UL < maxIterations)
            {
                this.GetPresenter().FlushStores();
            }
        });
        Frustum frustum = new Frustum();
        frustum.SetFrustum(viewTransform);
        frustum.LookAt(lookAt);
        // Distance weight that falls from about 1 near a node to 0.2 far away: distance 0 gives
        // about 0.998, distance 6 gives 0.6 and distance 12 gives about 0.202.
        Func<double, double> func = (double distance) => 0.2 + 0.8 / (1.0 + Math.Pow(Math.E, distance - 6.0));
        List<CacheEntry> list = new List<CacheEntry>();
        this.ForEachNode(delegate (CacheEntry p)
        {
            p.UpdateGeometricError(lodLevel, offset, viewTransform);
            // Distance from the frustum position to the surface of the node's bounding sphere. It
            // is negative inside the sphere, which pushes the weight toward 1.
            double distance = frustum.GetPosition().Distance(p.Sphere.XYZ) - p.Sphere.W;
            p.SetGeometricError(p.GeometricError() * func(distance));
            p.SetLoaded(p.IntersectsPlanes(filters));
            p.SetVisible(frustum.ClassifyBox(p.Bounds) != Frustum.Containment.Outside);
            list.Add(p);
        });
        list.Sort((CacheEntry p, CacheEntry q) => q.GeometricError().CompareTo(p.GeometricError()));
        task.Wait();
        this.Results = list;
        this.GetPresenter().BeginRun(this.Provider, this.Results, maxIterations, frustum, filters);
        // The returned task finishes once the presenter stops reporting busy, polling without
        // pause.
        return Task.Run(delegate ()
        {
            while (this.GetPresenter().IsBusy())
            {
            }
        });
    }

    private void EvictMemory(double excessMb)
    {
        double remaining = excessMb;
        // Returns without work when a run is still active or nothing needs freeing.
        if (this.evictionTask != null && !this.evictionTask.IsCompleted || remaining <= 0.0)
        {
            return;
        }
        this.evictionTask = Task.Run(delegate ()
        {
            // Works on a snapshot of Results, reversed so the lowest-priority nodes go first.
            List<CacheEntry> nodes = new List<CacheEntry>(this.Results);
            nodes.Reverse();
            foreach (CacheEntry node in nodes)
            {
                if (remaining <= 0.0)
                {
                    return;
                }
                // Leaves nodes without content and the presenter's pending node alone. Each
                // evicted node is persisted through the presenter after its content is reset.
                if (node.HasContent() && !ReferenceEquals(node, this.GetCurrentNode()))
                {
                    node.ResetContent();
                    node.Content.Read(delegate (ScopedReader reader)
                    {
                        remaining = remaining - this.EstimateMemoryMb(reader, node.HasPostProcessor(), node.IsPrepared);
                    });
                    this.GetPresenter().PersistEntry(node);
                }
            }
        });
    }

    public static PointCloudLoader Create(Document[] documents, Func<byte[], int, int, ScopedReader> readFunc, Func<List<PointCloudLayerSet>, double> toleranceFunc, PersistentCache presenter, Action<CacheEntry> onNodeChanged, PointCloudLoader.StatusReporter reporter, Func<Context2> contextFactory, Vector3? origin, Func<CacheEntry, ScopedReader, ScopedReader> merger, int chunkSize)
    {
        if (documents == null)
        {
            return null;
        }
        reporter(false, StringResolver.GetString(1490414066), string.Empty);
        double nProgress = 0.0;
        // The total counts every record, including records skipped below because they are not
        // point clouds.
        double nTotalSteps = documents.Aggregate(0, (int current, Document n) => current + n.GetRecords().Count);
        List<PointCloudLayerSet> loadedData = new List<PointCloudLayerSet>();
        Context2 context = contextFactory();
        documents.ToList().ForEach(delegate (Document n)
        {
            // Records load in parallel, and only point-cloud records produce a layer set.
            Parallel.ForEach<SourceRecord>(n.GetRecords(), delegate (SourceRecord file)
            {
                Action action = delegate ()
                {
                    if (file.GetOptions() != Desktop.RPC.CaptureElementTypeEnum.Pointcloud)
                    {
                        return;
                    }
                    PointCloudLayerSet cloud = new PointCloudLayerSet(context.GetProcessingData(file.GetTitle()), n, file);
                    PointCloudProcessingNode processingNode = context.GetProcessingNode(file.GetTitle());
                    cloud.SetLayers(CacheEntry.FromProcessingNode(processingNode, cloud, readFunc, merger).Children());
                    // The lock on loadedData also guards nProgress and the report; 1 of 3 records
                    // reports 33.
                    lock (loadedData)
                    {
                        loadedData.Add(cloud);
                        nProgress += 1.0;
                        reporter(false, StringResolver.GetString(1490414066), ((int)Math.Round(nProgress / nTotalSteps * 100.0)).ToString() + StringResolver.GetString(1490413971));
                    }
                };
                // Makes up to five attempts. A TimeoutException on attempts one to four retries,
                // the fifth is rethrown, and any other exception propagates at once.
                int num = 0;
                while (num < 5)
                {
                    try
                    {
                        num++;
                        action();
                    }
                    catch (TimeoutException)
                    {
                        if (num > 4)
                        {
                            throw;
                        }
                        continue;
                    }
                    break;
                }
            });
        });
        reporter(false, StringResolver.GetString(1490413853), string.Empty);
        // Starts inverted, with min at +∞ and max at −∞, so the first Extend defines the box.
        BoundingBox2 r = new BoundingBox2(new Vector3(double.PositiveInfinity, double.PositiveInfinity, double.PositiveInfinity), new Vector3(double.NegativeInfinity, double.NegativeInfinity, double.NegativeInfinity));
        // Without an origin, the first loaded cloud's global offset is used; First throws if no
        // point cloud was loaded.
        Vector3 value = origin.HasValue ? origin.Value : loadedData.First().GetProcessingData().GlobalOffset.ToDouble3();
        r.Extend(loadedData.Aggregate(new List<Vector3>(), delegate (List<Vector3> l, PointCloudLayerSet c)
        {
            // Shifts each cloud by its offset minus the origin so all clouds share one frame. Each
            // node's bounds corners and sphere centre then move by the same transform, and the
            // radius is kept.
            c.Factory = c.Factory * Matrix4x4.Translation(c.GetProcessingData().GlobalOffset.ToDouble3() - value);
            ParallelTree.ForEachDescendant<CacheEntry>(c.GetLayers(), (CacheEntry at) => at.Children(), delegate (CacheEntry at)
            {
                at.Bounds.Max = c.Factory.TransformPoint(at.Bounds.Max);
                at.Bounds.Min = c.Factory.TransformPoint(at.Bounds.Min);
                at.Sphere = new Vector4D(c.Factory.TransformPoint(at.Sphere.XYZ), at.Sphere.W);
            }, true);
            // Only each cloud's transformed min and max corners feed the overall bounds.
            l.Add(c.Factory.TransformPoint(c.GetProcessingData().Min.ToDouble3()));
            l.Add(c.Factory.TransformPoint(c.GetProcessingData().Max.ToDouble3()));
            return l;
        }));
        double num2 = toleranceFunc(loadedData);
        return new PointCloudLoader(loadedData.ToArray(), context, num2, r, presenter, onNodeChanged, chunkSize);
    }

    public static PointCloudLoader CreateFromFile(string path, Func<byte[], int, int, ScopedReader> readFunc, Func<List<PointCloudLayerSet>, double> toleranceFunc, ClientSession session)
    {
        Context2 context = new FileSource(session);
        PointCloudLayerSet cloud = new PointCloudLayerSet(context.GetProcessingData(path), path);
        PointCloudProcessingNode processingNode = context.GetProcessingNode(path);
        cloud.SetLayers(CacheEntry.FromProcessingNode(processingNode, cloud, readFunc, null).Children());
        BoundingBox2 r = new BoundingBox2(cloud.GetProcessingData().Min.ToDouble3(), cloud.GetProcessingData().Max.ToDouble3());
        List<PointCloudLayerSet> list = new List<PointCloudLayerSet>
        {
            cloud
        };
        double num = toleranceFunc(list);
        // The single-file loader gets its own PersistentCache, a no-op node callback and chunkSize
        // 0, which leaves index terms out of the memory estimates.
        PersistentCache cache = new PersistentCache(1, 0, null, (string _) => null, false);
        return new PointCloudLoader(list.ToArray(), context, num, r, cache, delegate (CacheEntry n)
        {
        }, 0);
    }

    public CacheEntry GetCurrentNode()
    {
        // The node the presenter has pending; EvictMemory never evicts it.
        return this.GetPresenter().PeekPending();
    }

    public void SetStatusText(Func<string> text)
    {
        this.GetPresenter().CompletePending(text);
    }

    /// <summary>
    /// Create always passes false, a status message and a detail that is either empty or the
    /// percentage text.
    /// </summary>
    public delegate void StatusReporter(bool flag, string message, string detail);
}
