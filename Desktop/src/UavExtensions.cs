/*
 * Reads a view's hidden structure counter back to the CPU through a temporary 4-byte staging
 * buffer.
 */
using Vortice.Direct3D11;

internal static class UavExtensions
{
	public static int GetCounterValue(this ID3D11UnorderedAccessView view)
	{
		using ID3D11Buffer buffer = GraphicsDevice.Device11.CreateBuffer(4, BindFlags.None, ResourceUsage.Staging, CpuAccessFlags.Read, ResourceOptionFlags.None, 0);
		// The copy writes the 32-bit count at offset 0.
		GraphicsDevice.Context11.CopyStructureCount(buffer, 0, view);
		using Vortice.DataStream dataStream = DeviceContextExtensions.MapBufferForRead(GraphicsDevice.Context11, buffer);
		int result = dataStream.Read<int>();
		GraphicsDevice.Context11.Unmap(buffer);
		return result;
	}
}
