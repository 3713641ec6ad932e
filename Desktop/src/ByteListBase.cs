using System.Collections.Generic;

/// <summary>
/// IList&lt;byte&gt; that forwards every member to a private List&lt;byte&gt;. It is always
/// writable, and bad indexes throw ArgumentOutOfRangeException from the list.
/// </summary>
internal abstract class ByteListBase : FormattableBase, IList<byte>
{
    private readonly List<byte> list;
    /// <summary>
    /// Capacity only presizes the list, and Count starts at zero. A negative capacity throws.
    /// </summary>
    protected ByteListBase(int capacity)
    {
        list = new List<byte>(capacity);
    }

    /// <summary>
    /// Copies the items, so later changes to the source are not seen. A null collection throws.
    /// </summary>
    protected ByteListBase(IEnumerable<byte> collection)
    {
        list = new List<byte>(collection);
    }

    public int IndexOf(byte item) => list.IndexOf(item);

    public void Insert(int index, byte item)
    {
        list.Insert(index, item);
    }

    public void RemoveAt(int index)
    {
        list.RemoveAt(index);
    }

    public byte this[int index]
    {
        get => list[index];
        set => list[index] = value;
    }

    public void Add(byte item)
    {
        list.Add(item);
    }

    public void Clear()
    {
        list.Clear();
    }

    public bool Contains(byte item) => list.Contains(item);

    public void CopyTo(byte[] array, int arrayIndex)
    {
        list.CopyTo(array, arrayIndex);
    }

    public int Count => list.Count;

    public bool IsReadOnly => false;

    public bool Remove(byte item) => list.Remove(item);

    public IEnumerator<byte> GetEnumerator() => list.GetEnumerator();

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => list.GetEnumerator();
}
