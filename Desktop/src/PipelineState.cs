using System;
using System.Linq;
using System.Runtime.InteropServices;
using Vortice.Direct3D11;
using WinDX.DXUtils;

/// <summary>
/// Takes one element's triangles out of the scene into a GpuBufferSet2 for the compare passes.
/// The select pass lists the scene items of the element (index buffer, one slot per item) and totals
/// items, triangles and vertices in the three header counters; these are read back and size the
/// set. The gather pass copies the items' triangles (three vertex indices each), vertices and
/// triangle areas, the bounds pass boxes every 64 triangles and, in the leading record, all of them.
/// The box and the summed areas are read back: the set's material and intensity, width its
/// triangles and height its vertices. All zero when the GPU wrote nothing.
/// </summary>
public sealed class PipelineState : IDisposable
{
    private enum Kernel
    {
        CS_SelectElement,
        CS_GatherElement,
        CS_BlockBounds,
    }

    [StructLayout(LayoutKind.Sequential, Pack = 16, Size = 16)]
    private struct Constants
    {
        public int Element;
        public int ItemCount;
        public int TriangleCount;
        public int VertexCount;
    }

    private readonly ShaderLibrary<EmptyEnum, EmptyEnum, Kernel> shaders;

    private readonly ID3D11Buffer constantBuffer;

    public PipelineState()
    {
        constantBuffer = D3D11BufferExtensions.CreateBuffer(GraphicsDevice.Device11, default(Constants), BindFlags.ConstantBuffer);
        shaders = CreateShaders();
    }

    private static ShaderLibrary<EmptyEnum, EmptyEnum, Kernel> CreateShaders()
    {
        return new ShaderLibrary<EmptyEnum, EmptyEnum, Kernel>(GraphicsDevice.Device11, "PipelineState.hlsl", "Shaders", StringResolver.GetString(1490419578));
    }

    /// <summary>Builds the shaders once and discards them, so compilation is paid before first use.</summary>
    public static void qko()
    {
        CreateShaders();
    }

    public void Dispose()
    {
        constantBuffer.Dispose();
    }

    /// <summary>Both elements' sets; what was built is released when a later step fails.</summary>
    public DisposablePair ExtractElementPair(Containers containers, int first, int second, RenderSession.CancelableTimeout cancel)
    {
        DisposablePair pair = new DisposablePair();
        try
        {
            pair.First = ExtractElement(containers, first, cancel);
            pair.Second = ExtractElement(containers, second, cancel);
            return pair;
        }
        catch
        {
            pair.Dispose();
            throw;
        }
    }

    public GpuBufferSet2 ExtractElement(Containers containers, int index, RenderSession.CancelableTimeout cancel)
    {
        cancel.ThrowIfCancelled();
        ID3D11DeviceContext context = GraphicsDevice.Context11;
        GpuBufferSet2 set = new GpuBufferSet2();
        try
        {
            Constants constants = new Constants { Element = index, ItemCount = containers.GetItemCount() };
            set.Resize(constants.ItemCount);
            context.UpdateSubresource(ref constants, constantBuffer);
            context.CSSetConstantBuffer(0, constantBuffer);
            context.CSSetShaderResources(0, new[] { containers.GetBoundsView(), containers.GetPlacementView(), containers.GetIdView(), containers.GetSlotView() });
            context.CSSetUnorderedAccessViews(0, new[] { set.GetPositionUav(), set.GetIndexUav() });
            context.CSSetShader(shaders.GetShader(Kernel.CS_SelectElement));
            context.Dispatch((constants.ItemCount + 63) / 64, 1, 1);
            context.CSUnsetUnorderedAccessViews(0, 2);
            int[] totals = context.ReadBuffer<int>(set.GetPositionBuffer(), 3);
            cancel.ThrowIfCancelled();

            // The counting header gives way to the triangle header Write allocates.
            set.GetPositionUav().Dispose();
            set.GetPositionBuffer().Dispose();
            set.Write(totals[1], totals[1], totals[2]);
            constants.TriangleCount = totals[1];
            constants.VertexCount = totals[2];
            context.UpdateSubresource(ref constants, constantBuffer);
            context.CSSetShaderResource(4, set.GetIndexView());
            context.CSSetUnorderedAccessViews(0, new[] { set.GetPositionUav(), set.GetNormalUav(), set.GetDepthUav(), set.GetColorUav() });
            context.CSSetShader(shaders.GetShader(Kernel.CS_GatherElement));
            context.Dispatch((totals[0] + 63) / 64, 1, 1);
            context.CSSetShader(shaders.GetShader(Kernel.CS_BlockBounds));
            context.Dispatch(set.GetElementCount() + 1, 1, 1);
            context.CSUnsetUnorderedAccessViews(0, 4);
            context.CSUnsetShaderResources(0, 5);
            context.CSUnsetConstantBuffer(0);

            float[] box = context.ReadBuffer<float>(set.GetColorBuffer(), 6);
            set.material = new BoundingBox2(new Vector3(box[0], box[1], box[2]), new Vector3(box[3], box[4], box[5]));
            set.intensity = context.ReadBuffer<float>(set.GetDepthBuffer(), totals[1]).Sum();
            set.width = totals[1];
            set.height = totals[2];
            return set;
        }
        catch
        {
            set.Dispose();
            throw;
        }
    }
}
