/// <summary>
/// Layout a GridDataBase reader was made for, as its constructor records it.
/// </summary>
internal enum LoadMode
{
    Default,
    Deferred,
    BinaryGrid
}
