/*
 * A pooled list of LinkedNode objects. Rent reuses the node already in slot count, resetting its
 * key, data, links and tag, or else creates a node and stores it there, and in both cases raises
 * the owner's Level.
 */
using System.Runtime.CompilerServices;

internal sealed class PooledEntryCache : ReferenceList<LinkedNode>
{
    public static bool IsPoolingEnabled = true;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public LinkedNode Rent(LongPoint key, SceneNode owner)
    {
        GrowIfFull();
        LinkedNode result = items[count];
        if (result == null)
        {
            result = (items[count] = new LinkedNode(key, owner));
        }
        else
        {
            result.Key = key;
            result.Data = owner;
            // Prev and Next point at the node itself, so a freshly rented node forms a one-element
            // ring.
            result.Prev = result;
            result.Next = result;
            result.Tag = null;
        }
        count++;
        owner.Level++;
        return result;
    }
}
