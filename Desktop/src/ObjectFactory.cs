/*
 * Creates each requested item with Activator, passes this allocator to its Accept, and on Free
 * only clears the caller's reference.
 */
using System;

internal sealed class ObjectFactory : NodeAllocator
{
    public override T Get<T>()
    {
        T item = Activator.CreateInstance<T>();
        ((IPoolItem<T>)(object)item).Accept(this);
        return item;
    }

    public override void __n7f2b9964635b8fd534dc2044<T>(PoolBase pool) { }

    public override void Free<T>(ref T value)
    {
        value = default;
    }
}
