/*
 * Turns a tile request into a saved bundle of meshes from a remote 3D tileset service.
 * ProcessRequest walks the root tileset and any nested tilesets to collect the contents matching
 * the requested position. It skips the rebuild when a hash of their URIs matches the last build.
 * Otherwise BuildContentLookup downloads and parses each content file in parallel, and the meshes
 * are grouped into atlases and written out. All requests share one TilesetSession, which is loaded
 * on first use and supplies the path used in content URLs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading.Tasks;
using Desktop.GoogleTiles;
using System.Threading;
using System.Collections.Concurrent;
using Newtonsoft.Json;
using System.Net.Http;

public sealed class TilesetLoader
{
    private string base_api_url;
    private Vector2D lon;
    private Vector2D lat;

    TilesetSession Ts;
    WebFetcher Api = new WebFetcher();
    /// <summary>
    /// Nested tilesets cached by URL segment; entries are never removed.
    /// </summary>
    ConcurrentDictionary<string, Tileset> MemoryA = new ConcurrentDictionary<string, Tileset>();

    /// <summary>
    /// lon pairs epsg*35 with Geometry.ScaleForDiagonal of it and feeds the bounding-box check
    /// point; lat pairs epsg/3600 with its scale and is the overlap extent for content.
    /// </summary>
    public TilesetLoader(string im3d_id, TilesetSession session, double epsg)
    {
        base_api_url = im3d_id;
        double outer = epsg * 35;
        double outerScale = Geometry.ScaleForDiagonal(outer);
        lon = new Vector2D(outerScale, outer);
        double inner = epsg / 3600;
        double innerScale = Geometry.ScaleForDiagonal(inner);
        lat = new Vector2D(innerScale, inner);
        Ts = session;
    }

    public void ProcessRequest(TileLoader.TileEntry entry)
    {
        if (entry.Handle.IsFresh())
            return;

        Vector2D position = entry.Position;
        Vector3 center = RemoteClient.ToGeographic(position);

        List<TileContent> tileContents = CollectContents(center, position);
        // Folds the URIs in traversal order: one URI with hash h gives 213091287 ^ (213091287*117
        // + h), so the same URIs in another order hash differently.
        long tileHash = 213091287L;

        foreach (TileContent tc in tileContents)
        {
            tileHash = tileHash ^ (tileHash * 117 + tc.uri.GetHashCode());
        }

        if (entry.Handle.WasBuiltFrom(tileHash))
        {
            entry.Handle.Renew();
            return;
        }

        // cacheTime is the smallest max-age among the downloads and is recorded with the URIs that
        // failed to load.
        IDictionary<int, TileBinding> elementMap = BuildContentLookup(tileContents, entry.Key, out TimeSpan cacheTime, out List<string> failedUris);
        List<PageAtlas> atlases = ImageGrouping.BuildGroups(elementMap, entry.Key);

        TileBundleWriter writer = new TileBundleWriter(center, atlases, elementMap, tileContents, false, false);
        writer.Save(entry.Key);

        // Respond to query
        entry.Handle.RecordBuild(cacheTime, tileHash, failedUris);
    }

    public List<TileContent> CollectContents(Vector3 referencePoint, Vector2D g)
    {
        // Double-checked lock on the session so only one thread loads the root tileset when
        // several requests arrive first.
        if (!Ts.IsLoaded)
        {
            lock (Ts)
            {
                if (!Ts.IsLoaded)
                {
                    RefreshSession();
                }
            }
        }

        Tileset tileset = Ts.Tileset;
        List<TileContent> tcs = new List<TileContent>();

        // The walk fills tcs in place; an empty result throws, so callers never get an empty list.
        getContentsInBoundingVolumeWithEpsg_iter(ref tcs, tileset.root, referencePoint, g);

        if (tcs.Count == 0)
        {
            throw new Exception("No Tile Content was returned ");
        }
        
        return tcs;
    }

    public IDictionary<int, TileBinding> BuildContentLookup(List<TileContent> tileContents, string outputDirectory, out TimeSpan maxAge, out List<string> failedUris)
    {
        ConcurrentDictionary<int, TileBinding> elementMap = new ConcurrentDictionary<int, TileBinding>();
        ConcurrentDictionary<string, bool> failed = new ConcurrentDictionary<string, bool>();
        int totalElements = 0;
        int i = 0;
        TimeSpan maxAge_TEMP = TimeSpan.MaxValue;
        object writeLock = new object();
        Parallel.ForEach(tileContents, tc =>
        {
            // Each item gets a distinct number from 1 upward, so temporary file names inside
            // outputDirectory never collide.
            int j = Interlocked.Increment(ref i);
            string path = outputDirectory + @"\" + j.ToString() + ".b3dm";

            TimeSpan saveCacheTime = DownloadFile(tc.uri, path);

            // Keeps the minimum max-age; starting at TimeSpan.MaxValue lets the first download
            // always replace it.
            lock (writeLock) { 
                maxAge_TEMP = saveCacheTime < maxAge_TEMP ? saveCacheTime : maxAge_TEMP;
            }

            List<MeshData> dict = new List<MeshData>();
            List<string> errors = new List<string>();
            try
            {
                // The file is deleted even if loading throws; the exception still leaves
                // Parallel.ForEach inside an AggregateException.
                dict = GltfMeshLoader.LoadMeshes(path, out tc.Translation, out errors);
            }
            finally
            {
                // delete b3dm file
                try { File.Delete(path); }
                catch { }
            }

            foreach (MeshData e in dict)
            {
                TileBinding newElement = new TileBinding(e, tc);
                int k = Interlocked.Increment(ref totalElements);
                elementMap.TryAdd(k, newElement);
            }
            
            foreach (string s in errors) {
                failed[s] = true;
            }

        });
        maxAge = maxAge_TEMP;
        failedUris = failed.Keys.ToList();
        
        if (elementMap.Count == 0)
        {
            throw new Exception("No Tile Content was returned ");
        }
            
       return elementMap;
    }



    void getContentsInBoundingVolumeWithEpsg_iter(ref List<TileContent> responses, Tile current, Vector3 referencePoint, Vector2D g)
    {

        Vector3 checkPoint = new Vector3(1500, lon.X, lon.Y);
        if (!Geometry.IsInsideOrientedBox(referencePoint, current.boundingVolume.box, checkPoint)) { return; }
       
        // Nodes with children only recurse; their own content, if any, is never collected.
        if (current.children != null)
        {
            foreach (Tile child in current.children)
            {
                getContentsInBoundingVolumeWithEpsg_iter(ref responses, child, referencePoint, g);
            }
        }
        else if (current.content != null)
        {
            if (current.content.Is3dData)
            {
                // The first three box values are converted with RemoteClient.ToGeocentric and only
                // their XY part is compared with the requested position using the inner extent.
                Vector3 corner = RemoteClient.ToGeocentric(new Vector3(current.boundingVolume.box[0], current.boundingVolume.box[1], current.boundingVolume.box[2]));
                Vector2D z = corner.XY;
                if (Geometry.Overlaps(z, g, lat))
                {
                    current.content.ParentTile = current;
                    responses.Add(current.content);
                    return;
                }
            }
            else
            {
                // Content that is not 3D data is loaded as a nested tileset and its root is walked
                // with the same point and extents.
                Tileset child = LoadTileset(current.content.uri);
                getContentsInBoundingVolumeWithEpsg_iter(ref responses, child.root, referencePoint, g);
            }
        }
    }

    public void RefreshSession()
    {
        DateTime temp = DateTime.Now;
        Tileset tileset = FetchRootTileset();
        Ts.Load(tileset, temp);
    }

    string generateURL(string urlSegment)
    {
        string output;
        // Segments already containing /t/ get only the id; others get /t/ plus the base path, e.g.
        // /a with basePath b gives TileHost + /a/t/b?id= + the id.
        if (urlSegment.Contains("/t/"))
        {
            output = Desktop.Settings.Instance.TileHost + urlSegment + "?id=" + base_api_url;
        }
        else
        {
            output = Desktop.Settings.Instance.TileHost + urlSegment + "/t/" + Ts.basePath + "?id=" + base_api_url;
        }
        return output;
    }

    HttpResponseMessage NewHttpRequest(string urlSegment)
    {
        if (!Ts.IsExpired())
        {
            lock (Ts)
            {
                if (!Ts.IsExpired())
                {
                    RefreshSession();
                }
            }
        }

        string uri = generateURL(urlSegment);
        HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, new Uri(uri));
        return Api.SendEnsuringSuccess(request);
    }

    public Tileset LoadTileset(string urlSegment)
    {
        if(MemoryA.TryGetValue(urlSegment, out Tileset ins))
        {
            return ins;
        }

        string jsonString = NewHttpRequest(urlSegment).Content.ReadAsStringAsync().GetAwaiter().GetResult();
        Tileset tileset = Newtonsoft.Json.JsonConvert.DeserializeObject<Tileset>(jsonString);

        MemoryA[urlSegment] = tileset;

        return tileset;
    }

    TimeSpan DownloadFile(string request, string path)
    {
        HttpResponseMessage response = NewHttpRequest(request);

        using (var outputFileStream = System.IO.File.Create(path))
        {
            response.Content.ReadAsStreamAsync().ConfigureAwait(false).GetAwaiter().GetResult().CopyTo(outputFileStream);
        };
        // Responses without a Cache-Control max-age count as valid for seven days.
        TimeSpan? temp = response.Headers.CacheControl?.MaxAge;
        return temp ?? TimeSpan.FromDays(7);
    }

    public Tileset FetchRootTileset()
    {
        // Built directly, not through generateURL, because basePath exists only after this result
        // is loaded into the session.
        string uri = Desktop.Settings.Instance.TileHost + "/tileset_json_multiple?id=" + base_api_url;

        HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, new Uri(uri));
        return Newtonsoft.Json.JsonConvert.DeserializeObject<Tileset>(Api.SendRequest(request).Content.ReadAsStringAsync().GetAwaiter().GetResult());
    }
}
