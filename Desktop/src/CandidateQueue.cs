using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The 3-D tiles of a TileLoader on their way from the tile service to the renderer. Download
/// threads take the waiting tiles nearest the camera first, those without a bundle before those
/// only to be checked for freshness; processed tiles come back and are handed to the renderer in
/// batches, a tile processed again replacing its loaded copy.
/// </summary>
public sealed class CandidateQueue
{
    private readonly TileLoader loader;

    private readonly Dictionary<TileLoader.TileEntry, Vector3> positions;

    private readonly List<TileLoader.TileEntry> waiting;

    private readonly List<TileLoader.TileEntry> ready = new List<TileLoader.TileEntry>();

    private List<TileLoader.TileEntry> active = new List<TileLoader.TileEntry>();

    public CandidateQueue(List<TileLoader.TileEntry> tiles, RemoteClient client, TileLoader loader)
    {
        this.loader = loader;
        waiting = tiles.ToList();
        positions = tiles.ToDictionary(tile => tile, tile => client.ProjectForward(RemoteClient.ToGeographic(tile.Position)));
    }

    /// <summary>Waiting tiles that have a bundle already.</summary>
    public int GetLowPriorityCount()
    {
        lock (waiting)
        {
            return waiting.Count(tile => tile.Handle.IsBuilt());
        }
    }

    /// <summary>Waiting tiles without a bundle.</summary>
    public int GetHighPriorityCount()
    {
        lock (waiting)
        {
            return waiting.Count(tile => !tile.Handle.IsBuilt());
        }
    }

    /// <summary>The next tile to download, or null when none is waiting.</summary>
    public TileLoader.TileEntry TakeNext()
    {
        lock (waiting)
        {
            TileLoader.TileEntry next = waiting.OrderBy(tile => tile.Handle.IsBuilt()).ThenBy(tile => positions[tile].Distance(loader.Offset)).FirstOrDefault();
            waiting.Remove(next);
            return next;
        }
    }

    /// <summary>Takes a processed tile back for the next batch.</summary>
    public void Enqueue(TileLoader.TileEntry tile)
    {
        lock (ready)
        {
            ready.Add(tile);
        }
    }

    /// <summary>
    /// When tiles came back: the loaded tiles they replace, the tiles to load, the loaded tiles that
    /// stay, and all tiles loaded after the batch.
    /// </summary>
    public bool TryBuildBatchSafe(out List<TileLoader.TileEntry> removed, out List<TileLoader.TileEntry> toLoad, out List<TileLoader.TileEntry> current, out List<TileLoader.TileEntry> next)
    {
        lock (ready)
        {
            toLoad = ready.ToList();
            ready.Clear();
        }
        removed = active.Intersect(toLoad).ToList();
        current = active.Except(removed).ToList();
        next = current.Concat(toLoad).ToList();
        if (toLoad.Count == 0)
        {
            return false;
        }
        active = next;
        return true;
    }
}
