using System.IO;

/// <summary>
/// The LZMA decoder's output window: a ring of the last decoded bytes that matches copy from,
/// written out to the attached stream whenever it fills and on Flush.
/// </summary>
internal sealed class SlidingWindow
{
    private byte[] buffer;

    private uint windowSize;

    private uint pos;

    private uint streamPos;

    private Stream stream;

    /// <summary>Bytes preloaded by FillFromEnd; matches may reach back into them.</summary>
    internal uint lastRead;

    public void SetWindowSize(uint size)
    {
        if (buffer == null || windowSize != size)
        {
            buffer = new byte[size];
        }
        windowSize = size;
        pos = 0u;
        streamPos = 0u;
    }

    /// <summary>
    /// A solid attach keeps the window's contents (a preloaded dictionary) as match history.
    /// </summary>
    public void Attach(Stream outStream, bool solid)
    {
        Detach();
        stream = outStream;
        if (!solid)
        {
            pos = 0u;
            streamPos = 0u;
            lastRead = 0u;
        }
    }

    public void Detach()
    {
        stream = null;
    }

    public void Flush()
    {
        if (pos > streamPos)
        {
            stream.Write(buffer, (int)streamPos, (int)(pos - streamPos));
        }
        if (pos >= windowSize)
        {
            pos = 0u;
        }
        streamPos = pos;
    }

    public void PutByte(byte value)
    {
        buffer[pos++] = value;
        if (pos >= windowSize)
        {
            Flush();
        }
    }

    /// <summary>Distance 0 is the last byte written.</summary>
    public byte GetByteAt(uint distance)
    {
        uint index = pos - distance - 1u;
        if (index >= windowSize)
        {
            index += windowSize;
        }
        return buffer[index];
    }

    public void CopyMatch(uint distance, uint length)
    {
        for (; length > 0u; length--)
        {
            PutByte(GetByteAt(distance));
        }
    }

    /// <summary>
    /// Loads the last window-size bytes of the stream as history for the next solid Transcode.
    /// False when the stream ends before them.
    /// </summary>
    public bool FillFromEnd(Stream source)
    {
        long length = source.Length;
        uint size = length < windowSize ? (uint)length : windowSize;
        source.Position = length - size;
        lastRead = size;
        pos = 0u;
        streamPos = 0u;
        while (size > 0u)
        {
            int read = source.Read(buffer, (int)pos, (int)size);
            if (read <= 0)
            {
                return false;
            }
            size -= (uint)read;
            pos += (uint)read;
        }
        if (pos >= windowSize)
        {
            pos = 0u;
        }
        streamPos = pos;
        return true;
    }
}
