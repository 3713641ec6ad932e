using Vortice.Direct3D11;
using Vortice.DXGI;

public sealed partial class ComputeBuffer
{
    /// <summary>
    /// Coarse distance of two elements from their boxes of 64 triangles: CS_Compute takes each pair
    /// of boxes (FirstValue of the first set, SecondValue of the second) and keeps the least of their
    /// nearest distances (how close the closest points can be) and the least of their farthest
    /// distances (within which the closest points surely lie), as atomic minimums over float bits
    /// that start at float.MaxValue. Both are read back; one the GPU left at its start reads as 0.
    /// </summary>
    public (double, double) oub(GpuBufferSet2 first, GpuBufferSet2 second, SolverOptions options)
    {
        ID3D11DeviceContext context = GraphicsDevice.Context11;
        cb_pixel.FirstValue = first.GetElementCount();
        cb_pixel.SecondValue = second.GetElementCount();
        context.UpdateSubresource(ref cb_pixel, cb_pixel_buffer);
        using (ID3D11Buffer result = GraphicsDevice.Device11.CreateBuffer(new[] { 2139095039u, 2139095039u }, BindFlags.UnorderedAccess))
        using (ID3D11UnorderedAccessView resultView = GraphicsDevice.Device11.CreateUnorderedAccessView(result, new UnorderedAccessViewDescription(result, Format.R32_UInt, 0, 2)))
        {
            context.CSSetConstantBuffer(0, cb_pixel_buffer);
            context.CSSetShaderResources(0, new[] { first.GetColorView(), second.GetColorView() });
            context.CSSetUnorderedAccessView(0, resultView);
            context.CSSetShader(ds.GetShader(ComputeStage.CS_Compute));
            context.Dispatch((cb_pixel.FirstValue + 7) / 8, (cb_pixel.SecondValue + 7) / 8, 1);
            context.CSUnsetShaderResources(0, 2);
            context.CSUnsetUnorderedAccessView(0);
            context.CSUnsetConstantBuffer(0);
            float[] distances = context.ReadBuffer<float>(result, 2);
            return (distances[0] == float.MaxValue ? 0 : distances[0], distances[1] == float.MaxValue ? 0 : distances[1]);
        }
    }
}
