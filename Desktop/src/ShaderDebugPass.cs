/*
 * Two GPU helpers share this file. ShaderDebugPass swaps a shader bundle's libraries for
 * debug-view wrapped versions and uploads a 16-byte constant buffer to slot 1 of the vertex and
 * pixel stages. Attach must run before Detach, because Attach creates the buffer that Detach
 * fills. MeshletBuilder compiles one compute kernel and, for each BuildMeshlets call, creates
 * per-call buffers and binds the containers' four views. It then dispatches one thread group per
 * 512 items, reads the results back and releases everything it bound.
 */
using SharpGen.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Vortice.Direct3D;
using Vortice.Direct3D11;
using Vortice.DXGI;
using Vortice.Mathematics;
using DXUtils = WinDX.DXUtils;

public sealed class ShaderDebugPass : IRenderPass, IDisposable {
    public enum DebugMode {
        ElementID,
        InstanceID,
        BaseID,
        ClusterID,
        ClipClassification,
        CullClassification,
        RelativeArea,
        BoundingRadius,
        VertexFormat,
        Page,
    }

    /// <summary>
    /// Four 4-byte fields fill exactly the declared 16 bytes, which keeps the constant buffer size
    /// a multiple of 16 as Direct3D 11 requires.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 16, Size = 16)]
    private struct DebugConstants {
        public int DebugValue;
        public uint Key;
        public int Channel;
        public int Index;
    }

    private ID3D11Device device;
    private ShaderLibrary<RenderStates.VertexShaderKind, RenderStates.PixelShaderKind, DXUtils.EmptyEnum> debugShaders;
    private ShaderLibrary<IndirectDrawResources.VertexShaderKind, IndirectDrawResources.PixelShaderKind, IndirectDrawResources.ComputeShaderKind> indirectShaders;
    private DebugConstants constants;
    private ID3D11Buffer constantBuffer;
    private uint currentKey;
    public static DebugMode ActiveDebugMode = DebugMode.ElementID;
    public static int DebugScale = 1;
    public static int DebugOverride = -1;
    /// <summary>
    /// Yields 2 raised to the mode's ordinal plus 2. For example, ElementID (0) gives 4 and Page
    /// (9) gives 2^11 = 2048. These powers of two are exact in double, so the int cast loses
    /// nothing.
    /// </summary>
    public static int ComputeDebugValue(DebugMode mode) { return (int)Math.Pow(2, (int)mode + 2); }
    private void EnsureResources(ShaderLibrary<RenderStates.VertexShaderKind, RenderStates.PixelShaderKind, DXUtils.EmptyEnum> baseShaders, ShaderLibrary<IndirectDrawResources.VertexShaderKind, IndirectDrawResources.PixelShaderKind, IndirectDrawResources.ComputeShaderKind> baseIndirectShaders, uint key) {
        // With the same device and key, the existing shaders and buffer are reused untouched.
        if (device == GraphicsDevice.Device11 && currentKey == key) {
            return;
        }
        // Shaders are rewrapped only on a device change. A change of key alone keeps the
        // previously wrapped libraries and only rebuilds the constant buffer.
        if (device != GraphicsDevice.Device11) {
            device = GraphicsDevice.Device11;
            debugShaders = WrapVertexShaders(baseShaders);
            indirectShaders = WrapGeometryShaders(baseIndirectShaders);
        }
        currentKey = key;

        // Resetting the constants keeps only the key. The other fields are filled on each
        // Detach before upload.
        constants = new DebugConstants() { Key = currentKey };
        // The old buffer is released before it is replaced; on the first call it is null and
        // nothing is disposed.
        constantBuffer?.Dispose();
        constantBuffer = GraphicsDevice.Device11.CreateBuffer(
            new BufferDescription(Marshal.SizeOf(constants), BindFlags.ConstantBuffer)
        );
    }
    public static ShaderLibrary<RenderStates.VertexShaderKind, RenderStates.PixelShaderKind, DXUtils.EmptyEnum> WrapVertexShaders(ShaderLibrary<RenderStates.VertexShaderKind, RenderStates.PixelShaderKind, DXUtils.EmptyEnum> library) {
        return library.WithResource("DebugViewMeshShading.hlsl", "VSDebugViewMeshShading");
    }
    public static ShaderLibrary<IndirectDrawResources.VertexShaderKind, IndirectDrawResources.PixelShaderKind, IndirectDrawResources.ComputeShaderKind> WrapGeometryShaders(ShaderLibrary<IndirectDrawResources.VertexShaderKind, IndirectDrawResources.PixelShaderKind, IndirectDrawResources.ComputeShaderKind> library) {
        return library.WithResource("DebugViewMeshShading.hlsl", "VSDebugViewMeshShading");
    }
    /// <summary>
    /// Resources are keyed on the state's device and key, so call this before Detach.
    /// </summary>
    public void Attach(ShaderBundle state) { EnsureResources(state.FjShaders, state.GsShaders, state.Device.GetHeader().Stamp); }
    /// <summary>
    /// Reads the static settings on every call, so changes to ActiveDebugMode, DebugScale or
    /// DebugOverride take effect at the next Detach. Without a prior Attach, constantBuffer is
    /// still null here.
    /// </summary>
    public void Detach(ShaderBundle state) {
        // The bundle's own libraries are overwritten with the wrapped ones built in
        // EnsureResources.
        state.FjShaders = debugShaders;
        state.GsShaders = indirectShaders;
        constants.DebugValue = ComputeDebugValue(ActiveDebugMode);
        constants.Channel = DebugScale;
        constants.Index = DebugOverride;
        GraphicsDevice.Context11.UpdateSubresource(constants, constantBuffer);
        // Slot 1 is bound in both stages so the vertex and pixel shaders read the same values.
        GraphicsDevice.Context11.VSSetConstantBuffer(1, constantBuffer);
        GraphicsDevice.Context11.PSSetConstantBuffer(1, constantBuffer);
    }
    public void Reset() { }
    public ShaderLibrary<DXUtils.EmptyEnum, DXUtils.EmptyEnum, GpuRayPicker.CS> Transform(ShaderLibrary<DXUtils.EmptyEnum, DXUtils.EmptyEnum, GpuRayPicker.CS> library) { return library; }
    public void Release() { }
    /// <summary>
    /// Reports false and IsInitialized reports true unconditionally; Reset, Release and Transform
    /// change nothing.
    /// </summary>
    public bool IsValid() { return false; }
    public bool IsInitialized() { return true; }
    /// <summary>
    /// Only the constant buffer is owned here; the wrapped shader libraries are not disposed.
    /// </summary>
    public void Dispose() { constantBuffer?.Dispose(); }
}
public sealed partial class MeshletBuilder {
    public enum ComputeKernel {
        CSComputeAreaAndPolyCountMeshlets,
    }

    private ShaderLibrary<DXUtils.EmptyEnum, DXUtils.EmptyEnum, ComputeKernel> shaders;

    public MeshletBuilder() { shaders = CreateShaderPipeline(); }
    public struct MeshletInfo { public float Area, Weight; public int PolyCount; }
    /// <summary>
    /// Sixteen bytes as well. BuildMeshlets sets only MeshletCount and TotalPolys, so Threshold and
    /// Reserved stay at their default of zero.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 16, Size = 16)]
    private struct MeshletConstants {
        public float Threshold;
        public int MeshletCount;
        public int Reserved;
        public int TotalPolys;
    }
    /// <summary>
    /// Groups the per-call GPU objects so CreateBindings can build them and ReleaseBindings can
    /// dispose them together.
    /// </summary>
    private sealed class MeshletBindings {
        public MeshletConstants constants;
        public ID3D11Buffer constantBuffer;
        public ID3D11Buffer countBuffer;
        public ID3D11UnorderedAccessView countView;
        public ID3D11Buffer outputBuffer;
        public ID3D11UnorderedAccessView outputView;
    }
    public static ShaderLibrary<DXUtils.EmptyEnum, DXUtils.EmptyEnum, ComputeKernel> CreateShaderPipeline() {
        return new ShaderLibrary<DXUtils.EmptyEnum, DXUtils.EmptyEnum, ComputeKernel>(
            GraphicsDevice.Device11, "AreaAndPolyCountMeshlets.hlsl", "CSComputeAreaAndPolyCountMeshlets",
            "gpu-reduction-groupshared-cs5/e5e5d0cc528f8a1faa46c22022f3de273ef9b7e8bc2c32986bcf35c96044c021.csh", null,
            new ShaderMacro2[] { CommonShaderMacros.tqz, CommonShaderMacros.tra, TokenSet.SecondaryToken });
    }
    /// <summary>
    /// Both UAV buffers share one description: count 32-bit unsigned elements, sizeof(int) * count
    /// bytes. For example, count 100 gives 400-byte buffers.
    /// </summary>
    private void CreateBindings(int count, out MeshletBindings bindings) {
        bindings = new MeshletBindings();
        bindings.constants = default;
        var constantDesc = new BufferDescription(Marshal.SizeOf(bindings.constants), BindFlags.ConstantBuffer);
        bindings.constantBuffer = GraphicsDevice.Device11.CreateBuffer(constantDesc);

        var bufferView = new BufferUnorderedAccessView { NumElements = count, FirstElement = 0, Flags = BufferUnorderedAccessViewFlags.None };
        var viewDesc = new UnorderedAccessViewDescription { Format = Format.R32_UInt, ViewDimension = UnorderedAccessViewDimension.Buffer, Buffer = bufferView };
        var bufferDesc = new BufferDescription(sizeof(int) * count, BindFlags.UnorderedAccess);
        bindings.countBuffer = GraphicsDevice.Device11.CreateBuffer(bufferDesc);
        bindings.countView = GraphicsDevice.Device11.CreateUnorderedAccessView(bindings.countBuffer, viewDesc);
        // Zeroing matters because the kernel writes into these buffers, so they must start from a
        // known state.
        GraphicsDevice.Context11.ClearUnorderedAccessView(bindings.countView, new Int4());

        bindings.outputBuffer = GraphicsDevice.Device11.CreateBuffer(bufferDesc);
        bindings.outputView = GraphicsDevice.Device11.CreateUnorderedAccessView(bindings.outputBuffer, viewDesc);
        GraphicsDevice.Context11.ClearUnorderedAccessView(bindings.outputView, new Int4());

        GraphicsDevice.Context11.CSSetConstantBuffer(0, bindings.constantBuffer);
        // An initial count of -1 keeps the view's current hidden counter rather than resetting it.
        GraphicsDevice.Context11.CSSetUnorderedAccessView(0, bindings.countView, -1);
        GraphicsDevice.Context11.CSSetUnorderedAccessView(1, bindings.outputView, -1);
    }
    private void ReleaseBindings(MeshletBindings bindings) {
        bindings.countView.Dispose();
        bindings.countBuffer.Dispose();
        bindings.outputView.Dispose();
        bindings.outputBuffer.Dispose();
        bindings.constantBuffer.Dispose();
        // Unbinding both UAV slots leaves no released view attached to the compute stage.
        GraphicsDevice.Context11.CSSetUnorderedAccessView(0, null, -1);
        GraphicsDevice.Context11.CSSetUnorderedAccessView(1, null, -1);
    }
    public void BuildMeshlets(Containers containers, int count, ref MeshletInfo[] results) {
        CreateBindings(count, out var bindings);

        // The kernel's item count comes from the containers, not from the count argument that
        // sizes the buffers.
        bindings.constants.MeshletCount = containers.GetItemCount();
        bindings.constants.TotalPolys = containers.GetTriangleCount();
        GraphicsDevice.Context11.UpdateSubresource(bindings.constants, bindings.constantBuffer);

        GraphicsDevice.Context11.CSSetShader(shaders.GetComputeShaderByKind(ComputeKernel.CSComputeAreaAndPolyCountMeshlets));
        GraphicsDevice.Context11.CSSetShaderResource(0, containers.GetBoundsView());
        GraphicsDevice.Context11.CSSetShaderResource(1, containers.GetIdView());
        GraphicsDevice.Context11.CSSetShaderResource(2, containers.GetSlotView());
        GraphicsDevice.Context11.CSSetShaderResource(3, containers.GetPlacementView());
        // Rounds up to whole groups of 512. For example, 1000 items give (1000 + 511) / 512 = 2
        // groups, 512 give 1, and 0 give none.
        GraphicsDevice.Context11.Dispatch((containers.GetItemCount() + 511) / 512, 1, 1);
        // Results are read while the buffers still exist, before ReleaseBindings disposes them.
        ReadResults(bindings, count, ref results);
        // Clears shader resource slots 0 to 3, matching the four container views bound above.
        GraphicsDevice.Context11.CSUnsetShaderResources(0, 4);
        ReleaseBindings(bindings);
    }
};
