/*
 * Pairs a MeshData source with its TileContent, both set by the constructor.
 */
using Desktop.GoogleTiles;

public sealed class TileBinding
{
    public MeshData Source;
    public TileContent Content;
    public TileBinding(MeshData source, TileContent content)
    {
        Source = source;
        Content = content;
    }
}
