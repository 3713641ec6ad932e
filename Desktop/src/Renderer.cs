using System;
using Vortice.Direct3D;
using Vortice.Direct3D11;
using Vortice.DXGI;

/// <summary>
/// Draws the item windows the trackers hand out (StreamingBufferPair): each item is an instance of
/// one meshlet, whose vertex shader reads its triangles from the scene buffers. Also keeps the
/// picking target the culler marks the items under the pick rays in.
/// </summary>
public sealed class Renderer : IDisposable
{
	public enum VertexShader
	{
		VSStreamed,
		VSStreamedClip
	}

	public enum PixelShader
	{
		PSStreamed,
		PSStreamedClip
	}

	public enum ComputeShader
	{
	}

	/// <summary>
	/// Draw arguments of a tracker's two windows (DrawIndexedInstancedIndirect, 20 bytes each):
	/// the forward window at offset 0, the backward one at 20.
	/// </summary>
	public sealed class RenderResources : IDisposable
	{
		public readonly ID3D11Buffer IndirectArgs = GraphicsDevice.Device11.CreateBuffer(40, BindFlags.None, ResourceUsage.Default, CpuAccessFlags.None, ResourceOptionFlags.DrawIndirectArguments);

		public void Dispose()
		{
			IndirectArgs.Dispose();
		}
	}

	/// <summary>One uint per item, set by the culler for the items a pick ray passes.</summary>
	public sealed class PickingTarget : IDisposable
	{
		public readonly ID3D11Buffer Buffer;

		public readonly ID3D11UnorderedAccessView Uav;

		public PickingTarget(int count)
		{
			Buffer = GraphicsDevice.Device11.CreateBuffer(count * 4, BindFlags.UnorderedAccess | BindFlags.ShaderResource);
			Uav = GraphicsDevice.Device11.CreateUnorderedAccessView(Buffer, new UnorderedAccessViewDescription(Buffer, Format.R32_UInt, 0, count, BufferUnorderedAccessViewFlags.None));
		}

		public void Dispose()
		{
			Uav.Dispose();
			Buffer.Dispose();
		}
	}

	/// <summary>Indices a meshlet draws: up to 192 triangles (MeshClusterWriter.MaxTrianglesPerCluster).</summary>
	private const int IndicesPerItem = 192 * 3;

	public readonly ShaderLibrary<VertexShader, PixelShader, ComputeShader> yyw;

	public PickingTarget PickTarget;

	private readonly ID3D11Buffer indexBuffer;

	private readonly ID3D11Buffer constantBuffer;

	public Renderer()
	{
		yyw = new ShaderLibrary<VertexShader, PixelShader, ComputeShader>(GraphicsDevice.Device11, "ViewportRenderer.hlsl", "Shaders", StringResolver.GetString(1490419578));
		int[] indices = new int[IndicesPerItem];
		for (int i = 0; i < indices.Length; i++)
		{
			indices[i] = i;
		}
		indexBuffer = GraphicsDevice.Device11.CreateBuffer(indices, BindFlags.IndexBuffer);
		constantBuffer = GraphicsDevice.Device11.CreateBuffer(16, BindFlags.ConstantBuffer);
	}

	/// <summary>A new scene: the picking target is sized to its items.</summary>
	public void SetScene(Containers scene)
	{
		ResourceHelper.DisposeAndClear(ref PickTarget);
		PickTarget = new PickingTarget(Math.Max(1, scene.GetItemCount()));
	}

	/// <summary>Writes the draw arguments of the tracker's windows.</summary>
	public void WriteDrawArgs(StreamingBufferPair tracker)
	{
		int[] args = new int[]
		{
			IndicesPerItem, Math.Max(0, tracker.Left.End - tracker.Left.Start), 0, 0, 0,
			IndicesPerItem, Math.Max(0, tracker.Right.End - tracker.Right.Start), 0, 0, 0
		};
		GraphicsDevice.Context11.UpdateSubresource(args, tracker.Parameters.IndirectArgs);
	}

	/// <summary>
	/// Draws the items of a window from item start on, in steps of step (-1: backwards); reverse
	/// takes the backward window's arguments.
	/// </summary>
	public void DrawStreamed(ShaderLibrary<VertexShader, PixelShader, ComputeShader> shaders, ID3D11Buffer args, int start, int step, bool reverse, ClipVolume clip)
	{
		bool clipped = clip.PlaneCount() > 0;
		ID3D11DeviceContext context = GraphicsDevice.Context11;
		int[] constants = new int[] { start, step, clipped ? 1 : 0, 0 };
		context.UpdateSubresource(constants, constantBuffer);
		context.VSSetConstantBuffer(1, constantBuffer);
		context.VSSetShader(shaders.GetVertexShader(clipped ? VertexShader.VSStreamedClip : VertexShader.VSStreamed));
		context.PSSetShader(shaders.GetPixelShader(clipped ? PixelShader.PSStreamedClip : PixelShader.PSStreamed));
		context.IASetInputLayout(null);
		context.IASetPrimitiveTopology(PrimitiveTopology.TriangleList);
		context.IASetIndexBuffer(indexBuffer, Format.R32_UInt, 0);
		context.DrawIndexedInstancedIndirect(args, reverse ? 20 : 0);
		context.IASetIndexBuffer(null, Format.R32_UInt, 0);
	}

	public void Dispose()
	{
		ResourceHelper.DisposeAndClear(ref PickTarget);
		indexBuffer.Dispose();
		constantBuffer.Dispose();
	}
}
