/*
 * Caches TextureLoader documents by key and loads them on four background threads. Callers poll
 * Request, which returns the loaded document or null, and queues a pending entry the first time a
 * key is seen. Each thread repeatedly takes the highest-scoring pending entry, builds its loader,
 * and then either moves it to the loaded set or blacklists its key. Trim runs once per session: it
 * evicts stale entries beyond the size limits and advances the session number that LastUsed is
 * compared against. Locking loadedEntries guards both dictionaries, the blacklist and the
 * counters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

public sealed class DocumentCache : IDisposable
{
    private bool isDisposed;

    /// <summary>
    /// Advanced by each Trim. Request stamps entries with this value, which marks them as used in
    /// the current session.
    /// </summary>
    private int currentSessionNumber;

    public EventHandler Changed;

    /// <summary>
    /// Counts loads of current-session entries since the last notification or Trim, and feeds the
    /// Changed thresholds.
    /// </summary>
    private int recentLoadCount;

    private Dictionary<string, CacheEntry> loadedEntries = new Dictionary<string, CacheEntry>();

    private Dictionary<string, CacheEntry> pendingEntries = new Dictionary<string, CacheEntry>();

    /// <summary>
    /// Holds keys whose load failed or threw. Request returns null for these keys until Reset
    /// clears the set.
    /// </summary>
    private HashSet<string> blackListedUrls = new HashSet<string>();

    private int maxLoadedEntries = 300;

    private int maxPendingEntries = 100;

    private DateTime lastNotification = DateTime.UtcNow;

    private bool useCache = true;

    public DocumentCache(bool useCacheIn)
    {
        useCache = useCacheIn;
        // Four worker threads share the pending queue. They are background threads so they never
        // keep the process alive, and each loop ends once Dispose sets isDisposed.
        for (int i = 0; i < 4; i++)
        {
            Thread thread = new Thread(DownloadThread);
            thread.Priority = ThreadPriority.Lowest;
            thread.IsBackground = true;
            thread.Start();
        }
    }

    public void Dispose()
    {
        isDisposed = true;
        Reset();
    }

    /// <summary>
    /// Disposes only the loaded documents. Pending entries are simply dropped.
    /// </summary>
    public void Reset()
    {
        lock (loadedEntries)
        {
            foreach (CacheEntry value in loadedEntries.Values)
            {
                value.Document.Dispose();
            }
            loadedEntries.Clear();
            pendingEntries.Clear();
            blackListedUrls.Clear();
        }
    }

    public void Trim()
    {
        lock (loadedEntries)
        {
            lastNotification = DateTime.UtcNow;
            recentLoadCount = 0;
            // Drops only entries that were not requested this session and are not downloading,
            // oldest LastUsed first, until the count is back at the limit if enough entries
            // qualify.
            if (pendingEntries.Count > maxPendingEntries)
            {
                IEnumerable<CacheEntry> stalePending = pendingEntries.Values
                    .Where(entry => entry.LastUsed != currentSessionNumber && !entry.InProgress)
                    .OrderBy(entry => entry.LastUsed)
                    .Take(pendingEntries.Count - maxPendingEntries);
                foreach (CacheEntry entry in stalePending)
                {
                    pendingEntries.Remove(entry.Key);
                }
            }
            // Removes at most maxLoadedEntries / 8 (37 with 300) entries not used this session,
            // lowest Priority minus LastUsed first. For example, priority 5 used in session 10
            // scores -5 and goes before priority 5 used in session 2, which scores 3.
            if (loadedEntries.Count > maxLoadedEntries)
            {
                IEnumerable<CacheEntry> staleLoaded = loadedEntries.Values
                    .Where(entry => entry.LastUsed != currentSessionNumber)
                    .OrderBy(entry => entry.Priority - entry.LastUsed)
                    .Take(maxLoadedEntries / 8);
                foreach (CacheEntry entry in staleLoaded)
                {
                    if (entry.Document != null)
                    {
                        entry.Document.Dispose();
                    }
                    loadedEntries.Remove(entry.Key);
                }
            }
        }
        // Incremented after the lock is released, so entries requested from now on belong to a new
        // session.
        currentSessionNumber++;
    }

    public TextureLoader Request(string url, int priority, string key, bool useLocalCopy)
    {
        if (key == null)
        {
            key = url;
        }
        CacheEntry entry = null;
        lock (loadedEntries)
        {
            // A blacklisted key returns null without being requeued, so it is not retried until
            // Reset.
            if (blackListedUrls.Contains(key))
            {
                return null;
            }
            if (!loadedEntries.TryGetValue(key, out entry))
            {
                entry = null;
            }
            // Looks in the loaded entries first, then the pending ones. A new pending entry is
            // queued only when both lookups miss.
            if (entry == null && !pendingEntries.TryGetValue(key, out entry))
            {
                entry = new CacheEntry
                {
                    Url = url,
                    InProgress = false,
                    Document = null,
                    Key = key,
                    UseLocalCopy = useLocalCopy
                };
                pendingEntries.Add(key, entry);
            }
        }
        entry.Priority = priority;
        entry.LastUsed = currentSessionNumber;
        // Returns null while the entry is pending. Refreshing Priority and LastUsed on every call
        // keeps the entry ranked for download and shields it from Trim this session.
        return entry.Document;
    }

    private void DownloadThread()
    {
        while (!isDisposed)
        {
            CacheEntry next = null;
            lock (loadedEntries)
            {
                // Takes the not-in-progress entry with the largest Priority + LastUsed * 100, so
                // the session outweighs priority: priority 3 in session 7 scores 703 and beats
                // priority 90 in session 6 at 690. Setting InProgress stops other threads taking
                // the same entry.
                next = pendingEntries.Values
                    .Where(entry => !entry.InProgress)
                    .OrderBy(entry => entry.Priority + entry.LastUsed * 100)
                    .LastOrDefault();
                if (next != null)
                {
                    next.InProgress = true;
                }
            }
            if (next == null)
            {
                // Idle polling interval while nothing is queued.
                Thread.Sleep(500);
            }
            else
            {
                try
                {
                    // Built outside the lock, so a slow load does not block Request or the other
                    // threads.
                    next.Document = new TextureLoader(new Uri(next.Url, UriKind.Absolute), useCache, 2, next.UseLocalCopy);
                    bool notify = false;
                    int currentLoaded = 0;
                    lock (loadedEntries)
                    {
                        next.InProgress = false;
                        pendingEntries.Remove(next.Key);
                        // A document that did not load has its key blacklisted instead of being
                        // cached.
                        if (next.Document.IsLoaded)
                        {
                            // True when LastUsed >= currentSessionNumber, that is, when the entry
                            // was requested in the current session.
                            if (next.LastUsed > currentSessionNumber - 1)
                            {
                                recentLoadCount++;
                            }
                            loadedEntries.Add(next.Key, next);
                        }
                        else
                        {
                            blackListedUrls.Add(next.Key);
                        }
                        currentLoaded = loadedEntries.Count(pair => pair.Value.LastUsed >= currentSessionNumber);
                        int currentPending = pendingEntries.Count(pair => pair.Value.LastUsed >= currentSessionNumber);
                        // Notifies when nothing for this session is still pending and something
                        // has loaded. After a successful load it also notifies when more than 50
                        // loads have built up with over 10 still pending, or when more than 5 have
                        // built up and either fewer than 8 current entries are loaded or more than
                        // 8 seconds have passed since the last notification.
                        notify = currentPending == 0 && recentLoadCount > 0
                            || next.Document.IsLoaded && (recentLoadCount > 50 && currentPending > 10
                                || recentLoadCount > 5 && (currentLoaded < 8 || (DateTime.UtcNow - lastNotification).TotalSeconds > 8));
                        if (notify)
                        {
                            recentLoadCount = 0;
                            lastNotification = DateTime.UtcNow;
                        }
                    }
                    // Raised on the download thread outside the lock, so handlers run alongside
                    // Request callers.
                    if (Changed != null & notify)
                    {
                        Changed(this, null);
                    }
                }
                catch (Exception)
                {
                    // A load that throws is removed from the queue and blacklisted, the same as a
                    // load that fails.
                    lock (loadedEntries)
                    {
                        pendingEntries.Remove(next.Key);
                        blackListedUrls.Add(next.Key);
                    }
                }
            }
        }
    }

    public sealed class CacheEntry
    {
        public string Url;
        public string Key;
        public int LastUsed;
        public int Priority;
        public bool UseLocalCopy;
        public bool InProgress;
        public TextureLoader Document;
    }
}
