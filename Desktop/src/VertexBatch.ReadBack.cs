using Vortice.Direct3D11;

public partial class VertexBatch
{
	/// <summary>The bytes of the index buffer, read back through a staging copy.</summary>
	private byte[] saa()
	{
		return ReadBack(indexBuffer);
	}

	/// <summary>The bytes of one vertex stream (in the order added), read back through a staging copy.</summary>
	public byte[] ReadVertexBytes(int stream)
	{
		return ReadBack(VertexBuffers[stream].GetBuffer());
	}

	private static byte[] ReadBack(ID3D11Buffer buffer)
	{
		return GraphicsDevice.Context11.ReadBuffer<byte>(buffer, buffer.Description.ByteWidth);
	}
}
