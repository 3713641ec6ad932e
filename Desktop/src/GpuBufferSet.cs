using System;
using System.Linq;
using Vortice.Direct3D;
using Vortice.Direct3D11;
using Vortice.DXGI;

/// <summary>
/// Owns the Direct3D 11 buffers for one batch: a main index buffer, a second index buffer sized by
/// ElementCount, an input buffer of four floats per item that serves as vertex buffer, typed SRV
/// and raw UAV, and an auxiliary float buffer. Callers upload data, pass the created UAVs to
/// compute work, then Draw issues an indexed triangle draw; the UAVs returned by the Create methods
/// are not stored here, so their disposal rests with the caller.
/// </summary>
public sealed class GpuBufferSet : IDisposable, BatchBase
{
    public readonly BoundingBox2 Options;
    public readonly BufferSizes Sizes;

    private readonly Format indexFormat;
    private readonly ID3D11Buffer indexBuffer;
    private readonly ID3D11Buffer stagingIndexBuffer;
    private readonly ID3D11Buffer inputBuffer;
    private readonly ID3D11ShaderResourceView inputSrv;
    private readonly VertexBufferBinding inputBinding;
    private readonly ID3D11Buffer auxBuffer;
    private readonly ID3D11ShaderResourceView auxSrv;

    public GpuBufferSet(BoundingBox2 options, BufferSizes sizes)
    {
        Options = options;
        Sizes = sizes;
        // The choice depends on how many indices there are: 70000 indices give R32_UInt at 4 bytes
        // each, while 65535 give R16_UInt at 2 bytes each.
        Format format = sizes.IndexCount > 65535 ? Format.R32_UInt : Format.R16_UInt;
        indexFormat = format;
        ID3D11Device device = GraphicsDevice.Device11;
        BufferDescription bufferDescription = new BufferDescription(sizes.IndexCount * indexFormat.GetBytesPerPixel(), BindFlags.IndexBuffer | BindFlags.UnorderedAccess);
        indexBuffer = device.CreateBuffer(ref bufferDescription);
        // The same description is reused, so the second index buffer keeps the index and
        // unordered-access bind flags and only its width changes, to ElementCount entries of the
        // index format.
        bufferDescription.ByteWidth = sizes.ElementCount * indexFormat.GetBytesPerPixel();
        stagingIndexBuffer = GraphicsDevice.Device11.CreateBuffer(ref bufferDescription);
        // Each item takes 16 bytes (four 32-bit floats); allowing raw views is what lets
        // CreateRawUav address this buffer as plain 32-bit words.
        BufferDescription bufferDescription2 = new BufferDescription(sizes.Count * Format.R32G32B32A32_Float.GetBytesPerPixel(), BindFlags.VertexBuffer | BindFlags.ShaderResource | BindFlags.UnorderedAccess, ResourceUsage.Default, CpuAccessFlags.None, ResourceOptionFlags.BufferAllowRawViews, 0);
        ShaderResourceViewDescription description = new ShaderResourceViewDescription
        {
            Format = Format.R32G32B32A32_Float,
            ViewDimension = ShaderResourceViewDimension.Buffer,
            Buffer = new BufferShaderResourceView { NumElements = sizes.Count }
        };
        inputBuffer = GraphicsDevice.Device11.CreateBuffer(ref bufferDescription2);
        inputSrv = GraphicsDevice.Device11.CreateShaderResourceView(inputBuffer, description);
        inputBinding = new VertexBufferBinding(inputBuffer, Format.R32G32B32A32_Float.GetBytesPerPixel(), 0);
        // Six 4-byte floats per group of sixteen items; Count 40 gives 3 groups, 18 floats, 72
        // bytes. GetGroupCount reads Sizes, so Sizes must already be assigned before this line.
        BufferDescription bufferDescription3 = new BufferDescription(6 * GetGroupCount() * 4, BindFlags.ShaderResource | BindFlags.UnorderedAccess);
        ShaderResourceViewDescription description2 = new ShaderResourceViewDescription
        {
            Format = Format.R32_Float,
            ViewDimension = ShaderResourceViewDimension.Buffer,
            Buffer = new BufferShaderResourceView { NumElements = 6 * GetGroupCount() }
        };
        auxBuffer = GraphicsDevice.Device11.CreateBuffer(ref bufferDescription3);
        auxSrv = GraphicsDevice.Device11.CreateShaderResourceView(auxBuffer, description2);
    }

    public int GetIndexCount()
    {
        return Sizes.IndexCount;
    }

    public int GetCount()
    {
        return Sizes.Count;
    }

    public int GetGroupCount()
    {
        // Ceiling division by 16: Count 0 gives 0 groups, 16 gives 1, 17 gives 2.
        return (GetCount() + 15) / 16;
    }

    public void Dispose()
    {
        indexBuffer?.Dispose();
        stagingIndexBuffer?.Dispose();
        inputBuffer?.Dispose();
        inputSrv?.Dispose();
        auxBuffer?.Dispose();
        auxSrv?.Dispose();
    }

    public void UploadIndices(short[] indices)
    {
        // Short data fits only the 16-bit format; when more than 65535 indices selected 32-bit
        // indices, this throws ArgumentException.
        if (indexFormat.GetBytesPerPixel() != 2)
        {
            throw new ArgumentException();
        }
        GraphicsDevice.Context11.UpdateSubresource(indices, indexBuffer);
    }

    public void UploadVertices(Vector34[] vertices)
    {
        // Each vertex becomes X, Y2, Z and a fixed 1, matching the 16-byte stride of the input
        // buffer.
        float[] array = vertices.SelectMany((Vector34 v) => new float[4] { v.X, v.Y2, v.Z, 1f }).ToArray();
        GraphicsDevice.Context11.UpdateSubresource(array, inputBuffer);
    }

    public ID3D11UnorderedAccessView CreateIndexUav()
    {
        return GraphicsDevice.Device11.CreateUnorderedAccessView(indexBuffer, new UnorderedAccessViewDescription
        {
            Format = indexFormat,
            ViewDimension = UnorderedAccessViewDimension.Buffer,
            Buffer = new BufferUnorderedAccessView { NumElements = GetIndexCount() }
        });
    }

    public ID3D11UnorderedAccessView CreateStagingUav()
    {
        return GraphicsDevice.Device11.CreateUnorderedAccessView(stagingIndexBuffer, new UnorderedAccessViewDescription
        {
            Format = indexFormat,
            ViewDimension = UnorderedAccessViewDimension.Buffer,
            Buffer = new BufferUnorderedAccessView { NumElements = Sizes.ElementCount }
        });
    }

    public ID3D11UnorderedAccessView CreateRawUav()
    {
        return GraphicsDevice.Device11.CreateUnorderedAccessView(inputBuffer, new UnorderedAccessViewDescription
        {
            Format = Format.R32_Typeless,
            ViewDimension = UnorderedAccessViewDimension.Buffer,
            Buffer = new BufferUnorderedAccessView
            {
                NumElements = Format.R32G32B32A32_Float.GetBytesPerPixel() / 4 * GetCount(),
                Flags = BufferUnorderedAccessViewFlags.Raw
            }
        });
    }

    public ID3D11UnorderedAccessView CreateAuxUav()
    {
        return GraphicsDevice.Device11.CreateUnorderedAccessView(auxBuffer, new UnorderedAccessViewDescription
        {
            Format = Format.R32_Float,
            ViewDimension = UnorderedAccessViewDimension.Buffer,
            Buffer = new BufferUnorderedAccessView { NumElements = 6 * GetGroupCount() }
        });
    }

    /// <summary>
    /// Besides the index buffer, this binds the input buffer as a vertex buffer in the given slot
    /// with a 16-byte stride; both index buffers share the same index format.
    /// </summary>
    public void BindIndexBuffer(int slot, bool useStaging)
    {
        DeviceContextExtensions.SetVertexBuffer(GraphicsDevice.Context11, slot, inputBinding);
        GraphicsDevice.Context11.IASetIndexBuffer(useStaging ? stagingIndexBuffer : indexBuffer, indexFormat, 0);
    }

    public void BindInputSrv(int slot)
    {
        GraphicsDevice.Context11.CSSetShaderResource(slot, inputSrv);
    }

    public void BindAuxSrv(int slot)
    {
        GraphicsDevice.Context11.CSSetShaderResource(slot, auxSrv);
    }

    public bool HasSemantic(string semantic)
    {
        // Compares against the same semantic name that Draw uses for its single input element.
        return semantic == StringResolver.GetString(1490390038);
    }

    public void Draw(ShaderInputSignature signature, ID3D11DeviceContext context)
    {
        InputElementDescription[] inputElements = new InputElementDescription[1]
        {
            new InputElementDescription(StringResolver.GetString(1490390038), 0, Format.R32G32B32A32_Float, 0)
        };
        // A new input layout is built from the signature on every call and released when the using
        // block ends.
        using (ID3D11InputLayout inputLayout = D3D11BufferExtensions.CreateInputLayout(GraphicsDevice.Device11, inputElements, signature))
        {
            GraphicsDevice.Context11.IASetInputLayout(inputLayout);
            GraphicsDevice.Context11.IASetPrimitiveTopology(PrimitiveTopology.TriangleList);
            BindIndexBuffer(0, false);
            // Draws every entry of the main index buffer as a triangle list, starting at index 0
            // with base vertex 0.
            GraphicsDevice.Context11.DrawIndexed(GetIndexCount(), 0, 0);
        }
    }

    /// <summary>
    /// Count sizes the input and auxiliary buffers, IndexCount the main index buffer, and
    /// ElementCount the second index buffer.
    /// </summary>
    public struct BufferSizes
    {
        public int Count;

        public int IndexCount;

        public int ElementCount;
    }
}
/// <summary>
/// Keeps a level clamped to the range -5 to 5; the controller is active exactly while the level is
/// positive.
/// </summary>
internal sealed class QualityController
{
    private int level = 5;

    private bool active = true;

    public QualityController()
    {
    }

    public bool IsActive()
    {
        return active;
    }

    private void SetActive(bool value)
    {
        active = value;
    }

    public void Update()
    {
        // Resets the level to 5 on a non-integrated GPU whose GetTotalMemory exceeds 1500,
        // otherwise to -5.
        level = ((!GraphicsDevice.IsIntegrated && GraphicsDevice.GetTotalMemory() > 1500) ? 5 : (-5));
        SetActive(level > 0);
    }

    public void Adjust(Extent extent, int load, bool force)
    {
        // Thresholds scale with czy*czz; with czy 10 and czz 10 they are 200 and 400, so load 450
        // or force raises the level, 150 lowers it, and 300 leaves it unchanged.
        int num = 2 * extent.czy * extent.czz;
        int num2 = 4 * extent.czy * extent.czz;
        int num3 = 0;
        if (load > num2 || force)
        {
            num3 = 1;
        }
        else if (load < num)
        {
            num3 = -1;
        }
        level = Math.Min(Math.Max(level + num3, -5), 5);
        bool flag = level > 0;
        // When the sign flips, the level jumps to 3 or -3, so a single opposite step cannot flip
        // it straight back; from -3 it takes four raises to reach 1.
        if (flag != IsActive())
        {
            SetActive(flag);
            level = (flag ? 3 : (-3));
        }
    }
}
