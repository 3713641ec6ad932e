/*
 * Thin extension methods over a Direct3D 11 device context that unpack VertexBufferBinding values
 * into the input-assembler calls, put copy and resolve arguments in source-then-destination order,
 * and wrap mapped memory in Vortice DataStream objects. Each method is one call or a short
 * conversion, and the methods share no state.
 */
using System.Collections.Generic;
using Vortice.Direct3D;
using Vortice.Direct3D11;
using Vortice.Mathematics;

internal static class DeviceContextExtensions
{
    public static void SetVertexBuffer(this Vortice.Direct3D11.ID3D11DeviceContext context, int slot, VertexBufferBinding binding) => context.IASetVertexBuffer(slot, binding.GetBuffer(), binding.GetStride(), binding.GetByteOffset());
    /// <summary>
    /// Fills three parallel arrays so that index i of each describes slot startSlot + i, then binds
    /// them all in one call; an empty list passes zero-length arrays.
    /// </summary>
    public static void SetVertexBuffers(this Vortice.Direct3D11.ID3D11DeviceContext context, int startSlot, System.Collections.Generic.List<VertexBufferBinding> bindings)
    {
        var buffers = new Vortice.Direct3D11.ID3D11Buffer[bindings.Count];
        var strides = new int[bindings.Count];
        var offsets = new int[bindings.Count];
        for (var i = 0; i < bindings.Count; i++)
        {
            buffers[i] = bindings[i].GetBuffer();
            strides[i] = bindings[i].GetStride();
            offsets[i] = bindings[i].GetByteOffset();
        }

        context.IASetVertexBuffers(startSlot, buffers, strides, offsets);
    }

    /// <summary>
    /// Takes the source first and passes the destination first, the order CopyResource expects.
    /// </summary>
    public static void CopyResourceFrom(this Vortice.Direct3D11.ID3D11DeviceContext context, Vortice.Direct3D11.ID3D11Resource source, Vortice.Direct3D11.ID3D11Resource destination) => context.CopyResource(destination, source);

    /// <summary>
    /// The copy always lands at the destination origin (0, 0, 0); a null sourceBox copies the whole
    /// source subresource.
    /// </summary>
    public static void CopySubresource(this Vortice.Direct3D11.ID3D11DeviceContext context, Vortice.Direct3D11.ID3D11Resource source, int sourceSubresource, Vortice.Mathematics.Box? sourceBox, Vortice.Direct3D11.ID3D11Resource destination, int destinationSubresource) => context.CopySubresourceRegion(destination, destinationSubresource, 0, 0, 0, source, sourceSubresource, sourceBox);
    public static void ResolveSubresource(this Vortice.Direct3D11.ID3D11DeviceContext context, Vortice.Direct3D11.ID3D11Resource source, int sourceSubresource, Vortice.Direct3D11.ID3D11Resource destination, int destinationSubresource, Vortice.DXGI.Format format) => context.ResolveSubresource(destination, destinationSubresource, source, sourceSubresource, format);
    /// <summary>
    /// The stream spans the buffer's full ByteWidth and is created readable but not writable.
    /// </summary>
    public static Vortice.DataStream MapBufferForRead(this Vortice.Direct3D11.ID3D11DeviceContext context, Vortice.Direct3D11.ID3D11Buffer buffer) => new Vortice.DataStream(context.Map(buffer, Vortice.Direct3D11.MapMode.Read, Vortice.Direct3D11.MapFlags.None).DataPointer, buffer.Description.ByteWidth, true, false);
    /// <summary>
    /// Maps subresource 0 for reading and returns RowPitch alongside the data, because rows can be
    /// padded; a texture 100 rows high with a 512-byte pitch yields a 51,200-byte stream.
    /// </summary>
    public static MappedTexture MapTexture(this Vortice.Direct3D11.ID3D11DeviceContext context, Vortice.Direct3D11.ID3D11Texture2D texture)
    {
        var mapped = context.Map(texture, 0, 0, Vortice.Direct3D11.MapMode.Read, Vortice.Direct3D11.MapFlags.None, out var subresource, out var mipSize);
        return new MappedTexture
        {
            RowPitch = mapped.RowPitch,
            Data = new Vortice.DataStream(mapped.DataPointer, (long)texture.Description.Height * mapped.RowPitch, true, false),
        };
    }
}
