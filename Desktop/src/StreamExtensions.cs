using System.IO;

internal static class StreamExtensions
{
    /// <summary>
    /// Keeps reading until count bytes arrive or the stream ends; returns how many were read, fewer
    /// only at end of stream.
    /// </summary>
    public static int ReadFully(this Stream stream, byte[] buffer, int count, int offset)
    {
        var totalRead = 0;
        var read = int.MaxValue;

        for (; totalRead < count && read != 0; totalRead += read)
        {
            read = stream.Read(buffer, totalRead + offset, count - totalRead);
        }

        return totalRead;
    }
}
