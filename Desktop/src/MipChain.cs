using System;
using System.Runtime.InteropServices;
using Vortice.Direct3D11;
using Vortice.DXGI;

/// <summary>
/// The depth pyramid TaskCuller tests occlusion against: mip 0 holds the scene depth of the last
/// built frame, each further mip a quarter of the one above. MipDownsampler fills it; output is the
/// camera position it was built from, so the culler can tell how far the camera has moved since.
/// </summary>
public sealed class MipChain : IDisposable
{
	/// <summary>Size of mip 0, the number of mips, and 1 once the pyramid holds a frame.</summary>
	[StructLayout(LayoutKind.Sequential, Pack = 16, Size = 16)]
	public struct MipInfo
	{
		public int Width;
		public int Height;
		public int Levels;
		public int IsBuilt;
	}

	public readonly ID3D11Texture2D Texture;

	private readonly ID3D11ShaderResourceView resourceView;

	private readonly ID3D11SamplerState sampler;

	private MipInfo info;

	public Vector34 output;

	public MipChain(int width, int height)
	{
		int levels = 1;
		while (Math.Max(width, height) >> levels > 0)
		{
			levels++;
		}
		info = new MipInfo { Width = width, Height = height, Levels = levels };
		Texture = GraphicsDevice.Device11.CreateTexture2D(new Texture2DDescription
		{
			Width = width,
			Height = height,
			MipLevels = levels,
			ArraySize = 1,
			Format = Format.R32_Float,
			SampleDescription = new SampleDescription(1, 0),
			Usage = ResourceUsage.Default,
			BindFlags = BindFlags.ShaderResource | BindFlags.RenderTarget | BindFlags.UnorderedAccess,
			MiscFlags = ResourceOptionFlags.GenerateMips
		});
		resourceView = GraphicsDevice.Device11.CreateShaderResourceView(Texture);
		sampler = GraphicsDevice.Device11.CreateSamplerState(new SamplerDescription
		{
			Filter = Filter.MinMagMipPoint,
			AddressU = TextureAddressMode.Clamp,
			AddressV = TextureAddressMode.Clamp,
			AddressW = TextureAddressMode.Clamp
		});
	}

	public ID3D11ShaderResourceView GetResourceView() => resourceView;

	public ID3D11SamplerState GetSampler() => sampler;

	public MipInfo GetParams() => info;

	/// <summary>Records that mip 0 now holds the depth seen from camera.</summary>
	internal void MarkBuilt(Vector34 camera)
	{
		info.IsBuilt = 1;
		output = camera;
	}

	public void Dispose()
	{
		resourceView.Dispose();
		sampler.Dispose();
		Texture.Dispose();
	}
}
