/// <summary>
/// Singly linked node carrying a Vector2D value; Position starts at -1.
/// </summary>
internal sealed class ChainNode
{
    public int Position = -1;
    public ChainNode Next;
    public Vector2D Value;
}
