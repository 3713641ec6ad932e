using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A set of ids kept by value: the first id sits inline and a second moves the set into a HashSet.
/// Add returns the set to store back, so callers always write the result over their copy; the
/// default value is the empty set.
/// </summary>
internal struct IdSet<T> : IEnumerable<T>
{
    private readonly T single;
    private readonly bool hasSingle;
    private readonly HashSet<T> many;

    public IdSet(T item)
    {
        single = item;
        hasSingle = true;
        many = null;
    }

    private IdSet(HashSet<T> items)
    {
        single = default(T);
        hasSingle = false;
        many = items;
    }

    public IdSet<T> Add(T item)
    {
        if (many != null)
        {
            many.Add(item);
            return this;
        }
        if (!hasSingle)
            return new IdSet<T>(item);
        if (EqualityComparer<T>.Default.Equals(single, item))
            return this;
        return new IdSet<T>(new HashSet<T> { single, item });
    }

    public IEnumerator<T> GetEnumerator()
    {
        if (many != null)
            return many.GetEnumerator();
        return ((IEnumerable<T>)(hasSingle ? new[] { single } : new T[0])).GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
