internal sealed class ServiceContainer : NodeAllocator
{
    private System.Collections.Generic.IDictionary<System.Type, PoolBase> pools;
    /// <summary>
    /// The map is created on first registration; registering again for the same type replaces the
    /// earlier pool.
    /// </summary>
    public override void Register<T>(PoolBase pool) { if (pools == null) { pools = new System.Collections.Generic.Dictionary<System.Type, PoolBase>(); } pools[typeof(T)] = pool; }
      public override T Resolve<T>()
      {
            T instance = default;
            if (pools != null && pools.TryGetValue(typeof(T), out var pool)) instance = pool.__nce56902a32f9d09931a28a44() as T;
            // Throws when no pool is registered for T or when the pool returns something that is
            // not a T.
            if (instance == null) throw new System.InvalidOperationException(StringResolver.GetString(1490170248));
            instance.__n68f5b5ded1f491b9034d137c(this);
            return instance;
      }
      public override void Release<T>(ref T item)
      {
            // Released items are only handed back when a pool for T exists; the caller's reference
            // is always cleared. Calling this before any Register throws, because pools is still
            // null.
            if (item == null) return; item.__na309f248c484e9f6e581ec59(this);
            if (pools.TryGetValue(typeof(T), out var pool)) pool.__nddccaab62ba226d51d9aa00f(item);
            item = default;
      }
}
