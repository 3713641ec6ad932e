/*
 * Exposes the buffers and views of one ComputeBuffers instance through getters, reports an element
 * count taken from its block view, and passes sizing, allocation and disposal calls on to it. The
 * getters map to the inner members as Position→Header, Normal→Data, Color→Block, Depth→Index and
 * Index→Scratch. A caller who needs a given inner buffer must use the mapped getter name. The
 * inner instance is created in the constructor and released only through Dispose.
 */
using Vortice.Direct3D11;

/// <summary>
/// Wraps a ComputeBuffers set (one element's gathered triangles, see PipelineState); every getter
/// returns null when the inner set is null.
/// </summary>
public sealed class GpuBufferSet2 : System.IDisposable
{
    public BoundingBox2 material;
    public float intensity;
    public int width;
    public int height;

    private ComputeBuffers buffers;

    public GpuBufferSet2()
    {
        buffers = new ComputeBuffers();
    }

    /// <summary>
    /// Reads NumElements from the block view's buffer description and divides it by 6 with integer
    /// division, so 600 elements give 100 and 605 also give 100. A missing view yields null, which
    /// GetValueOrDefault turns into 0.
    /// </summary>
    public int GetElementCount()
    {
        int? count = buffers?.BlockSrv?.Description.Buffer.NumElements / 6;
        return count.GetValueOrDefault();
    }

    public ID3D11Buffer GetPositionBuffer()
    {
        return buffers?.HeaderBuffer;
    }

    public ID3D11ShaderResourceView GetPositionView()
    {
        return buffers?.HeaderSrv;
    }

    public ID3D11UnorderedAccessView GetPositionUav()
    {
        return buffers?.HeaderUav;
    }

    public ID3D11Buffer GetNormalBuffer()
    {
        return buffers?.DataBuffer;
    }

    public ID3D11ShaderResourceView GetNormalView()
    {
        return buffers?.DataSrv;
    }

    public ID3D11UnorderedAccessView GetNormalUav()
    {
        return buffers?.DataUav;
    }

    public ID3D11Buffer GetColorBuffer()
    {
        return buffers?.BlockBuffer;
    }

    public ID3D11UnorderedAccessView GetColorUav()
    {
        return buffers?.BlockUav;
    }

    public ID3D11ShaderResourceView GetColorView()
    {
        return buffers?.BlockSrv;
    }

    public ID3D11Buffer GetDepthBuffer()
    {
        return buffers?.IndexBuffer;
    }

    public ID3D11UnorderedAccessView GetDepthUav()
    {
        return buffers?.IndexUav;
    }

    public ID3D11ShaderResourceView GetDepthView()
    {
        return buffers?.IndexSrv;
    }

    public ID3D11Buffer GetIndexBuffer()
    {
        return buffers?.ScratchBuffer;
    }

    public ID3D11UnorderedAccessView GetIndexUav()
    {
        return buffers?.ScratchUav;
    }

    public ID3D11ShaderResourceView GetIndexView()
    {
        return buffers?.ScratchSrv;
    }

    public void Resize(int count)
    {
        buffers.AllocateScratch(count);
    }

    public void Write(int index, int count, int value)
    {
        buffers.AllocateBuffers(index, count, value);
    }

    public void Dispose()
    {
        buffers.Dispose();
    }
}
