using System.Threading;

/// <summary>
/// A node's geometry as the model cache reads it (MipChainCache): its blobs in the cache files
/// (positions, ids and triangles of a mesh; positions, ids and colours of points), its placement,
/// the element ids it holds and its placed surface area (Weight, measured once), and the vertex data
/// once loaded. TotalMemoryKb: what all loaded nodes take.
/// </summary>
public partial class SceneNode2
{
	public BlobLayout Kind;

	public TextureFile BaseBlob;

	public TextureFile DetailBlob;

	public TextureFile UpperBlob;

	public TextureFile LowerBlob;

	public CameraBuffer Transform;

	public int[] Indices;

	public float Weight;

	public CacheBase LoadedStream;

	public static int TotalMemoryKb;

	public BlobLayout GetKind()
	{
		return Kind;
	}

	/// <summary>Adds the node's loaded blobs to TotalMemoryKb.</summary>
	public void AddToMemoryTotal()
	{
		TextureFile third = Kind == BlobLayout.Mesh ? UpperBlob : LowerBlob;
		Interlocked.Add(ref TotalMemoryKb, (BaseBlob.GetByteSize() + DetailBlob.GetByteSize() + third.GetByteSize()) / 1024);
	}
}
