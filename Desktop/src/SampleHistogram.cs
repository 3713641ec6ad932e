/*
 * Keeps a 64-bin histogram of 32-bit counts on the GPU, copies it to CPU memory through a staging
 * buffer, and answers rank queries on the copy. Bins 0–31 form the primary half and 32–63 the
 * secondary; the queries treat bin b as covering values from e^(b-16) up to e^(b-15). ClearBuffers
 * must run before Reset, since Reset only reads what ClearBuffers copied.
 */
using System;

using Vortice.Direct3D11;
using Vortice.DXGI;

public sealed class SampleHistogram : IDisposable
{
    private readonly ID3D11Buffer stagingBuffer;
    private readonly ID3D11Buffer histogramBuffer;
    public ID3D11UnorderedAccessView histogramView;
    public int[] Bins;
    public int PrimaryCount;
    public int SecondaryCount;

    public SampleHistogram()
    {
        int binCount = 64;
        Bins = new int[binCount];
        stagingBuffer = GraphicsDevice.Device11.CreateBuffer(binCount * 4, BindFlags.None, ResourceUsage.Staging, CpuAccessFlags.Read, ResourceOptionFlags.None, 0);
        histogramBuffer = GraphicsDevice.Device11.CreateBuffer(binCount * 4, BindFlags.UnorderedAccess, ResourceUsage.Default, CpuAccessFlags.None, ResourceOptionFlags.None, 0);
        histogramView = GraphicsDevice.Device11.CreateUnorderedAccessView(histogramBuffer,
            new UnorderedAccessViewDescription(histogramBuffer, Format.R32_UInt, 0, binCount, BufferUnorderedAccessViewFlags.None));
    }

    public int TotalCount()
    {
        return PrimaryCount + SecondaryCount;
    }

    public void Dispose()
    {
        stagingBuffer.Dispose();
        histogramBuffer.Dispose();
        histogramView.Dispose();
    }

    /// <summary>
    /// Takes the counts ClearBuffers last copied out of the GPU histogram into Bins, PrimaryCount
    /// and SecondaryCount.
    /// </summary>
    public void Reset()
    {
        using (Vortice.DataStream stream = DeviceContextExtensions.MapBufferForRead(GraphicsDevice.Context11, stagingBuffer))
        {
            stream.ReadRange(Bins, 0, Bins.Length);
        }
        GraphicsDevice.Context11.Unmap(stagingBuffer);
        PrimaryCount = 0;
        SecondaryCount = 0;
        for (int bin = 0; bin < 32; bin++)
        {
            PrimaryCount += Bins[bin];
            SecondaryCount += Bins[bin + 32];
        }
    }

    public void ClearBuffers()
    {
        DeviceContextExtensions.CopyResourceFrom(GraphicsDevice.Context11, histogramBuffer, stagingBuffer);
        GraphicsDevice.Context11.ClearUnorderedAccessView(histogramView, new Vortice.Mathematics.Int4(0));
    }

    /// <summary>
    /// Counts the values above the given one, taking only the fraction of the value's own bin that
    /// lies above it. Example: e^0.5 gives start 16.5, so half of bin 16 plus all of bins 17–31.
    /// Values at or below e^-16 count the whole half.
    /// </summary>
    public int CountAbove(float value, bool secondary)
    {
        double total = 0d;
        double start = Math.Min(32d, Math.Max(0d, Math.Log(value) + 16d));
        int offset = secondary ? 32 : 0;
        for (int bin = (int)Math.Floor(start); bin < 32; bin++)
        {
            total += Bins[offset + bin] * Math.Min(1d, 1 + bin - start);
        }
        return (int)total;
    }

    /// <summary>
    /// Inverse of CountAbove: skips whole bins from the top, then interpolates within the bin where
    /// count lands. Example: bin 31 holding 10 with count 4 gives e^(31 + 0.6 - 16) = e^15.6.
    /// Returns 0 once count reaches the half's total.
    /// </summary>
    public float ValueAtCount(int count, bool secondary)
    {
        int offset = secondary ? 32 : 0;
        for (int bin = 31; bin >= 0; bin--)
        {
            int binCount = Bins[offset + bin];
            if (count < binCount)
            {
                return (float)Math.Exp(bin + (float)(binCount - count) / binCount - 16f);
            }
            count -= binCount;
        }
        return 0f;
    }

    public float ValueAtOffset(float value, int offset, bool secondary)
    {
        int count = CountAbove(value, secondary);
        return ValueAtCount(count + offset, secondary);
    }

    /// <summary>
    /// Clamped at zero, so bounds given in the wrong order return 0.
    /// </summary>
    public int CountBetween(float upper, float lower, bool secondary)
    {
        int aboveUpper = CountAbove(upper, secondary);
        int aboveLower = CountAbove(lower, secondary);
        return Math.Max(0, aboveLower - aboveUpper);
    }
}
