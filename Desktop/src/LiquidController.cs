/*
 * Fetches tile bytes either through a local cache file or by streaming them directly, retrying
 * failed transfers, and then decodes the bytes for a caller-supplied fill callback. ProcessPoints
 * calls LoadBytes, which takes the cache-file route when a name is given and the streaming route
 * when it is not. Each route creates a WebClient per call and fills the caller's buffer, which is
 * passed by ref. ClientSession serves only the two Resolve lookups.
 */
using System;
using System.IO;
using System.Net;

internal class TileDownloader : Context2
{
    private ClientSession _liquidDataBridge;

    public TileDownloader(ClientSession a)
    {
        _liquidDataBridge = a;
    }

    public BimServer.Rendering.PointClouds.Contracts.PointCloudProcessingData GetProcessingData(string path)
    {
        return _liquidDataBridge.Resolve<BimServer.Rendering.PointClouds.Contracts.PointCloudProcessingData>(path);
    }

    public BimServer.Rendering.PointClouds.Contracts.PointCloudProcessingNode GetProcessingNode(string name)
    {
        return _liquidDataBridge.Resolve<BimServer.Rendering.PointClouds.Contracts.PointCloudProcessingNode>(name);
    }

    /// <summary>
    /// Returns the number of valid bytes now held in bytes, or 0 when every attempt fails. bytes
    /// may be replaced by a larger array.
    /// </summary>
    public int LoadBytes(CacheEntry context, string name, ref byte[] bytes)
    {
        var bytesLength = 0;
        var folder = BinaryFileCodec.BuildCacheFileName(context);

        if (name != null)
        {
            var fullName = BinaryFileCodec.GetFilePath(context, name);

            var success = false;

            // Allows up to 5 outer attempts, and each can make up to 5 download tries, so one call
            // makes at most 25 downloads. When a download gives up, no file is left, FileInfo then
            // throws, and the catch moves on to the next attempt.
            for (int tryCount = 0; tryCount < 5; tryCount++)
            {
                try
                {
                    // success is set only when deleting a broken file failed, and it forces a new
                    // download even though the file still exists.
                    if (success || !File.Exists(fullName))
                    {
                        using (var client = new WebClient())
                        {
                            DownloadWithRetry(context, folder, fullName, client, 0);
                        }
                    }

                    bytesLength = (int)new FileInfo(fullName).Length;
                    if (bytesLength > bytes.Length)
                    {
                        bytes = new byte[bytesLength];
                    }

                    using (var myfi = File.OpenRead(fullName))
                    {
                        _ = myfi.Read(bytes, 0, bytesLength);
                    }
                    break;
                }
                catch (Exception)
                {
                    bytesLength = 0;

                    if (File.Exists(fullName))
                    {
                        try
                        {
                            File.Delete(fullName);
                        }
                        catch (Exception)
                        {
                            success = true;
                        }
                    }
                }
            }
        }
        else
        {
            using (var client = new WebClient())
            {
                bytesLength = ReadWithRetry(context, folder, ref bytes, client, 0);
            }
        }

        return bytesLength;
    }

    public void ProcessPoints(CacheEntry context, Action<byte[], int, int> invokeFill, string name, ref byte[] bytes, ref byte[] bitmapBytes)
    {
        var bytesLength = LoadBytes(context, name, ref bytes);

        if (bytesLength <= 0)
        {
            return;
        }

        BinaryFileCodec.DecompressToBuffer(bytes, bytesLength, ref bitmapBytes);

        // Decodes back into bytes, reusing that buffer. requiredBytes is the decoded length, and
        // the callback also receives it divided by 8; for example, 800 gives 100.
        var requiredBytes = BinaryFileCodec.DecodeDeltaStream(bitmapBytes, ref bytes, context.ScaleTable().GetProcessingData().ColorMode);

        invokeFill(bytes, requiredBytes, requiredBytes / 8);
    }

    public void DownloadWithRetry(CacheEntry context, string invFolder, string invFullName, WebClient client, int tryCount)
    {
        // The file is deleted before every try, including the one that gives up, so no partial
        // file remains after 5 failures.
        if (System.IO.File.Exists(invFullName))
        {
            System.IO.File.Delete(invFullName);
        }

        if (tryCount >= 5)
        {
            return;
        }

        try
        {
            client.DownloadFile(invFolder, invFullName);
        }
        catch
        {
            DownloadWithRetry(context, invFolder, invFullName, client, tryCount + 1);
        }
    }

    public int ReadWithRetry(CacheEntry context, string invFolder, ref byte[] invBytes, WebClient client, int tryCount)
    {
        if (tryCount >= 5)
        {
            return 0;
        }

        int bytesLength;
        try
        {
            var bytesRead = 0;
            using (var stream = client.OpenRead(invFolder))
            {
                while (true)
                {
                    // With an empty buffer this asks for zero bytes, Read returns 0, and the
                    // result is 0.
                    var rread = stream.Read(invBytes, bytesRead, invBytes.Length - bytesRead);
                    if (rread != 0)
                    {
                        bytesRead += rread;
                        // A full buffer is doubled and copied. For example, with a 4-byte buffer
                        // and a 6-byte stream: 4 bytes are read, the buffer grows to 8, 2 more are
                        // read, and then a 0 read ends with 6.
                        if (bytesRead == invBytes.Length)
                        {
                            var k = new byte[invBytes.Length * 2];
                            Array.Copy(invBytes, k, invBytes.Length);
                            invBytes = k;
                        }
                    }
                    else
                    {
                        bytesLength = bytesRead;
                        break;
                    }
                }
            }
        }
        catch
        {
            // A retry opens a new stream and starts again at offset 0, but any buffer that has
            // already grown is kept.
            bytesLength = ReadWithRetry(context, invFolder, ref invBytes, client, tryCount + 1);
        }

        return bytesLength;
    }
}

internal sealed class TileEventArgs : EventArgs
{
    private readonly int _row;
    private readonly int _column;

    /// <summary>
    /// Row stays 0 with this constructor.
    /// </summary>
    public TileEventArgs(int column)
    {
        _column = column;
    }

    public TileEventArgs(int row, int column)
    {
        _row = row;
        _column = column;
    }

    /// <summary>
    /// Hides EventArgs.Empty with an instance whose row and column are both zero.
    /// </summary>
    public static new readonly TileEventArgs Empty = new TileEventArgs(0, 0);

    public int Column() => _column;

    public int Row() => _row;
}
