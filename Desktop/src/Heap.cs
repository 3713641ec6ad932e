using System;

/// <summary>
/// Binary heap that pops the item no later than all others by Comparison2. Each item keeps the
/// handle Insert gave it until it leaves, so it can be removed from anywhere.
/// </summary>
internal sealed class Heap<T> where T : class
{
    /// <summary>True when first comes out no later than second.</summary>
    public delegate bool Comparison2(T first, T second);

    private readonly Comparison2 comparison;

    // nodes: heap position (from 1) -> handle; items and positions: handle -> item and position.
    private int[] nodes;
    private T[] items;
    private int[] positions;
    private int size, handles, freeHandle;
    private bool ordered;

    public Heap(int initialCapacity, Comparison2 comparison)
    {
        this.comparison = comparison;
        int capacity = Math.Max(initialCapacity, 1) + 1;
        nodes = new int[capacity];
        items = new T[capacity];
        positions = new int[capacity];
    }

    /// <summary>Empty.</summary>
    public bool quf()
    {
        return size == 0;
    }

    /// <summary>Orders the items inserted so far; later inserts keep the order as they come.</summary>
    public void Heapify()
    {
        for (int i = size / 2; i >= 1; i--)
        {
            Down(i);
        }
        ordered = true;
    }

    /// <summary>Insert.</summary>
    public Handle2 quj(T item)
    {
        int handle = freeHandle;
        if (handle != 0)
        {
            freeHandle = positions[handle];
        }
        else
        {
            handle = ++handles;
        }
        if (handle >= items.Length || size + 1 >= nodes.Length)
        {
            int capacity = items.Length * 2;
            Array.Resize(ref nodes, capacity);
            Array.Resize(ref items, capacity);
            Array.Resize(ref positions, capacity);
        }
        int position = ++size;
        nodes[position] = handle;
        items[handle] = item;
        positions[handle] = position;
        if (ordered)
        {
            Up(position);
        }
        return new Handle2 { Value = handle };
    }

    /// <summary>Takes out the first item; null when empty.</summary>
    public T quk()
    {
        if (size == 0)
        {
            return null;
        }
        T item = items[nodes[1]];
        qum(new Handle2 { Value = nodes[1] });
        return item;
    }

    /// <summary>The first item, left in place; null when empty.</summary>
    public T Peek()
    {
        return size == 0 ? null : items[nodes[1]];
    }

    /// <summary>Removes the item of the handle.</summary>
    public void qum(Handle2 handle)
    {
        int h = handle.Value;
        int position = positions[h];
        int last = nodes[size--];
        if (position <= size)
        {
            nodes[position] = last;
            positions[last] = position;
            if (position > 1 && comparison(items[last], items[nodes[position / 2]]))
            {
                Up(position);
            }
            else
            {
                Down(position);
            }
        }
        items[h] = null;
        positions[h] = freeHandle;
        freeHandle = h;
    }

    private void Up(int position)
    {
        int handle = nodes[position];
        while (position > 1)
        {
            int parent = nodes[position / 2];
            if (comparison(items[parent], items[handle]))
            {
                break;
            }
            nodes[position] = parent;
            positions[parent] = position;
            position /= 2;
        }
        nodes[position] = handle;
        positions[handle] = position;
    }

    private void Down(int position)
    {
        int handle = nodes[position];
        while (true)
        {
            int child = position * 2;
            if (child > size)
            {
                break;
            }
            if (child < size && comparison(items[nodes[child + 1]], items[nodes[child]]))
            {
                child++;
            }
            if (comparison(items[handle], items[nodes[child]]))
            {
                break;
            }
            nodes[position] = nodes[child];
            positions[nodes[position]] = position;
            position = child;
        }
        nodes[position] = handle;
        positions[handle] = position;
    }
}
