using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Serilog;

/// <summary>
/// The point-cloud loader's presenter: a run loads the visible, unclipped tiles of the loader's
/// ranked list on worker threads, best ranked first. Tiles of the first levels are downloaded into
/// one file cache per level; deeper tiles are read straight into memory. A presenter without caches
/// reads each tile from its point cloud's own location.
/// </summary>
public sealed class PersistentCache : IDisposable
{
    private readonly int workerCount;

    private readonly FileCache[] caches;

    private readonly FileCache[] preparedCaches;

    private List<Task> workers = new List<Task>();

    private volatile bool cancelled;

    private volatile CacheEntry current;

    /// <param name="keepPrepared">Also keep a cache per level for the tiles' prepared index data.</param>
    public PersistentCache(int workerCount, int cachedLevels, string cacheDirectory, Func<string, FileCache> cacheFactory, bool keepPrepared)
    {
        this.workerCount = workerCount;
        caches = Enumerable.Range(0, cachedLevels).Select(level => cacheFactory(Path.Combine(cacheDirectory, level.ToString()))).ToArray();
        preparedCaches = Enumerable.Range(0, keepPrepared ? cachedLevels : 0).Select(level => cacheFactory(Path.Combine(cacheDirectory, level.ToString(), nameof(keepPrepared)))).ToArray();
    }

    /// <summary>The folder of the prepared tiles of a level, or null.</summary>
    public string GetSecondaryValue(int level)
    {
        return level < preparedCaches.Length ? (string)preparedCaches[level].Root : null;
    }

    public void BeginRun(Context2 provider, List<CacheEntry> entries, ulong frame, Frustum frustum, List<Line3> filters)
    {
        cancelled = false;
        ConcurrentQueue<CacheEntry> queue = new ConcurrentQueue<CacheEntry>(entries.Where(entry => entry.IsVisible() && !entry.IsLoaded() && !entry.HasContent()));
        workers = Enumerable.Range(0, workerCount).Select(_ => Task.Run(delegate
        {
            byte[] buffer = new byte[BinaryFileCodec.ComputeBufferSize()];
            byte[] decoded = new byte[BinaryFileCodec.ComputeBufferSize()];
            while (!cancelled && queue.TryDequeue(out CacheEntry entry))
            {
                current = entry;
                string folder = caches.Length == 0 ? entry.ScaleTable().GetSourceName() : entry.Level() < caches.Length ? (string)caches[entry.Level()].Root : null;
                entry.RequestLoad(provider, folder, ref buffer, ref decoded);
                PersistEntry(entry);
            }
        })).ToList();
    }

    /// <summary>Keeps the tile's downloaded file in its level's cache.</summary>
    public void PersistEntry(CacheEntry entry)
    {
        if (entry.Level() < caches.Length)
        {
            caches[entry.Level()].Touch(new[] { PathHelper.ComputeUrlToken(BinaryFileCodec.BuildCacheFileName(entry)) }, null);
        }
    }

    /// <summary>Stops the current run and waits for its workers.</summary>
    public void WaitForWorkers()
    {
        cancelled = true;
        Task.WaitAll(workers.ToArray());
        current = null;
    }

    /// <summary>Writes the caches' indexes and trims them.</summary>
    public void FlushStores()
    {
        foreach (FileCache cache in caches.Concat(preparedCaches))
        {
            cache.TrimIfDirty(null);
        }
    }

    public bool IsBusy()
    {
        return workers.Any(worker => !worker.IsCompleted);
    }

    /// <summary>The tile a worker is loading, or null when the run is over.</summary>
    public CacheEntry PeekPending()
    {
        return IsBusy() ? current : null;
    }

    /// <summary>Waits for the run to finish, then logs the text.</summary>
    public void CompletePending(Func<string> text)
    {
        Task.WaitAll(workers.ToArray());
        Log.Information(text());
    }

    public void Dispose()
    {
        WaitForWorkers();
        FlushStores();
    }
}
