/*
 * Holds items in a plain array until Sort runs, after which new items go to a Heap. PeekMax and
 * PopMax take the last entry of the sorted index array and return the heap's top instead when
 * comparison(heapTop, arrayTop) is true. Handles from Add tell the two stores apart: negative
 * values address array slots, non-negative ones belong to the heap.
 */
using System;

internal sealed class SortedCollection<T0> where T0 : class 
{
    private Heap<T0>.Comparison2 comparison;
    private Heap<T0> heap;
    /// <summary>
    /// items itself is never reordered; order maps sorted position to an index in items, and the
    /// entry at count − 1 is served first.
    /// </summary>
    private T0[] items;
    private int[] order;
    private int count, capacity;
    private bool sorted;

    public SortedCollection(int initialCapacity, Heap<T0>.Comparison2 comparison)
    {
        this.comparison = comparison;
        heap = new Heap<T0>(initialCapacity, comparison);
        items = new T0[initialCapacity];
        count = 0;
        capacity = initialCapacity;
        sorted = false;
    }

    public bool IsEmpty()
    {
        return count == 0 && heap.quf();
    }

    #region sorting

    private static void Swap(ref int first, ref int second)
    {
        int swap = first; first = second; second = swap;
    }

    private struct SortRange
    {
        internal int Start, End;
    }

    /// <summary>
    /// Quicksort over the order array with a pivot picked by a linear congruential generator. The
    /// larger side is pushed and the smaller one continues in the loop, and ranges of at most
    /// eleven entries are finished by insertion sort.
    /// </summary>
    public void Sort()
    {
        int i, j, pivot, left, right;
        System.Collections.Generic.Stack<SortRange> stack =
            new System.Collections.Generic.Stack<SortRange>();
        uint seed = 2016473283;

        left = 0; right = count-1;
        order = new int[count + 1];
        for (i = left, j = 0; i <= right; ++i, ++j)
            order[i] = j;

        stack.Push(new SortRange { Start = left, End = right });

        while(stack.Count > 0)
        {
            SortRange cst = stack.Pop();
            left = cst.Start;
            right = cst.End;
            while (right > left + 10)
            {
                seed = seed * 1539415821 + 1;
                i = left + (int)(seed % (right - left + 1));
                j = order[i];
                order[i] = order[left];
                order[left] = j;

                i = (left - 1);
                j = right + 1;

                for (pivot = order[left]; ; )
                {
                    ++i;
                    if (comparison(items[order[i]] , items[pivot]))
                    {
                        do { --j; } while (!comparison(items[pivot] , items[order[j]]));

                        Swap(ref order[i], ref order[j]);
                        if (i >= j) break;
                    }
                }

                Swap(ref order[i], ref order[j]);
                if ((i - left) < (right - j))
                {
                    stack.Push(new SortRange { Start = j + 1, End = right }); right = i - 1;
                }
                else
                {
                    stack.Push(new SortRange { Start = left, End = (i - 1) }); left = j + 1;
                }
            }

            for (i = left + 1; i <= right; ++i)
            {
                pivot = order[i];
                j = i;
                while (j > left && !comparison(items[pivot ],items[order[j - 1]]))
                {
                    order[j] = order[j - 1]; --j;
                }
                order[j] = pivot;
            }
        }

        // From here capacity is pinned to count, and every later Add goes to the heap.
        capacity = count;
        sorted = true;
        heap.Heapify();
    }

    public Handle2 Add(T0 item)
    {
        if (sorted)
            return heap.quj(item);

        // When the new count reaches capacity the array doubles; adding a fourth item with
        // capacity 4 grows it to 8 before storing at index 3.
        int i = count, newCount = ++count;
        if ( newCount >= capacity )
        {
            capacity <<= 1;
            Array.Resize(ref items, capacity);
        }
        items[i] =  item;
        // Slot i is encoded as −(i + 1), so slot 0 becomes −1 and cannot collide with the
        // non-negative heap handles.
        return new Handle2 { Value = -(i + 1) };
    }

    public T0 PopMax()
    {
        if (count == 0)
            return heap.quk();

        T0 retval = items[order[count - 1]];
        if (!heap.quf())
        {
            T0 cand = heap.Peek();
            if (comparison(cand, retval))
                return heap.quk();
        }

        while (--count > 0 && items[order[count - 1]] == null) ;

        return retval;
    }

    public T0 PeekMax()
    {
        if (count == 0)
            return heap.Peek();

        T0 retval = items[order[count - 1]];
        if (!heap.quf())
        {
            T0 cand = heap.Peek();
            if (comparison(cand, retval))
                return cand;
        }

        return retval;
    }

    public void Remove(Handle2 handle)
    {
        int i = handle.Value;
        if (i >= 0)
        {
            heap.qum(handle);
            return;
        }
        // Removal only clears the slot; count shrinks only while the topmost slots are empty.
        i = -(i + 1);
        items[i] = null;
        while (count > 0 && items[order[count - 1]] == null) --count;
    }
    #endregion
}
