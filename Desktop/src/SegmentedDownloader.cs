using System;
using System.IO;
using System.Net;
using System.Threading;

/// <summary>
/// Downloads a package to a file in segments of up to 4 MiB, one ranged GET each, adding the bytes to
/// the caller's transfer count as they arrive. From the local render cache (local set) the URL is a
/// file path, copied the same way.
/// </summary>
internal sealed class SegmentedDownloader
{
    private const int SegmentSize = 4 << 20;
    private readonly int timeoutMs;
    private readonly Func<bool> isCancelled;

    public SegmentedDownloader(int timeoutMs, Func<bool> isCancelled)
    {
        this.timeoutMs = timeoutMs;
        this.isCancelled = isCancelled;
    }

    /// <summary>
    /// Stops quietly when cancelled, leaving a partial file; a server that ignores ranges sends the whole
    /// file with the first segment.
    /// </summary>
    public void DownloadFileSegmented(string url, string path, long size, ref long transferred, bool local)
    {
        using (FileStream output = File.Create(path))
        {
            if (local)
            {
                using (FileStream input = File.OpenRead(url))
                    Copy(input, output, ref transferred);
                return;
            }
            for (long start = 0; start < size && !isCancelled(); start = output.Length)
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Timeout = timeoutMs;
                request.ReadWriteTimeout = timeoutMs;
                request.AddRange(start, Math.Min(size, start + SegmentSize) - 1);
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (Stream input = response.GetResponseStream())
                {
                    Copy(input, output, ref transferred);
                    if (response.StatusCode != HttpStatusCode.PartialContent)
                        return;
                }
            }
        }
    }

    private void Copy(Stream input, Stream output, ref long transferred)
    {
        byte[] buffer = new byte[81920];
        int read;
        while (!isCancelled() && (read = input.Read(buffer, 0, buffer.Length)) > 0)
        {
            output.Write(buffer, 0, read);
            Interlocked.Add(ref transferred, read);
        }
    }
}
