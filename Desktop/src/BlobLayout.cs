/// <summary>What a scene node's blobs hold: a triangle mesh or points.</summary>
public enum BlobLayout
{
	Mesh,
	Points
}
