using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

/// <summary>
/// The record kept beside a 3-D tile's bundle (TileLoader.TileEntry.Handle): until when the bundle
/// stays fresh, the hash of the tile contents it was built from, and the attributions of those
/// contents. TilesetLoader rebuilds a bundle only when it is stale and its contents changed.
/// </summary>
public sealed class MeshBuilder
{
    private readonly string path;

    private Record record;

    public MeshBuilder(string bundlePath)
    {
        path = bundlePath + "." + nameof(MeshBuilder);
        if (File.Exists(path))
        {
            record = JsonConvert.DeserializeObject<Record>(File.ReadAllText(path));
        }
    }

    /// <summary>The bundle has been built.</summary>
    public bool IsBuilt()
    {
        return record != null;
    }

    /// <summary>The bundle is built and still fresh.</summary>
    public bool IsFresh()
    {
        return record != null && record.Expires > DateTime.UtcNow;
    }

    /// <summary>The bundle was built from contents of this hash.</summary>
    public bool WasBuiltFrom(long hash)
    {
        return record != null && record.Hash == hash;
    }

    /// <summary>The unchanged bundle stays fresh for as long as it did after its build.</summary>
    public void Renew()
    {
        record.Expires = DateTime.UtcNow + record.MaxAge;
        Save();
    }

    /// <summary>Records a new build: its freshness, content hash and attributions.</summary>
    public void RecordBuild(TimeSpan maxAge, long hash, List<string> attributions)
    {
        record = new Record { MaxAge = maxAge, Expires = DateTime.UtcNow + maxAge, Hash = hash, Attributions = attributions };
        Save();
    }

    /// <summary>The attributions of the tile's contents, blank ones left out.</summary>
    public List<string> GetUrlsWithoutPathAndFilename()
    {
        return record == null ? new List<string>() : record.Attributions.Select(text => text.Trim()).Where(text => text.Length > 0).ToList();
    }

    private void Save()
    {
        File.WriteAllText(path, JsonConvert.SerializeObject(record));
    }

    private sealed class Record
    {
        public TimeSpan MaxAge;

        public DateTime Expires;

        public long Hash;

        public List<string> Attributions;
    }
}
