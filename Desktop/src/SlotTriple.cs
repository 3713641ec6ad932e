/// <summary>
/// Stores three SlotItem references in a three-element array, in constructor order.
/// </summary>
internal sealed class SlotTriple
{
    public SlotItem[] Items = new SlotItem[3];

    public SlotTriple(SlotItem first, SlotItem second, SlotItem third)
    {
        Items[0] = first;
        Items[1] = second;
        Items[2] = third;
    }
}
