using System;
using Vortice.Direct3D11;
using Vortice.DXGI;
using WinDX.DXUtils;

/// <summary>
/// Builds the per-item state of a scene: one uint per item combining its overlay slot (hidden,
/// coloured) and its clip class (ItemClipClassifier), read by the culler, picking and snapping.
/// </summary>
public sealed class ItemStateBuilder
{
	/// <summary>The item states: suc items, in Buffer, seen through sue (and written through Uav).</summary>
	public sealed class ItemStateBuffer : IDisposable
	{
		public readonly int suc;

		public readonly ID3D11Buffer Buffer;

		public readonly ID3D11ShaderResourceView sue;

		public readonly ID3D11UnorderedAccessView Uav;

		public ItemStateBuffer(int count)
		{
			suc = count;
			int elements = Math.Max(1, count);
			Buffer = GraphicsDevice.Device11.CreateBuffer(elements * 4, BindFlags.ShaderResource | BindFlags.UnorderedAccess);
			sue = GraphicsDevice.Device11.CreateShaderResourceView(Buffer, new ShaderResourceViewDescription(Buffer, Format.R32_UInt, 0, elements, BufferExtendedShaderResourceViewFlags.None));
			Uav = GraphicsDevice.Device11.CreateUnorderedAccessView(Buffer, new UnorderedAccessViewDescription(Buffer, Format.R32_UInt, 0, elements, BufferUnorderedAccessViewFlags.None));
		}

		public void Dispose()
		{
			Uav.Dispose();
			sue.Dispose();
			Buffer.Dispose();
		}
	}

	private enum Kernel
	{
		CSItemState
	}

	private readonly ShaderLibrary<EmptyEnum, EmptyEnum, Kernel> shaders = new ShaderLibrary<EmptyEnum, EmptyEnum, Kernel>(GraphicsDevice.Device11, "ViewportRenderer.hlsl", "Shaders", StringResolver.GetString(1490419578));

	public ItemStateBuffer BuildItemStates(Containers scene, ID3D11ShaderResourceView overlay)
	{
		ItemStateBuffer states = new ItemStateBuffer(scene.GetItemCount());
		ID3D11DeviceContext context = GraphicsDevice.Context11;
		context.ClearUnorderedAccessView(states.Uav, new Vortice.Mathematics.Int4(0));
		context.CSSetShader(shaders.GetComputeShader(Kernel.CSItemState));
		context.CSSetShaderResources(0, new ID3D11ShaderResourceView[] { scene.GetBoundsView(), scene.GetPlacementView(), scene.GetIdView(), scene.GetSlotView(), overlay });
		context.CSSetUnorderedAccessView(0, states.Uav);
		context.Dispatch((scene.GetItemCount() + 63) / 64, 1, 1);
		context.CSUnsetUnorderedAccessView(0);
		context.CSUnsetShaderResources(0, 5);
		return states;
	}
}
