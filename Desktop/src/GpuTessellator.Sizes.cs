public sealed partial class GpuTessellator
{
    /// <summary>
    /// Counts what tessellating at the given triangle size would create: the counting kernels total
    /// the sizes into the element buffer's extra last element (vertices, indices, elements), which
    /// is read back. All zero when the GPU wrote nothing.
    /// </summary>
    private GpuBufferSet.BufferSizes CalculateTessellatedSize(UnorderedAccessBuffers buffers, float avgTriangleCreationSize)
    {
        cbt.Scale = avgTriangleCreationSize;
        cbt.Reset = true;
        GraphicsDevice.Context11.UpdateSubresource(ref cbt, cbtBuf, 0, 0, 0, null);
        GraphicsDevice.Context11.CSSetShader(shaders.GetShader(ComputeKernel.CS_InitializeCounts));
        GraphicsDevice.Context11.Dispatch(1, 1, 1);
        GraphicsDevice.Context11.CSSetShader(shaders.GetShader(ComputeKernel.CS_PrepareSideCache));
        GraphicsDevice.Context11.Dispatch((cbt.CornerCount * 3 + 63) / 64, 1, 1);
        GraphicsDevice.Context11.CSSetShader(shaders.GetShader(ComputeKernel.CS_TessellationAccumulateCount));
        GraphicsDevice.Context11.Dispatch((cbt.CornerCount + 63) / 64, 1, 1);

        // The totals sit in the extra element after the last one.
        int[] totals = GraphicsDevice.Context11.ReadBuffer<int>(buffers.ElementBuffer, 4, buffers.ElementBuffer.Description.ByteWidth - 16);
        return new GpuBufferSet.BufferSizes { Count = totals[0], IndexCount = totals[1], ElementCount = totals[2] };
    }
}
