/*
 * Tessellates a mesh into a GpuBufferSet with compute kernels on the Direct3D 11 device, keeping
 * its vertex count under a cap. All kernels read one constant buffer uploaded from the cbt field.
 * TessellateSide fills cbt, binds the input, scratch and output views, then dispatches the remap,
 * cached-sides, tessellate and bounding-box kernels in that order. TessellatePair runs
 * TessellateSide on both halves of a pair.
 */
using System;
using System.Runtime.InteropServices;

using Vortice.Direct3D11;
using WinDX.DXUtils;

public sealed partial class GpuTessellator : System.IDisposable
{
    enum ComputeKernel
    {
        CS_RemapOriginalCorners,
        CS_PrepareSideCache,
        CS_CreateCachedSides,
        CS_InitializeCounts,
        CS_Tessellate,
        CS_TessellationAccumulateCount,
        CS_CalculateBoundingBoxes,
    }

    readonly ShaderLibrary<EmptyEnum, EmptyEnum, ComputeKernel> shaders;

    /// <summary>
    /// Sequential layout packed to 16 with a fixed 144-byte size, so Marshal.SizeOf gives the byte
    /// width used to create cbtBuf.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 16, Size = 144)]
    struct TessellationConstants
    {
        public Vector34 SideStart;
        public int CornerCount;
        public Vector34 SideEnd;
        public int MaxSideCount;
        public float Scale;
        public bool Reset;
    }

    /// <summary>
    /// Kernels see these values only as of the last UpdateSubresource into cbtBuf, so a field set
    /// after that upload does not reach a dispatch.
    /// </summary>
    TessellationConstants cbt;
    readonly Vortice.Direct3D11.ID3D11Buffer cbtBuf;

    public GpuTessellator()
    {
        BufferDescription description = new BufferDescription(Marshal.SizeOf(cbt), BindFlags.ConstantBuffer, ResourceUsage.Default, CpuAccessFlags.None, ResourceOptionFlags.None, 0);
        cbtBuf = GraphicsDevice.Device11.CreateBuffer(ref description, null);
        shaders = Create(GraphicsDevice.Device11);
    }

    public void Dispose()
    {
        cbtBuf.Dispose();
    }

    /*** SHADER COMPILATION ***/

    private static ShaderLibrary<EmptyEnum, EmptyEnum, ComputeKernel> Create(Vortice.Direct3D11.ID3D11Device dv)
    {
        return new ShaderLibrary<EmptyEnum, EmptyEnum, ComputeKernel>(dv,
            @"Utilities\Tessellator.hlsl", @"compute",
            @"cs_5_0", null, null);
    }

    public static void WarmUp()
    {
        Create(GraphicsDevice.Device11);
    }

    /// <summary>
    /// Reads cbt.MaxSideCount, so TessellateSide sets it first. The cap is the larger of 500000 and
    /// twice MaxSideCount. The first size is the larger of simpleTessellationSuitability and sqrt(2
    /// * powerMin / (0.8 * cap)). The size then doubles, adding one to metrics.Subdivisions each
    /// time, until at most cap vertices are reported. Example: powerMin 400000 with cap 500000
    /// starts at about 1.414, then 2.83.
    /// </summary>
    private TessellationStep CalculateTessellatedSize(float powerMin, float simpleTessellationSuitability, UnorderedAccessBuffers buffers, SolverOptions.TessellateMetrics metrics)
    {
        int maxBufferSizes = Math.Max(500000, 2 * cbt.MaxSideCount);
        float avgTriangleCreationSize = (float)Math.Max(simpleTessellationSuitability, Math.Sqrt(2.0f * powerMin / (0.8 * maxBufferSizes)));
        GpuBufferSet.BufferSizes otr = CalculateTessellatedSize(buffers, avgTriangleCreationSize);

        while (otr.Count > maxBufferSizes)
        {
            metrics.Subdivisions++;
            avgTriangleCreationSize *= 2.0f;
            otr = CalculateTessellatedSize(buffers, avgTriangleCreationSize);
        }

        return new TessellationStep { Layout = otr, Factor = avgTriangleCreationSize };
    }

    /*** TESSELLATION PER MESH ***/

    private struct TessellationStep
    {
        public GpuBufferSet.BufferSizes Layout;
        public float Factor;
    }

    public Collection<GpuBufferSet> TessellateSide(GpuBufferSet2 mesh, float simpleTessellationSuitability, BoundingBox2 m, RenderSession.CancelableTimeout timeout)
    {
        TessellationStep r;
        SolverOptions.TessellateMetrics metrics = timeout.Options.CreateMetrics();

        // settings

        cbt.SideStart = m.Min.ToFloatVector();
        cbt.SideEnd = m.Max.ToFloatVector();

        GraphicsDevice.Context11.CSSetConstantBuffer(0, cbtBuf);

        Collection<GpuBufferSet> un = new Collection<GpuBufferSet>(new GpuBufferSet[0]);
        // Cancellation is checked once, before any GPU allocation; the still-empty collection is
        // disposed before ThrowIfCancelled is called.
        if (timeout.IsCancelled())
        {
            un.Dispose();
            timeout.ThrowIfCancelled();
        }

        // MaxSideCount is three per corner; above 83333 corners, twice that exceeds 500000 and
        // raises the vertex cap, e.g. 100000 corners give 300000 and a cap of 600000.
        cbt.CornerCount = mesh.width;
        cbt.MaxSideCount = mesh.width * 3;

        // Create the vertex and index buffer, allocating the worst deal for space

        UnorderedAccessBuffers buffers = new UnorderedAccessBuffers();
        try
        {
            buffers.CreateBuffers(mesh.width * 3, mesh.width);

            // Slots 0–2 and 7 hold scratch views for the whole run; slots 3–5 are cleared and get
            // output views only after the output set exists.
            GraphicsDevice.Context11.CSSetUnorderedAccessView(0, buffers.ElementBufferUav, -1);
            GraphicsDevice.Context11.CSSetUnorderedAccessView(1, buffers.SortBufferUav, -1);
            GraphicsDevice.Context11.CSSetUnorderedAccessView(2, buffers.HistogramBufferUav, -1);
            GraphicsDevice.Context11.CSSetUnorderedAccessView(7, buffers.CounterBufferUav, -1);

            GraphicsDevice.Context11.CSSetShaderResource(0, mesh.GetPositionView());
            GraphicsDevice.Context11.CSSetShaderResource(1, mesh.GetNormalView());

            // outputs

            GraphicsDevice.Context11.CSUnsetUnorderedAccessViews(3, 3, -1);

            // Calculate the Vertex/Index buffer size that is needed

            r = CalculateTessellatedSize(mesh.intensity, simpleTessellationSuitability, buffers, metrics);

            GpuBufferSet set = new GpuBufferSet(mesh.material, r.Layout);
            buffers.BindViews(set);
            // One upload carries Reset and the chosen Factor as Scale, so all four dispatches read
            // the same constants.
            cbt.Reset = false;
            cbt.Scale = r.Factor;
            GraphicsDevice.Context11.UpdateSubresource(ref cbt, cbtBuf, 0, 0, 0, null);

            GraphicsDevice.Context11.CSSetUnorderedAccessView(3, buffers.SourceUavOne, -1);
            GraphicsDevice.Context11.CSSetUnorderedAccessView(4, buffers.SourceUavTwo, -1);
            GraphicsDevice.Context11.CSSetUnorderedAccessView(5, buffers.SourceUavThree, -1);

            GraphicsDevice.Context11.ClearUnorderedAccessView(buffers.CounterBufferUav, new Vortice.Mathematics.Int4(0));

            // Actually tessellate the objects in a quad shader

            {
                GraphicsDevice.Context11.CSSetShader(shaders.GetShader(ComputeKernel.CS_RemapOriginalCorners));
                // Groups of 64 threads: (n + 63) / 64 rounds up, so 100 corners give 2 groups.
                GraphicsDevice.Context11.Dispatch((cbt.CornerCount + 63) / 64, 1, 1);
            }

            {
                GraphicsDevice.Context11.CSSetShader(shaders.GetShader(ComputeKernel.CS_CreateCachedSides));
                // One thread per side, three sides per corner: 100 corners give 300 threads and 5
                // groups.
                GraphicsDevice.Context11.Dispatch((cbt.CornerCount * 3 + 63) / 64, 1, 1);
            }
            {
                GraphicsDevice.Context11.CSSetShader(shaders.GetShader(ComputeKernel.CS_Tessellate));
                GraphicsDevice.Context11.Dispatch((cbt.CornerCount + 63) / 64, 1, 1);
            }

            // CalculateBoundingBoxes

            {
                // Slot 6 is bound only for this kernel, and the group count comes from the output
                // set rather than from the corner count.
                GraphicsDevice.Context11.CSSetShader(shaders.GetShader(ComputeKernel.CS_CalculateBoundingBoxes));
                GraphicsDevice.Context11.CSSetUnorderedAccessView(6, buffers.SourceUavFour, -1);
                GraphicsDevice.Context11.Dispatch((set.GetGroupCount() + 63) / 64, 1, 1);
            }

            // Clears every SRV and UAV slot used above, because a buffer still bound as a UAV
            // cannot be bound for reading by other stages.
            GraphicsDevice.Context11.CSSetShaderResources(0, new ID3D11ShaderResourceView[3]);
            GraphicsDevice.Context11.CSSetUnorderedAccessViews(0, new ID3D11UnorderedAccessView[8]);

            metrics.Vertices += r.Layout.Count;
            metrics.Triangles += r.Layout.IndexCount;
            un.Add(set);
        }
        finally
        {
            buffers.Dispose();
        }

        metrics.ConfirmAllocation();
        return un;
    }

    /*** PIECEWISE TESSELLATION ***/

    public ResourceHolder TessellatePair(DisposablePair piecewiseMesh, float simpleTessellationSuitability, double contextOrientation, RenderSession.CancelableTimeout timeout)
    {
        // Each side is tessellated with the other side's bounds scaled by contextOrientation:
        // First gets Second's box and Second gets First's. If either call throws, the holder is
        // disposed and the exception rethrown.
        ResourceHolder to = new ResourceHolder();
        try
        {
            BoundingBox2 orientation = piecewiseMesh.First.material.Scaled(contextOrientation);
            BoundingBox2 stagingOrientation = piecewiseMesh.Second.material.Scaled(contextOrientation);
            to.PrimaryIndex = TessellateSide(piecewiseMesh.First, simpleTessellationSuitability, stagingOrientation, timeout);
            to.SecondaryIndex = TessellateSide(piecewiseMesh.Second, simpleTessellationSuitability, orientation, timeout);

            return to;
        }
        catch (Exception)
        {
            to.Dispose();
            throw;
        }
    }
}
