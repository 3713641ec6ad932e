/*
 * Generates line segments on the GPU with compute shaders and draws them without reading counts
 * back to the CPU. PrepareDispatch turns a caller's count buffer into indirect dispatch arguments.
 * GenerateCutlines then goes through six buckets; for each one with work it uploads the constants,
 * resets the draw arguments, dispatches a compute shader that writes segments into the binding's
 * buffer, and hands the draw-argument buffer to a callback. RenderCutlines sets up line-list
 * drawing and passes a callback that draws those segments straight from that buffer, with the
 * compute, vertex and pixel stages sharing one constant buffer.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Vortice;
using Vortice.Direct3D;
using Vortice.Direct3D11;
using Vortice.DXGI;

public sealed class CutlineGenerator : IDisposable
{
	public delegate void ResultCallback(ID3D11Buffer buffer);

	public enum CS
	{
		CS_PrepareDispatch,
		CS_GenerateCutlines1,
		CS_GenerateCutlines7,
		CS_GenerateCutlinesLines1,
		CS_GenerateCutlinesLines7,
	}

	public enum PS
	{
		PS_Cutlines,
	}

	public enum VS
	{
		VS_Cutlines,
	}

	/// <summary>
	/// Wraps a caller-owned buffer so it can serve as the compute output through a UAV and as
	/// vertex input for drawing. Dispose releases only the view and the layout, never the buffer
	/// itself.
	/// </summary>
	public sealed class CutlineBinding : IDisposable
	{
		public readonly int SegmentCount;

		public readonly ID3D11UnorderedAccessView OutputView;

		public readonly ID3D11InputLayout InputLayout;

		public readonly VertexBufferBinding VertexBuffer;

		public CutlineBinding(ID3D11Buffer buffer, Format format, ShaderInputSignature signature)
		{
			// Each element is one endpoint and a segment takes two. With an 8-byte format, a
			// 4096-byte buffer gives 512 elements and 256 segments, and that count becomes
			// SegmentCapacity.
			int elementSize = FormatHelper.GetBitsPerPixel(format) / 8;
			int elementCount = (int)((long)BufferExtensions.GetByteWidth(buffer) / elementSize);
			SegmentCount = elementCount / 2;
			OutputView = GraphicsDevice.Device11.CreateUnorderedAccessView(buffer, new UnorderedAccessViewDescription(buffer, format, 0, elementCount, BufferUnorderedAccessViewFlags.None));
			this.InputLayout = D3D11BufferExtensions.CreateInputLayout(GraphicsDevice.Device11, new InputElementDescription[1]
			{
				new InputElementDescription(StringResolver.GetString(1490390038), 0, format, 0)
			}, signature);
			// The vertex stride is 8 bytes, the size of one element of a 64-bit format.
			this.VertexBuffer = new VertexBufferBinding(buffer, 8, 0);
		}

		public void Dispose()
		{
			OutputView.Dispose();
			this.InputLayout.Dispose();
		}
	}

	/// <summary>
	/// Pairs a binding with its generator so the callback passed to GenerateCutlines can reach both
	/// the vertex data and the draw arguments.
	/// </summary>
	private sealed class DrawContext
	{
		public CutlineBinding View;
		public CutlineGenerator Owner;

		internal void DrawIndirect(ID3D11Buffer buffer)
		{
			DeviceContextExtensions.SetVertexBuffer(GraphicsDevice.Context11, 0, this.View.VertexBuffer);
			// The vertex and instance counts come from the GPU-written draw-argument buffer, not
			// from the CPU.
			GraphicsDevice.Context11.DrawInstancedIndirect(this.Owner.drawArgsBuffer, 0);
			// Slot 0 is cleared after the draw because Direct3D 11 won't keep one resource bound
			// as both a vertex buffer and a UAV. GenerateCutlines rebinds this buffer as output
			// for the next bucket.
			VertexBufferBinding empty = default(VertexBufferBinding);
			empty.SetBuffer(null);
			DeviceContextExtensions.SetVertexBuffer(GraphicsDevice.Context11, 0, empty);
		}
	}

	/// <summary>
	/// Fixed at 448 bytes, a multiple of 16 as constant buffers require. UpdateSubresource uploads
	/// the whole struct, and the compute, vertex and pixel stages all read it.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 16, Size = 448)]
	private struct ShaderConstants
	{
		public CameraBuffer Transform;

		public CameraBuffer Projection;

		public CameraBuffer ViewMatrix;

		public PathBuilder Offset;

		public int TotalSegments;

		public int DispatchCount;

		/// <summary>
		/// StartIndex, EndIndex and DispatchCount are rewritten for each bucket. The other fields
		/// are set once per GenerateCutlines call.
		/// </summary>
		public int StartIndex;

		public int EndIndex;

		public float LineWidth;

		public int Quality;

		public int SegmentCapacity;
	}

	public readonly ShaderLibrary<VS, PS, CS> Shaders;

	private readonly ID3D11Buffer constantBuffer;

	private ShaderConstants constants;

	private readonly ID3D11Buffer dispatchArgsBuffer;

	private readonly ID3D11UnorderedAccessView dispatchArgsView;

	private readonly ID3D11Buffer drawArgsBuffer;

	private readonly ID3D11UnorderedAccessView drawArgsView;

	/// <summary>
	/// Copied into the constants only when GenerateCutlines runs, so a new value takes effect on
	/// the next call.
	/// </summary>
	private int quality;

	public CutlineGenerator()
	{
		this.Shaders = CreateShaders();
		this.constantBuffer = D3D11BufferExtensions.CreateBuffer(GraphicsDevice.Device11, default(ShaderConstants), BindFlags.ConstantBuffer);
		this.constants = default(ShaderConstants);
		// 54 uints hold 18 indirect dispatch argument sets of three uints, or 12 bytes, each.
		int num = 54;
		this.dispatchArgsBuffer = GraphicsDevice.Device11.CreateBuffer(num * 4, BindFlags.UnorderedAccess, ResourceUsage.Default, CpuAccessFlags.None, ResourceOptionFlags.DrawIndirectArguments, 0);
		this.dispatchArgsView = GraphicsDevice.Device11.CreateUnorderedAccessView(this.dispatchArgsBuffer, new UnorderedAccessViewDescription(this.dispatchArgsBuffer, Format.R32_UInt, 0, num, BufferUnorderedAccessViewFlags.None));
		// 20 bytes, or five uints. DrawInstancedIndirect reads the first four: vertex count,
		// instance count, start vertex and start instance.
		this.drawArgsBuffer = GraphicsDevice.Device11.CreateBuffer(20, BindFlags.UnorderedAccess, ResourceUsage.Default, CpuAccessFlags.None, ResourceOptionFlags.DrawIndirectArguments, 0);
		this.drawArgsView = GraphicsDevice.Device11.CreateUnorderedAccessView(this.drawArgsBuffer, new UnorderedAccessViewDescription(this.drawArgsBuffer, Format.R32_UInt, 0, 5, BufferUnorderedAccessViewFlags.None));
	}

	private static ShaderLibrary<VS, PS, CS> CreateShaders()
	{
		return new ShaderLibrary<VS, PS, CS>(GraphicsDevice.Device11, StringResolver.GetString(1490372595), StringResolver.GetString(1490372512), StringResolver.GetString(1490419578), null, new ShaderMacro2[2]
		{
			CommonShaderMacros.Standard,
			TokenSet.SecondaryToken
		});
	}

	public static void WarmUpShaders()
	{
		CreateShaders();
	}

	public void SetQuality(int value)
	{
		quality = value;
	}

	protected void ResetCutlineCount()
	{
		// Writes the first 16 bytes as zero vertices and one instance, so a bucket's draw doesn't
		// carry over the previous bucket's count. The fifth uint is left as it is.
		Vortice.Mathematics.UInt4 count = new Vortice.Mathematics.UInt4(0u, 1u, 0u, 0u);
		GraphicsDevice.Context11.UpdateSubresource(ref count, this.drawArgsBuffer, 0, 0, 0, new Vortice.Mathematics.Box(0, 0, 0, 16, 1, 1));
	}

	public CutlineBinding CreateBufferBinding(ID3D11Buffer buffer, Format format)
	{
		return new CutlineBinding(buffer, format, this.Shaders.GetVertexSignature(VS.VS_Cutlines));
	}

	/// <summary>
	/// Runs one thread group with the dispatch-argument buffer at slot 0 and the caller's counts at
	/// slot 1, then unbinds both. GenerateCutlines reads that buffer through DispatchIndirect, so
	/// this must run before it.
	/// </summary>
	public void PrepareDispatch(ID3D11UnorderedAccessView countView)
	{
		GraphicsDevice.Context11.CSSetUnorderedAccessView(0, this.dispatchArgsView, -1);
		GraphicsDevice.Context11.CSSetUnorderedAccessView(1, countView, -1);
		GraphicsDevice.Context11.CSSetShader(this.Shaders.GetComputeShader(CS.CS_PrepareDispatch));
		GraphicsDevice.Context11.Dispatch(1, 1, 1);
		GraphicsDevice.Context11.CSUnsetUnorderedAccessViews(0, 2);
	}

	public void GenerateCutlines(TaskCuller.BucketBuffers buckets, TaskCuller.PassKind pass, ClipVolume clip, CutlineBinding binding, ResultCallback callback, Matrix4x4 transform, Matrix4x4 clipMatrix)
	{
		constants.Transform = new CameraBuffer(transform);
		constants.Projection = new CameraBuffer(RenderSettings.GetProjection());
		constants.ViewMatrix = new CameraBuffer(RenderSettings.GetView());
		constants.Offset = clip.ComputeClip(false, clipMatrix).Item1;
		// The sum of the CPU-side bucket counts, which is 0 when there are none.
		constants.TotalSegments = Enumerable.Sum(buckets.Counts);
		// A clip with no cutter gives a width of 0.
		constants.LineWidth = clip.Cutter?.BiasAlongRayInWorldUnits ?? 0f;
		constants.Quality = quality;
		constants.SegmentCapacity = binding.SegmentCount;
		GraphicsDevice.Context11.CSSetConstantBuffer(0, this.constantBuffer);
		GraphicsDevice.Context11.CSSetShaderResource(4, buckets.ItemSrv);
		GraphicsDevice.Context11.CSSetUnorderedAccessView(0, binding.OutputView, -1);
		GraphicsDevice.Context11.CSSetUnorderedAccessView(1, buckets.CountUav, -1);
		GraphicsDevice.Context11.CSSetUnorderedAccessView(2, this.drawArgsView, -1);
		// One plane or none selects the "1" shader variants and more planes select the "7" ones.
		// The Lines pass has its own pair.
		bool singlePlane = clip.PlaneCount() <= 1;
		if (pass == TaskCuller.PassKind.Lines)
		{
			GraphicsDevice.Context11.CSSetShader(this.Shaders.GetComputeShader((singlePlane) ? CS.CS_GenerateCutlinesLines1 : CS.CS_GenerateCutlinesLines7));
		}
		else
		{
			GraphicsDevice.Context11.CSSetShader(this.Shaders.GetComputeShader((singlePlane) ? CS.CS_GenerateCutlines1 : CS.CS_GenerateCutlines7));
		}
		// A range whose Last is 0 is skipped, so that bucket gets neither a dispatch nor a
		// callback.
		for (int i = 0; i < 6; i++)
		{
			TaskCuller.BucketRange bucket = buckets.GetRange(pass, i);
			TaskCuller.ScanRange range = bucket.GetScanRange(true);
			if (range.Last != 0)
			{
				constants.StartIndex = range.First;
				constants.EndIndex = range.Step;
				constants.DispatchCount = range.Key;
				GraphicsDevice.Context11.UpdateSubresource(ref this.constants, this.constantBuffer, 0, 0, 0, null);
				ResetCutlineCount();
				// The offset picks a 12-byte argument set by Key/2. Key 5 gives 2 * 3 * 4 = 24
				// bytes, the third set, and Keys 4 and 5 share that set.
				GraphicsDevice.Context11.DispatchIndirect(this.dispatchArgsBuffer, range.Key / 2 * 3 * 4);
				// The output is unbound so the callback can use the buffer as vertex input. It is
				// rebound after the callback for the next bucket.
				GraphicsDevice.Context11.CSUnsetUnorderedAccessView(0);
				callback.Invoke(this.drawArgsBuffer);
				GraphicsDevice.Context11.CSSetUnorderedAccessView(0, binding.OutputView, -1);
			}
		}
		// Unbinds everything this method bound: the constants at slot 0, UAVs 0 to 2 and the item
		// SRV at slot 4.
		GraphicsDevice.Context11.CSUnsetConstantBuffer(0);
		GraphicsDevice.Context11.CSUnsetUnorderedAccessViews(0, 3);
		GraphicsDevice.Context11.CSUnsetShaderResource(4);
	}

	/// <summary>
	/// Vertex and pixel shaders come from the shaders argument, but compute shaders and the
	/// binding's input layout come from this.Shaders. No index buffer is bound. Afterwards the
	/// topology is set to TriangleList instead of being restored to its earlier value.
	/// </summary>
	public void RenderCutlines(TaskCuller.BucketBuffers buckets, TaskCuller.PassKind pass, ClipVolume clip, CutlineBinding binding, ShaderLibrary<VS, PS, CS> shaders)
	{
		DrawContext drawContext = new DrawContext
		{
			View = binding,
			Owner = this
		};
		GraphicsDevice.Context11.VSSetConstantBuffer(0, this.constantBuffer);
		GraphicsDevice.Context11.PSSetConstantBuffer(0, this.constantBuffer);
		GraphicsDevice.Context11.VSSetShader(shaders.GetVertexShader(VS.VS_Cutlines));
		GraphicsDevice.Context11.PSSetShader(shaders.GetPixelShader(PS.PS_Cutlines));
		GraphicsDevice.Context11.IASetInputLayout(drawContext.View.InputLayout);
		GraphicsDevice.Context11.IASetIndexBuffer(null, Format.R32_UInt, 0);
		GraphicsDevice.Context11.IASetPrimitiveTopology(PrimitiveTopology.LineList);
		// The transform and clip matrices are RenderSettings' view-projection and clip
		// view-projection.
		GenerateCutlines(buckets, pass, clip, drawContext.View, new ResultCallback(drawContext.DrawIndirect), RenderSettings.GetViewProjection(), RenderSettings.GetClipViewProjection());
		GraphicsDevice.Context11.VSUnsetConstantBuffer(0);
		GraphicsDevice.Context11.PSUnsetConstantBuffer(0);
		GraphicsDevice.Context11.IASetPrimitiveTopology(PrimitiveTopology.TriangleList);
	}

	/// <summary>
	/// Releases the constant and argument buffers and their views. Bindings made by
	/// CreateBufferBinding are disposed separately through their own Dispose.
	/// </summary>
	public void Dispose()
	{
		this.constantBuffer.Dispose();
		this.dispatchArgsBuffer.Dispose();
		this.dispatchArgsView.Dispose();
		this.drawArgsBuffer.Dispose();
		this.drawArgsView.Dispose();
	}
}
