using System;
using System.IO;
using System.Linq;

/// <summary>
/// Records, beside the cached clash graphs of RootDirectory, which elements each graph was built
/// for (the OR of the filter masks built so far) and the distance of the expanded graph, so a run
/// knows when a graph must be built again.
/// </summary>
public sealed class ExtraFileProvider
{
    public readonly string RootDirectory;
    private readonly int length;
    // Index 0: the standard graph, 1: the expanded graph.
    private readonly uint[][] built = new uint[2][];
    private float distance;
    private bool dirty;

    public ExtraFileProvider(string rootDirectory, int length)
    {
        RootDirectory = rootDirectory;
        this.length = length;
    }

    /// <summary>The file the record is kept in.</summary>
    public string GetRecordPath() => Path.Combine(RootDirectory, nameof(ExtraFileProvider));

    /// <summary>
    /// Reads the record if there is one; throws when it is unreadable or was kept for another
    /// element count.
    /// </summary>
    public void Load()
    {
        if (!File.Exists(GetRecordPath()))
            return;
        using (var reader = new BinaryReader(File.OpenRead(GetRecordPath())))
        {
            if (reader.ReadInt32() != length)
                throw new InvalidDataException(GetRecordPath());
            distance = reader.ReadSingle();
            for (int kind = 0; kind < 2; kind++)
                built[kind] = reader.ReadBoolean() ? Enumerable.Range(0, length).Select(i => reader.ReadUInt32()).ToArray() : null;
        }
    }

    /// <summary>
    /// True when the graph of this kind was never built, was built at another distance (expanded),
    /// or misses an element that either mask now holds.
    /// </summary>
    public bool HasChanged(float threshold, bool expanded, uint[] bits, uint[] mask)
    {
        var covered = built[expanded ? 1 : 0];
        if (covered == null || (expanded && threshold != distance))
            return true;
        for (int i = 0; i < Math.Min(covered.Length, bits.Length); i++)
        {
            if ((bits[i] != 0 || (i < mask.Length && mask[i] != 0)) && covered[i] == 0)
                return true;
        }
        return bits.Length > covered.Length;
    }

    public void Update(uint[] bits, uint[] mask, bool expanded, double d)
    {
        int kind = expanded ? 1 : 0;
        if (expanded && (float)d != distance)
            built[kind] = null;
        var covered = built[kind] ?? new uint[length];
        for (int i = 0; i < covered.Length; i++)
            covered[i] |= (i < bits.Length ? bits[i] : 0U) | (i < mask.Length ? mask[i] : 0U);
        built[kind] = covered;
        if (expanded)
            distance = (float)d;
        dirty = true;
    }

    /// <summary>
    /// Writes the record when it changed and returns its path, or null when there was nothing to
    /// write.
    /// </summary>
    public string Close()
    {
        if (!dirty)
            return null;
        Directory.CreateDirectory(RootDirectory);
        using (var writer = new BinaryWriter(File.Create(GetRecordPath())))
        {
            writer.Write(length);
            writer.Write(distance);
            foreach (var covered in built)
            {
                writer.Write(covered != null);
                foreach (var value in covered ?? new uint[0])
                    writer.Write(value);
            }
        }
        dirty = false;
        return GetRecordPath();
    }

    public void Delete()
    {
        if (File.Exists(GetRecordPath()))
            File.Delete(GetRecordPath());
        built[0] = built[1] = null;
        dirty = false;
    }
}
