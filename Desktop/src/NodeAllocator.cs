/// <summary>
/// Pool the tessellator takes its mesh and sweep objects from (ObjectFactory is the plain one): get
/// hands out an item after its Accept, free gives one back and clears the caller's reference.
/// </summary>
internal abstract class NodeAllocator
{
    public abstract T Get<T>() where T : class, IPoolItem<T>, new();

    public abstract void __n7f2b9964635b8fd534dc2044<T>(PoolBase pool) where T : class, IPoolItem<T>, new();

    public abstract void Free<T>(ref T value) where T : class, IPoolItem<T>, new();
}
