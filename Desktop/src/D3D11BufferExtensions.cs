/*
 * Extension helpers on the Direct3D 11 device that adapt single values, arrays and description
 * structs to Vortice's own creation overloads. They build buffers, input layouts and one-level 1D
 * textures and hand the new object back to the caller.
 */
using Vortice.Direct3D;
using Vortice.Direct3D11;

using ID3D11Buffer = Vortice.Direct3D11.ID3D11Buffer;
using ID3D11ComputeShader = Vortice.Direct3D11.ID3D11ComputeShader;
using ID3D11Device = Vortice.Direct3D11.ID3D11Device;
using ID3D11DeviceContext = Vortice.Direct3D11.ID3D11DeviceContext;
using ID3D11DomainShader = Vortice.Direct3D11.ID3D11DomainShader;
using ID3D11GeometryShader = Vortice.Direct3D11.ID3D11GeometryShader;
using ID3D11HullShader = Vortice.Direct3D11.ID3D11HullShader;
using ID3D11InputLayout = Vortice.Direct3D11.ID3D11InputLayout;
using ID3D11PixelShader = Vortice.Direct3D11.ID3D11PixelShader;
using ID3D11ShaderResourceView = Vortice.Direct3D11.ID3D11ShaderResourceView;
using ID3D11Texture2D = Vortice.Direct3D11.ID3D11Texture2D;
using ID3D11UnorderedAccessView = Vortice.Direct3D11.ID3D11UnorderedAccessView;
using ID3D11VertexShader = Vortice.Direct3D11.ID3D11VertexShader;

internal static class D3D11BufferExtensions
{
    /// <summary>
    /// The description carries ByteWidth 0 and only the given bind flags, so usage, CPU access and
    /// misc flags stay at their default values.
    /// </summary>
    public static ID3D11Buffer CreateBuffer<T>(this ID3D11Device dev, T data, BindFlags flags) where T : unmanaged =>
        dev.CreateBuffer(ref data, new BufferDescription(0, flags));

    /// <summary>
    /// Unpacks the description field by field, so byte width and structure stride come from the
    /// description rather than from the array's length.
    /// </summary>
    public static ID3D11Buffer CreateBuffer<T>(this ID3D11Device dev, T[] data, BufferDescription description) where T : unmanaged =>
        dev.CreateBuffer(data, description.BindFlags, description.Usage, description.CPUAccessFlags,
            description.MiscFlags, description.ByteWidth, description.StructureByteStride);

    /// <summary>
    /// The signature's blob is passed as the shader bytecode that Direct3D checks the input
    /// elements against when it builds the layout.
    /// </summary>
    public static ID3D11InputLayout CreateInputLayout(this ID3D11Device dev, InputElementDescription[] inputElements, ShaderInputSignature data) =>
        dev.CreateInputLayout(inputElements, data.GetBlob());

    /// <summary>
    /// One-level texture whose texels are the array's elements, so the description's format must
    /// match T (R16_UInt for ushort).
    /// </summary>
    public static unsafe Vortice.Direct3D11.ID3D11Texture1D CreateTexture1D<T>(this ID3D11Device dev, T[] data, Texture1DDescription description) where T : unmanaged
    {
        // Pinning keeps the array's address fixed while the device reads the initial texels. The
        // pointer is not used after the call returns.
        fixed (T* texels = data)
            return dev.CreateTexture1D(description, new[] { new SubresourceData((System.IntPtr)texels) });
    }
}
