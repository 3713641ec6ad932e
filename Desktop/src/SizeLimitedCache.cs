using System;
using System.Collections.Generic;

public sealed class SizeLimitedCache
{
    private int usedSize;
    private Dictionary<int, VertexBatch> entries = new Dictionary<int, VertexBatch>();
    /// <summary>
    /// The limit is 10 * 1024^2 = 10,485,760 size units.
    /// </summary>
    private readonly int maxSize = 10 * (int)Math.Pow(1024.0, 2.0);

    public SizeLimitedCache()
    {
    }

    public void Clear()
    {
        entries.Clear();
        usedSize = 0;
    }

    public bool Contains(int key)
    {
        return entries.ContainsKey(key);
    }

    public bool TryGet(int key, out VertexBatch batch)
    {
        return entries.TryGetValue(key, out batch);
    }

    public bool WouldExceedLimit(int size)
    {
        return usedSize + size > maxSize;
    }

    /// <summary>
    /// Adding a key that is already present does nothing, and its size is not counted again. If the
    /// new size would push usage over the limit, the whole cache is emptied instead of evicting
    /// entries one at a time. A single batch larger than the limit is still stored.
    /// </summary>
    public void Add(int key, VertexBatch batch, int size)
    {
        if (!Contains(key))
        {
            if (WouldExceedLimit(size))
            {
                Clear();
            }

            entries.Add(key, batch);
            usedSize = usedSize + size;
        }
    }
}
