using System;
using Vortice.Direct3D;
using Vortice.Direct3D11;
using Vortice.DXGI;

/// <summary>
/// Keeps the scene's targets bound for the renderables, which bind them again through
/// RenderableState.BindTargets after passes of their own, and draws a scene texture that cannot be
/// copied into the output as a full-screen quad (ShaderCollection's textured screen quad).
/// </summary>
public sealed class RenderStateTracker : IDisposable
{
	private Texture2DDescription description;

	private ID3D11DepthStencilView boundDepth;

	private ID3D11RenderTargetView boundTarget;

	private ID3D11Texture2D source;

	private ID3D11ShaderResourceView sourceView;

	private ID3D11SamplerState sampler;

	/// <summary>
	/// True when the scene texture has to be drawn into the output (DrawFullScreenQuad) rather than copied or
	/// resolved: its format is not the output's R8G8B8A8.
	/// </summary>
	public bool MustDrawSceneTexture;

	/// <summary>The scene targets were made anew with this description.</summary>
	public void OnSceneTargetsCreated(Texture2DDescription sceneDescription)
	{
		description = sceneDescription;
		MustDrawSceneTexture = sceneDescription.Format != Format.R8G8B8A8_UNorm;
		ForgetBoundTargets();
	}

	/// <summary>Forgets the bound targets, so the next BindSceneTargets binds them.</summary>
	public void ForgetBoundTargets()
	{
		boundDepth = null;
		boundTarget = null;
	}

	/// <summary>The frame starts over: the targets are unbound until the next BindSceneTargets.</summary>
	public void UnbindTargets()
	{
		ForgetBoundTargets();
		GraphicsDevice.Context11.OMSetRenderTargets((ID3D11RenderTargetView)null, null);
	}

	/// <summary>Binds the scene targets with a viewport of the scene size, unless they are bound.</summary>
	public void BindSceneTargets(ID3D11DepthStencilView depth, ID3D11RenderTargetView target)
	{
		if (depth == boundDepth && target == boundTarget)
		{
			return;
		}
		GraphicsDevice.Context11.OMSetRenderTargets(target, depth);
		GraphicsDevice.Context11.RSSetViewport(0f, 0f, description.Width, description.Height);
		boundDepth = depth;
		boundTarget = target;
	}

	/// <summary>Draws texture over the bound target as a full-screen quad.</summary>
	public void DrawFullScreenQuad(ID3D11Texture2D texture)
	{
		if (texture != source)
		{
			ResourceHelper.DisposeAndClear(ref sourceView);
			sourceView = GraphicsDevice.Device11.CreateShaderResourceView(texture);
			source = texture;
		}
		if (sampler == null)
		{
			sampler = GraphicsDevice.Device11.CreateSamplerState(new SamplerDescription
			{
				Filter = Filter.MinMagMipLinear,
				AddressU = TextureAddressMode.Clamp,
				AddressV = TextureAddressMode.Clamp,
				AddressW = TextureAddressMode.Clamp
			});
		}
		ShaderCollection shaders = ShaderCollection.GetInstance();
		ID3D11DeviceContext context = GraphicsDevice.Context11;
		context.IASetInputLayout(null);
		context.IASetPrimitiveTopology(PrimitiveTopology.TriangleStrip);
		context.VSSetShader(shaders.Shaders.GetVertexShader(ShaderCollection.VertexStage.VSTexturedScreenQuad));
		context.PSSetShader(shaders.Shaders.GetPixelShader(ShaderCollection.PixelStage.PSTexturedScreenQuad));
		context.PSSetSampler(0, sampler);
		context.PSSetShaderResource(0, sourceView);
		context.Draw(4, 0);
		context.PSSetShaderResource(0, null);
	}

	public void Dispose()
	{
		ResourceHelper.DisposeAndClear(ref sourceView);
		ResourceHelper.DisposeAndClear(ref sampler);
		source = null;
	}
}
