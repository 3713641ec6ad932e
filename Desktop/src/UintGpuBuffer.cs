/*
 * Owns a Direct3D 11 buffer of 32-bit unsigned integers that can serve as a vertex buffer, a
 * shader resource and an unordered-access target. The constructor makes its vertex binding and
 * shader view once.
 */
using System.Windows;
using Vortice.Mathematics;

using Vortice.Direct3D11;
using Vortice.DXGI;
using gfx = System.Runtime.CompilerServices;
using reg = System.Runtime.InteropServices;

public sealed class UintGpuBuffer : System.IDisposable
{
	public readonly int Length;
	private readonly ID3D11Buffer buffer;
	private readonly VertexBufferBinding binding;
    private readonly ID3D11ShaderResourceView shaderView;
    public UintGpuBuffer(int count)
	{
		// Every element starts at the same fixed value before upload.
		uint[] values = new uint[count]; for (int i = 0; i < values.Length; i++) {values[i] = 2139095039u;}
		var viewDesc = new ShaderResourceViewDescription() { Format = Format.R32_UInt, ViewDimension = Vortice.Direct3D.ShaderResourceViewDimension.Buffer, Buffer = new BufferShaderResourceView() { NumElements = values.Length } };
		Length = count;
        buffer = GraphicsDevice.Device11.CreateBuffer<uint>(values, BindFlags.VertexBuffer | BindFlags.ShaderResource | BindFlags.UnorderedAccess);
		// The stride comes from the size of the R32_UInt format, 4 bytes per element.
		binding = new VertexBufferBinding(buffer, FormatExtensions.GetBytesPerPixel(Format.R32_UInt), 0);
        shaderView = GraphicsDevice.Device11.CreateShaderResourceView(buffer, viewDesc);
    }
	public void Dispose()
	{
		buffer?.Dispose(); shaderView?.Dispose();
	}
	/// <summary>
	/// Makes a new unordered-access view on each call. Dispose does not release it, so the caller
	/// owns it.
	/// </summary>
	public ID3D11UnorderedAccessView CreateUnorderedView()
	{
		var viewDesc = new UnorderedAccessViewDescription() {Format = Format.R32_UInt, ViewDimension = UnorderedAccessViewDimension.Buffer, Buffer = new BufferUnorderedAccessView() {NumElements = Length }};
		return GraphicsDevice.Device11.CreateUnorderedAccessView(buffer, viewDesc);
	}
	public void BindToSlot(int slot) { DeviceContextExtensions.SetVertexBuffer(GraphicsDevice.Context11, slot, binding); }
	public void BindComputeResource(int slot) { GraphicsDevice.Context11.CSSetShaderResource(slot, shaderView); }
}
