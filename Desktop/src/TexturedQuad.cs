/*
 * Builds an indexed, textured mesh from position, index and texture-coordinate accessors plus a
 * texture stream. The constructor loads the texture, keeps its shader view and registers the
 * streams. BindTo then sets up the whole input-assembler and pixel-shader state and issues the
 * draw in a single call, so nothing else needs binding between the two.
 */
using System.IO;
using Vortice.Direct3D;
using Vortice.Direct3D11;
using Vortice.DXGI;

public sealed class TexturedQuad : VertexSource
{
	protected int SegmentCount;

	public TexturedQuad(BinaryAccessor positions, BinaryAccessor indices, BinaryAccessor texCoords, Stream textureStream, PrimitiveTopology topology, BoundingBox3 bounds, int segmentCount = 5)
		: base(topology, bounds)
	{
		SegmentCount = segmentCount;
		// SegmentCount is passed straight to TextureLoader, and the view taken next is the one
		// bound when drawing.
		ConstantData = new TextureLoader(textureStream, true, SegmentCount, true);
		TextureView = ConstantData.GetShaderResourceView();
		// Positions are registered as three 32-bit floats per vertex, and texture coordinates
		// below as two, both per-vertex data.
		AddElementFromStream(positions, StringResolver.GetString(1490390038), 0, Format.R32G32B32_Float, InputClassification.PerVertexData, 0);
		SetIndexStream(indices);
		AddElementFromStream(texCoords, StringResolver.GetString(1490372037), 0, Format.R32G32_Float, InputClassification.PerVertexData, 0);
	}

	public override void BindTo(ShaderInputSignature signature, ID3D11DeviceContext context)
	{
		// Mips are generated once, on the first bind, and IsCached stops them being built again.
		if (ConstantData != null && ConstantData.GenerateMips && !ConstantData.IsCached)
		{
			GraphicsDevice.Context11.GenerateMips(TextureView);
			ConstantData.IsCached = true;
		}
		ApplyInputLayout(signature, context);
		DeviceContextExtensions.SetVertexBuffers(context, 0, VertexBuffers);
		context.IASetIndexBuffer(IndexBuffer, IndexFormat, 0);
		context.IASetPrimitiveTopology(Topology);
		// The texture is bound at pixel-shader slot 0 before the draw reads it.
		context.PSSetShaderResource(0, TextureView);
		// Draws IndexCount indices, starting at index 0 with a base vertex of 0.
		context.DrawIndexed(IndexCount, 0, 0);
	}
}
