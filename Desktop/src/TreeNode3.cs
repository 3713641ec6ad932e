/// <summary>
/// Holds a LongPoint with its EdgeFlags and two node links; construction always leaves Left null
/// and sets Right.
/// </summary>
[Encoding((byte)2)]
[Layout((byte)0)]
internal sealed class TreeNode3
{
    public LongPoint Value;
    public TreeNode3 Left;
    public TreeNode3 Right;
    public EdgeFlags Info;

    public TreeNode3(LongPoint value, EdgeFlags info, TreeNode3 right)
    {
        Value = value;
        Info = info;
        Left = null;
        Right = right;
    }
}
