using Vortice.Direct3D11;
using WinDX.DXUtils;

/// <summary>
/// Classifies the scene items against the clip planes (inside, cut, outside) into their item
/// states, so the culler can skip clipped items and send cut ones to the clipping shaders.
/// </summary>
public sealed class ItemClipClassifier
{
	private enum Kernel
	{
		CSClipItems
	}

	private readonly ShaderLibrary<EmptyEnum, EmptyEnum, Kernel> shaders = new ShaderLibrary<EmptyEnum, EmptyEnum, Kernel>(GraphicsDevice.Device11, "ViewportRenderer.hlsl", "Shaders", StringResolver.GetString(1490419578));

	private readonly ID3D11Buffer constantBuffer = ShaderHelper.CreateConstantBuffer<PathBuilder>(GraphicsDevice.Device11);

	public void ClassifyItems(Containers scene, ItemStateBuilder.ItemStateBuffer states, ColorOverlayState.ShaderBuffer overlay, ClipVolume clip)
	{
		ID3D11DeviceContext context = GraphicsDevice.Context11;
		ShaderHelper.UpdateConstantBuffer(context, constantBuffer, clip.ComputeClip(true, Matrix4x4.Identity()).Item1);
		context.CSSetConstantBuffer(0, constantBuffer);
		context.CSSetShader(shaders.GetComputeShader(Kernel.CSClipItems));
		context.CSSetShaderResources(0, new ID3D11ShaderResourceView[] { scene.GetBoundsView(), scene.GetPlacementView(), scene.GetIdView(), scene.GetSlotView(), overlay.ShaderView });
		context.CSSetUnorderedAccessView(0, states.Uav);
		context.Dispatch((scene.GetItemCount() + 63) / 64, 1, 1);
		context.CSUnsetUnorderedAccessView(0);
		context.CSUnsetShaderResources(0, 5);
		context.CSUnsetConstantBuffer(0);
	}
}
