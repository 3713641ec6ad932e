/*
 * Keeps a growable array of references alongside a separate count, and only the first count slots
 * can be read. Capacity grows to powers of two, GrowIfFull is left protected for derived classes
 * that append, and the struct enumerator walks the list through the bounds-checked indexer.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal abstract class ReferenceList<T> : IReadOnlyList<T>, IEnumerable<T>, IEnumerable, IReadOnlyCollection<T>
    where T : class
{
    protected T[] items;
    protected int count;

    public ReferenceList()
    {
        items = Array.Empty<T>();
    }

    public ReferenceList(int capacity)
    {
        items = new T[capacity];
    }

    public T this[int index]
    {
        get
        {
            // Casting to uint turns a negative index into a huge value, so this one comparison
            // rejects both negative indexes and indexes at or past count.
            if ((uint) index >= (uint) count)
                throw new ArgumentOutOfRangeException(StringResolver.GetString(1490407805));
            return items[index];
        }
    }

    public int Count => count;

    public int GetCapacity()
    {
        return items.Length;
    }

    public void EnsureCapacity(int value)
    {
        if (value <= items.Length)
            return;

        // Requests are rounded up to a power of two, so asking for 5 allocates 8 and asking for 8
        // allocates exactly 8; only the first count items are copied across.
        value = (int) RoundUpToPowerOfTwo((uint) value);
        var destinationArray = new T[value];
        if (count > 0)
            Array.Copy(items, destinationArray, count);
        items = destinationArray;
    }

    private static uint RoundUpToPowerOfTwo(uint v)
    {
        // Decrementing first keeps exact powers of two unchanged; the shifts then copy the top set
        // bit into every lower bit, so 5 becomes 4, then 7, and adding one gives 8.
        --v;
        v |= v >> 1;
        v |= v >> 2;
        v |= v >> 4;
        v |= v >> 8;
        v |= v >> 16;
        return v + 1U;
    }

    public void Reserve(int value)
    {
        EnsureCapacity(value);
    }

    protected void GrowIfFull()
    {
        if (count + 1 <= items.Length)
            return;

        // An empty list starts at four slots and a full one doubles, so 4 becomes 8.
        var size = items.Length == 0 ? 4 : 2 * items.Length;
        EnsureCapacity(size);
    }

    public virtual void Clear2()
    {
        count = 0;
    }

    public Enumerator2 CreateEnumerator()
    {
        return new Enumerator2(this);
    }

    IEnumerator<T> IEnumerable<T>.GetEnumerator()
    {
        return new Enumerator2(this);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return new Enumerator2(this);
    }

    internal struct Enumerator2 : IEnumerator<T>, IEnumerator, IDisposable
    {
        private readonly ReferenceList<T> list;
        private int index;
        private T current;

        public Enumerator2(ReferenceList<T> list)
        {
            this.list = list;
            index = 0;
            current = default;
        }

        public T Current => current;

        object IEnumerator.Current => current;

        public void Dispose()
        {
        }

        public bool MoveNext()
        {
            // The count is read again on every call, so the enumerator sees items added or removed
            // after it started.
            var size = list.count;
            if ((uint) index < (uint) size)
            {
                current = list[index];
                ++index;
                return true;
            }

            return MoveToEnd(size);
        }

        private bool MoveToEnd(int size)
        {
            index = size + 1;
            current = default;
            return false;
        }

        public void Reset()
        {
            index = 0;
            current = default;
        }
    }
}
