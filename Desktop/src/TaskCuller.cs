/*
 * Runs a GPU culling pass with Direct3D 11 compute shaders. The constructor loads the shader
 * library and creates a constant buffer and a three-uint indirect-argument buffer. Buckets must be
 * assigned before Cull, because Cull clears its count view and binds its buffers. Cull packs
 * camera, mip-chain and clip data into CullConstants and runs three dispatches in order: a
 * pre-task shader over tiles, a one-group PrepareDispatch, then the task shader launched
 * indirectly from the argument buffer. BucketBuffers holds per-bucket counts, prefix-sum offsets
 * and the GPU item storage, and BucketRange and ScanRange describe one bucket's slice.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Vortice.Direct3D11;
using Vortice.DXGI;
using SharpGen.Runtime;
using Vortice.Mathematics;
using System.Diagnostics;
using System.Linq;
using Vortice.Direct3D;

public sealed partial class TaskCuller : IDisposable
{
	#region Constructor
	readonly ShaderLibrary<WinDX.DXUtils.EmptyEnum, WinDX.DXUtils.EmptyEnum, ShaderKind> csShader;
	readonly ID3D11Buffer cb;
	readonly IndirectArgs dispatchIndirect;
	int numFragments;
	int numTransparentObjects;
	public BucketBuffers Buckets;
	/// <summary>
	/// When 1, the shader gets int.MaxValue as MaxCount; any other value caps it at
	/// Buckets.MaxItems.
	/// </summary>
	public int CountMode = 1;

	public TaskCuller()
	{
		csShader = LoadComputeShader();
		cb = D3D11BufferExtensions.CreateBuffer<CullConstants>(GraphicsDevice.Device11, default, BindFlags.ConstantBuffer);
		dispatchIndirect = new IndirectArgs();
	}
	#endregion

	#region Buckets
	public static bool UsePreTaskShader = true;
	/// <summary>
	/// Equals (xTile % 6 + 1) * 96, so it cycles from 96 to 576. For example, xTile 8 gives (2 + 1)
	/// * 576 / 6 = 288.
	/// </summary>
	public static int ComputeScratchSize(int xTile)
	{
		const int tilesPerBlock = 6;
		const int arraysPerBlock = 192 * 3;
		return ((xTile % tilesPerBlock) + 1) * arraysPerBlock / tilesPerBlock;
	}

	public void Dispose()
	{
		cb.Dispose();
		dispatchIndirect.Dispose();
		// The shared bucket buffers are released after the culler's own buffers.
		ReleaseBuckets();
	}

	public void ReleaseBuckets()
	{
		ResourceHelper.SafeDispose(ref Buckets);
	}
	#endregion

	#region Compute shaders
	private enum ShaderKind
	{
		CS_BucketCounts,
		CS_PreTaskShader,
		CS_NoopPreTaskShader,
		CS_PrepareDispatch,
		CS_TaskShader
	}

	/// <summary>
	/// Every call builds a new library, and the constructor keeps the one it gets.
	/// </summary>
	static ShaderLibrary<WinDX.DXUtils.EmptyEnum, WinDX.DXUtils.EmptyEnum, ShaderKind> LoadComputeShader() => new(
		GraphicsDevice.Device11,
		StringResolver.GetString(1490371399),
		StringResolver.GetString(1490371441),
		StringResolver.GetString(1490419578),
		null,
		new ShaderMacro2[]
		{
			CommonShaderMacros.Standard,
			TokenSet.SecondaryToken,
			TokenSet.TertiaryToken
		}
	);

	/// <summary>
	/// Builds a library through the same path the constructor uses, without keeping it.
	/// </summary>
	public static void InitializeShaders()
	{
		LoadComputeShader();
	}
	#endregion

	#region Culling
	public void Cull(CullSettings settings, Int2 range, ClipVolume clipVolume, MipChain mipChain, TransparencyPass.OcclusionBuffer occlusion, SampleHistogram histogram, bool computePixelScale, Renderer.PickingTarget picking, StreamingBufferPair.GpuCounterBuffer counters, ItemStateBuilder.ItemStateBuffer depth, DoubleBufferedStats stats, IndirectDrawStage.InstanceDataBuffer instances)
	{
		ID3D11DeviceContext context = GraphicsDevice.Context11;
		// Both views are zeroed so counts and dispatch arguments from an earlier call do not carry
		// into this one.
		context.ClearUnorderedAccessView(Buckets.CountUav, new Int4(0, 0, 0, 0));
		context.ClearUnorderedAccessView(dispatchIndirect.ArgsUav, new Int4(0, 0, 0, 0));
		bool hasClip = clipVolume.PlaneCount() > 0;
		Frustum frustum = new Frustum();
		frustum.SetFrustum(RenderSettings.GetProjection());
		frustum.LookAt(RenderSettings.GetView());
		// Bit flags read by the shader: 1 reset, 2 clip planes, 4 occlusion, 8 secondary, 16 pixel
		// scale, 32 alternate, 64 cutter. Reset plus clip gives 3.
		int flags = (settings.ResetCounters ? 1 : 0)
			| (hasClip ? 2 : 0)
			| (Desktop.Settings.Instance.OcclusionCulling ? 4 : 0)
			| (settings.IsSecondary ? 8 : 0)
			| (computePixelScale ? 16 : 0)
			| (settings.UseAlternate ? 32 : 0)
			| (clipVolume.Cutter != null ? 64 : 0);
		CameraBuffer view = new CameraBuffer(RenderSettings.GetView());
		CameraBuffer projection = new CameraBuffer(RenderSettings.GetProjection());

		float pixelScale;
		if (!computePixelScale)
			pixelScale = 0f;
		else
			pixelScale = 3f / (context.RSGetViewport().Width * 2f * (context.RSGetState().Description.MultisampleEnable ? 1.6f : 1f));

		CullConstants constants = new CullConstants
		{
			ViewProjection = view * projection,
			View = view,
			Projection = projection,
			Frustum = mipChain.GetParams(),
			OffsetTable = new IndexBlock(Buckets.Offsets),
			Range = range,
			BaseIndex = numFragments,
			MaxCount = CountMode == 1 ? int.MaxValue : Buckets.MaxItems,
			MinScale = settings.MinDistance,
			MaxScale = settings.MaxDistance,
			Bounds = frustum.GetProjectedPoint().ToFloatPoint(),
			Extent = (float)frustum.GetNearDistance(),
			ItemCount = settings.ItemLimit,
			PixelScale = pixelScale,
			ViewportWidth = context.RSGetViewport().Width,
			Tangent = -view.TransformPoint(mipChain.output).Z,
			Scale = 2f,
			Flags = flags,
			MeshletBase = numTransparentObjects
		};
		// Without clip planes, DepthPyramid and ClipCount keep their default zero values.
		if (hasClip)
		{
			constants.DepthPyramid = clipVolume.ComputeClip(false, null).Item1;
			constants.ClipCount = clipVolume.PlaneCount();
		}

		// The constants must be uploaded before the dispatches that read slot 0.
		context.UpdateSubresource(ref constants, cb, 0, 0, 0, null);
		context.CSSetConstantBuffer(0, cb);
		context.CSSetSampler(0, mipChain.GetSampler());
		// Fills SRV slots 5 and 6; slot 6 is later replaced by the instance view, and both are
		// unset together at the end.
		context.CSSetShaderResources(5, new ID3D11ShaderResourceView[] { mipChain.GetResourceView(), depth.sue });
		context.CSSetUnorderedAccessViews(0, new ID3D11UnorderedAccessView[] { instances.GetUnorderedView(), dispatchIndirect.ArgsUav, null, histogram.histogramView });
		context.CSSetShader(csShader.GetShader(UsePreTaskShader ? ShaderKind.CS_PreTaskShader : ShaderKind.CS_NoopPreTaskShader));
		// Range is measured in 64-item tiles: range (0, 200) gives 200/64 - 0/64 + 1 = 4 tiles.
		// The dispatch rounds up to whole groups of 64 tiles, so 4 tiles need one group.
		int tileCount = range.Y / 64 - range.X / 64 + 1;
		context.Dispatch((tileCount + 63) / 64, 1, 1);
		// Copies the three argument uints (12 bytes) written by the pre-task shader into the stats
		// buffer at byte 0, or byte 32 for the alternate set.
		if (stats.IsReady())
			context.CopySubresourceRegion(stats.GetActiveBuffer(), 0, settings.UseAlternate ? 32 : 0, 0, 0, dispatchIndirect.ArgsBuffer, 0, new Box(0, 0, 0, 12, 1, 1));

		// The argument UAV is still bound from the first dispatch, so this single group works on
		// the pre-task output.
		context.CSSetShader(csShader.GetShader(ShaderKind.CS_PrepareDispatch));
		context.Dispatch(1, 1, 1);

		context.CSSetShader(csShader.GetShader(ShaderKind.CS_TaskShader));
		// Rebinding slot 0 removes the instance buffer's UAV, so its SRV can be bound to slot 6
		// next; Direct3D 11 does not let one resource be bound for writing and reading at the same
		// time.
		context.CSSetUnorderedAccessViews(0, new ID3D11UnorderedAccessView[] { Buckets.ItemUav, Buckets.CountUav, occlusion.UnorderedView, histogram.histogramView, picking.Uav, counters.CounterView });
		context.CSSetShaderResource(6, instances.pzv());
		// Group counts come from the argument buffer, which is why it was created with
		// DrawIndirectArguments.
		context.DispatchIndirect(dispatchIndirect.ArgsBuffer, 0);

		// Unbinding lets these resources be bound elsewhere by later passes.
		context.CSUnsetSampler(0);
		context.CSUnsetShaderResources(5, 2);
		context.CSUnsetUnorderedAccessViews(0, 6, -1);
		// Copies from the stats buffer at byte 16, or 48 for the alternate set.
		if (stats.IsReady() & computePixelScale)
			counters.CopyFrom(stats.GetActiveBuffer(), settings.UseAlternate ? 48 : 16);
		if (settings.ResetCounters)
			histogram.ClearBuffers();
		counters.Sync();
	}
	#endregion

	#region Types
	/// <summary>
	/// Nineteen ints plus padding fill exactly 80 bytes, five 16-byte constant registers. The
	/// constructor reads values[0] to values[18], so it needs at least 19 entries and ignores any
	/// extra.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 16, Size = 80)]
	public struct IndexBlock
	{
		public int Item0;
		public int Item1;
		public int Item2;
		public int Item3;
		public int Item4;
		public int Item5;
		public int Item6;
		public int Item7;
		public int Item8;
		public int Item9;
		public int Item10;
		public int Item11;
		public int Item12;
		public int Item13;
		public int Item14;
		public int Item15;
		public int Item16;
		public int Item17;
		public int Item18;
		private readonly int padding;

		public IndexBlock(int[] values)
		{
			Item0 = values[0];
			Item1 = values[1];
			Item2 = values[2];
			Item3 = values[3];
			Item4 = values[4];
			Item5 = values[5];
			Item6 = values[6];
			Item7 = values[7];
			Item8 = values[8];
			Item9 = values[9];
			Item10 = values[10];
			Item11 = values[11];
			Item12 = values[12];
			Item13 = values[13];
			Item14 = values[14];
			Item15 = values[15];
			Item16 = values[16];
			Item17 = values[17];
			Item18 = values[18];
			padding = 0;
		}
	}

	public sealed class BucketBuffers : IDisposable
	{
		public readonly ID3D11Buffer ItemBuffer;
		public readonly ID3D11UnorderedAccessView ItemUav;
		public readonly ID3D11ShaderResourceView ItemSrv;
		public readonly ID3D11Buffer CountBuffer;
		public readonly ID3D11UnorderedAccessView CountUav;
		public readonly int[] Counts;
		public readonly int[] Offsets;
		public readonly int MaxItems;

		/// <summary>
		/// Offsets is an exclusive prefix sum with one extra entry. Counts {3,5,2} give Offsets
		/// {0,3,8,10}. The item buffer holds max(70000, 2 * total) uints, and the count buffer
		/// holds 252 uints (1008 bytes).
		/// </summary>
		public BucketBuffers(int[] counts, int maxItems)
		{
			Counts = counts;
			Offsets = new int[counts.Length + 1];
			for (int i = 1; i < Offsets.Length; i++)
				Offsets[i] = Offsets[i - 1] + counts[i - 1];
			MaxItems = maxItems;
			int capacity = Math.Max(70000, 2 * counts.Sum());
			ID3D11Device device = GraphicsDevice.Device11;
			ItemBuffer = device.CreateBuffer(capacity * 4, BindFlags.ShaderResource | BindFlags.UnorderedAccess, ResourceUsage.Default, CpuAccessFlags.None, ResourceOptionFlags.None, 0);
			ItemUav = device.CreateUnorderedAccessView(ItemBuffer, new UnorderedAccessViewDescription(ItemBuffer, Format.R32_UInt, 0, capacity, BufferUnorderedAccessViewFlags.None));
			ItemSrv = device.CreateShaderResourceView(ItemBuffer, new ShaderResourceViewDescription(ItemBuffer, Format.R32_UInt, 0, capacity, BufferExtendedShaderResourceViewFlags.None));
			CountBuffer = device.CreateBuffer(1008, BindFlags.UnorderedAccess, ResourceUsage.Default, CpuAccessFlags.None, ResourceOptionFlags.None, 0);
			CountUav = device.CreateUnorderedAccessView(CountBuffer, new UnorderedAccessViewDescription(CountBuffer, Format.R32_UInt, 0, 252, BufferUnorderedAccessViewFlags.None));
		}

		public void Dispose()
		{
			ItemBuffer.Dispose();
			ItemUav.Dispose();
			ItemSrv.Dispose();
			CountBuffer.Dispose();
			CountUav.Dispose();
		}

		/// <summary>
		/// Six buckets per pass kind: pass 2, bucket 1 maps to index 13, which must be within
		/// Counts.
		/// </summary>
		public BucketRange GetRange(PassKind pass, int bucket)
		{
			int index = (int)pass * 6 + bucket;
			BucketRange range = default;
			range.Index = index;
			range.Start = Offsets[index];
			range.Count = Counts[index];
			return range;
		}

		/// <summary>
		/// Element count is the item buffer's byte width divided by 4, and integer division by
		/// itemSize drops any remainder: 70000 elements with itemSize 3 give 23333 items.
		/// </summary>
		public BucketView CreateView(int itemSize)
		{
			uint elementCount = BufferExtensions.GetByteWidth(ItemBuffer) / 4u;
			return new BucketView((int)elementCount, itemSize, ItemSrv, ItemUav);
		}

		public int GetTotalCount()
		{
			// The last offset is the sum of all counts.
			return Offsets[Offsets.Length - 1];
		}
	}

	public sealed class BucketView
	{
		public readonly int ItemSize;
		public readonly int ItemCount;
		public readonly ID3D11UnorderedAccessView Uav;
		public readonly ID3D11ShaderResourceView Srv;

		public BucketView(int elementCount, int itemSize, ID3D11ShaderResourceView srv, ID3D11UnorderedAccessView uav)
		{
			ItemSize = itemSize;
			ItemCount = elementCount / itemSize;
			Srv = srv;
			Uav = uav;
		}
	}

	public struct BucketRange
	{
		public int Index;
		public int Start;
		public int Count;

		/// <summary>
		/// Key doubles the bucket index and adds 1 for reverse. Reverse starts at the bucket's last
		/// item and steps -1: Start 8, Count 2 gives First 9. Last holds the item count rather than
		/// an end index.
		/// </summary>
		public ScanRange GetScanRange(bool reverse)
		{
			ScanRange scan = default;
			scan.Key = Index * 2 + (reverse ? 1 : 0);
			scan.First = reverse ? Start + Count - 1 : Start;
			scan.Step = reverse ? -1 : 1;
			scan.Last = Count;
			return scan;
		}
	}

	/// <summary>
	/// Holds three uints, the X, Y and Z group counts that DispatchIndirect reads.
	/// </summary>
	private sealed class IndirectArgs : IDisposable
	{
		public readonly ID3D11Buffer ArgsBuffer;
		public readonly ID3D11UnorderedAccessView ArgsUav;

		public IndirectArgs()
		{
			ID3D11Device device = GraphicsDevice.Device11;
			ArgsBuffer = device.CreateBuffer(12, BindFlags.UnorderedAccess, ResourceUsage.Default, CpuAccessFlags.None, ResourceOptionFlags.DrawIndirectArguments, 0);
			ArgsUav = device.CreateUnorderedAccessView(ArgsBuffer, new UnorderedAccessViewDescription(ArgsBuffer, Format.R32_UInt, 0, 3, BufferUnorderedAccessViewFlags.None));
		}

		public void Dispose()
		{
			ArgsBuffer.Dispose();
			ArgsUav.Dispose();
		}
	}

	public struct ScanRange
	{
		public int Key;
		public int First;
		public int Step;
		public int Last;
	}

	/// <summary>
	/// Each bool becomes a bit of the shader flags; the distances and limit fill MinScale, MaxScale
	/// and ItemCount.
	/// </summary>
	public struct CullSettings
	{
		public bool ResetCounters;
		public bool IsSecondary;
		public bool UseAlternate;
		public float MinDistance;
		public float MaxDistance;
		public int ItemLimit;
	}

	/// <summary>
	/// Copied byte for byte into the constant buffer, so field order and the 592-byte size set what
	/// the shader reads.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 16, Size = 592)]
	private struct CullConstants
	{
		public CameraBuffer ViewProjection;
		public CameraBuffer View;
		public CameraBuffer Projection;
		public PathBuilder DepthPyramid;
		public MipChain.MipInfo Frustum;
		public IndexBlock OffsetTable;
		public Int2 Range;
		public int BaseIndex;
		public int MaxCount;
		public float MinScale;
		public float MaxScale;
		public Float2 Bounds;
		public float Extent;
		public int ItemCount;
		public int ClipCount;
		public float PixelScale;
		public float ViewportWidth;
		public float Tangent;
		public float Scale;
		public int Flags;
		public int MeshletBase;
	}
	#endregion
}
