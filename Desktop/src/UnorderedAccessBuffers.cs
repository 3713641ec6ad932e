/*
 * Creates and holds the GPU buffers and unordered-access views used by compute work. There is a
 * structured element buffer, a typed sort buffer, a structured histogram buffer and a one-value
 * counter buffer, each with its own view on GraphicsDevice.Device11. CreateBuffers builds all
 * descriptions first and then creates each buffer followed by its view. BindViews separately takes
 * four more views from a GpuBufferSet. Dispose releases whatever fields are set, so it works
 * whether or not either setup method ran.
 */
using Vortice.Direct3D11;
using Vortice.DXGI;
using System;

public sealed class UnorderedAccessBuffers : IDisposable
{
    /// <summary>
    /// The eight buffer and view fields stay null until CreateBuffers runs, and the four source
    /// views stay null until BindViews runs.
    /// </summary>
    public ID3D11Buffer ElementBuffer;
    public ID3D11UnorderedAccessView ElementBufferUav;
    public ID3D11Buffer SortBuffer;
    public ID3D11UnorderedAccessView SortBufferUav;
    public ID3D11Buffer HistogramBuffer;
    public ID3D11UnorderedAccessView HistogramBufferUav;
    public ID3D11Buffer CounterBuffer;
    public ID3D11UnorderedAccessView CounterBufferUav;
    public ID3D11UnorderedAccessView SourceUavOne;
    public ID3D11UnorderedAccessView SourceUavTwo;
    public ID3D11UnorderedAccessView SourceUavThree;
    public ID3D11UnorderedAccessView SourceUavFour;

    public void CreateBuffers(int bucketCount, int elementCount)
    {
        Format elementFormat = Format.R32G32B32A32_UInt;
        // Each element is four 32-bit values, giving a 16-byte size and stride; elementCount 1000
        // gives 1001 elements and 16016 bytes.
        var elementDesc = new BufferDescription((elementCount + 1) * FormatExtensions.GetBytesPerPixel(elementFormat), BindFlags.UnorderedAccess, ResourceUsage.Default, CpuAccessFlags.None, ResourceOptionFlags.BufferStructured, FormatExtensions.GetBytesPerPixel(elementFormat));
        var elementUavDesc = new UnorderedAccessViewDescription();
        // Direct3D 11 requires Format.Unknown for a view of a structured buffer, because the
        // stride set on the buffer defines the element.
        elementUavDesc.Format = Format.Unknown;
        elementUavDesc.ViewDimension = UnorderedAccessViewDimension.Buffer;
        elementUavDesc.Buffer = new BufferUnorderedAccessView
        {
            NumElements = elementCount + 1
        };

        Format sortFormat = Format.R32_SInt;
        // This is a typed buffer with no structure flag, so its stride is 0 and the view carries
        // R32_SInt; 256 buckets take 1024 bytes.
        var sortDesc = new BufferDescription(bucketCount * FormatExtensions.GetBytesPerPixel(sortFormat), BindFlags.UnorderedAccess, ResourceUsage.Default, CpuAccessFlags.None, ResourceOptionFlags.None, 0);
        var sortUavDesc = new UnorderedAccessViewDescription();
        sortUavDesc.Format = sortFormat;
        sortUavDesc.ViewDimension = UnorderedAccessViewDimension.Buffer;
        sortUavDesc.Buffer = new BufferUnorderedAccessView
        {
            NumElements = bucketCount
        };

        // Each bucket owns five 16-byte entries, so 256 buckets give 1280 elements and 20480
        // bytes.
        int histogramStride = 5;
        Format histogramFormat = Format.R32G32B32A32_UInt;
        var histogramDesc = new BufferDescription(histogramStride * bucketCount * FormatExtensions.GetBytesPerPixel(histogramFormat), BindFlags.UnorderedAccess, ResourceUsage.Default, CpuAccessFlags.None, ResourceOptionFlags.BufferStructured, FormatExtensions.GetBytesPerPixel(histogramFormat));
        var histogramUavDesc = new UnorderedAccessViewDescription();
        histogramUavDesc.Format = Format.Unknown;
        histogramUavDesc.ViewDimension = UnorderedAccessViewDimension.Buffer;
        histogramUavDesc.Buffer = new BufferUnorderedAccessView
        {
            NumElements = histogramStride * bucketCount
        };

        // A single 4-byte buffer seen through one R32_UInt element.
        var counterDesc = new BufferDescription(4, BindFlags.UnorderedAccess, ResourceUsage.Default, CpuAccessFlags.None, ResourceOptionFlags.None, 0);
        var counterUavDesc = new UnorderedAccessViewDescription();
        counterUavDesc.Format = Format.R32_UInt;
        counterUavDesc.ViewDimension = UnorderedAccessViewDimension.Buffer;
        counterUavDesc.Buffer = new BufferUnorderedAccessView
        {
            NumElements = 1
        };

        // Each view is created right after its buffer because view creation needs the buffer
        // object.
        ElementBuffer = ((ID3D11Device)GraphicsDevice.Device11).CreateBuffer(ref elementDesc);
        ElementBufferUav = ((ID3D11Device)GraphicsDevice.Device11).CreateUnorderedAccessView(ElementBuffer, elementUavDesc);
        SortBuffer = ((ID3D11Device)GraphicsDevice.Device11).CreateBuffer(ref sortDesc);
        SortBufferUav = ((ID3D11Device)GraphicsDevice.Device11).CreateUnorderedAccessView(SortBuffer, sortUavDesc);
        HistogramBuffer = ((ID3D11Device)GraphicsDevice.Device11).CreateBuffer(ref histogramDesc);
        HistogramBufferUav = ((ID3D11Device)GraphicsDevice.Device11).CreateUnorderedAccessView(HistogramBuffer, histogramUavDesc);
        CounterBuffer = ((ID3D11Device)GraphicsDevice.Device11).CreateBuffer(ref counterDesc);
        CounterBufferUav = ((ID3D11Device)GraphicsDevice.Device11).CreateUnorderedAccessView(CounterBuffer, counterUavDesc);
    }

    public void BindViews(GpuBufferSet bufferSet)
    {
        // Each call replaces all four views without releasing the earlier ones. The views obtained
        // here are released by Dispose.
        SourceUavOne = bufferSet.CreateIndexUav();
        SourceUavTwo = bufferSet.CreateStagingUav();
        SourceUavThree = bufferSet.CreateRawUav();
        SourceUavFour = bufferSet.CreateAuxUav();
    }

    public void Dispose()
    {
        // Null-conditional calls skip fields that were never assigned.
        ElementBuffer?.Dispose();
        ElementBufferUav?.Dispose();
        SortBuffer?.Dispose();
        SortBufferUav?.Dispose();
        HistogramBuffer?.Dispose();
        HistogramBufferUav?.Dispose();
        CounterBuffer?.Dispose();
        CounterBufferUav?.Dispose();
        SourceUavOne?.Dispose();
        SourceUavTwo?.Dispose();
        SourceUavThree?.Dispose();
        SourceUavFour?.Dispose();
    }
}
