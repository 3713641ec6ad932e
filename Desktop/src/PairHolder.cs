/// <summary>
/// Holds two LinkedNode references, supplied together to its constructor.
/// </summary>
[Encoding((byte)2)]
[Layout((byte)0)]
internal sealed class PairHolder
{
    public LinkedNode First, Second;

    public PairHolder(LinkedNode first, LinkedNode second)
    {
        First = first;
        Second = second;
    }
}
