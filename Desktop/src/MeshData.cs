/// <summary>
/// One mesh of a 3-D tile as the glTF and Draco readers give it: positions, texture coordinates,
/// triangle indices and the tile's encoded image.
/// </summary>
public sealed class MeshData
{
    public Vector34[] PositionData;

    public Float2[] UvData;

    public int[] Indices;

    public byte[] imageData;
}
