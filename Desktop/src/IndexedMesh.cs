/*
 * Wraps mesh buffers for indexed, instanced drawing; BindTo applies the input layout, buffers and
 * topology to the device context, then draws every instance in one call.
 */
using Vortice.Direct3D;
using Vortice.Direct3D11;
using Vortice.DXGI;

/// <summary>
/// Indexed, instanced mesh.
/// </summary>
internal sealed class IndexedMesh : VertexSource {
  internal IndexedMesh(MeshBuffers a, BinaryAccessor e, PrimitiveTopology p) : base(p) {
    // Vertex data
    AddElement(a.vertexBuffer, a.vertexStride, StringResolver.GetString(1490377227), 0, Format.R16G16_UNorm);
    // Index data
    SetIndexBuffer(a.indexBuffer, a.indexStride);
    // Instance data
    AddInstanceStream(e);
  }
  public override void BindTo(ShaderInputSignature s, ID3D11DeviceContext c) {
    ApplyInputLayout(s, c);
    DeviceContextExtensions.SetVertexBuffers(c, 0, VertexBuffers);
    c.IASetIndexBuffer(IndexBuffer, IndexFormat, 0);
    c.IASetPrimitiveTopology(Topology);
    c.DrawIndexedInstanced(IndexCount, InstanceCount, 0, 0, 0);
  }
}
