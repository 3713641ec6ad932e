/*
 * Holds a compute shader library and per-dispatch constants for ray work on a layered point set.
 * InstanceBuffer.Build walks the layer tree and tests each node's bounds against the rays in
 * Instances. For each hit node with loaded content it writes the node's offset, scale and item
 * count into Constants, uploads them to ConstantBuffer and dispatches the shader.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

public sealed partial class ComputeDispatcher {
	private ShaderLibrary<WinDX.DXUtils.EmptyEnum, WinDX.DXUtils.EmptyEnum, ComputeStage> shaders;

	public ComputeDispatcher() {
		shaders = CreateShaders();
	}
	private static ShaderLibrary<WinDX.DXUtils.EmptyEnum, WinDX.DXUtils.EmptyEnum, ComputeStage> CreateShaders() =>
		new ShaderLibrary<WinDX.DXUtils.EmptyEnum, WinDX.DXUtils.EmptyEnum, ComputeStage>(GraphicsDevice.Device11, StringResolver.GetString(1490373982), StringResolver.GetString(1490373918), StringResolver.GetString(1490419578));

	/// <summary>
	/// Constructs a shader library and discards it; no instance keeps anything from this call.
	/// </summary>
	public static void WarmUp() {
		_ = CreateShaders();
	}

	public struct DepthEntry {
		public Vector34 Center;
		public float Distance;
		public int Index;
		public int Level, Kind;
	}
	#pragma warning disable
	[StructLayout(LayoutKind.Sequential, Pack = 16, Size = 688)]
	private unsafe partial struct ShaderConstants {
		public CameraBuffer View;
		public CameraBuffer Projection;
		public fixed float PaddingA[64];
		public fixed float PaddingB[64];
		public int FrameIndex, ItemCount;
		public float Scale, Elevation;
		public Vector34 Offset;
		public int GridWidth, GridHeight;
		public float ExtraA, ExtraB, ExtraC;
	}
	private enum ComputeStage {
		CSTrace = 0,
	}
	#pragma warning restore

	private sealed class InstanceBuffer {
		public ShaderConstants Constants;
		public List<ParametricRay> Instances;
		public Vortice.Direct3D11.ID3D11Buffer ConstantBuffer;

		internal void AddInstance(ParametricRay ray) {
			Constants.wyw(ray);
		}

		internal void Build(PointCloudLayerSet layerSet) {
			Constants.GridHeight = layerSet.GetContext().gjo();
			Constants.GridWidth = layerSet.GetDocument().GetId();
			bool visible = false;
			// visible is shared by both lambdas: the child selector returns a node's Children only
			// while the last visit left it true, and an empty array otherwise.
			ParallelTree.ForEachDescendant<CacheEntry>(layerSet.GetLayers(), node => visible ? node.Children() : new CacheEntry[0], node => {
				float distance = 1e10f;
				var bounds = new SceneNode2.Bounds2 { Min = node.Bounds.Min.ToFloatVector(), Max = node.Bounds.Max.ToFloatVector() };
				visible = false;
				foreach (var ray in Instances) {
					// distance starts at 1e10 and is passed by ref; the loop stops at the first
					// ray whose segment from PointAtMin to PointAtMax hits the box.
					if (bounds.IntersectsRay(ray.PointAtMin(), ray.PointAtMax(), ref distance)) {
						visible = true;
						break;
					}
				}
				if (!visible)
					return;
				node.Content.xjk(reader => {
					if (reader==null)
						return;
					Constants.Offset = node.Offset() + new Vector34((float)layerSet.Factory.M41, (float)layerSet.Factory.M42, (float)layerSet.Factory.M43);
					Constants.Elevation = (float) node.ScaleTable().GetLayerScales()[node.Level()];
					Constants.ItemCount = reader.position;
					GraphicsDevice.Context11.UpdateSubresource(ref Constants, ConstantBuffer);
					(reader.source as VertexInputPass).rzx(0, GraphicsDevice.Context11, () => GraphicsDevice.Context11.Dispatch((reader.position + 127) / 128, 1, 1), true);
				});
			}, true);
		}
	}
}
