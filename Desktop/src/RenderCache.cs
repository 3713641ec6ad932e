using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

using BimServer.Rendering.DCCommon;
using Desktop;

using Desktop.RPC;


public static class RenderCache
{
    //scaling factor, default is off
    public static float DefaultScale = 1;
    public static FileCache CacheStore = new FileCache(System.IO.Path.Combine(AppState.GetDataFolder(), StringResolver.GetString(1490415057)));

    public static int GetCacheVersion()
    {
        // Without the local cache a fixed version is returned; otherwise the configured minimum
        // version is used.
        if(!Desktop.Settings.Instance.UseLocalRenderCache)
            return 58;
        else
            return Desktop.Settings.Instance.MinLocalRenderCacheVersion;
    }

    public static string
    GetCachePath() => (string)CacheStore.Root;
    public static void
    ClearCache() => CacheStore.Reset();

    public static Vector3 
    GetMedianOffset(List<Response3DContextModel> lodRange)
    {
        // With an even count this picks the upper of the two middle items, ordered by OffsetX
        // only. An empty list makes First throw.
        var m = lodRange.OrderBy(x => x.OffsetX).Skip(lodRange.Count / 2).First();
        return new Vector3(m.OffsetX, m.OffsetY, m.OffsetZ);
    }

    public static DownloadBatch
    CreateBatch(List<Response3DContextModel> lodRange, System.Threading.CancellationToken ct, CacheOptions config)
    {
        if (lodRange == null)
            throw new ArgumentNullException(StringResolver.GetString(1490388993));
        if (!CollectionHelpers.HasElements(lodRange))
            throw new ArgumentException(StringResolver.GetString(1490389014));
        // Only exactly empty paths are rejected here. A null Path passes this check, although the
        // message lists both null and empty entries.
        if (lodRange.Any(a => a.Path == string.Empty))
        {
            var missing = string.Join(StringResolver.GetString(1490417470),lodRange.Where(a => string.IsNullOrEmpty(a.Path)).Select(get => get.BaseModelID));
            throw new ArgumentException(StringResolver.GetString(1490389055) + missing);
        }
        // Paths are rewritten in place, so the caller's list is changed when the local render
        // cache is enabled.
        for (int i = 0; i < lodRange.Count(); i++)
            lodRange[i].Path = Desktop.Settings.Instance.UseLocalRenderCache ? TlsUrlRewriter.ResolveLocalPath(lodRange[i].Path, Desktop.Settings.Instance.LocalRenderCachePath) : lodRange[i].Path;
        return new DownloadBatch(lodRange, ct, config);
    }

    public sealed class CacheOptions
    {
        public uint? OptionalId;
    }
}
