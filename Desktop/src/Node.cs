/// <summary>
/// One unit of clash work: pair PairIndex, and the first triangles FirstTriangleA and FirstTriangleB of the two meshes' blocks.
/// </summary>
internal struct Node
{
    public int PairIndex;
    public int FirstTriangleA;
    public int FirstTriangleB;
}
