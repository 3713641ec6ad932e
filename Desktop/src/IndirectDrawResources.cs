/*
 * Owns the Direct3D 11 objects for drawing bucketed line geometry with GPU-generated indirect
 * arguments: a shader library, a 256-byte constant buffer, and a small argument buffer with an
 * unordered-access view. DispatchDrawCommands runs a one-group compute shader that writes through
 * that view. DrawIndirect then issues up to twelve DrawInstancedIndirect calls, one argument slot
 * per bucket and pass. The argument buffer is only written through its view here, so draws use
 * whatever the last dispatch produced. Both methods work on the shared device context from
 * GraphicsDevice.
 */
using System;
using System.Runtime.InteropServices;
using Vortice.Direct3D;
using Vortice.Direct3D11;
using Vortice.DXGI;

public sealed class IndirectDrawResources : IDisposable
{
    public enum VertexShaderKind
    {
        VS,
        VS_Clip
    }

    public enum PixelShaderKind
    {
        PS,
        PSOIT,
        PS_Clip,
        PSOIT_Clip
    }

    public enum ComputeShaderKind
    {
        CS_PrepareDrawCommands
    }

    public readonly ShaderLibrary<VertexShaderKind, PixelShaderKind, ComputeShaderKind> Shaders;


    readonly ID3D11Buffer constantBuffer;
    readonly ID3D11Buffer commands;
    readonly ID3D11UnorderedAccessView commandsUAV;

    public IndirectDrawResources() {
        Shaders = CreateShaders();
        constantBuffer = D3D11BufferExtensions.CreateBuffer(GraphicsDevice.Device11, default(ConstantData), BindFlags.ConstantBuffer);
        // 48 four-byte values, i.e. twelve 16-byte argument slots (192 bytes); the view below
        // covers exactly these 48 R32_UInt elements.
        const int size = 3 * 4 * 4;
        commands = GraphicsDevice.Device11.CreateBuffer(size * 4, BindFlags.UnorderedAccess, default, default, ResourceOptionFlags.DrawIndirectArguments);
        commandsUAV = GraphicsDevice.Device11.CreateUnorderedAccessView(commands, new UnorderedAccessViewDescription(commands, Format.R32_UInt, 0, size, BufferUnorderedAccessViewFlags.None));
    }

    public void Dispose() {
        constantBuffer.Dispose();
        commands.Dispose();
        commandsUAV.Dispose();
    }

    static ShaderLibrary<VertexShaderKind, PixelShaderKind, ComputeShaderKind> CreateShaders() {
        // Every shader in the library is built with the same two macros, whichever kind is later
        // chosen.
        return new ShaderLibrary<VertexShaderKind, PixelShaderKind, ComputeShaderKind>(GraphicsDevice.Device11, StringResolver.GetString(1490372187), StringResolver.GetString(1490372098), StringResolver.GetString(1490419578), null, new[] { CommonShaderMacros.OrderIndependentTransparency, TokenSet.SecondaryToken });
    }

    public static void PrecompileShaders() {
        // The library is built only for its construction work and is not kept.
        CreateShaders();
    }

    public void DispatchDrawCommands(ID3D11UnorderedAccessView output) {
        GraphicsDevice.Context11.CSSetUnorderedAccessView(0, commandsUAV);
        GraphicsDevice.Context11.CSSetUnorderedAccessView(1, output);
        GraphicsDevice.Context11.CSSetShader(Shaders.GetComputeShader(ComputeShaderKind.CS_PrepareDrawCommands));
        GraphicsDevice.Context11.Dispatch(1, 1, 1);
        // Unbinds both slots so the argument buffer is no longer bound for writing when
        // DrawIndirect reads it.
        GraphicsDevice.Context11.CSUnsetUnorderedAccessViews(0, 2);
    }

    /// <summary>
    /// Shaders come from the parameter s, not from this instance's Shaders field.
    /// </summary>
    public void DrawIndirect(TaskCuller.BucketBuffers buckets, ClipVolume clip, bool orderIndependent, int layer, ShaderLibrary<VertexShaderKind, PixelShaderKind, ComputeShaderKind> s) {
        GraphicsDevice.Context11.VSSetShaderResource(5, buckets.ItemSrv);
        GraphicsDevice.Context11.VSSetConstantBuffer(0, constantBuffer);
        GraphicsDevice.Context11.PSSetConstantBuffer(0, constantBuffer);
        GraphicsDevice.Context11.IASetPrimitiveTopology(PrimitiveTopology.LineList);

        var origin = new CameraBuffer(RenderSettings.GetViewOrigin());
        var cb = new ConstantData {
            Origin = origin,
            Extent = origin * new CameraBuffer(RenderSettings.GetViewExtent()),
            Projection = clip.ComputeMesh(false, RenderSettings.GetModelTransform()).Item1,
            Flags = 0,
            Layer = layer
        };
        if (clip.Cutter != null) {
            // Bit value 2 marks that a cutter plane is present.
            cb.Flags |= 2;
        }

        GraphicsDevice.Context11.UpdateSubresource(ref cb, constantBuffer);
        GraphicsDevice.Context11.VSSetShader(s.GetVertexShader(VertexShaderKind.VS));
        GraphicsDevice.Context11.PSSetShader(s.GetPixelShader(orderIndependent ? PixelShaderKind.PSOIT : PixelShaderKind.PS));
        // Pass o = 0 uses the plain shaders. Pass o = 1 repeats the same six ranges with the clip
        // shaders and runs only when the clip volume has at least one plane.
        for (int o = 0; o < 2; o++) {
            for (int i = 0; i < 2 * 3; i++) {
                TaskCuller.ScanRange range = buckets.GetRange(TaskCuller.PassKind.Lines, i).GetScanRange(o > 0);
                // Ranges whose Last is 0 are skipped, so no draw is issued for them.
                if (range.Last == 0) {
                    continue;
                }
                cb.ClipRangeStart = range.First;
                cb.ClipRangeLength = range.Step;

                // Re-uploaded before each draw because the range fields change per bucket.
                GraphicsDevice.Context11.UpdateSubresource(ref cb, constantBuffer);
                // Slot index is 2i + o, 16 bytes each: bucket i = 2 in pass o = 1 uses slot 5,
                // byte offset 80. With i from 0 to 5 and o from 0 to 1, all twelve slots fit the
                // 192-byte buffer.
                int offset = ((i << 1) | o) * 4 * 4;
                GraphicsDevice.Context11.DrawInstancedIndirect(commands, offset);
            }
            if (clip.PlaneCount() == 0) {
                break;
            }
            GraphicsDevice.Context11.VSSetShader(s.GetVertexShader(VertexShaderKind.VS_Clip));
            GraphicsDevice.Context11.PSSetShader(s.GetPixelShader(orderIndependent ? PixelShaderKind.PSOIT_Clip : PixelShaderKind.PS_Clip));
        }

        GraphicsDevice.Context11.VSUnsetShaderResource(5);
        // Leaves the topology set to TriangleList on exit.
        GraphicsDevice.Context11.IASetPrimitiveTopology(PrimitiveTopology.TriangleList);
    }

    //SIZE IS 256!!!
    [StructLayout(LayoutKind.Sequential, Size = 4 * 4 * 4 * 4, Pack = 16)]
    struct ConstantData
    {
        /// <summary>
        /// Field order is the buffer layout under Sequential layout; the struct is padded to 256
        /// bytes, a multiple of 16 as D3D11 constant buffers require.
        /// </summary>
        public Router Projection;
        public CameraBuffer Origin;
        public CameraBuffer Extent;

        /// <summary>
        /// Start and length of the current bucket range, taken from ScanRange.First and Step before
        /// each draw.
        /// </summary>
        public int ClipRangeStart;
        public int ClipRangeLength;
        public int Flags;
        public int Layer;
    }
}
