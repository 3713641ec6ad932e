/*
 * Downloads strings by URL through a cache shared by every instance, while each instance creates
 * its own web client on its first miss. The download runs outside the lock, so concurrent misses
 * for one URL can each download, and the last write wins.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading;
using System.Collections.Generic;

internal sealed class StringDownloadCache : IDisposable
{
    private System.Net.WebClient client = null;
    private int timeout;
    /// <summary>
    /// timeout is applied to each request in milliseconds, so the default is 10 seconds.
    /// </summary>
    public StringDownloadCache(int timeout = 10000) { this.timeout = timeout; }
    static Dictionary<string,CacheEntry> cache = new Dictionary<string, CacheEntry>();
    static int insertCount = 0;
    public void Dispose()
    {
        if (client != null) { client.Dispose(); client = null; }
    }
    public string Fetch(string url)
    {
        lock(cache)
        {
            {if (cache.TryGetValue(url, out var entry))
                    {entry.LastAccess = System.DateTime.Now;return entry.Content; }}
            if (client == null) { client = new TimeoutWebClient(timeout); }
        }
        string content = client.DownloadString(url);
        // Only non-null responses under 50,000 characters are cached. Larger ones are returned
        // without being stored.
        if (content != null && content.Length < 50000)
        {
            lock(cache)
            {
                cache[url] = new CacheEntry() {LastAccess = System.DateTime.Now, Content = content };
                // The size sum runs only once the counter has passed 500, and it then restarts the
                // counter. If the total exceeds 20,000,000 characters, entries are removed largest
                // first until it drops below 10,000,000, whatever their LastAccess.
                if (insertCount++ > 500)
                {
                    insertCount = 0;
                    int  tot = cache.Sum(entry => entry.Value.Content.Length),
                    max = 20000000;
                    if (tot > max)
                    {
                        var over = from box in cache orderby box.Value.Content.Length descending select box;
                        foreach (var kp in over)
                        {
                            cache.Remove(kp.Key);
                            tot -= kp.Value.Content.Length;
                            if (tot < (max >> 1)) break;
                        }
                    }
                }
            }
        }
        return content;
    }
    private sealed class TimeoutWebClient : System.Net.WebClient
    {
        private int timeout;
        public TimeoutWebClient(int timeout) { this.timeout = timeout; }
        protected override System.Net.WebRequest GetWebRequest(Uri address) {WebRequest request = base.GetWebRequest(address); request.Timeout = timeout; return request; }
    }
    private sealed class CacheEntry { public System.DateTime LastAccess; public string Content; }
}
