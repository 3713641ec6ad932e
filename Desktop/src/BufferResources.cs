/*
 * Uploads three blocks of binary data to the GPU as Direct3D 11 buffers that shaders can read, and
 * keeps a shader resource view on each. The constructor always builds the first two views, and
 * builds the third only when a third accessor is passed. Each builder seeks the accessor's stream
 * to its offset and hands the memory at that position to the device as the buffer's initial data.
 * Only the views are kept, and Dispose releases all three.
 */
using System;
using System.IO;
using Vortice;
using Vortice.Direct3D11;
using Vortice.DXGI;

public sealed class BufferResources : ResourceHandle, IDisposable
{
    /// <summary>
    /// Shaders read each element of this view as one 16-bit unsigned integer (R16_UInt).
    /// </summary>
    public ID3D11ShaderResourceView FirstView;
    /// <summary>
    /// Shaders read each element as four 8-bit channels in B, G, R, A order, normalized to 0..1.
    /// </summary>
    public ID3D11ShaderResourceView SecondView;
    /// <summary>
    /// Shaders read each element as two 32-bit floats. This stays null when the constructor gets no
    /// third accessor, so callers must check it before binding.
    /// </summary>
    public ID3D11ShaderResourceView ThirdView;

    public BufferResources(BinaryAccessor first, BinaryAccessor second, BinaryAccessor third = null)
    {
        FirstView = BuildPrimaryView(first);
        SecondView = BuildSecondaryView(second);

        if (third != null)
        {
            ThirdView = BuildTertiaryView(third);
        }
    }

    public void Dispose()
    {
        ResourceHelper.DisposeAndClear(ref FirstView);
        ResourceHelper.DisposeAndClear(ref SecondView);
        ResourceHelper.DisposeAndClear(ref ThirdView);
    }

    internal static ID3D11ShaderResourceView BuildPrimaryView(BinaryAccessor accessor)
    {
        // Size and stride come from the accessor. With Default usage and no CPU access flags the
        // CPU cannot map the buffer, so shaders see the data given at creation unless the GPU side
        // updates it.
        var structureBufferDesc = new BufferDescription
        {
            MiscFlags = ResourceOptionFlags.None,
            BindFlags = BindFlags.ShaderResource,
            Usage = ResourceUsage.Default,
            ByteWidth = accessor.GetByteLength(),
            CPUAccessFlags = CpuAccessFlags.None,
            StructureByteStride = accessor.GetComponentSize()
        };
        // Views the whole buffer from element 0, with one element per accessor item; the view
        // format decides how shaders decode each element.
        var viewDesc = new ShaderResourceViewDescription
        {
            Buffer = new BufferShaderResourceView
            {
                NumElements = accessor.Count,
                ElementWidth = accessor.Count,
                FirstElement = 0,
                ElementOffset = 0
            },
            Format = Format.R16_UInt,
            ViewDimension = Vortice.Direct3D.ShaderResourceViewDimension.Buffer,
        };
        // The seek must come before reading PositionPointer, because the initial data is taken
        // from the stream's current position. The cast throws InvalidCastException unless Source
        // is a DataStream.
        accessor.Source.Seek(accessor.Offset, SeekOrigin.Begin);
        // The buffer is released when the using block ends, but the returned view holds its own
        // reference to it, so the GPU memory lives as long as the view.
        using (ID3D11Buffer structuredBuffer = GraphicsDevice.Device11.CreateBuffer(structureBufferDesc, ((DataStream)accessor.Source).PositionPointer))
        {
            return GraphicsDevice.Device11.CreateShaderResourceView(structuredBuffer, viewDesc);
        }
    }

    /// <summary>
    /// Same steps as BuildPrimaryView; only the view format differs (B8G8R8A8_UNorm).
    /// </summary>
    internal static ID3D11ShaderResourceView BuildSecondaryView(BinaryAccessor accessor)
    {
        var structureBufferDesc = new BufferDescription
        {
            MiscFlags = ResourceOptionFlags.None,
            BindFlags = BindFlags.ShaderResource,
            Usage = ResourceUsage.Default,
            ByteWidth = accessor.GetByteLength(),
            CPUAccessFlags = CpuAccessFlags.None,
            StructureByteStride = accessor.GetComponentSize()
        };
        var viewDesc = new ShaderResourceViewDescription
        {
            Buffer = new BufferShaderResourceView
            {
                NumElements = accessor.Count,
                ElementWidth = accessor.Count,
                FirstElement = 0,
                ElementOffset = 0
            },
            ViewDimension = Vortice.Direct3D.ShaderResourceViewDimension.Buffer,
            Format = Format.B8G8R8A8_UNorm,
        };
        accessor.Source.Seek(accessor.Offset, SeekOrigin.Begin);
        using (ID3D11Buffer structuredBuffer = GraphicsDevice.Device11.CreateBuffer(structureBufferDesc, ((DataStream)accessor.Source).PositionPointer))
        {
            return GraphicsDevice.Device11.CreateShaderResourceView(structuredBuffer, viewDesc);
        }
    }

    /// <summary>
    /// Same steps as BuildPrimaryView; only the view format differs (R32G32_Float).
    /// </summary>
    internal static ID3D11ShaderResourceView BuildTertiaryView(BinaryAccessor accessor)
    {
        var structureBufferDesc = new BufferDescription
        {
            MiscFlags = ResourceOptionFlags.None,
            BindFlags = BindFlags.ShaderResource,
            Usage = ResourceUsage.Default,
            ByteWidth = accessor.GetByteLength(),
            CPUAccessFlags = CpuAccessFlags.None,
            StructureByteStride = accessor.GetComponentSize()
        };
        var viewDesc = new ShaderResourceViewDescription
        {
            Buffer = new BufferShaderResourceView
            {
                NumElements = accessor.Count,
                ElementWidth = accessor.Count,
                FirstElement = 0,
                ElementOffset = 0
            },
            ViewDimension = Vortice.Direct3D.ShaderResourceViewDimension.Buffer,
            Format = Format.R32G32_Float,
        };
        accessor.Source.Seek(accessor.Offset, SeekOrigin.Begin);
        using (ID3D11Buffer structuredBuffer = GraphicsDevice.Device11.CreateBuffer(structureBufferDesc, ((DataStream)accessor.Source).PositionPointer))
        {
            return GraphicsDevice.Device11.CreateShaderResourceView(structuredBuffer, viewDesc);
        }
    }
}
