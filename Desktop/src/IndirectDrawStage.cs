using System;
using Vortice.Direct3D11;
using Vortice.DXGI;
using WinDX.DXUtils;

/// <summary>
/// The viewport's draw stage: turns the bucket counts the culler wrote into the indirect draw
/// arguments of every bucket and count mode (one 20-byte record per scan key and mode, GetArgsOffset), and
/// keeps the per-item instance data the culler writes (pze).
/// </summary>
public sealed class IndirectDrawStage : IDisposable
{
	/// <summary>The instance data: ItemSize uints per item the culler keeps.</summary>
	public sealed class InstanceDataBuffer : IDisposable
	{
		private readonly ID3D11Buffer buffer;

		private readonly ID3D11ShaderResourceView view;

		private readonly ID3D11UnorderedAccessView unorderedView;

		private readonly int elementCount;

		private bool written;

		public InstanceDataBuffer(int maxItems)
		{
			elementCount = Math.Max(1, maxItems) * ItemSize;
			buffer = GraphicsDevice.Device11.CreateBuffer(elementCount * 4, BindFlags.ShaderResource | BindFlags.UnorderedAccess);
			view = GraphicsDevice.Device11.CreateShaderResourceView(buffer, new ShaderResourceViewDescription(buffer, Format.R32_UInt, 0, elementCount, BufferExtendedShaderResourceViewFlags.None));
			unorderedView = GraphicsDevice.Device11.CreateUnorderedAccessView(buffer, new UnorderedAccessViewDescription(buffer, Format.R32_UInt, 0, elementCount, BufferUnorderedAccessViewFlags.None));
		}

		public ID3D11Buffer GetBuffer() => buffer;

		public ID3D11ShaderResourceView pzv() => view;

		public ID3D11UnorderedAccessView GetUnorderedView() => unorderedView;

		/// <summary>Whether draw arguments were made from it since the last call.</summary>
		public bool ConsumeWritten()
		{
			bool result = written;
			written = false;
			return result;
		}

		internal void MarkWritten() => written = true;

		/// <summary>The instance data seen as items of itemSize uints.</summary>
		public TaskCuller.BucketView AsBucketView(int itemSize) => new TaskCuller.BucketView(elementCount, itemSize, view, unorderedView);

		public void Dispose()
		{
			unorderedView.Dispose();
			view.Dispose();
			buffer.Dispose();
		}
	}

	private enum Kernel
	{
		CSBucketDrawArgs
	}

	private const int ItemSize = 12;

	/// <summary>Scan keys of the bucket counters (two per counter) times two count modes.</summary>
	private const int ArgsRecords = 252 * 2 * 2;

	public InstanceDataBuffer pze;

	private readonly ShaderLibrary<EmptyEnum, EmptyEnum, Kernel> shaders;

	private readonly ID3D11Buffer argsBuffer;

	private readonly ID3D11UnorderedAccessView argsView;

	private readonly ID3D11Buffer constantBuffer;

	private readonly ID3D11Buffer indexBuffer;

	public IndirectDrawStage()
	{
		shaders = new ShaderLibrary<EmptyEnum, EmptyEnum, Kernel>(GraphicsDevice.Device11, "ViewportRenderer.hlsl", "Shaders", StringResolver.GetString(1490419578));
		argsBuffer = GraphicsDevice.Device11.CreateBuffer(ArgsRecords * 20, BindFlags.UnorderedAccess, ResourceUsage.Default, CpuAccessFlags.None, ResourceOptionFlags.DrawIndirectArguments);
		argsView = GraphicsDevice.Device11.CreateUnorderedAccessView(argsBuffer, new UnorderedAccessViewDescription(argsBuffer, Format.R32_UInt, 0, ArgsRecords * 5, BufferUnorderedAccessViewFlags.None));
		constantBuffer = GraphicsDevice.Device11.CreateBuffer(16, BindFlags.ConstantBuffer);
		int[] indices = new int[192 * 3];
		for (int i = 0; i < indices.Length; i++)
		{
			indices[i] = i;
		}
		indexBuffer = GraphicsDevice.Device11.CreateBuffer(indices, BindFlags.IndexBuffer);
	}

	/// <summary>Makes the instance data for up to maxItems items.</summary>
	public void CreateInstanceData(int maxItems)
	{
		ReleaseInstanceData();
		pze = new InstanceDataBuffer(maxItems);
	}

	public void ReleaseInstanceData()
	{
		ResourceHelper.DisposeAndClear(ref pze);
	}

	/// <summary>Writes the draw arguments from the bucket counts (transparent: the see-through pass).</summary>
	public void WriteDrawArgs(ID3D11UnorderedAccessView counts, int countMode, DoubleBufferedStats stats, bool transparent)
	{
		ID3D11DeviceContext context = GraphicsDevice.Context11;
		int[] constants = new int[] { countMode, transparent ? 1 : 0, ItemSize, 0 };
		context.UpdateSubresource(constants, constantBuffer);
		context.CSSetConstantBuffer(0, constantBuffer);
		context.CSSetShader(shaders.GetComputeShader(Kernel.CSBucketDrawArgs));
		context.CSSetUnorderedAccessViews(0, new ID3D11UnorderedAccessView[] { counts, argsView, pze.GetUnorderedView() });
		context.Dispatch((ArgsRecords + 63) / 64, 1, 1);
		context.CSUnsetUnorderedAccessViews(0, 3);
		context.CSUnsetConstantBuffer(0);
		// The first record goes to the statistics buffer next to the culler's counts.
		if (stats.IsReady())
		{
			context.CopySubresourceRegion(stats.GetActiveBuffer(), 0, transparent ? 96 : 64, 0, 0, argsBuffer, 0, new Vortice.Mathematics.Box(0, 0, 0, 20, 1, 1));
		}
		pze.MarkWritten();
	}

	/// <summary>Binds the bucket items and the instance data for the vertex shaders.</summary>
	public void BindVertexResources(TaskCuller.BucketBuffers buckets)
	{
		GraphicsDevice.Context11.VSSetShaderResource(6, buckets.ItemSrv);
		GraphicsDevice.Context11.VSSetShaderResource(7, pze.pzv());
	}

	/// <summary>The index buffer of count mode mode, or null for a mode that draws nothing.</summary>
	public ID3D11Buffer GetIndexBuffer(TaskCuller.ScanRange range, int mode) => mode == 0 ? indexBuffer : null;

	public ID3D11Buffer GetArgsBuffer() => argsBuffer;

	/// <summary>Byte offset of the draw arguments of a scan key and count mode.</summary>
	public static int GetArgsOffset(int key, int mode) => (key * 2 + mode) * 20;

	public void UnbindVertexResources()
	{
		GraphicsDevice.Context11.VSUnsetShaderResources(6, 2);
	}

	public void Dispose()
	{
		ReleaseInstanceData();
		argsView.Dispose();
		argsBuffer.Dispose();
		constantBuffer.Dispose();
		indexBuffer.Dispose();
	}
}
