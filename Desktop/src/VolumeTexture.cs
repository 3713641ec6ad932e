/*
 * Pairs a volume texture taken from a DistanceAdvisor with a shader resource view, and holds a
 * CameraBuffer built from the offset translation times the source's transform.
 */
using System;
using Vortice.Direct3D11;
using Vortice.Direct3D12;
using Vortice.DXGI;

public sealed class VolumeTexture : IDisposable
{
	private readonly DistanceAdvisor source;
	public CameraBuffer Data;
	public ID3D11Texture3D Texture;
	public ID3D11ShaderResourceView ShaderView;

	public VolumeTexture(DistanceAdvisor volumeSource, Vector3 offset)
	{
		source = volumeSource;
		Data = new CameraBuffer(Matrix4x4.Translation(offset) * volumeSource.Transform);
	}

	public void Dispose()
	{
		// Texture is the source's own texture object, so disposing here disposes it for the source
		// as well.
		this.Texture?.Dispose();
		this.ShaderView?.Dispose();
	}

	public void CreateView()
	{
		// The view is created at most once, and only after the source can calculate and holds a
		// texture; otherwise the call does nothing.
		if (this.ShaderView != null || !source.CanCalculate || source.Texture == null)
		{
			return;
		}
		this.Texture = source.Texture;
		this.ShaderView = GraphicsDevice.Device11.CreateShaderResourceView(this.Texture);
	}

	public void SyncAndCreateView()
	{
		// Blocks until the source signals ReadyEvent. The CreateView call that follows may still
		// do nothing.
		source.ReadyEvent.WaitOne();
		this.CreateView();
	}

	public long GetSizeInMegabytes()
	{
		if (this.Texture == null)
		{
			return 0L;
		}
		// Multiplies width, height and depth and divides by 1,048,576, truncating, so 512×512×256
		// gives 64.
		return checked((long)unchecked(this.Texture.Description.Width * Texture.Description.Height * Texture.Description.Depth / 1024 / 1024));
	}
}
