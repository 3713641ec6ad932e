// Stand-in for the enums and description structs of Vortice.Direct3D11, with the int-based fields and
// constructors the program's calls use. Values are plain data; the stand-in device reads only the
// sizes, formats and view ranges.
using System;
using Vortice.Direct3D;
using Vortice.DXGI;

namespace Vortice.Direct3D11
{
    /// <summary>
    /// Bit values differ from Direct3D's, where RenderTarget is 32, DepthStencil 64 and
    /// UnorderedAccess 128, so these flags match the library by name only.
    /// </summary>
    [Flags]
    public enum BindFlags
    {
        None = 0, VertexBuffer = 1, IndexBuffer = 2, ConstantBuffer = 4, ShaderResource = 8,
        RenderTarget = 16, DepthStencil = 32, UnorderedAccess = 64,
    }

    /// <summary>
    /// Read is 0x20000 in Direct3D; here it is 1.
    /// </summary>
    [Flags]
    public enum CpuAccessFlags { None = 0, Read = 1 }

    [Flags]
    public enum ResourceOptionFlags { None = 0, GenerateMips = 1, DrawIndirectArguments = 2, BufferAllowRawViews = 4, BufferStructured = 8 }

    public enum ResourceUsage { Default, Immutable, Staging }

    public enum Blend { Zero, One, SourceAlpha, InverseSourceAlpha, DestinationAlpha }
    public enum BlendOperation { Add }

    [Flags]
    public enum ColorWriteEnable { Red = 1, Green = 2, Blue = 4, Alpha = 8, All = 15 }

    public enum ComparisonFunction { LessEqual, GreaterEqual, Always }

    public enum CullMode { None, Back }
    public enum FillMode { Wireframe, Solid }
    public enum DepthWriteMask { Zero, All }
    public enum Filter { MinMagMipPoint, MinMagLinearMipPoint, MinMagMipLinear }
    public enum TextureAddressMode { Wrap, Clamp }

    [Flags]
    public enum DepthStencilClearFlags { Depth = 1, Stencil = 2 }

    public enum DepthStencilViewDimension { Unknown, Texture2D, Texture2DMultisampled }
    public enum DepthStencilViewFlags { None }
    public enum UnorderedAccessViewDimension { Unknown, Buffer }

    [Flags]
    public enum BufferExtendedShaderResourceViewFlags { None = 0, Raw = 1 }

    [Flags]
    public enum BufferUnorderedAccessViewFlags { None = 0, Raw = 1 }

    [Flags]
    public enum DeviceCreationFlags { None = 0 }

    public enum Feature { Options }
    public enum InputClassification { PerVertexData, PerInstanceData }
    public enum MapMode { Read }

    [Flags]
    public enum MapFlags { None = 0 }

    public enum QueryType { Event }
    public enum QueryFlags { None }

    public struct FeatureDataD3D11Options { }

    public struct SubresourceData
    {
        public IntPtr DataPointer;

        public SubresourceData(IntPtr dataPointer)
        {
            DataPointer = dataPointer;
        }
    }

    public struct BufferDescription
    {
        public int ByteWidth;
        public ResourceUsage Usage;
        public BindFlags BindFlags;
        public CpuAccessFlags CPUAccessFlags;
        public ResourceOptionFlags MiscFlags;
        public int StructureByteStride;

        public BufferDescription(int byteWidth, BindFlags bindFlags, ResourceUsage usage = ResourceUsage.Default, CpuAccessFlags cpuAccessFlags = CpuAccessFlags.None, ResourceOptionFlags miscFlags = ResourceOptionFlags.None, int structureByteStride = 0)
        {
            ByteWidth = byteWidth;
            BindFlags = bindFlags;
            Usage = usage;
            CPUAccessFlags = cpuAccessFlags;
            MiscFlags = miscFlags;
            StructureByteStride = structureByteStride;
        }
    }

    public struct Texture1DDescription
    {
        public int Width, MipLevels, ArraySize;
        public Format Format;
        public ResourceUsage Usage;
        public BindFlags BindFlags;
        public CpuAccessFlags CPUAccessFlags;
        public ResourceOptionFlags MiscFlags;
    }

    public struct Texture2DDescription
    {
        public int Width, Height, MipLevels, ArraySize;
        public Format Format;
        public SampleDescription SampleDescription;
        public ResourceUsage Usage;
        public BindFlags BindFlags;
        public CpuAccessFlags CPUAccessFlags;
        public ResourceOptionFlags MiscFlags;
    }

    public struct Texture3DDescription
    {
        public int Width, Height, Depth;
    }

    public struct BufferShaderResourceView
    {
        public int FirstElement, NumElements, ElementOffset, ElementWidth;
    }

    public struct BufferExtendedShaderResourceView
    {
        public int FirstElement, NumElements;
        public BufferExtendedShaderResourceViewFlags Flags;
    }

    public struct Texture2DShaderResourceView
    {
        public int MostDetailedMip, MipLevels;
    }

    public struct ShaderResourceViewDescription
    {
        public Format Format;
        public ShaderResourceViewDimension ViewDimension;
        public BufferShaderResourceView Buffer;
        public BufferExtendedShaderResourceView BufferEx;
        public Texture2DShaderResourceView Texture2D;

        public ShaderResourceViewDescription(ID3D11Buffer buffer, Format format, int firstElement, int numElements, BufferExtendedShaderResourceViewFlags flags = BufferExtendedShaderResourceViewFlags.None) : this()
        {
            Format = format;
            ViewDimension = ShaderResourceViewDimension.BufferExtended;
            BufferEx = new BufferExtendedShaderResourceView { FirstElement = firstElement, NumElements = numElements, Flags = flags };
            // Buffer and BufferEx share their first two fields (a union in Direct3D).
            Buffer = new BufferShaderResourceView { FirstElement = firstElement, NumElements = numElements };
        }

        /// <summary>
        /// firstArraySlice, arraySize and flags are ignored, and only the Texture2D fields are set
        /// whatever the dimension; Vortice fills the member that matches the dimension given.
        /// </summary>
        public ShaderResourceViewDescription(ShaderResourceViewDimension viewDimension, Format format, int mostDetailedMip, int mipLevels, int firstArraySlice, int arraySize, BufferExtendedShaderResourceViewFlags flags) : this()
        {
            Format = format;
            ViewDimension = viewDimension;
            Texture2D = new Texture2DShaderResourceView { MostDetailedMip = mostDetailedMip, MipLevels = mipLevels };
        }
    }

    public struct BufferUnorderedAccessView
    {
        public int FirstElement, NumElements;
        public BufferUnorderedAccessViewFlags Flags;
    }

    public struct UnorderedAccessViewDescription
    {
        public Format Format;
        public UnorderedAccessViewDimension ViewDimension;
        public BufferUnorderedAccessView Buffer;

        public UnorderedAccessViewDescription(ID3D11Buffer buffer, Format format, int firstElement, int numElements, BufferUnorderedAccessViewFlags flags = BufferUnorderedAccessViewFlags.None)
        {
            Format = format;
            ViewDimension = UnorderedAccessViewDimension.Buffer;
            Buffer = new BufferUnorderedAccessView { FirstElement = firstElement, NumElements = numElements, Flags = flags };
        }
    }

    public struct RenderTargetViewDescription { }

    public struct DepthStencilViewDescription
    {
        public Format Format;
        public DepthStencilViewDimension ViewDimension;
        public DepthStencilViewFlags Flags;
    }

    public struct InputElementDescription
    {
        public string SemanticName;
        public int SemanticIndex, Slot, AlignedByteOffset, InstanceDataStepRate;
        public Format Format;
        public InputClassification Classification;

        public InputElementDescription(string semanticName, int semanticIndex, Format format, int slot)
        {
            SemanticName = semanticName; SemanticIndex = semanticIndex; Format = format; Slot = slot;
            AlignedByteOffset = InstanceDataStepRate = 0;
            Classification = InputClassification.PerVertexData;
        }

        public InputElementDescription(string semanticName, int semanticIndex, Format format, int alignedByteOffset, int slot, InputClassification classification, int instanceDataStepRate)
            : this(semanticName, semanticIndex, format, slot)
        {
            AlignedByteOffset = alignedByteOffset; Classification = classification; InstanceDataStepRate = instanceDataStepRate;
        }
    }

    public struct RenderTargetBlendDescription
    {
        public bool BlendEnable;
        public Blend SourceBlend, DestinationBlend, SourceBlendAlpha, DestinationBlendAlpha;
        public BlendOperation BlendOperation, BlendOperationAlpha;
        public ColorWriteEnable RenderTargetWriteMask;
    }

    public struct BlendDescription
    {
        public bool AlphaToCoverageEnable, IndependentBlendEnable;
        public RenderTargetBlendDescription[] RenderTarget;

        public BlendDescription()
        {
            AlphaToCoverageEnable = IndependentBlendEnable = false;
            RenderTarget = new RenderTargetBlendDescription[8];
        }
    }

    public struct DepthStencilDescription
    {
        public bool DepthEnable, StencilEnable;
        public DepthWriteMask DepthWriteMask;
        public ComparisonFunction DepthFunc;
        public byte StencilReadMask, StencilWriteMask;
    }

    public struct RasterizerDescription
    {
        public FillMode FillMode;
        public CullMode CullMode;
        public bool FrontCounterClockwise, DepthClipEnable, ScissorEnable, MultisampleEnable, AntialiasedLineEnable;
        public int DepthBias;
        public float DepthBiasClamp, SlopeScaledDepthBias;
    }

    public struct SamplerDescription
    {
        public Filter Filter;
        public TextureAddressMode AddressU, AddressV, AddressW;
        public int MaxAnisotropy;
        public ComparisonFunction ComparisonFunc;
        public float MinLOD, MaxLOD;
    }

    public struct QueryDescription
    {
        public QueryType QueryType;
        public QueryFlags MiscFlags;
    }

    public unsafe struct MappedSubresource
    {
        public IntPtr DataPointer;
        public int RowPitch, DepthPitch;

        public Span<byte> AsSpan(int length) => new Span<byte>((void*)DataPointer, length);
    }
}
