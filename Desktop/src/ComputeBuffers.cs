/*
 * Creates and holds the GPU buffers and views for a compute pass: a uint header, float4 data,
 * per-64-item block records, an index array and a scratch array, each bound for both shader reads
 * and unordered writes. AllocateBuffers builds the header, data, block and index sets, and
 * AllocateScratch builds a three-element header plus the scratch array. Callers bind the public
 * views directly, and Dispose releases whichever members were assigned.
 */
using System;
using Vortice.Direct3D11;
using Vortice.DXGI;
using Vortice.Mathematics;

public sealed class ComputeBuffers : IDisposable
{
    /// <summary>
    /// With AllocateBuffers this holds three leading uints and then three uints per item; with
    /// AllocateScratch it holds only the three leading uints.
    /// </summary>
    public ID3D11Buffer HeaderBuffer;

    public ID3D11ShaderResourceView HeaderSrv;

    public ID3D11UnorderedAccessView HeaderUav;

    public ID3D11Buffer DataBuffer;

    public ID3D11ShaderResourceView DataSrv;

    public ID3D11UnorderedAccessView DataUav;

    public ID3D11Buffer BlockBuffer;

    public ID3D11UnorderedAccessView BlockUav;

    public ID3D11ShaderResourceView BlockSrv;

    public ID3D11Buffer IndexBuffer;

    public ID3D11UnorderedAccessView IndexUav;

    public ID3D11ShaderResourceView IndexSrv;

    public ID3D11Buffer ScratchBuffer;

    public ID3D11UnorderedAccessView ScratchUav;

    public ID3D11ShaderResourceView ScratchSrv;

    public void AllocateScratch(int count)
    {
        // The three zeroed uints become the header's initial contents, and no SRV is made here.
        uint[] array = new uint[3];
        HeaderBuffer = GraphicsDevice.Device11.CreateBuffer(array, BindFlags.ShaderResource | BindFlags.UnorderedAccess);
        HeaderUav = GraphicsDevice.Device11.CreateUnorderedAccessView(HeaderBuffer, new UnorderedAccessViewDescription(HeaderBuffer, Format.R32_UInt, 0, 3));
        // At count*4 bytes there is one 32-bit uint per element, matching the R32_UInt views of
        // count elements.
        ScratchBuffer = GraphicsDevice.Device11.CreateBuffer(count * 4, BindFlags.ShaderResource | BindFlags.UnorderedAccess);
        ScratchUav = GraphicsDevice.Device11.CreateUnorderedAccessView(ScratchBuffer, new UnorderedAccessViewDescription(ScratchBuffer, Format.R32_UInt, 0, count));
        ScratchSrv = GraphicsDevice.Device11.CreateShaderResourceView(ScratchBuffer, new ShaderResourceViewDescription(ScratchBuffer, Format.R32_UInt, 0, count));
    }

    public void AllocateBuffers(int itemCount, int indexCount, int dataCount)
    {
        // Three leading uints plus three per item, e.g. itemCount 10 gives 33 uints, or 132 bytes.
        HeaderBuffer = GraphicsDevice.Device11.CreateBuffer((3 + itemCount * 3) * 4, BindFlags.ShaderResource | BindFlags.UnorderedAccess);
        HeaderUav = GraphicsDevice.Device11.CreateUnorderedAccessView(HeaderBuffer, new UnorderedAccessViewDescription(HeaderBuffer, Format.R32_UInt, 0, 3 + itemCount * 3));
        // The SRV starts at element 3, so shader reads see only the per-item triples, while the
        // UAV covers the whole buffer including the leading three.
        HeaderSrv = GraphicsDevice.Device11.CreateShaderResourceView(HeaderBuffer, new ShaderResourceViewDescription(HeaderBuffer, Format.R32_UInt, 3, itemCount * 3));
        // Zeroes every header element, since this buffer is created without initial data.
        GraphicsDevice.Context11.ClearUnorderedAccessView(HeaderUav, new Int4(0, 0, 0, 0));
        // Each data element is four 32-bit floats (16 bytes), read as R32G32B32A32_Float.
        DataBuffer = GraphicsDevice.Device11.CreateBuffer(dataCount * 4 * 4, BindFlags.ShaderResource | BindFlags.UnorderedAccess);
        DataUav = GraphicsDevice.Device11.CreateUnorderedAccessView(DataBuffer, new UnorderedAccessViewDescription(DataBuffer, Format.R32G32B32A32_Float, 0, dataCount));
        DataSrv = GraphicsDevice.Device11.CreateShaderResourceView(DataBuffer, new ShaderResourceViewDescription(DataBuffer, Format.R32G32B32A32_Float, 0, dataCount));
        // Rounds up to whole groups of 64, e.g. itemCount 100 gives (100+63)/64 = 2 blocks, and 0
        // gives 0.
        int blockCount = (itemCount + 63) / 64;
        // Six floats per block plus one leading set of six, which the SRV skips by starting at
        // element 6.
        BlockBuffer = GraphicsDevice.Device11.CreateBuffer((1 + blockCount) * 6 * 4, BindFlags.ShaderResource | BindFlags.UnorderedAccess);
        BlockUav = GraphicsDevice.Device11.CreateUnorderedAccessView(BlockBuffer, new UnorderedAccessViewDescription(BlockBuffer, Format.R32_Float, 0, (1 + blockCount) * 6));
        BlockSrv = GraphicsDevice.Device11.CreateShaderResourceView(BlockBuffer, new ShaderResourceViewDescription(BlockBuffer, Format.R32_Float, 6, blockCount * 6));
        IndexBuffer = GraphicsDevice.Device11.CreateBuffer(indexCount * 4, BindFlags.ShaderResource | BindFlags.UnorderedAccess);
        IndexUav = GraphicsDevice.Device11.CreateUnorderedAccessView(IndexBuffer, new UnorderedAccessViewDescription(IndexBuffer, Format.R32_Float, 0, indexCount));
        IndexSrv = GraphicsDevice.Device11.CreateShaderResourceView(IndexBuffer, new ShaderResourceViewDescription(IndexBuffer, Format.R32_Float, 0, indexCount));
    }

    public void Dispose()
    {
        // The null-conditional calls let Dispose run after either allocation method, or after
        // neither.
        HeaderBuffer?.Dispose();
        HeaderSrv?.Dispose();
        HeaderUav?.Dispose();
        DataBuffer?.Dispose();
        DataSrv?.Dispose();
        DataUav?.Dispose();
        BlockBuffer?.Dispose();
        BlockSrv?.Dispose();
        BlockUav?.Dispose();
        IndexBuffer?.Dispose();
        IndexSrv?.Dispose();
        IndexUav?.Dispose();
        ScratchBuffer?.Dispose();
        ScratchSrv?.Dispose();
        ScratchUav?.Dispose();
    }
}
