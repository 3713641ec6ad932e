/// <summary>
/// The self-referencing constraint plus new() lets a pool create a fresh T with the parameterless
/// constructor.
/// </summary>
internal interface IPoolItem<T> where T : class, IPoolItem<T>, new() {
void Accept(NodeAllocator allocator);
void Reject(NodeAllocator allocator);
}
