/*
 * Pools PairHolder objects by slot, so a rent reuses any holder already stored at the current
 * position.
 */
using System.Runtime.CompilerServices;

internal sealed class SegmentPool : ReferenceList<PairHolder>
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public PairHolder Rent(LinkedNode first, LinkedNode second)
    {
        GrowIfFull();
        PairHolder pair = items[count];
        // An empty slot gets a new holder that is stored for reuse, while a reused holder has both
        // nodes overwritten.
        if (pair == null)
        {
            pair = new PairHolder(first, second);
            items[count] = pair;
        }
        else
        {
            pair.First = first;
            pair.Second = second;
        }
        count++;
        return pair;
    }
}
