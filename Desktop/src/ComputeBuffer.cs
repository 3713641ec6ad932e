/*
 * Creates a Direct3D 11 constant buffer on GraphicsDevice.Device11, sized from a 16-byte struct,
 * and then loads a compute shader library on the same device. The constructor allocates the buffer
 * before it loads the library, and Release disposes only the buffer.
 */
using System.Text;
using System.Runtime.InteropServices;

using WinDX.DXUtils;

using SharpGen.Runtime;
using Vortice.DXGI;
using Vortice.Direct3D11;
using Vortice.Direct3D;
using Vortice.Mathematics;



public sealed partial class ComputeBuffer
{
#pragma warning disable CS0649
    /// <summary>
    /// Size pads the struct to 16 bytes: the two ints fill 8 and the rest is padding, since a
    /// Direct3D 11 constant buffer's byte width must be a multiple of 16.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 16, Size = 4 * 4)]
    private struct ConstantBufferData
    {
        public int FirstValue;
        public int SecondValue;
    }
#pragma warning restore


    private enum ComputeStage
    {
        CS_Compute,
    }

    readonly ShaderLibrary<EmptyEnum, EmptyEnum, ComputeStage> ds = default;
    ConstantBufferData cb_pixel;
    readonly ID3D11Buffer cb_pixel_buffer;


    public ComputeBuffer()
    {
        // Marshal.SizeOf reads the explicit layout, so the buffer gets exactly 16 bytes.
        BufferDescription desc = new BufferDescription(Marshal.SizeOf(cb_pixel), BindFlags.ConstantBuffer);
        cb_pixel_buffer = GraphicsDevice.Device11.CreateBuffer(ref desc);

        ds = Static_LoadShader();

    }

    public void Release()
    {
        cb_pixel_buffer.Dispose();
    }

    static ShaderLibrary<EmptyEnum, EmptyEnum, ComputeStage> Static_LoadShader()
    {
        ShaderLibrary<EmptyEnum, EmptyEnum, ComputeStage> ds = new ShaderLibrary<EmptyEnum, EmptyEnum, ComputeStage>(
            GraphicsDevice.Device11,
            StringResolver.GetString(1490377085),
            StringResolver.GetString(1490377001),
            StringResolver.GetString(1490419578),
            null,
            null);

        return ds;
    }

    public static void PrepareKernel()
    {
        Static_LoadShader();
    }
}
