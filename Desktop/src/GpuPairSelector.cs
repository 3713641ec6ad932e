/*
 * Picks line segments (stored as consecutive start/end point pairs) that pass through a sphere,
 * using GPU compute work. SelectPairs uploads a constant block to slot 0 and runs the task shader,
 * which fills a private copy of the bucket buffers. CollectCutlines then feeds those buckets
 * through the cutline generator, opaque pass first and transparent second. The gathered points are
 * mapped back with the inverse of the transform, filtered by the sphere and capped at maxPairs.
 * Both GPU steps run on the shared immediate context, so each one binds and later unbinds its own
 * views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Vortice.Direct3D11;
using Vortice.DXGI;
using Vortice.Mathematics;
using DXUtils = WinDX.DXUtils;

public sealed partial class GpuPairSelector : IDisposable
	{
	/// <summary>
	/// Built once in the constructor and keyed by the CS enum; DispatchTaskShader looks up its
	/// compute shader here.
	/// </summary>
	private readonly ShaderLibrary<DXUtils.EmptyEnum, DXUtils.EmptyEnum, CS> shaders;
	/// <summary>
	/// Owned by this instance and released in Dispose.
	/// </summary>
	private readonly CutlineGenerator cutlineGenerator;
	public enum CS
		{
		CS_TaskShader,
		}
	public GpuPairSelector()
		{
		shaders = CreateShaders();
		cutlineGenerator = new CutlineGenerator();
		}
	private static ShaderLibrary<DXUtils.EmptyEnum, DXUtils.EmptyEnum, CS> CreateShaders()
		{
		return new ShaderLibrary<DXUtils.EmptyEnum, DXUtils.EmptyEnum, CS>(GraphicsDevice.Device11,
			StringResolver.GetString(1490384853), StringResolver.GetString(1490384795), StringResolver.GetString(1490419578), null,
			new ShaderMacro2[] { CommonShaderMacros.tra, TokenSet.SecondaryToken });
		}
	public List<Vector34> SelectPairs(Containers containers, TaskCuller.BucketBuffers buckets, ColorOverlayState.ShaderBuffer overlay, ClipVolume clip, Sphere sphere, Matrix4x4 transform, int maxPairs)
		{
		List<Vector34> pairs;
		int n;
		int ii;
		TaskCuller.BucketBuffers localBuckets;
		List<Vector34> candidates;
		ConstantData constants;
		// Sized from a default ConstantData and then filled by UpdateSubresource, so the buffer's
		// size follows the struct layout set on ConstantData.
		ID3D11Buffer constantBuffer = D3D11BufferExtensions.CreateBuffer(GraphicsDevice.Device11, new ConstantData(), BindFlags.ConstantBuffer);

		// Work runs on a new bucket set built from the caller's counts and capacity, so the
		// caller's buffers are never cleared or overwritten; it is disposed once cutlines are
		// collected.
		localBuckets = new TaskCuller.BucketBuffers(buckets.Counts, buckets.MaxItems);
		constants = new ConstantData()
			{
			Region = new TaskCuller.IndexBlock(localBuckets.Offsets),
			ElementCount = containers.GetItemCount(),
			Threshold = sphere.Center,
			Tolerance = sphere.Radius,
			Flags = containers.GetTriangleCount(),
			};
		GraphicsDevice.Context11.UpdateSubresource(ref constants, constantBuffer);
		// The constants must be bound before the dispatch below reads them.
		GraphicsDevice.Context11.CSSetConstantBuffer(0, constantBuffer);

		DispatchTaskShader(containers, localBuckets, overlay);
		Matrix4x4 inverse = Matrix4x4.Inverse(transform);
		candidates = CollectCutlines(containers, localBuckets, clip, transform, inverse);

		constantBuffer.Dispose();
		localBuckets.Dispose();
		pairs = new List<Vector34>(candidates.Count);
		// Points are read in start/end pairs, so an odd trailing point is ignored; for example, 7
		// points give 3 segments.
		n = candidates.Count / 2;
		for (ii = 0; ii < n; ii++)
			{
			// Each point goes through the inverse of transform, then back to a float vector,
			// before the sphere test.
			Vector3 np = inverse.TransformPoint(candidates[2 * ii].ToDouble());
			Vector34 start = np.ToFloatVector();
			np = inverse.TransformPoint(candidates[2 * ii + 1].ToDouble());
			Vector34 end = np.ToFloatVector();
			// Only segments that meet the sphere are kept; the others are dropped as whole pairs.
			if (!(sphere.IntersectsRay(start, end)))
				continue;
			pairs.Add(start);
			pairs.Add(end);
			}
		n = pairs.Count / 2;
		// Trimming happens only when there are too many; for example, 5 surviving pairs with
		// maxPairs 3 keep the 3 longest.
		if (n > maxPairs)
			{
			(Vector34, Vector34, float)[] vt = new (Vector34, Vector34, float)[n];
			for (ii = 0; ii < n; ii++)
				{
				Vector34 first = pairs[ii * 2];
				Vector34 second = pairs[ii * 2 + 1];
				// Segment length is the key used for ranking.
				vt[ii] = (first, second, (first - second).Length());
				}
			pairs.Clear();
			// A maxPairs of zero or below clears the list, because Take returns nothing then.
			foreach ((Vector34, Vector34, float) pair in vt.OrderByDescending(needSort => needSort.Item3).Take(maxPairs))
				{
				pairs.Add(pair.Item1);
				pairs.Add(pair.Item2);
				}
			}
		return pairs;
		}

	private void DispatchTaskShader(Containers containers, TaskCuller.BucketBuffers buckets, ColorOverlayState.ShaderBuffer overlay)
		{
		ID3D11DeviceContext2 context = GraphicsDevice.Context11;
		// Both bucket UAVs are zeroed so that counts start empty before the shader appends to
		// them.
		context.ClearUnorderedAccessView(buckets.ItemUav, Int4.Zero);
		context.ClearUnorderedAccessView(buckets.CountUav, Int4.Zero);
		context.CSSetShaderResources(0, new ID3D11ShaderResourceView[] { containers.GetBoundsView(), containers.GetPlacementView(), overlay.ShaderView });
		GraphicsDevice.Context11.CSSetUnorderedAccessViews(0, new[] { buckets.ItemUav, buckets.CountUav });
		GraphicsDevice.Context11.CSSetShader(shaders.GetComputeShaderByKind(CS.CS_TaskShader));
		// One group per 512 items, rounded up: 1000 items give 2 groups, and 0 items give none.
		GraphicsDevice.Context11.Dispatch((containers.GetItemCount() + 511) / 512, 1, 1);
		// Unbinding frees these slots for the later cutline pass, which binds its own views.
		GraphicsDevice.Context11.CSUnsetShaderResources(0, 3);
		GraphicsDevice.Context11.CSUnsetUnorderedAccessViews(0, 2, -1);
		}

	private List<Vector34> CollectCutlines(Containers containers, TaskCuller.BucketBuffers buckets, ClipVolume clip, Matrix4x4 transform, Matrix4x4 inverse)
		{
		PassOutput output = new PassOutput();
		// Scratch output with room for 100000 four-float elements and raw views; it is released in
		// the finally block even if generation throws.
		output.ResultBuffer = GraphicsDevice.Device11.CreateBuffer(100000 * Marshal.SizeOf<Vector4>(),
			BindFlags.UnorderedAccess, ResourceUsage.Default,
			CpuAccessFlags.None, ResourceOptionFlags.BufferAllowRawViews, 0);
		try
			{
			using (CutlineGenerator.CutlineBinding binding = cutlineGenerator.CreateBufferBinding(output.ResultBuffer, Format.R32G32B32A32_Float))
				{
				output.Results = new List<Vector34>();
				CutlineGenerator.ResultCallback callback = new CutlineGenerator.ResultCallback(output.AddResults);
				// Both passes get transform together with the transpose of its inverse.
				Matrix4x4 inverseTranspose = Matrix4x4.Transpose(inverse);
				GraphicsDevice.Context11.CSSetShaderResources(0,
					new ID3D11ShaderResourceView[]
						{containers.GetBoundsView(), containers.GetPlacementView(), containers.GetIdView(), containers.GetSlotView()});
				// The same bindings and callback serve both passes, so opaque and transparent
				// results go into one list in that order.
				cutlineGenerator.PrepareDispatch(buckets.CountUav);
				cutlineGenerator.GenerateCutlines(buckets, TaskCuller.PassKind.Opaque, clip, binding, callback, transform, inverseTranspose);
				cutlineGenerator.GenerateCutlines(buckets, TaskCuller.PassKind.Transparent, clip, binding, callback, transform, inverseTranspose);
				GraphicsDevice.Context11.CSUnsetShaderResources(0, 4);
				// The list is filled through the callback, so it already holds both passes'
				// results when it is returned.
				return output.Results;
				}
			}
		finally
			{
			output.ResultBuffer?.Dispose();
			}
		}
	public void Dispose()
		{
		cutlineGenerator.Dispose();
		}

	private sealed partial class PassOutput
		{
		public ID3D11Buffer ResultBuffer;
		public List<Vector34> Results;
		}

	[StructLayout(LayoutKind.Sequential, Pack = 16, Size = 112)]
	private struct ConstantData
		{
		public TaskCuller.IndexBlock Region;
		public int ElementCount;
		public Vector34 Threshold;
		public float Tolerance;
		public int Flags;
		}
	}
