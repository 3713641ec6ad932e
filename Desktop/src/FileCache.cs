/*
 * Keeps an index file in a cache root that maps each cached file's normalized key to its
 * last-touch UTC time and the ids of the processes that touched it, and deletes cached files when
 * a space policy or an entry limit calls for it. The index is opened only through
 * accessFileStream, whose exclusive open makes processes that share the root take turns. Before
 * writing, each writer first merges the file into the in-memory _sendCache through ReadIndex, so
 * entries added by other processes survive the rewrite in writeData. The callUpdate flag records
 * that memory differs from the file. Entries older than 504 hours are dropped when read.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

public sealed class FileCache
{
    /// <summary>
    /// Free space in whole megabytes (1048576 bytes), truncated by integer division.
    /// </summary>
    protected long GetFreeSpace() => new DriveInfo(GetIndexPath()).AvailableFreeSpace / 1048576L;
    private static readonly string cacheName = StringResolver.GetString(1490415047);
    /// <summary>
    /// Key from getStandardFilePath mapped to the last-touch UTC time and the process ids recorded
    /// for it.
    /// </summary>
    private ConcurrentDictionary<string, Tuple<DateTime, List<int>>> _sendCache;
    /// <summary>
    /// Keys marked by Touch and not yet released by Forget; updateData never trims these, while
    /// Evict does not consult them.
    /// </summary>
    private ConcurrentDictionary<string, DateTime> zzz_unfinishedTicket = new ConcurrentDictionary<string, DateTime>();
    /// <summary>
    /// Set whenever memory holds something the index file lacks; TrimIfDirty does nothing while it
    /// is false, and updateData and Evict clear it after writing.
    /// </summary>
    private bool callUpdate;
    public readonly CacheDirectory Root;

    public FileCache(string localAppdata)
    {
        // Root must be set first, since GetIndexPath, used by readData on the next line, combines
        // it with the index name.
        Root = new CacheDirectory(localAppdata);
        _sendCache = readData(GetIndexPath());
        try
        {
            // The keys come from readData, which leaves out expired entries, so files whose
            // entries expired are removed as orphans here.
            var fileNames = new HashSet<string>(_sendCache.Keys);
            CleanupCacheFolders(fileNames);
        }
        catch {                    // this can fail. But def should not lead to unrecoverable failing so we can continue with no folder deletion.
        }
    }

    public string GetIndexPath()
    {
        return Path.Combine((string)Root, cacheName);
    }

    public static void DeleteStaleDirectories(string path)
    {
        try
        {
            // Each deletion has its own try, so a failure on one path does not stop the others;
            // only the GetDirectories call below can throw to the caller.
            var pathToDelete = Path.Combine(path, StringResolver.GetString(1490415057));
            if (Directory.Exists(pathToDelete))
            {
                Directory.Delete(pathToDelete, true);
            }
        }
        catch { /* we tried... no operation */ }

        try
        {
            var otherPathToDelete = Path.Combine(path, StringResolver.GetString(1490415076));
            if (Directory.Exists(otherPathToDelete))
            {
                Directory.Delete(otherPathToDelete, true);
            }
        }
        catch { /* we tried... no operation */ }

        var dirs = Directory.GetDirectories(path);
        foreach (var dir in dirs)
        {
            // Matches the marker anywhere in the full directory path, not just in the final name.
            if (dir.Contains(StringResolver.GetString(1490415093)))
            {
                try
                {
                    Directory.Delete(dir, true);
                }
                catch { /* we tried... no operation */ }
            }
        }
    }

    public void Reset()
    {
        zzz_unfinishedTicket.Clear();
        // With no index file, every subdirectory of the root is deleted and files directly in the
        // root stay; with one, the default trim runs under the index lock.
        if (!File.Exists(GetIndexPath()))
        {
            var subdirs = Directory.GetDirectories((string)Root);
            foreach (var subdir in subdirs)
            {
                try
                {
                    Directory.Delete(subdir, true);
                }
                catch (Exception)
                {
                    continue;
                }
            }
        }
        else
        {
            updateData(null, null);
        }
    }

    public void TrimIfDirty(TrimPolicy action)
    {
        if (!callUpdate)
        {
            return;
        }
        updateData(action, null);
    }

    /// <summary>
    /// Runs under the index lock: it merges the file, deletes root files with no key, trims old
    /// entries by the policy, and rewrites the index if anything changed. A non-null stream means
    /// the caller already holds the lock.
    /// </summary>
    private void updateData(TrimPolicy action, FileStream stream)
    {
        Action<FileStream> writeFileAction = (fs) =>
        {
            ReadIndex(fs);

            var fileList = new HashSet<string>(_sendCache.Keys);
            foreach (var file in Directory.EnumerateFiles((string)Root).Where(f => !fileList.Contains(getStandardFilePath(f))))
            {
                try
                {
                    if (file != GetIndexPath() && !Directory.Exists(file))
                    {
                        File.Delete(file);
                    }
                }
                catch { }
            }

            long cacheSize = getIoSizeMB();
            // Total space counts the cache's own size as available, so the policy compares usage
            // against what the cache could occupy.
            long freeSpaceInCache = cacheSize + GetFreeSpace();
            if (action == null)
            {
                // The default keeps trimming while usage exceeds 90 percent of total, clamped to
                // 5000..30000 MB; e.g. total 20000 gives a limit of 18000, total 4000 gives 5000,
                // total 50000 gives 30000.
                action = (used, total) => Math.Min(30000L, Math.Max(5000L, (long)(0.9 * total))) < used;
            }
            var myProcessId = Process.GetCurrentProcess().Id;

            // Candidates are entries not marked by Touch that list the current process id, oldest
            // first; the policy is checked before each deletion and the loop stops once it returns
            // false.
            foreach (var entry in _sendCache.Where(e => !zzz_unfinishedTicket.ContainsKey(e.Key)).OrderBy(e => e.Value.Item1).ToList()
            .Where(e => e.Value.Item2.Contains(myProcessId)).OrderBy(e => e.Value.Item1).ToList())
            {
                if (!action.Invoke(cacheSize, freeSpaceInCache))
                {
                    break;
                }
                // The freed size is truncated to whole megabytes, so deleting a file under 1 MB
                // leaves cacheSize unchanged.
                cacheSize -= deleteDataFiles(entry.Key);
            }

            if (callUpdate)
            {
                writeData(fs);
            }
            callUpdate = false;
        };

        if (stream == null)
        {
            accessFileStream(writeFileAction, FileAccess.ReadWrite);
        }
        else
        {
            writeFileAction(stream);
        }
    }

    private void writeData(FileStream filestream)
    {
        // Writes from the start and then truncates at the final position, so a shorter new index
        // leaves no tail of the old one.
        filestream.Seek(0L, SeekOrigin.Begin);
        // leaveOpen is true, so closing the writer leaves the stream to the caller, which disposes
        // it.
        var writer = new StreamWriter(filestream, Encoding.UTF8, 1024, true);
        foreach (var entry in _sendCache)
        {
            var processIds = string.Join(StringResolver.GetString(1490414984), entry.Value.Item2);
            var line = entry.Key + StringResolver.GetString(1490414976) + entry.Value.Item1.ToBinary()
                + StringResolver.GetString(1490414976) + processIds + Environment.NewLine;
            writer.Write(line);
        }
        writer.Flush();
        filestream.SetLength(filestream.Position);
        writer.Close();
    }

    public void AddAndPersist(IEnumerable<string> toggles, TrimPolicy action, FileStream stream)
    {
        // With a null stream, Touch and updateData each open the index on their own, so the lock
        // is released between them.
        Touch(toggles, stream);
        updateData(action, stream);
    }

    public void Touch(IEnumerable<string> fileNames, FileStream stream)
    {
        Action<FileStream> writeFileAction = (fs) =>
        {
            string myFile = null;
            callUpdate = true;
            foreach (var file in fileNames)
            {
                myFile = getStandardFilePath(file);
                // Resets the timestamp and replaces the id list with this process alone; ReadIndex
                // below then merges back the ids and any later time held in the file.
                _sendCache[myFile] = Tuple.Create(DateTime.UtcNow,
                    new List<int> { Process.GetCurrentProcess().Id });

                zzz_unfinishedTicket[myFile] = DateTime.UtcNow;
            }

            ReadIndex(fs);
            writeData(fs);
        };
        if (stream == null)
        {
            accessFileStream(writeFileAction, FileAccess.ReadWrite);
        }
        else
        {
            writeFileAction(stream);
        }
    }

    private long deleteDataFiles(string key)
    {
        // The key's directory part is taken relative to Root, and the files matched are those
        // starting with the key's file name plus a fixed pattern.
        var subDir = Path.Combine((string)Root, Path.GetDirectoryName(key));
        var filePrefix = Path.GetFileName(key);
        var files = new DirectoryInfo(subDir).GetFiles(filePrefix + StringResolver.GetString(1490415000));
        long size = 0;
        foreach (var f in files)
        {
            if (f.Exists)
            {
                try
                {
                    var length = f.Length;
                    f.Delete();
                    size += length;
                }
                catch (Exception) { }
            }
        }

        Tuple<DateTime, List<int>> temp;
        _sendCache.TryRemove(key, out temp);

        callUpdate = true;
        // Bytes are summed first and truncated to megabytes only once, e.g. three 600,000-byte
        // files give 1 MB.
        return size / 1048576L;
    }

    /// <summary>
    /// Arguments are in megabytes; returning true means keep deleting.
    /// </summary>
    public delegate bool TrimPolicy(long usedSpace, long totalSpace);

    private ConcurrentDictionary<string, Tuple<DateTime, List<int>>> readData(string syncFilePath)
    {
        var data = new ConcurrentDictionary<string, Tuple<DateTime, List<int>>>();

        if (File.Exists(syncFilePath))
        {
            accessFileStream((filestream) =>
            {
                using (var reader = new StreamReader(filestream))
                {
                    var infos = reader.ReadToEnd().Split('\n').Where(on => on.Length != 0).ToArray();
                    data = new ConcurrentDictionary<string, Tuple<DateTime, List<int>>>();
                    foreach (var info in infos)
                    {
                        var entry = function(info);
                        if ((DateTime.UtcNow - entry.Value.Item1) <= TimeSpan.FromHours(504D))
                        {
                            // The update function returns the existing value, so when a key
                            // repeats in the file its first line wins.
                            data.AddOrUpdate(entry.Key, entry.Value, (str, tp) => tp);
                        }
                    }
                }
            }, FileAccess.Read);
        }
        return data;
    }

    /// <summary>
    /// Merges the entries of the index file into the in-memory cache.
    /// </summary>
    public void ReadIndex(FileStream filestream)
    {
        // Inside accessFileStream this always passes, because the open there uses OpenOrCreate.
        if (!File.Exists(GetIndexPath()))
        {
            return;
        }
        var infos = new StreamReader(filestream).ReadToEnd().Split('\n').Where(on => on.Length != 0).ToArray();
        foreach (var info in infos)
        {
            var entry = function(info);
            // A key new to memory is added only if within 504 hours; a known key gains any missing
            // process ids and keeps the later of the two times.
            if (!_sendCache.ContainsKey(entry.Key))
            {
                if ((DateTime.UtcNow - entry.Value.Item1) <= TimeSpan.FromHours(504D))
                {
                    _sendCache.AddOrUpdate(entry.Key, entry.Value, (str, tp) => tp);
                    callUpdate = true;
                }
            }
            else
            {
                var processIds = _sendCache[entry.Key].Item2;
                var knownTimestamp = _sendCache[entry.Key].Item1;
                foreach (var id in entry.Value.Item2)
                {
                    if (!processIds.Contains(id))
                    {
                        // Adds to the list already held in memory, so the in-memory entry changes
                        // even if the time check below fails.
                        processIds.Add(id);
                        callUpdate = true;
                    }
                }
                DateTime latestTimestamp;
                // e.g. memory 10:00 and file 11:00 keeps 11:00 and sets callUpdate; file 09:00
                // keeps 10:00 without setting it.
                if (knownTimestamp < entry.Value.Item1)
                {
                    callUpdate = true;
                    latestTimestamp = entry.Value.Item1;
                }
                else
                {
                    latestTimestamp = knownTimestamp;
                }
                // If the later time is over 504 hours old, the in-memory entry is left as it was
                // rather than removed.
                if ((DateTime.UtcNow - latestTimestamp) <= TimeSpan.FromHours(504D))
                {
                    _sendCache[entry.Key] = new Tuple<DateTime, List<int>>(latestTimestamp, processIds);
                }
            }
        }
    }

    public void Forget(string annoPath)
    {
        // The path is normalized the same way Touch normalizes it, so the removal finds the key
        // Touch marked.
        var forwardSlashOrphanFilename = getStandardFilePath(annoPath);
        DateTime shadow;
        zzz_unfinishedTicket.TryRemove(forwardSlashOrphanFilename, out shadow);
    }

    private void accessFileStream(Action<FileStream> action, FileAccess access)
    {
        // The exclusive open, with FileShare.None, serves as the cross-process lock. A failed open
        // is retried every 50 ms with no limit; an exception thrown by the action is passed on.
        while (true)
        {
            FileStream filestream;
            try
            {
                // OpenOrCreate means the index file exists after any call, even if it was absent
                // before.
                filestream = new FileStream(GetIndexPath(), FileMode.OpenOrCreate, access, FileShare.None);
            }
            catch
            {
                Thread.Sleep(50);
                continue;
            }
            using (filestream)
            {
                action(filestream);
            }
            break;
        }
    }

    private void CleanupCacheFolders(ISet<string> activeKeys)
    {
        accessFileStream((filestream) =>
        {
            ReadIndex(filestream);
            // Only files directly in Root are checked, against the key set passed in; the merge
            // above does not change that set.
            var orphans = Directory.EnumerateFiles((string)Root)
                .Where(f => !activeKeys.Contains(getStandardFilePath(f)))
                .Where(f => f != GetIndexPath());
            foreach (var orphan in orphans)
            {
                try
                {
                    File.Delete(orphan);
                }
                catch { }
            }
        }, FileAccess.Read);
    }

    /// <summary>
    /// Turns a file path into the key under which it is stored in the index.
    /// </summary>
    /// <param name="con"></param>
    /// <returns></returns>
    private string getStandardFilePath(string con)
    {
        // Example: a full path under Root loses its extension and has the Root text replaced by a
        // fixed string, so two files differing only in extension share one key.
        con = Path.GetFullPath(con);
        var extension = Path.GetExtension(con);
        var expected = con.Substring(0, con.Length - extension.Length).Replace((string)Root, StringResolver.GetString(1490417977));
        return expected;
    }

    /// <summary>
    /// Converts an entry from the index file into a pair which can be applied to our in-memory ConcurrentDictionary.
    /// </summary>
    /// <param name="message">String with the filename first, then the timestamp, then the list of process ids</param>
    /// <returns></returns>
    private static KeyValuePair<string, Tuple<DateTime, List<int>>> function(string message)
    {
        // A line holds three fields, separated as writeData separates them: the key, the timestamp
        // from DateTime.ToBinary, and the process ids. A key that contains the separator shifts
        // the fields.
        string[] split = message.Split(new[] { StringResolver.GetString(1490414976) }, StringSplitOptions.None);

        var ints = new List<int>();

        // A line with fewer than three fields or a non-numeric id throws here or in int.Parse, and
        // the exception reaches the caller that is reading the index.
        var listOfIntStrings = split[2].Split(new[] { StringResolver.GetString(1490414984) }, StringSplitOptions.None);
        foreach (var intString in listOfIntStrings)
        {
            // Two fixed strings are removed from each id before parsing.
            var temp = intString.Replace(StringResolver.GetString(1490414992), string.Empty).Replace(StringResolver.GetString(1490418028), string.Empty);
            ints.Add(int.Parse(temp));
        }

        var extractedFilename = split[0];
        var extractedDateTime = DateTime.FromBinary(Int64.Parse(split[1]));
        return new KeyValuePair<string, Tuple<DateTime, List<int>>>(extractedFilename, new Tuple<DateTime, List<int>>(extractedDateTime, ints));
    }

    /// <returns>Megabytes used by the cached files.</returns>
    private long getIoSizeMB()
    {
        // Counts only files directly in Root, the index file included, not those in
        // subdirectories.
        var cachedFiles = new DirectoryInfo((string)Root).EnumerateFiles();
        var bytes = cachedFiles.Select(t => t.Length).Sum();
        var mbBytes = bytes / 1048576L;
        return (long)mbBytes;
    }

    [DllImport("user32.dll", EntryPoint = "GetForegroundWindow")]
    public static extern IntPtr GetForegroundWindow();

    public void Evict(int toKeep)
    {
        // Groups keys by the text before the last separator, gives each group its newest time,
        // keeps the toKeep newest groups and deletes the keys and directories of the rest. E.g.
        // toKeep 2 with A 10:00, B 12:00, C 11:00 orders B, C, A and removes A.
        accessFileStream((filestream) =>
        {
            ReadIndex(filestream);
            // This is the same dictionary object, not a copy.
            var getAll = _sendCache;
            var timeStampDictionary = new Dictionary<string, DateTime>();
            foreach (var k in getAll.Keys)
            {
                try
                {
                    // A key without the separator makes LastIndexOf return -1, Substring throws,
                    // and the catch skips that key.
                    var extractFilename = k.Substring(0, k.LastIndexOf(StringResolver.GetString(1490416596)));
                    var thisTimestamp = getAll[k].Item1;
                    if (timeStampDictionary.TryGetValue(extractFilename, out var futureTimeStamp))
                    {
                        timeStampDictionary[extractFilename] = thisTimestamp < futureTimeStamp ? futureTimeStamp : thisTimestamp;
                    }
                    else
                    {
                        timeStampDictionary.Add(extractFilename, thisTimestamp);
                    }
                }
                catch
                {
                    continue;
                }
            }
            if (timeStampDictionary.Keys.Count > toKeep)
            {
                var foregroundDir = Path.GetFullPath((string)Root);
                var orderedKeys = timeStampDictionary.Keys.OrderByDescending(e => timeStampDictionary[e]).ToList();
                // toKeep of 0 removes every group; the check above ensures the range is not empty.
                var itemsToRemove = orderedKeys.GetRange(toKeep, orderedKeys.Count - toKeep);
                foreach (var k in _sendCache.Keys)
                {
                    try
                    {
                        var extractFilename = k.Substring(0, k.LastIndexOf(StringResolver.GetString(1490416596)));
                        if (itemsToRemove.Contains(extractFilename))
                        {
                            _sendCache.TryRemove(k, out var rem);
                            callUpdate = true;
                            // The group directory is resolved against the full Root path and
                            // deleted with all its contents.
                            if (Directory.Exists(Path.Combine(foregroundDir, extractFilename)))
                            {
                                Directory.Delete(Path.Combine(foregroundDir, extractFilename), true);
                            }
                        }
                    }
                    catch
                    {
                        continue;
                    }
                }
                if (callUpdate)
                {
                    // The index is rewritten only when more groups than toKeep existed and a key
                    // was actually removed.
                    writeData(filestream);
                }
                callUpdate = false;
            }
        }, FileAccess.ReadWrite);
    }
}
