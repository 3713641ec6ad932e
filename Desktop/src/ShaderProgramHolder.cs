using System.Runtime.InteropServices;
using Vortice.Direct3D11;
using WinDX.DXUtils;

/// <summary>
/// Holds one compute shader program and a single constant buffer sized from ConstantBufferData.
/// </summary>
public sealed partial class ShaderProgramHolder : System.IDisposable
{
    /// <summary>Compute shader program used by this holder.</summary>
    private readonly ShaderLibrary<EmptyEnum, EmptyEnum, ProgramKind> CSShader;

    /// <summary>
    /// The constants of one dispatch of GetMaxDistance (ShaderProgramHolder.MaxDistance.cs).
    /// </summary>
    private ConstantBufferData CS_buffer;

    /// <summary>Constant buffer for the shader.</summary>
    private readonly ID3D11Buffer CS_buffer_mem;

    public ShaderProgramHolder()
    {
        // Create the shader constant buffers
        var desc = new BufferDescription(
            System.Runtime.InteropServices.Marshal.SizeOf(CS_buffer),
            BindFlags.ConstantBuffer,
            ResourceUsage.Default,
            CpuAccessFlags.None,
            ResourceOptionFlags.None,
            0);

        // Default usage with no CPU access, so contents can only change via
        // UpdateSubresource-style copies, not Map.
        CS_buffer_mem = GraphicsDevice.Device11.CreateBuffer(ref desc, null);

        CSShader = CreateShaders();
    }

    public void Dispose()
    {
        CS_buffer_mem.Dispose();
    }

    private static ShaderLibrary<EmptyEnum, EmptyEnum, ProgramKind> CreateShaders()
    {
        return new ShaderLibrary<EmptyEnum, EmptyEnum, ProgramKind>(
            GraphicsDevice.Device11,
            StringResolver.GetString(1490376925),
            StringResolver.GetString(1490376837),
            StringResolver.GetString(1490419578),
            null,
            null);
    }

    /// <summary>
    /// Builds the shaders once and discards them, so compilation cost is paid before first use.
    /// </summary>
    public static void Preload()
    {
        CreateShaders();
    }

    // To hold the raw data for the shader - Requires padding
    [StructLayout(LayoutKind.Sequential, Pack = 16, Size = 16)]
    private struct ConstantBufferData
    {
        public int MaxDistance;
    }

    private enum ProgramKind
    {
        CS_GetMaxDistance
    }
}
