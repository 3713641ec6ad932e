/// <summary>
/// Where SortedCollection keeps an item: -(index+1) in its sorted array, otherwise a Heap handle.
/// </summary>
internal struct Handle2
{
    public int Value;
}
