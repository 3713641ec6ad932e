/*
 * Wraps a Stream as a byte reader. ReadBytes fills buf from index 0 and returns the count read,
 * and Dispose disposes and drops the stream.
 */
using System;

internal sealed class StreamSource : StreamBase, IDisposable, IByteReader, IStreamHost
{
    public StreamSource(System.IO.Stream stream) : base(stream)
    {
    }

    public void Dispose()
    {
        if (this.baseStream != null) this.baseStream.Dispose();
        // Clearing the reference makes a second Dispose do nothing.
        this.baseStream = null;
    }

    public uint ReadBytes(byte[] buf, uint sz)
    {
        // Returns however many bytes the stream gives, which can be fewer than sz; 0 usually means
        // end of stream.
        var i = this.baseStream.Read(buf, 0, (int)sz);
        return (uint)i;
    }
}
