/*
 * A List of disposable items whose own Dispose calls Dispose on each item in list order without
 * clearing the list.
 */
using System;
using System.Collections.Generic;

public sealed class Collection<T0> : List<T0>, IDisposable where T0 : IDisposable
{
    public Collection()
    {
    }

    public Collection(IEnumerable<T0> items) 
    {
        AddRange(items);
    }

    public void Dispose()
    {
        foreach (T0 item in this)
        {
            item.Dispose();
        }
    }
}
