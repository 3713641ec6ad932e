/// <summary>
/// Which clash graph a file set holds: the standard graph of touching boxes, or the expanded graph
/// of boxes grown by the clearance distance.
/// </summary>
public enum NodeKind
{
    Standard,
    Expanded,
}
