using System;
using Vortice.Direct3D11;
using Vortice.DXGI;

/// <summary>
/// A point-cloud tile kept on the GPU for the point-distance comparison: its points (8 bytes each;
/// the source bytes stay until the tile is prepared), their indices sorted into blocks of 64 with
/// each block's bounds, and one byte per point, the comparison's result, which ShaderResource shows
/// the plot pass. The result comes from the comparison's compute pass, for which AllocateBlocks makes
/// room, or from the copy saved on disk (SetPayload).
/// </summary>
public sealed class GpuTileBuffer : VertexBatch, IRenderable
{
	/// <summary>From the tile's point coordinates to the scene.</summary>
	public Matrix4x4 Transform;

	/// <summary>The scene bounds of the tile's points.</summary>
	public BoundingBox2 Bounds;

	public ID3D11ShaderResourceView ShaderResource;

	private byte[] sourceBytes;

	private int sourceLength;

	private BoundingBox2[] blockBounds;

	private ID3D11Buffer payloadBuffer;

	private ID3D11Buffer blockBuffer;

	private ID3D11ShaderResourceView blockView;

	public GpuTileBuffer()
		: base(true)
	{
	}

	public byte[] GetSourceBytes()
	{
		return sourceBytes;
	}

	public void SetSourceBytes(byte[] bytes)
	{
		sourceBytes = bytes;
	}

	public int GetSourceLength()
	{
		return sourceLength;
	}

	public void SetSourceLength(int length)
	{
		sourceLength = length;
	}

	public void SetBlockBounds(BoundingBox2[] bounds)
	{
		blockBounds = bounds;
	}

	/// <summary>The comparison's result, one byte per point, as saved on disk.</summary>
	public void SetPayload(byte[] payload)
	{
		CreatePayload(payload);
	}

	/// <summary>
	/// Room for the comparison: the result, zero until the pass writes it, and per block its bounds
	/// and the nearest model distance found in it, which starts at the comparison distance.
	/// </summary>
	public void AllocateBlocks(int pointCount, int blockCount, float maxDistance)
	{
		float[] blocks = new float[blockCount * 7];
		for (int i = 0; i < blockCount; i++)
		{
			BoundingBox2 box = blockBounds[i];
			blocks[i * 7] = (float)box.Min.X;
			blocks[i * 7 + 1] = (float)box.Min.Y;
			blocks[i * 7 + 2] = (float)box.Min.Z;
			blocks[i * 7 + 3] = (float)box.Max.X;
			blocks[i * 7 + 4] = (float)box.Max.Y;
			blocks[i * 7 + 5] = (float)box.Max.Z;
			blocks[i * 7 + 6] = maxDistance;
		}
		ReleaseBlocks();
		blockBuffer = GraphicsDevice.Device11.CreateBuffer(blocks, BindFlags.ShaderResource | BindFlags.UnorderedAccess);
		blockView = GraphicsDevice.Device11.CreateShaderResourceView(blockBuffer, new ShaderResourceViewDescription(blockBuffer, Format.R32_Float, 0, blocks.Length, BufferExtendedShaderResourceViewFlags.None));
		CreatePayload(new byte[pointCount]);
	}

	private void CreatePayload(byte[] payload)
	{
		ResourceHelper.SafeDispose(ref ShaderResource);
		ResourceHelper.SafeDispose(ref payloadBuffer);
		byte[] padded = new byte[(payload.Length + 3) / 4 * 4];
		Array.Copy(payload, padded, payload.Length);
		payloadBuffer = GraphicsDevice.Device11.CreateBuffer(padded, BindFlags.ShaderResource | BindFlags.UnorderedAccess);
		ShaderResource = GraphicsDevice.Device11.CreateShaderResourceView(payloadBuffer, new ShaderResourceViewDescription(payloadBuffer, Format.R8_UInt, 0, payload.Length, BufferExtendedShaderResourceViewFlags.None));
	}

	private void ReleaseBlocks()
	{
		ResourceHelper.SafeDispose(ref blockView);
		ResourceHelper.SafeDispose(ref blockBuffer);
	}

	public new void Dispose()
	{
		ReleaseBlocks();
		ResourceHelper.SafeDispose(ref ShaderResource);
		ResourceHelper.SafeDispose(ref payloadBuffer);
		base.Dispose();
	}
}
