/*
 * Builds a vertex source from one per-vertex stream of two unsigned 32-bit values and draws it
 * non-indexed with its stored topology.
 */
using System.Numerics;

using Vortice.Direct3D;
using Vortice.Direct3D11;
using Vortice.DXGI;

internal sealed class QuadDrawer : VertexSource
{
	internal QuadDrawer(BinaryAccessor accessor, PrimitiveTopology topology, BoundingBox3 bounds) : base(topology, bounds)
	{
		AddElementFromStream(accessor, StringResolver.GetString(1490412557), 0, Format.R32G32_UInt, InputClassification.PerVertexData, 0);
		ClearCaches();
		
		return;
	}
	
	public override void BindTo(ShaderInputSignature signature, ID3D11DeviceContext context)
	{
		// Layout, buffers at slot 0 and topology are all set before Draw, which issues VertexCount
		// vertices starting at vertex 0.
		ApplyInputLayout(signature, context);
		
		DeviceContextExtensions.SetVertexBuffers(context, 0, VertexBuffers);
		
		context.IASetPrimitiveTopology(Topology);
		context.Draw(VertexCount, 0);
		
		return;
	}
}
