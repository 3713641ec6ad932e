/*
 * Finds, on the GPU, the axis-aligned box around a scene's items, using two compute kernels from
 * one shader library. Compute seeds a six-int buffer with an inverted box. It binds the scale
 * constant, the scene's bounds and placement views and the items' sue view, then runs the rough
 * kernel and then the refine kernel over that same buffer. The six ints are read back and turned
 * into floats by DecodeBoundingBox, whose factor must stay the reciprocal of the scale written to
 * the constant buffer.
 */
using System.Runtime.InteropServices;
using Vortice.Direct3D;
using Vortice.Direct3D11;
using Vortice.Mathematics;
using WinDX.DXUtils;

public sealed class BoundingBoxRefiner
{
    public enum BoundingBoxKernel
    {
        CS_ComputeConservativeRoughBoundingBox,
        CS_RefineConservativeBoundingBox,
    }

    /// <summary>
    /// Constant buffers are sized in multiples of 16 bytes, so the single uint is padded out to 16.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4, Size = 16)]
    private struct ConstantData
    {
        public uint scale;
    }

    private readonly ShaderLibrary<EmptyEnum, EmptyEnum, BoundingBoxKernel> m_computer;
    private readonly ID3D11Buffer m_computerBufferScaleConstant;

    public BoundingBoxRefiner()
    {
        m_computer = CreateComputer();
        m_computerBufferScaleConstant = D3D11BufferExtensions.CreateBuffer<ConstantData>(GraphicsDevice.Device11,
            default(ConstantData), BindFlags.ConstantBuffer);
    }

    private static ShaderLibrary<EmptyEnum, EmptyEnum, BoundingBoxKernel> CreateComputer()
    {
        return new ShaderLibrary<EmptyEnum, EmptyEnum, BoundingBoxKernel>(
            GraphicsDevice.Device11,
           "Data\\Kernel\\GpuSphereDataBVH.hlsl"
           , "_CSmain"
           , ""
           , null
           , new ShaderMacro2[]{
           CommonShaderMacros.Default,
           TokenSet.SecondaryToken }
           );
    }

    public static void WarmUp()
    {
        // Builds a library with the same arguments as the constructor and discards it.
        CreateComputer();
    }

    /// <summary>
    /// Bounds of the scene's shown items: the rough pass grows a fixed-point box over every item's
    /// bounds, the refine pass tightens it to the items the state buffer leaves shown. Null when
    /// the box stayed empty (no items, or the GPU wrote nothing).
    /// </summary>
    public BoundingBox2 Compute(Containers scene, ItemStateBuilder.ItemStateBuffer items)
    {
        int count = scene.GetItemCount();
        if (count == 0)
        {
            return null;
        }
        ID3D11DeviceContext context = GraphicsDevice.Context11;
        // Min starts at int.MaxValue and max at int.MinValue, so any written coordinate replaces
        // them; if nothing is written, min stays above max and the check before returning yields
        // null.
        int[] empty = { int.MaxValue, int.MaxValue, int.MaxValue, int.MinValue, int.MinValue, int.MinValue };
        using (ID3D11Buffer boxBuffer = GraphicsDevice.Device11.CreateBuffer(empty, BindFlags.UnorderedAccess))
        using (ID3D11UnorderedAccessView boxView = GraphicsDevice.Device11.CreateUnorderedAccessView(boxBuffer, new UnorderedAccessViewDescription(boxBuffer, Vortice.DXGI.Format.R32_SInt, 0, 6, BufferUnorderedAccessViewFlags.None)))
        {
            // 2000 steps per unit: the fixed point DecodeBoundingBox reads.
            ConstantData constants = new ConstantData { scale = 2000 };
            context.UpdateSubresource(ref constants, m_computerBufferScaleConstant);
            context.CSSetConstantBuffer(0, m_computerBufferScaleConstant);
            context.CSSetShaderResources(0, new[] { scene.GetBoundsView(), scene.GetPlacementView(), items.sue });
            context.CSSetUnorderedAccessView(0, boxView);
            context.CSSetShader(m_computer.GetShader(BoundingBoxKernel.CS_ComputeConservativeRoughBoundingBox));
            // Both passes round the item count up to whole groups of 64: 100 items give (100 + 63)
            // / 64 = 2 groups.
            context.Dispatch((count + 63) / 64, 1, 1);
            context.CSSetShader(m_computer.GetShader(BoundingBoxKernel.CS_RefineConservativeBoundingBox));
            context.Dispatch((count + 63) / 64, 1, 1);
            // Clears the three resource slots, the UAV slot and the constant slot set above, so
            // later compute work does not inherit them.
            context.CSUnsetShaderResources(0, 3);
            context.CSUnsetUnorderedAccessView(0);
            context.CSUnsetConstantBuffer(0);

            BoundingBox2 box = DecodeBoundingBox(0, context.ReadBuffer<int>(boxBuffer, 6));
            return box.Min.X <= box.Max.X ? box : null;
        }
    }

    private BoundingBox2 DecodeBoundingBox(int offset, int[] buffer)
    {
        // Despite the names, the first three ints become Min and the last three become Max; each
        // is multiplied by 0.0005 = 1/2000, so a stored 3000 decodes to 1.5.
        var center = new Int3(buffer[offset + 0], buffer[offset + 1], buffer[offset + 2]);
        var extents = new Int3(buffer[offset + 3], buffer[offset + 4], buffer[offset + 5]);
        var min = new Vector3(center.X * 0.0005f, center.Y * 0.0005f, center.Z * 0.0005f);
        var max = new Vector3(extents.X * 0.0005f, extents.Y * 0.0005f, extents.Z * 0.0005f);

        return new BoundingBox2(min, max);
    }
}
