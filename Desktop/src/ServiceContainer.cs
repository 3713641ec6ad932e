/// <summary>
/// Keeps one pool per type: the map is created lazily, and a later registration replaces an earlier
/// one. Get throws unless a registered pool yields a T, then calls Accept and returns it. Free
/// ignores null, calls Reject, returns the item to its pool and clears the caller's reference.
/// </summary>
internal sealed class ServiceContainer : NodeAllocator
{
    private System.Collections.Generic.IDictionary<System.Type, PoolBase> pools;
    public override void __n7f2b9964635b8fd534dc2044<T>(PoolBase pool) { if (pools == null) { pools = new System.Collections.Generic.Dictionary<System.Type, PoolBase>(); } pools[typeof(T)] = pool; }
      public override T Get<T>()
      {
            T instance = default;
            if (pools != null && pools.TryGetValue(typeof(T), out var pool)) instance = pool.GetValue() as T;
            if (instance == null) throw new System.InvalidOperationException(StringResolver.GetString(1490170248));
            instance.Accept(this);
            return instance;
      }
      public override void Free<T>(ref T item)
      {
            if (item == null) return; item.Reject(this);
            if (pools.TryGetValue(typeof(T), out var pool)) pool.SetValue(item);
            item = default;
      }
}
