using Vortice.Direct3D11;

public partial class VertexBatch
{
	/// <summary>The bytes of the index buffer, read back through a staging copy.</summary>
	private byte[] saa()
	{
		int size = indexBuffer.Description.ByteWidth;
		byte[] bytes = new byte[size];
		using (ID3D11Buffer staging = GraphicsDevice.Device11.CreateBuffer(size, BindFlags.None, ResourceUsage.Staging, CpuAccessFlags.Read))
		{
			DeviceContextExtensions.CopyResourceFrom(GraphicsDevice.Context11, indexBuffer, staging);
			using (Vortice.DataStream stream = DeviceContextExtensions.MapBufferForRead(GraphicsDevice.Context11, staging))
			{
				stream.ReadRange(bytes, 0, size);
			}
			GraphicsDevice.Context11.Unmap(staging);
		}
		return bytes;
	}
}
