/*
 * Holds one LongPoint with links to a previous and next node, a depth and a list of child nodes.
 */
using System.Collections.Generic;

[Encoding(2)]
[Layout(0)]
internal sealed class ItemNode
{
    public ItemNode Previous;
    public ItemNode Next;
    public LongPoint Item;
    public int Depth;
    public List<ItemNode> Children;
    public ItemNode(LongPoint item)
    {
        Item = item;
    }
}
