using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Desktop.RPC;

public sealed class AsyncLoadResult
{
    public bool IsDone() {
        return loadTask.IsCompleted;
    }

    /// <summary>
    /// These sums return -1 until the load task finishes with its batches, because reading Result
    /// earlier would block the caller, and a cancelled or failed load has none.
    /// </summary>
    public int SumPrimary() {
        bool completed = loadTask.Status == TaskStatus.RanToCompletion;
        if (!completed)
        {
            return -1;
        }
        List<DownloadBatch> batches = loadTask.Result;
        int total = batches.Sum(batch => batch.CountCompleted());
        return total;
    }

    public int SumSecondary() {
        if (loadTask.Status != TaskStatus.RanToCompletion)
        {
            return -1;
        }
        List<DownloadBatch> batches = loadTask.Result;
        int total = batches.Sum(batch => batch.TaskCount());
        return total;
    }

    public long SumSizeA() {
        if (loadTask.Status != TaskStatus.RanToCompletion)
        {
            return -1;
        }
        List<DownloadBatch> batches = loadTask.Result;
        long total = batches.Sum(batch => batch.transferredBytes);
        return total;
    }

    public long SumSizeB() {
        if (loadTask.Status != TaskStatus.RanToCompletion)
        {
            return -1;
        }
        List<DownloadBatch> batches = loadTask.Result;
        long total = batches.Sum(batch => batch.totalSize);
        return total;
    }

    /// <summary>
    /// Null or empty paths give an already finished result with no batches. One task loads paths in
    /// order while a second builds batches as responses arrive. Both append to the shared errors
    /// list under its lock.
    /// </summary>
    public static AsyncLoadResult Start(ValueRule loader, List<string> paths, CancellationToken cancellationToken) {
        if (paths == null || paths.Count == 0)
        {
            return Empty();
        }

        var errors = new List<Exception>();
        var responses = new BlockingCollection<(int, Response3DContext)>();

        Task.Run(
            () =>
                {
                    for (int i = 0; i < paths.Count; i++)
                    {
                        // Cancellation stops loading further paths, but the loop still exits
                        // normally so CompleteAdding runs and the consumer's enumeration can end.
                        if (cancellationToken.IsCancellationRequested)
                        {
                            break;
                        }
                        try
                        {
                            Response3DContext response = loader.GetResponse3DContext(paths[i], true, RenderCache.GetCacheVersion());
                            responses.Add((i, response), cancellationToken);
                        }
                        catch (Exception ex)
                        {
                            lock (errors)
                            {
                                errors.Add(ex);
                            }
                        }
                    }

                    responses.CompleteAdding();
                },
            cancellationToken
        );

        var result = new AsyncLoadResult(
            Task.Run(
                () =>
                    {
                        List<DownloadBatch> batches = new List<DownloadBatch>();

                        // The consuming loop only finishes after CompleteAdding or cancellation;
                        // until then it waits for the next response.
                        foreach ((int i, Response3DContext response) in responses.GetConsumingEnumerable(cancellationToken))
                        {
#pragma warning disable CA1031
                            try
                            {
                                // Responses that are not Available are skipped. The carried index
                                // still matches the position in paths, so OptionalId maps back
                                // through GetNameAt even when earlier paths were skipped or
                                // failed.
                                if (response.State3D != Response3DContextReadinessEnum.Available)
                                {
                                    continue;
                                }

                                batches.Add(
                                    RenderCache.CreateBatch(
                                        response.Models,
                                        cancellationToken,
                                        new RenderCache.CacheOptions
                                        {
                                            OptionalId = (uint)i
                                        }));
                                continue;
                            }
                            catch (Exception ex)
                            {
                                lock (errors)
                                {
                                    errors.Add(ex);
                                }
                                continue;
                            }
#pragma warning restore CA1031
                        }

                        return batches;
                    },
                cancellationToken
            ),
            paths,
            errors
        );
        return result;
    }

    public static AsyncLoadResult Empty() {
        return new AsyncLoadResult(Task.FromResult(new List<DownloadBatch>()), new List<string>(), new List<Exception>());
    }

    /// <summary>
    /// While loading is unfinished, this only waits on the load task for up to timeout (a cancelled
    /// or failed load ends the wait without throwing). After that, it waits on the first incomplete
    /// batch only.
    /// </summary>
    public void ApplyToFirstReady(int timeout) {
        if (loadTask.Status != TaskStatus.RanToCompletion)
        {
            ((IAsyncResult)loadTask).AsyncWaitHandle.WaitOne(timeout);
            return;
        }

        foreach (DownloadBatch batch in loadTask.Result)
        {
            if (batch.IsComplete())
            {
                continue;
            }

            batch.WaitFor(timeout);
            break;
        }
    }

    /// <summary>
    /// All three collectors read Result, which blocks until the load task has finished.
    /// </summary>
    public List<TileRecord> CollectGroupsA() {
        List<TileRecord> records = loadTask.Result.SelectMany(batch => (IEnumerable<TileRecord>)batch.TakeResults()).ToList();
        return records;
    }

    public List<TileRecord> CollectGroupsB() {
        List<TileRecord> records = loadTask.Result.SelectMany(batch => (IEnumerable<TileRecord>)batch.SnapshotResults()).ToList();
        return records;
    }

    public List<TileRecord> CollectGroupsC() {
        List<TileRecord> records = loadTask.Result.SelectMany(batch => (IEnumerable<TileRecord>)batch.WaitForResults()).ToList();
        return records;
    }

    public string GetNameAt(int index) {
        if (index < 0 || index >= paths.Count)
        {
            return null;
        }
        return paths[index];
    }

    /// <summary>
    /// Collected errors are reported together as one AggregateException, and this method does not
    /// itself throw. The lock is needed because the loading tasks may still be appending.
    /// </summary>
    public void ThrowIfFailed() {
        lock (errors)
        {
            if (errors.Count != 0)
            {
                DiagnosticsReporter.TrySendError(
                    StringResolver.GetString(1490389076),
                    new AggregateException(errors),
                    false
                );
            }
        }
    }

    /// <summary>
    /// The errors list is shared with the running tasks, so every access goes through lock(errors).
    /// </summary>
    private AsyncLoadResult(Task<List<DownloadBatch>> task, List<string> names, List<Exception> failures) {
        loadTask = task;
        paths = names;
        errors = failures;
    }

    private readonly Task<List<DownloadBatch>> loadTask;

    private readonly List<string> paths;

    private readonly List<Exception> errors;
}
