/// <summary>
/// A batch as a loaded point-cloud tile's data (IRenderable): ready once it holds vertices; disposing
/// releases its buffers.
/// </summary>
public partial class VertexBatch : IRenderable
{
	private bool disposed;

	public bool IsReady()
	{
		return VertexCount > 0;
	}

	public bool IsDisposed()
	{
		return disposed;
	}

	public void Dispose()
	{
		ReleaseBuffers();
		disposed = true;
	}
}
