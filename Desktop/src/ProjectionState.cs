using System;
using System.Runtime.InteropServices;
using Vortice.Direct3D11;
using Vortice.DXGI;
using WinDX.DXUtils;

/// <summary>
/// Distances from the tessellated pieces of one element (their vertices) to the triangles of the
/// other element, within a search distance: mlt finds the closest pair of points, ComputeVertexDistances each piece
/// vertex's distance.
/// </summary>
public sealed class ProjectionState : IDisposable
{
    private enum Kernel
    {
        CS_ClosestDistance,
        CS_ClosestPoints,
        CS_VertexDistance,
    }

    [StructLayout(LayoutKind.Sequential, Pack = 16, Size = 16)]
    private struct Constants
    {
        public float MaxDistance;
        public int VertexCount;
        public int TriangleCount;
        public int BlockCount;
    }

    private readonly ShaderLibrary<EmptyEnum, EmptyEnum, Kernel> shaders;

    private readonly ID3D11Buffer constantBuffer;

    public ProjectionState()
    {
        constantBuffer = D3D11BufferExtensions.CreateBuffer(GraphicsDevice.Device11, default(Constants), BindFlags.ConstantBuffer);
        shaders = CreateShaders();
    }

    private static ShaderLibrary<EmptyEnum, EmptyEnum, Kernel> CreateShaders()
    {
        return new ShaderLibrary<EmptyEnum, EmptyEnum, Kernel>(GraphicsDevice.Device11, "ProjectionState.hlsl", "Shaders", StringResolver.GetString(1490419578));
    }

    /// <summary>Builds the shaders once and discards them, so compilation is paid before first use.</summary>
    public static void mls()
    {
        CreateShaders();
    }

    public void Dispose()
    {
        constantBuffer.Dispose();
    }

    /// <summary>
    /// Runs a kernel over one piece's vertices (slot 0) against the other element's triangles,
    /// vertices and boxes (slots 1 to 3).
    /// </summary>
    private void Run(GpuBufferSet piece, GpuBufferSet2 other, double maxDistance, Kernel kernel)
    {
        ID3D11DeviceContext context = GraphicsDevice.Context11;
        Constants constants = new Constants { MaxDistance = (float)maxDistance, VertexCount = piece.GetCount(), TriangleCount = other.width, BlockCount = other.GetElementCount() };
        context.UpdateSubresource(ref constants, constantBuffer);
        context.CSSetConstantBuffer(0, constantBuffer);
        piece.BindInputSrv(0);
        context.CSSetShaderResources(1, new[] { other.GetPositionView(), other.GetNormalView(), other.GetColorView() });
        context.CSSetShader(shaders.GetShader(kernel));
        context.Dispatch((piece.GetCount() + 63) / 64, 1, 1);
    }

    /// <summary>
    /// The closest pair of points, the first on the pieces and the second on the other element:
    /// the distance pass keeps the least distance (an atomic minimum over float bits that starts at
    /// float.MaxValue), the points pass writes the pair of the vertex that has it. Null when no
    /// vertex came within maxDistance (or the GPU wrote nothing).
    /// </summary>
    public (Vector3, Vector3)? mlt(Collection<GpuBufferSet> pieces, GpuBufferSet2 other, double maxDistance, RenderSession.CancelableTimeout cancel)
    {
        ID3D11DeviceContext context = GraphicsDevice.Context11;
        using (ID3D11Buffer result = GraphicsDevice.Device11.CreateBuffer(new uint[] { 2139095039u, 0, 0, 0, 0, 0, 0 }, BindFlags.UnorderedAccess))
        using (ID3D11UnorderedAccessView resultView = GraphicsDevice.Device11.CreateUnorderedAccessView(result, new UnorderedAccessViewDescription(result, Format.R32_UInt, 0, 7)))
        {
            context.CSSetUnorderedAccessView(0, resultView);
            foreach (GpuBufferSet piece in pieces)
            {
                cancel.ThrowIfCancelled();
                Run(piece, other, maxDistance, Kernel.CS_ClosestDistance);
                Run(piece, other, maxDistance, Kernel.CS_ClosestPoints);
            }
            context.CSUnsetUnorderedAccessView(0);
            context.CSUnsetShaderResources(0, 4);
            float[] values = context.ReadBuffer<float>(result, 7);
            if (!(values[0] <= maxDistance))
                return null;
            return (new Vector3(values[1], values[2], values[3]), new Vector3(values[4], values[5], values[6]));
        }
    }

    /// <summary>
    /// Each piece vertex's distance to the other element, one buffer per piece (float bits); a
    /// vertex farther than maxDistance keeps the buffer's start value.
    /// </summary>
    public Collection<UintGpuBuffer> ComputeVertexDistances(Collection<GpuBufferSet> pieces, GpuBufferSet2 other, double maxDistance, RenderSession.CancelableTimeout cancel)
    {
        Collection<UintGpuBuffer> distances = new Collection<UintGpuBuffer>();
        try
        {
            foreach (GpuBufferSet piece in pieces)
            {
                cancel.ThrowIfCancelled();
                UintGpuBuffer values = new UintGpuBuffer(piece.GetCount());
                distances.Add(values);
                using (ID3D11UnorderedAccessView view = values.CreateUnorderedView())
                {
                    GraphicsDevice.Context11.CSSetUnorderedAccessView(0, view);
                    Run(piece, other, maxDistance, Kernel.CS_VertexDistance);
                    GraphicsDevice.Context11.CSUnsetUnorderedAccessView(0);
                }
            }
            GraphicsDevice.Context11.CSUnsetShaderResources(0, 4);
            return distances;
        }
        catch
        {
            distances.Dispose();
            throw;
        }
    }
}
