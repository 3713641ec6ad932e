// Stand-in for the Direct3D 11 device and immediate context of Vortice.Direct3D11 (plus the debug,
// shader-reflection and 11-on-12 types the program names). The device allocates byte-backed resources;
// the context really maps, updates, copies, resolves and clears them and keeps UAV counters, while
// draws, dispatches and mip generation do nothing (no pixels beyond clears, no shader execution).
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using SharpGen.Runtime;
using Vortice.Direct3D;
using Vortice.DXGI;
using Vortice.Mathematics;

namespace Vortice.Direct3D11
{
    public static class D3D11
    {
        /// <summary>Creates a device on the stand-in adapter at the first requested level it has (up to 11_0).</summary>
        public static Result D3D11CreateDevice(IDXGIAdapter adapter, DriverType driverType, DeviceCreationFlags flags, FeatureLevel[] featureLevels, out ID3D11Device device)
        {
            device = null;
            if (adapter != null && driverType != DriverType.Unknown)
                return Result.InvalidArg;
            var level = featureLevels == null || featureLevels.Length == 0 ? FeatureLevel.Level_11_0 : Array.Find(featureLevels, l => l <= FeatureLevel.Level_11_0);
            if (level == 0)
                return Result.InvalidArg;
            if (adapter == null)
                DXGI.DXGI.CreateDXGIFactory1<IDXGIFactory>().EnumAdapters(0, out adapter).CheckError();
            device = new ID3D11Device2(adapter, level);
            return Result.Ok;
        }
    }

    public class ID3D11Device : StandInComObject
    {
        private readonly IDXGIAdapter adapter;
        private protected readonly ID3D11DeviceContext2 context;

        internal ID3D11Device(IDXGIAdapter adapter, FeatureLevel level)
        {
            this.adapter = adapter;
            FeatureLevel = level;
            context = new ID3D11DeviceContext2(this);
        }

        public FeatureLevel FeatureLevel { get; }
        public Result DeviceRemovedReason => Result.Ok;
        public ID3D11DeviceContext ImmediateContext => context;

        protected override object Query(Type type) => type == typeof(IDXGIDevice) || type == typeof(IDXGIDevice3) ? new IDXGIDevice3(adapter) : null;

        /// <summary>
        /// Every feature struct comes back zeroed whatever is asked, so all optional features read
        /// as absent; Direct3D fills the struct from the driver.
        /// </summary>
        public T CheckFeatureSupport<T>(Feature feature) where T : struct => default;

        /// <summary>Creation is thread-safe here; deferred contexts (command lists) don't exist.</summary>
        public void CheckThreadingSupport(out bool concurrentCreates, out bool commandLists)
        {
            concurrentCreates = true;
            commandLists = false;
        }

        public ID3D11Buffer CreateBuffer(BufferDescription description, SubresourceData? initialData = null)
            => CreateBuffer(description, initialData?.DataPointer ?? IntPtr.Zero);

        public ID3D11Buffer CreateBuffer(BufferDescription description, IntPtr dataPointer)
        {
            var buffer = new ID3D11Buffer(this, description);
            if (dataPointer != IntPtr.Zero)
                buffer.Write(0, dataPointer, 0, 0);
            return buffer;
        }

        public ID3D11Buffer CreateBuffer(ref BufferDescription description, SubresourceData? initialData = null) => CreateBuffer(description, initialData);

        public ID3D11Buffer CreateBuffer(ref BufferDescription description, IntPtr dataPointer) => CreateBuffer(description, dataPointer);

        public ID3D11Buffer CreateBuffer(int sizeInBytes, BindFlags bindFlags, ResourceUsage usage = ResourceUsage.Default, CpuAccessFlags accessFlags = CpuAccessFlags.None, ResourceOptionFlags miscFlags = ResourceOptionFlags.None, int structureByteStride = 0)
            => CreateBuffer(new BufferDescription(sizeInBytes, bindFlags, usage, accessFlags, miscFlags, structureByteStride));

        public ID3D11Buffer CreateBuffer<T>(T[] data, BindFlags bindFlags, ResourceUsage usage = ResourceUsage.Default, CpuAccessFlags accessFlags = CpuAccessFlags.None, ResourceOptionFlags miscFlags = ResourceOptionFlags.None, int sizeInBytes = 0, int structureByteStride = 0) where T : unmanaged
            => CreateBuffer<T>(data.AsSpan(), new BufferDescription(sizeInBytes, bindFlags, usage, accessFlags, miscFlags, structureByteStride));

        /// <summary>A byte width of 0 takes the size of the data.</summary>
        public ID3D11Buffer CreateBuffer<T>(Span<T> data, BufferDescription description) where T : unmanaged
        {
            var bytes = MemoryMarshal.AsBytes(data);
            if (description.ByteWidth == 0)
                description.ByteWidth = bytes.Length;
            var buffer = new ID3D11Buffer(this, description);
            buffer.Write(0, bytes, 0, 0, null);
            return buffer;
        }

        public ID3D11Buffer CreateBuffer<T>(ref T data, BufferDescription description) where T : unmanaged
            => CreateBuffer<T>(new[] { data }.AsSpan(), description);

        public ID3D11Texture1D CreateTexture1D(Texture1DDescription description, SubresourceData[] initialData = null)
        {
            var texture = new ID3D11Texture1D(this, description);
            for (int i = 0; initialData != null && i < initialData.Length; i++)
                texture.Write(i, initialData[i].DataPointer, 0, 0);
            return texture;
        }

        public ID3D11Texture2D CreateTexture2D(Texture2DDescription description, DataRectangle[] initialData = null)
        {
            var texture = new ID3D11Texture2D(this, description);
            for (int i = 0; initialData != null && i < initialData.Length; i++)
                texture.Write(i, initialData[i].DataPointer, initialData[i].Pitch, 0);
            return texture;
        }

        public ID3D11ShaderResourceView CreateShaderResourceView(ID3D11Resource resource, ShaderResourceViewDescription? description = null) => new ID3D11ShaderResourceView(resource, description);
        public ID3D11UnorderedAccessView CreateUnorderedAccessView(ID3D11Resource resource, UnorderedAccessViewDescription? description = null) => new ID3D11UnorderedAccessView(resource, description);
        /// <summary>
        /// The description is ignored and the view always spans the resource, unlike Direct3D,
        /// which honours the format and slice it names.
        /// </summary>
        public ID3D11RenderTargetView CreateRenderTargetView(ID3D11Resource resource, RenderTargetViewDescription? description = null) => new ID3D11RenderTargetView(resource);
        public ID3D11DepthStencilView CreateDepthStencilView(ID3D11Resource resource, DepthStencilViewDescription? description = null) => new ID3D11DepthStencilView(resource, description);

        public ID3D11BlendState CreateBlendState(BlendDescription description) => new ID3D11BlendState { Device = this };
        public ID3D11DepthStencilState CreateDepthStencilState(DepthStencilDescription description) => new ID3D11DepthStencilState { Device = this };
        public ID3D11RasterizerState CreateRasterizerState(RasterizerDescription description) => new ID3D11RasterizerState { Device = this, Description = description };
        public ID3D11SamplerState CreateSamplerState(SamplerDescription description) => new ID3D11SamplerState { Device = this };
        /// <summary>
        /// Elements are not matched against the signature, so any layout is accepted; Direct3D
        /// fails when the signature needs an input the elements don't supply.
        /// </summary>
        public ID3D11InputLayout CreateInputLayout(InputElementDescription[] inputElements, Blob inputSignature) => new ID3D11InputLayout { Device = this };
        public ID3D11Query CreateQuery(QueryDescription description) => new ID3D11Query { Device = this };

        /// <summary>
        /// The bytecode is never read, so any blob yields a shader; Direct3D rejects bytecode that
        /// is not a valid shader of this stage.
        /// </summary>
        public ID3D11VertexShader CreateVertexShader(Blob shaderBytecode) => new ID3D11VertexShader { Device = this };
        public ID3D11PixelShader CreatePixelShader(Blob shaderBytecode) => new ID3D11PixelShader { Device = this };
        public ID3D11ComputeShader CreateComputeShader(Blob shaderBytecode) => new ID3D11ComputeShader { Device = this };
        public ID3D11GeometryShader CreateGeometryShader(Blob shaderBytecode) => new ID3D11GeometryShader { Device = this };
        public ID3D11HullShader CreateHullShader(Blob shaderBytecode) => new ID3D11HullShader { Device = this };
        public ID3D11DomainShader CreateDomainShader(Blob shaderBytecode) => new ID3D11DomainShader { Device = this };
    }

    public class ID3D11Device2 : ID3D11Device
    {
        internal ID3D11Device2(IDXGIAdapter adapter, FeatureLevel level) : base(adapter, level) { }

        public ID3D11DeviceContext2 ImmediateContext2 => context;
    }

    public class ID3D11DeviceContext : ID3D11DeviceChild
    {
        private ID3D11BlendState blendState;
        private ID3D11DepthStencilState depthStencilState;
        private int stencilReference;
        private ID3D11RasterizerState rasterizerState;
        private Viewport viewport;

        internal ID3D11DeviceContext(ID3D11Device device)
        {
            Device = device;
        }

        // Resources: the real work of the stand-in.

        public MappedSubresource Map(ID3D11Resource resource, int subresource, MapMode mode, MapFlags flags = MapFlags.None) => resource.Map(subresource);

        public MappedSubresource Map(ID3D11Buffer buffer, MapMode mode, MapFlags flags = MapFlags.None) => buffer.Map(0);

        public MappedSubresource Map(ID3D11Texture2D texture, int mipSlice, int arraySlice, MapMode mode, MapFlags flags, out int subresource, out int mipSize)
        {
            var description = texture.Description;
            int mipLevels = texture.Subresources.Length / Math.Max(1, description.ArraySize);
            subresource = mipSlice + arraySlice * mipLevels;
            mipSize = texture.Subresources[subresource].Height;
            return texture.Map(subresource);
        }

        public void Unmap(ID3D11Resource resource, int subresource) => resource.Unmap();

        public void Unmap(ID3D11Buffer buffer) => buffer.Unmap();

        public void UpdateSubresource<T>(ref T value, ID3D11Resource resource, int subresource = 0, int rowPitch = 0, int depthPitch = 0, Box? region = null) where T : struct
        {
            var bytes = new byte[Unsafe.SizeOf<T>()];
            Unsafe.WriteUnaligned(ref bytes[0], value);
            resource.Write(subresource, bytes, rowPitch, depthPitch, region);
        }

        public void UpdateSubresource<T>(T value, ID3D11Resource resource, int subresource = 0, int rowPitch = 0, int depthPitch = 0, Box? region = null) where T : struct
            => UpdateSubresource(ref value, resource, subresource, rowPitch, depthPitch, region);

        public void UpdateSubresource<T>(T[] data, ID3D11Resource resource, int subresource = 0, int rowPitch = 0, int depthPitch = 0, Box? region = null) where T : struct
            => resource.Write(subresource, MemoryMarshal.AsBytes(data.AsSpan()), rowPitch, depthPitch, region);

        /// <summary>
        /// Resources of different sizes copy the shorter length here; Direct3D requires a source
        /// and destination of the same type and dimensions.
        /// </summary>
        public void CopyResource(ID3D11Resource destination, ID3D11Resource source)
            => Buffer.BlockCopy(source.Data, 0, destination.Data, 0, Math.Min(source.Data.Length, destination.Data.Length));

        public void CopySubresourceRegion(ID3D11Resource destination, int destinationSubresource, int destinationX, int destinationY, int destinationZ, ID3D11Resource source, int sourceSubresource, Box? sourceBox = null)
            => source.CopyTo(destination, destinationSubresource, destinationX, destinationY, destinationZ, sourceSubresource, sourceBox);

        /// <summary>Only one sample is kept per pixel, so resolving is a copy.</summary>
        public void ResolveSubresource(ID3D11Resource destination, int destinationSubresource, ID3D11Resource source, int sourceSubresource, Format format)
            => source.CopyTo(destination, destinationSubresource, 0, 0, 0, sourceSubresource, null);

        public void CopyStructureCount(ID3D11Buffer destination, int destinationAlignedByteOffset, ID3D11UnorderedAccessView source)
            => destination.Write(0, BitConverter.GetBytes(source.Counter), 0, 0, new Box(destinationAlignedByteOffset, 0, 0, destinationAlignedByteOffset + 4, 1, 1));

        public void ClearRenderTargetView(ID3D11RenderTargetView view, Color4 color)
        {
            var l = view.Resource.Subresources[0];
            view.Resource.Fill(l.Offset, l.DepthPitch * l.Depth, Pixel.Encode(view.ResourceFormat, c => c == 'R' ? color.R : c == 'G' ? color.G : c == 'B' ? color.B : color.A, false));
        }

        public void ClearDepthStencilView(ID3D11DepthStencilView view, DepthStencilClearFlags flags, float depth, byte stencil)
        {
            var l = view.Resource.Subresources[0];
            // The clear flags are ignored, so depth and stencil are always both written; Direct3D
            // clears only the parts the flags name.
            var pixel = view.Format == Format.D24_UNorm_S8_UInt
                ? BitConverter.GetBytes((uint)Math.Round(depth * 0xFFFFFF) | (uint)stencil << 24)
                : Pixel.Encode(view.Format, c => c == 'D' ? depth : stencil, false);
            view.Resource.Fill(l.Offset, l.DepthPitch * l.Depth, pixel);
        }

        /// <summary>Integer clear: each channel gets the low bits of its value; raw and structured views repeat X.</summary>
        public void ClearUnorderedAccessView(ID3D11UnorderedAccessView view, Int4 values)
        {
            var d = view.Description;
            var pattern = d.Format == Format.Unknown ? BitConverter.GetBytes(values.X) : Pixel.Encode(d.Format, c => c == 'R' ? values.X : c == 'G' ? values.Y : c == 'B' ? values.Z : values.W, true);
            if (view.Resource is ID3D11Buffer buffer && d.ViewDimension == UnorderedAccessViewDimension.Buffer)
            {
                int element = d.Format != Format.Unknown ? pattern.Length : Math.Max(4, buffer.Description.StructureByteStride);
                view.Resource.Fill(d.Buffer.FirstElement * element, Math.Min(d.Buffer.NumElements * element, buffer.Data.Length - d.Buffer.FirstElement * element), pattern);
            }
            else
            {
                var l = view.Resource.Subresources[0];
                view.Resource.Fill(l.Offset, l.DepthPitch * l.Depth, pattern);
            }
        }

        public void CSSetUnorderedAccessView(int slot, ID3D11UnorderedAccessView view, int uavInitialCount = -1)
        {
            if (view != null && uavInitialCount != -1)
                view.Counter = uavInitialCount;
        }

        public void CSSetUnorderedAccessViews(int startSlot, ID3D11UnorderedAccessView[] views) { }
        public void CSUnsetUnorderedAccessView(int slot, int uavInitialCount = -1) { }
        public void CSUnsetUnorderedAccessViews(int startSlot, int count, int uavInitialCount = -1) { }

        // Queries: the event query is done as soon as it ends.

        public void End(ID3D11Asynchronous asynchronous) { }
        public bool IsDataAvailable(ID3D11Asynchronous asynchronous) => true;
        public void Flush() { }

        // States the program reads back.

        public void OMSetBlendState(ID3D11BlendState state) => blendState = state;
        public ID3D11BlendState OMGetBlendState() => blendState;

        public void OMSetDepthStencilState(ID3D11DepthStencilState state, int stencilRef = 0)
        {
            depthStencilState = state;
            stencilReference = stencilRef;
        }

        public void OMGetDepthStencilState(out ID3D11DepthStencilState state, out int stencilRef)
        {
            state = depthStencilState;
            stencilRef = stencilReference;
        }

        public void RSSetState(ID3D11RasterizerState state) => rasterizerState = state;
        public ID3D11RasterizerState RSGetState() => rasterizerState;
        public void RSSetViewport(float x, float y, float width, float height, float minDepth = 0f, float maxDepth = 1f) => viewport = new Viewport(x, y, width, height, minDepth, maxDepth);
        public Viewport RSGetViewport() => viewport;

        public void ClearState()
        {
            blendState = null;
            depthStencilState = null;
            stencilReference = 0;
            rasterizerState = null;
            viewport = default;
        }

        // Binding, drawing and dispatching: nothing runs.

        public void OMSetRenderTargets(ID3D11RenderTargetView renderTargetView, ID3D11DepthStencilView depthStencilView = null) { }
        public void IASetInputLayout(ID3D11InputLayout inputLayout) { }
        public void IASetPrimitiveTopology(PrimitiveTopology topology) { }
        public void IASetIndexBuffer(ID3D11Buffer indexBuffer, Format format, int offset) { }
        public void IASetVertexBuffer(int slot, ID3D11Buffer buffer, int stride, int offset = 0) { }
        public void IASetVertexBuffers(int firstSlot, ID3D11Buffer[] buffers, int[] strides, int[] offsets) { }
        public void VSSetShader(ID3D11VertexShader shader) { }
        public void VSSetConstantBuffer(int slot, ID3D11Buffer buffer) { }
        public void VSSetShaderResource(int slot, ID3D11ShaderResourceView view) { }
        public void VSSetShaderResources(int startSlot, ID3D11ShaderResourceView[] views) { }
        public void VSUnsetConstantBuffer(int slot) { }
        public void VSUnsetShaderResource(int slot) { }
        public void VSUnsetShaderResources(int startSlot, int count) { }
        public void GSSetShader(ID3D11GeometryShader shader) { }
        public void GSSetConstantBuffer(int slot, ID3D11Buffer buffer) { }
        public void GSSetShaderResource(int slot, ID3D11ShaderResourceView view) { }
        public void GSSetShaderResources(int startSlot, ID3D11ShaderResourceView[] views) { }
        public void PSSetShader(ID3D11PixelShader shader) { }
        public void PSSetConstantBuffer(int slot, ID3D11Buffer buffer) { }
        public void PSSetSampler(int slot, ID3D11SamplerState sampler) { }
        public void PSSetShaderResource(int slot, ID3D11ShaderResourceView view) { }
        public void PSUnsetConstantBuffer(int slot) { }
        public void CSSetShader(ID3D11ComputeShader shader) { }
        public void CSSetConstantBuffer(int slot, ID3D11Buffer buffer) { }
        public void CSSetSampler(int slot, ID3D11SamplerState sampler) { }
        public void CSSetShaderResource(int slot, ID3D11ShaderResourceView view) { }
        public void CSSetShaderResources(int startSlot, ID3D11ShaderResourceView[] views) { }
        public void CSUnsetConstantBuffer(int slot) { }
        public void CSUnsetSampler(int slot) { }
        public void CSUnsetShaderResource(int slot) { }
        public void CSUnsetShaderResources(int startSlot, int count) { }
        public void Draw(int vertexCount, int startVertexLocation) { }
        public void DrawIndexed(int indexCount, int startIndexLocation, int baseVertexLocation) { }
        public void DrawIndexedInstanced(int indexCountPerInstance, int instanceCount, int startIndexLocation, int baseVertexLocation, int startInstanceLocation) { }
        public void DrawIndexedInstancedIndirect(ID3D11Buffer argumentsBuffer, int alignedByteOffset) { }
        public void DrawInstancedIndirect(ID3D11Buffer argumentsBuffer, int alignedByteOffset) { }
        public void Dispatch(int threadGroupCountX, int threadGroupCountY, int threadGroupCountZ) { }
        public void DispatchIndirect(ID3D11Buffer argumentsBuffer, int alignedByteOffset) { }
        public void GenerateMips(ID3D11ShaderResourceView view) { }
    }

    public class ID3D11DeviceContext2 : ID3D11DeviceContext
    {
        internal ID3D11DeviceContext2(ID3D11Device device) : base(device) { }
    }
}

namespace Vortice.Direct3D11.Debug
{
    /// <summary>The stand-in device has no debug layer; these exist for the names only.</summary>
    public class ID3D11Debug : StandInComObject { }

    public class ID3D11InfoQueue : StandInComObject
    {
        public ulong NumStoredMessages => 0;
        public ulong MessageCountLimit => 0;
        public void GetMessage(ulong index) { }
        public void ClearStoredMessages() { }
    }
}

namespace Vortice.Direct3D11.Shader
{
    public class ID3D11ShaderReflection : StandInComObject { }
}

namespace Vortice.Direct3D11on12
{
    using Vortice.Direct3D11;

    public static class Apis
    {
        /// <summary>No Direct3D 12 here (D3D12.IsSupported is false), so there is nothing to layer on.</summary>
        public static Result D3D11On12CreateDevice(IUnknown d3d12Device, DeviceCreationFlags flags, FeatureLevel[] featureLevels, IUnknown[] commandQueues, int nodeMask, out ID3D11Device device, out ID3D11DeviceContext immediateContext, out FeatureLevel chosenFeatureLevel)
        {
            device = null;
            immediateContext = null;
            chosenFeatureLevel = 0;
            return Result.NotImplemented;
        }
    }
}

namespace Vortice.Direct3D12
{
    using Vortice.Direct3D;

    public class ID3D12Device : StandInComObject { }
    public class ID3D12Device8 : ID3D12Device { }
    public class ID3D12CommandQueue : StandInComObject { }

    public static class D3D12
    {
        public static bool IsSupported(IDXGIAdapter adapter, FeatureLevel minimumFeatureLevel) => false;

        public static T D3D12CreateDevice<T>(IDXGIAdapter adapter, FeatureLevel minimumFeatureLevel) where T : ID3D12Device
            => throw new SharpGenException(Result.NotImplemented, "Direct3D 12 is not supported", null);
    }
}
