using Vortice.Direct3D11;

/// <summary>
/// Wraps a GpuBufferSet; every getter returns null when the inner set is null.
/// </summary>
public sealed class GpuBufferSet2 : System.IDisposable
{
    public BoundingBox2 material;
    public float intensity;
    public int width;
    public int height;

    private GpuBufferSet buffers;

    public GpuBufferSet2()
    {
        buffers = new GpuBufferSet();
    }

    public int GetElementCount()
    {
        // Six color elements make up one item, so the count is the element count divided by six,
        // or 0 when no view exists.
        int? count = buffers?.ColorView?.Description.Buffer.NumElements / 6;
        return count.GetValueOrDefault();
    }

    public ID3D11Buffer GetPositionBuffer()
    {
        return buffers?.PositionBuffer;
    }

    public ID3D11ShaderResourceView GetPositionView()
    {
        return buffers?.PositionView;
    }

    public ID3D11UnorderedAccessView GetPositionUav()
    {
        return buffers?.PositionUav;
    }

    public ID3D11Buffer GetNormalBuffer()
    {
        return buffers?.NormalBuffer;
    }

    public ID3D11ShaderResourceView GetNormalView()
    {
        return buffers?.NormalView;
    }

    public ID3D11UnorderedAccessView GetNormalUav()
    {
        return buffers?.NormalUav;
    }

    public ID3D11Buffer GetColorBuffer()
    {
        return buffers?.ColorBuffer;
    }

    public ID3D11UnorderedAccessView GetColorUav()
    {
        return buffers?.ColorUav;
    }

    public ID3D11ShaderResourceView GetColorView()
    {
        return buffers?.ColorView;
    }

    public ID3D11Buffer GetDepthBuffer()
    {
        return buffers?.DepthBuffer;
    }

    public ID3D11UnorderedAccessView GetDepthUav()
    {
        return buffers?.DepthUav;
    }

    public ID3D11ShaderResourceView GetDepthView()
    {
        return buffers?.DepthView;
    }

    public ID3D11Buffer GetIndexBuffer()
    {
        return buffers?.IndexBuffer;
    }

    public ID3D11UnorderedAccessView GetIndexUav()
    {
        return buffers?.IndexUav;
    }

    public ID3D11ShaderResourceView GetIndexView()
    {
        return buffers?.IndexView;
    }

    /// <summary>
    /// Resize, Write and Dispose pass straight to the inner set and, unlike the getters, do not
    /// check for null.
    /// </summary>
    public void Resize(int count)
    {
        buffers.Resize(count);
    }

    public void Write(int index, int count, int value)
    {
        buffers.Write(index, count, value);
    }

    public void Dispose()
    {
        buffers.Dispose();
    }
}
