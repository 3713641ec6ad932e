using System.Collections.Generic;
using Vortice.Direct3D11;
using Vortice.DXGI;

public sealed partial class ShaderProgramHolder
{
    /// <summary>
    /// The largest distance the distance passes wrote: CS_GetMaxDistance runs over each buffer's
    /// values (MaxDistance of them), skips those still at their start value (beyond the search
    /// distance) and keeps the largest as an atomic maximum over float bits, read back at the end;
    /// 0 when none was written.
    /// </summary>
    public double GetMaxDistance(IEnumerable<UintGpuBuffer> distances, SolverOptions options)
    {
        ID3D11DeviceContext context = GraphicsDevice.Context11;
        using (ID3D11Buffer result = GraphicsDevice.Device11.CreateBuffer(new uint[1], BindFlags.UnorderedAccess))
        using (ID3D11UnorderedAccessView resultView = GraphicsDevice.Device11.CreateUnorderedAccessView(result, new UnorderedAccessViewDescription(result, Format.R32_UInt, 0, 1)))
        {
            context.CSSetShader(CSShader.GetShader(ProgramKind.CS_GetMaxDistance));
            context.CSSetConstantBuffer(0, CS_buffer_mem);
            context.CSSetUnorderedAccessView(0, resultView);
            foreach (UintGpuBuffer buffer in distances)
            {
                CS_buffer.MaxDistance = buffer.Length;
                context.UpdateSubresource(ref CS_buffer, CS_buffer_mem);
                buffer.BindComputeResource(0);
                context.Dispatch((buffer.Length + 63) / 64, 1, 1);
            }
            context.CSUnsetShaderResource(0);
            context.CSUnsetUnorderedAccessView(0);
            context.CSUnsetConstantBuffer(0);
            return context.ReadBuffer<float>(result, 1)[0];
        }
    }
}
