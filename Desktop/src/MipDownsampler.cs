using System;
using Vortice.Direct3D11;

/// <summary>
/// Builds the depth pyramid (MipChain) of a frame from its depth buffer: a multisampled depth is
/// first resolved into mip 0 by ShaderCollection's CSMsaa4Resolve kernel, a single-sampled one is
/// copied; the further mips are generated from mip 0.
/// </summary>
public sealed class MipDownsampler : IDisposable
{
	private ID3D11UnorderedAccessView targetView;

	private MipChain target;

	public void Build(RenderTargetSet targets)
	{
		MipChain chain = targets.GetExtent();
		ID3D11DeviceContext context = GraphicsDevice.Context11;
		if (targets.GetSampleDescription().Count > 1)
		{
			if (target != chain)
			{
				ResourceHelper.DisposeAndClear(ref targetView);
				targetView = GraphicsDevice.Device11.CreateUnorderedAccessView(chain.Texture);
				target = chain;
			}
			MipChain.MipInfo info = chain.GetParams();
			context.CSSetShader(ShaderCollection.GetInstance().Shaders.GetComputeShader(ShaderCollection.ComputeStage.CSMsaa4Resolve));
			context.CSSetShaderResource(0, targets.GetShaderView());
			context.CSSetUnorderedAccessView(0, targetView);
			context.Dispatch((info.Width + 7) / 8, (info.Height + 7) / 8, 1);
			context.CSUnsetUnorderedAccessView(0);
			context.CSUnsetShaderResource(0);
		}
		else
		{
			context.CopySubresourceRegion(chain.Texture, 0, 0, 0, 0, targets.GetTexture(), 0);
		}
		context.GenerateMips(chain.GetResourceView());
		chain.MarkBuilt(RenderSettings.GetInverseViewMatrix().TransformPoint(Vector3.Zero()).ToFloatVector());
	}

	public void Dispose()
	{
		ResourceHelper.DisposeAndClear(ref targetView);
		target = null;
	}
}
