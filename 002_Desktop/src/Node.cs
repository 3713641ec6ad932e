/// <summary>
/// One unit of clash work: pair kzp, and the first triangles kzq and kzr of the two meshes' blocks.
/// </summary>
internal struct Node
{
    public int kzp;
    public int kzq;
    public int kzr;
}
