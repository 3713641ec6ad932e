using System.Collections.Generic;
using System.Linq;
using Desktop.Commands;
using Vortice.Direct3D11;
using Vortice.DXGI;

public sealed partial class TileRenderer2
{
	/// <summary>Never called: the tiles never compose the picture themselves (IsSupported is false).</summary>
	void IRenderable2.RenderUnsupported(ID3D11Texture2D target, ID3D11RenderTargetView targetView)
	{
	}

	/// <summary>
	/// Picks the loaded tiles on the GPU: CSTrace meets each tile's triangles with every ray and keeps,
	/// per tile and ray, the nearest hit (its point and its distance along the ray as a fraction, 1
	/// when nothing was hit); CSRayResultCollapse then keeps each ray's nearest over all tiles in the
	/// first row, unless every hit is asked for.
	/// </summary>
	List<HitInfo> IRenderable2.HitTest(List<(Vector3, Vector3)> rays, bool doubleSided, bool allHits, bool singleRay)
	{
		List<HitInfo> hits = new List<HitInfo>();
		if (tileLoader == null || rays.Count == 0)
		{
			return hits;
		}
		lock (tileLoader.SyncRoot)
		{
			List<TileLoader.TileDrawItem> items = PendingTiles.Where(tile => tile.Groups != null).SelectMany(tile => tile.Groups).SelectMany(group => group.batches).ToList();
			if (items.Count == 0)
			{
				return hits;
			}
			ID3D11DeviceContext context = GraphicsDevice.Context11;
			float[] segments = rays.SelectMany(ray => new float[] { (float)ray.Item1.X, (float)ray.Item1.Y, (float)ray.Item1.Z, (float)ray.Item2.X, (float)ray.Item2.Y, (float)ray.Item2.Z }).ToArray();
			DepthEntry[] misses = Enumerable.Repeat(new DepthEntry { Depth = 1f }, items.Count * rays.Count).ToArray();
			using (ID3D11Buffer rayBuffer = GraphicsDevice.Device11.CreateBuffer(segments, BindFlags.ShaderResource))
			using (ID3D11ShaderResourceView rayView = GraphicsDevice.Device11.CreateShaderResourceView(rayBuffer, new ShaderResourceViewDescription(rayBuffer, Format.R32_Float, 0, segments.Length, BufferExtendedShaderResourceViewFlags.None)))
			using (ID3D11Buffer resultBuffer = GraphicsDevice.Device11.CreateBuffer(misses, BindFlags.UnorderedAccess))
			using (ID3D11UnorderedAccessView resultView = GraphicsDevice.Device11.CreateUnorderedAccessView(resultBuffer, new UnorderedAccessViewDescription(resultBuffer, Format.R32_UInt, 0, misses.Length * 4, BufferUnorderedAccessViewFlags.None)))
			using (ID3D11Buffer parameterBuffer = D3D11BufferExtensions.CreateBuffer(GraphicsDevice.Device11, default(ComputeParams), BindFlags.ConstantBuffer))
			{
				context.CSSetShader(ShaderSet.GetComputeShader(ComputeStage.CSTrace));
				context.CSSetConstantBuffer(0, parameterBuffer);
				context.CSSetShaderResource(2, rayView);
				context.CSSetUnorderedAccessView(0, resultView, -1);
				ComputeParams parameters = default(ComputeParams);
				parameters.Flags = doubleSided ? 1 : 0;
				for (int row = 0; row < items.Count; row++)
				{
					TileLoader.TileDrawItem item = items[row];
					// One thread per triangle and ray; the third group index is the tile's result row.
					parameters.Offset = new CameraBuffer(item.worldTransform);
					parameters.GroupCountX = (item.gpuBuffer.GetTriangleCount() + 63) / 64;
					parameters.GroupCountY = rays.Count;
					parameters.GroupCountZ = row;
					context.UpdateSubresource(ref parameters, parameterBuffer);
					item.gpuBuffer.BindResources(0, context, () => context.Dispatch(parameters.GroupCountX, parameters.GroupCountY, 1), true);
				}
				if (!allHits)
				{
					parameters.GroupCountZ = items.Count;
					context.UpdateSubresource(ref parameters, parameterBuffer);
					context.CSSetShader(ShaderSet.GetComputeShader(ComputeStage.CSRayResultCollapse));
					context.Dispatch((rays.Count + 63) / 64, 1, 1);
				}
				context.CSSetUnorderedAccessView(0, null, -1);
				context.CSSetShaderResource(2, null);
				context.CSUnsetConstantBuffer(0);
				DepthEntry[] results = context.ReadBuffer<DepthEntry>(resultBuffer, allHits ? misses.Length : rays.Count);
				for (int i = 0; i < results.Length; i++)
				{
					if (results[i].Depth < 1f)
					{
						hits.Add(new HitInfo
						{
							RayID = i % rays.Count,
							Position = results[i].Tile.ToDouble(),
							Type = HitInfo.HitType.Ray
						});
					}
				}
			}
		}
		return hits;
	}
}
