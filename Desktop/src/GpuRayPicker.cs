/*
 * Picks scene items with a compute kernel. lrs wraps one ray into a call of lrr, and lrr packs the
 * usable rays into RayRecords. Dispatch uploads them with a per-call hit buffer and counter, binds
 * the scene's views, runs CSPickRays, then reads back first the counter and then the hits through
 * ReadBack. lrr maps each record to a point on its ray. The constant buffer is the only GPU object
 * kept between calls: it is made in the constructor, rewritten on every dispatch and released by
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Desktop.Commands;
using Vortice.Direct3D11;
using Vortice.DXGI;
using WinDX.DXUtils;

/// <summary>
/// The viewport's picking on the GPU: a kernel tests the pick rays against the triangles of the
/// scene items and writes one record per crossing (ray, item, distance along the ray, normal),
/// which are read back and turned into hits. A render pass on the viewport may swap the kernels
/// (IRenderPass.Transform).
/// </summary>
public sealed class GpuRayPicker : IDisposable
{
	public enum CS
	{
		CSPickRays
	}

	/// <summary>
	/// Uploaded as is to the ray buffer, whose view reads eight 32-bit values per record, so the
	/// field order is the record format.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	private struct RayRecord
	{
		public Vector34 From;
		public int Id;
		public Vector34 To;
		public int Flags;
	}

	/// <summary>
	/// Copied straight out of the hit buffer by ReadBack, so its sequential layout is the record
	/// format. Distance is a fraction of the way from the ray's From to its To.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	private struct HitRecord
	{
		public int RayId;
		public int ItemId;
		public float Distance;
		public int Flags;
		public Vector34 Normal;
		public float Padding;
	}

	/// <summary>
	/// Capacity of the hit buffer in records; the count read back is capped at this, so one
	/// dispatch returns at most 4096 hits.
	/// </summary>
	private const int MaxHits = 4096;

	private readonly ShaderLibrary<EmptyEnum, EmptyEnum, CS> shaders;

	/// <summary>
	/// Sixteen bytes: the four ints Dispatch writes, namely ray count, item count, flags and
	/// instance item size.
	/// </summary>
	private readonly ID3D11Buffer constantBuffer;

	public GpuRayPicker()
	{
		shaders = new ShaderLibrary<EmptyEnum, EmptyEnum, CS>(GraphicsDevice.Device11, "ViewportRenderer.hlsl", "Shaders", StringResolver.GetString(1490419578));
		constantBuffer = GraphicsDevice.Device11.CreateBuffer(16, BindFlags.ConstantBuffer);
	}

	/// <summary>
	/// Hits of the rays (each cut by the measuring plane and by all clip planes; only the part the
	/// clip planes keep is searched), nearest first per ray, or every hit with allHits.
	/// </summary>
	public List<HitInfo> lrr(Containers scene, IRenderPass pass, TaskCuller.BucketView instances, ID3D11ShaderResourceView overlay, List<(ClipSegment?, ClipSegment?)> rays, bool doubleSided, bool allHits, bool singleRay)
	{
		List<RayRecord> records = new List<RayRecord>();
		foreach ((ClipSegment? cutter, ClipSegment? clipped) in rays)
		{
			if (clipped.HasValue)
			{
				// Only rays with a clipped segment are sent. Flags is 1 when the cutter segment is
				// missing and 0 otherwise, and the segment's Id lets hits be matched back to their
				// ray.
				records.Add(new RayRecord { From = clipped.Value.From, Id = clipped.Value.Id, To = clipped.Value.To, Flags = cutter.HasValue ? 0 : 1 });
			}
		}
		List<HitInfo> hits = new List<HitInfo>();
		if (records.Count == 0)
		{
			return hits;
		}
		// Bit 0 is doubleSided and bit 1 is singleRay; both set gives 3.
		int flags = (doubleSided ? 1 : 0) | (singleRay ? 2 : 0);
		foreach (HitRecord hit in Dispatch(scene, pass, instances, overlay, records, flags))
		{
			// The first record with the hit's ray Id supplies the ray's ends. Distance 0.25 on a
			// ray from (0,0,0) to (8,0,0) gives the position (2,0,0).
			RayRecord ray = records.First(record => record.Id == hit.RayId);
			Vector3 from = ray.From.ToDouble();
			hits.Add(new HitInfo
			{
				RayID = hit.RayId,
				ID = hit.ItemId,
				Position = from + (ray.To.ToDouble() - from) * hit.Distance,
				Normal = hit.Normal.ToDouble(),
				Type = HitInfo.HitType.Ray
			});
		}
		if (!allHits)
		{
			// Keeps, for each ray, the hit nearest the ray's From. Squared distance ranks the hits
			// the same as distance does, and rays keep the order of their first hit.
			hits = hits.GroupBy(hit => hit.RayID).Select(group => group.OrderBy(hit => (hit.Position - records.First(record => record.Id == hit.RayID).From.ToDouble()).SquaredLength()).First()).ToList();
		}
		return hits;
	}

	/// <summary>The nearest hit of one ray, or null when it hits nothing; masked: a colour mask is active.</summary>
	public Snap3DResult lrs(Containers scene, IRenderPass pass, TaskCuller.BucketView instances, ID3D11ShaderResourceView overlay, ClipSegment? cutterClipped, ClipSegment? planeClipped, bool masked)
	{
		List<(ClipSegment?, ClipSegment?)> rays = new List<(ClipSegment?, ClipSegment?)> { (cutterClipped, planeClipped) };
		// masked is passed as doubleSided and so sets bit 0. allHits is off and singleRay is on,
		// so at most the nearest hit comes back.
		List<HitInfo> hits = lrr(scene, pass, instances, overlay, rays, masked, false, true);
		return hits.Count == 0 ? null : new Snap3DResult { Hit = hits[0], ValidPoint = true, Point = hits[0].Position };
	}

	private List<HitRecord> Dispatch(Containers scene, IRenderPass pass, TaskCuller.BucketView instances, ID3D11ShaderResourceView overlay, List<RayRecord> records, int flags)
	{
		// With no pass, or when the pass returns null, the picker's own kernels are used.
		ShaderLibrary<EmptyEnum, EmptyEnum, CS> kernels = pass?.Transform(shaders) ?? shaders;
		ID3D11DeviceContext context = GraphicsDevice.Context11;
		int hitSize = Marshal.SizeOf<HitRecord>();
		using (ID3D11Buffer rayBuffer = GraphicsDevice.Device11.CreateBuffer(records.ToArray(), BindFlags.ShaderResource))
		using (ID3D11ShaderResourceView rayView = GraphicsDevice.Device11.CreateShaderResourceView(rayBuffer, new ShaderResourceViewDescription(rayBuffer, Format.R32_UInt, 0, records.Count * 8, BufferExtendedShaderResourceViewFlags.None)))
		using (ID3D11Buffer hitBuffer = GraphicsDevice.Device11.CreateBuffer(MaxHits * hitSize, BindFlags.UnorderedAccess))
		using (ID3D11UnorderedAccessView hitView = GraphicsDevice.Device11.CreateUnorderedAccessView(hitBuffer, new UnorderedAccessViewDescription(hitBuffer, Format.R32_UInt, 0, MaxHits * hitSize / 4, BufferUnorderedAccessViewFlags.None)))
		using (ID3D11Buffer countBuffer = GraphicsDevice.Device11.CreateBuffer(4, BindFlags.UnorderedAccess))
		using (ID3D11UnorderedAccessView countView = GraphicsDevice.Device11.CreateUnorderedAccessView(countBuffer, new UnorderedAccessViewDescription(countBuffer, Format.R32_UInt, 0, 1, BufferUnorderedAccessViewFlags.None)))
		{
			// The counter starts at zero so that the value read back counts only this dispatch's
			// hits.
			context.ClearUnorderedAccessView(countView, new Vortice.Mathematics.Int4(0));
			int[] constants = new int[] { records.Count, scene.GetItemCount(), flags, instances.ItemSize };
			context.UpdateSubresource(constants, constantBuffer);
			context.CSSetConstantBuffer(0, constantBuffer);
			// Slots 0–6 are filled here; the unbinds below clear the same seven slots and the two
			// UAVs.
			context.CSSetShaderResources(0, new ID3D11ShaderResourceView[] { scene.GetBoundsView(), scene.GetPlacementView(), scene.GetIdView(), scene.GetSlotView(), overlay, instances.Srv, rayView });
			context.CSSetUnorderedAccessViews(0, new ID3D11UnorderedAccessView[] { hitView, countView });
			context.CSSetShader(kernels.GetComputeShader(CS.CSPickRays));
			// The x groups cover the items in blocks of 64, rounded up, with one row per ray along
			// y: 130 items and 5 rays give 3 × 5 groups.
			context.Dispatch((scene.GetItemCount() + 63) / 64, records.Count, 1);
			context.CSUnsetUnorderedAccessViews(0, 2);
			context.CSUnsetShaderResources(0, 7);
			context.CSUnsetConstantBuffer(0);
			// The counter is read first and capped at MaxHits; with no hits there is no second
			// readback.
			int count = Math.Min(MaxHits, ReadBack<int>(countBuffer, 1)[0]);
			return count == 0 ? new List<HitRecord>() : ReadBack<HitRecord>(hitBuffer, count).ToList();
		}
	}

	private static T[] ReadBack<T>(ID3D11Buffer buffer, int count) where T : unmanaged
	{
		// The copy lands in a CPU-readable staging buffer of the same size. count elements of T
		// are read from its start, so count times the size of T must fit in the buffer.
		using (ID3D11Buffer staging = GraphicsDevice.Device11.CreateBuffer(buffer.Description.ByteWidth, BindFlags.None, ResourceUsage.Staging, CpuAccessFlags.Read))
		{
			DeviceContextExtensions.CopyResourceFrom(GraphicsDevice.Context11, buffer, staging);
			T[] result = new T[count];
			using (Vortice.DataStream stream = DeviceContextExtensions.MapBufferForRead(GraphicsDevice.Context11, staging))
			{
				stream.ReadRange(result, 0, count);
			}
			GraphicsDevice.Context11.Unmap(staging);
			return result;
		}
	}

	public void Dispose()
	{
		constantBuffer.Dispose();
	}
}
