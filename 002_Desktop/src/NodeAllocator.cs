/// <summary>
/// Pool the tessellator takes its mesh and sweep objects from (ObjectFactory is the plain one): get
/// hands out an item after its Accept, free gives one back and clears the caller's reference.
/// </summary>
internal abstract class NodeAllocator
{
    public abstract T __nce56902a32f9d09931a28a44<T>() where T : class, IPoolItem<T>, new();

    public abstract void __n7f2b9964635b8fd534dc2044<T>(PoolBase pool) where T : class, IPoolItem<T>, new();

    public abstract void __nddccaab62ba226d51d9aa00f<T>(ref T value) where T : class, IPoolItem<T>, new();
}
