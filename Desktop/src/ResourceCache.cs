using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Desktop;

/// <summary>
/// The clash files of the open context, kept in a folder of their own under the data folder: the
/// bundle manifest listing the models' packages as clusters (each package holds its elements'
/// boxes, seven floats a box, under its manifest entry), the graphs CollisionSolver builds over
/// them (NavMapWriter, NavMapIO), and an index of every file written there.
/// </summary>
internal static class ResourceCache
{
    public static NavMapWriter GetCacheLocation()
    {
        return new NavMapWriter(Path.Combine(AppState.GetDataFolder(), nameof(ResourceCache), PathHelper.ComputeUrlToken(Settings.Context.Handle)));
    }

    private static string BundlePath(NavMapWriter writer) => Path.Combine(writer.DataDirectory, StringResolver.GetString(1490415860) + StringResolver.GetString(1490416607));

    /// <summary>
    /// Writes the bundle manifest of the tiles: one cluster per model package, its boxes starting at
    /// the model's id offset; the bounds cover every box (relative to origin) grown by grow.
    /// </summary>
    public static BundleResult PrepareBundle(string workingDirectory, NavMapWriter writer, List<TileRecord> tiles, Vector3 origin, float grow, CancellationToken token)
    {
        BundleResult bundle = new BundleResult
        {
            Id = tiles.Count,
            Resolution = grow,
            Name = workingDirectory,
            Label = Settings.Context.Handle,
            Origin = origin,
            Items = tiles.OrderBy(tile => tile.Level).Select(tile => new CacheEntry3 { lai = tile.Position, FirstBoxIndex = tile.Level, BoxCount = tile.Id, ArchivePath = tile.GetSecondaryKey(), ArchiveKey = tile.BaseKey }).ToList(),
        };
        BoundingBox2 bounds = new BoundingBox2();
        foreach (RotatedBox box in NavMapIO.BuildSamples(bundle).Where(box => box != null))
        {
            token.ThrowIfCancellationRequested();
            BoundingBox2 boxBounds = box.GetBounds();
            bounds.Extend(boxBounds.Min + origin);
            bounds.Extend(boxBounds.Max + origin);
        }
        Vector3 margin = new Vector3(grow, grow, grow);
        bundle.Bounds = new BoundingBox2(bounds.Min - margin, bounds.Max + margin);

        XElement root = new XElement(StringResolver.GetString(1490415860),
            new XAttribute(StringResolver.GetString(1490415772), bundle.Label),
            new XAttribute(StringResolver.GetString(1490415807), bundle.Name),
            new XAttribute(StringResolver.GetString(1490415697), bundle.Origin.ToString()),
            new XAttribute(StringResolver.GetString(1490415742), bundle.Id),
            new XAttribute(StringResolver.GetString(1490415630), bundle.Bounds.Min + " " + bundle.Bounds.Max),
            new XAttribute(StringResolver.GetString(1490415980), bundle.Resolution.ToString(System.Globalization.CultureInfo.InvariantCulture)),
            bundle.Items.Select(item => new XElement(StringResolver.GetString(1490415618),
                new XAttribute(StringResolver.GetString(1490415985), item.lai.ToString()),
                new XAttribute(StringResolver.GetString(1490415638), item.FirstBoxIndex),
                new XAttribute(StringResolver.GetString(1490415655), item.BoxCount),
                new XAttribute(StringResolver.GetString(1490415675), item.ArchivePath),
                new XAttribute(StringResolver.GetString(1490416591), item.ArchiveKey))));
        Directory.CreateDirectory(writer.DataDirectory);
        root.Save(BundlePath(writer));
        SaveIndex(new List<string> { BundlePath(writer) });
        return bundle;
    }

    /// <summary>The standard graph of the bundle's boxes; throws BuildException when it failed to build.</summary>
    public static AdjacencyGraph BuildResultOrThrow(NavMapWriter writer, List<TileRecord> tiles, CancellationToken token)
    {
        token.ThrowIfCancellationRequested();
        return NavMapIO.LoadNavGraph(writer, NavMapIO.ReadManifest(BundlePath(writer)).Items, false).GetGraph();
    }

    /// <summary>The expanded graph (boxes grown by the clearance) of the bundle's boxes.</summary>
    public static AdjacencyGraph BuildSummary(NavMapWriter writer, List<TileRecord> tiles, CancellationToken token)
    {
        token.ThrowIfCancellationRequested();
        return NavMapIO.LoadNavGraph(writer, NavMapIO.ReadManifest(BundlePath(writer)).Items, true).GetGraph();
    }

    /// <summary>
    /// True when the standard graph on file was built over exactly these tiles' packages; the
    /// writer then points at it.
    /// </summary>
    public static bool TryUpdate(string workingDirectory, List<TileRecord> tiles, ref NavMapWriter writer)
    {
        string header = Path.Combine(writer.DataDirectory, CsrGraph.DescribeNodeKind(NodeKind.Standard) + StringResolver.GetString(1490416607));
        if (!File.Exists(BundlePath(writer)) || IsStale(header))
        {
            return false;
        }
        HashSet<string> packages = new HashSet<string>(NavMapIO.ReadManifest(BundlePath(writer)).Items.Select(item => item.ArchivePath));
        if (!packages.SetEquals(tiles.Select(tile => tile.GetSecondaryKey())))
        {
            return false;
        }
        writer.FallbackDirectory = Path.Combine(writer.DataDirectory, CsrGraph.DescribeNodeKind(NodeKind.Standard));
        return true;
    }

    /// <summary>A graph header is stale when it is missing, of an older version or marks a failed build.</summary>
    public static bool IsStale(string header)
    {
        return !File.Exists(header) || NavMapIO.ReadHeader(header).HasError;
    }

    /// <summary>
    /// The bounds of the manifest at source, through its copy at target (made again when source is
    /// newer); copied, when given, hears of each copy.
    /// </summary>
    public static BoundingBox2 ReadManifest(Action<string> copied, string source, string target)
    {
        if (!File.Exists(target) || File.GetLastWriteTimeUtc(source) > File.GetLastWriteTimeUtc(target))
        {
            File.Copy(source, target, true);
            SaveIndex(new List<string> { target });
            copied?.Invoke(target);
        }
        return NavMapIO.ReadManifest(target).Bounds;
    }

    /// <summary>Records files written to the cache, one path a line, once each.</summary>
    public static void SaveIndex(List<string> files)
    {
        string index = Path.Combine(AppState.GetDataFolder(), nameof(ResourceCache), nameof(SaveIndex));
        Directory.CreateDirectory(Path.GetDirectoryName(index));
        HashSet<string> known = new HashSet<string>(File.Exists(index) ? File.ReadAllLines(index) : new string[0]);
        File.AppendAllLines(index, files.Where(file => file != null && known.Add(file)));
    }
}
