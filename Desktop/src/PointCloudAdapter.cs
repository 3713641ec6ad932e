/*
 * Downloads a cache entry's file, decompresses it, re-encodes it as a delta stream and hands the
 * result to a callback. Processing data and node lookups go to the same TileDownloader, built from
 * the session. The caller's buffer arrays are passed by ref so they can be reused or replaced
 * across calls.
 */
using System;

internal sealed class PointCloudAdapter : Context2
{
    private TileDownloader tileDownloader;

    private ClientSession session;

    public PointCloudAdapter(ClientSession session)
    {
        this.session = session;
        tileDownloader = new TileDownloader(session);
    }

    public void ProcessPoints(CacheEntry entry, Action<byte[], int, int> onDecoded, string path, ref byte[] buffer, ref byte[] decompressed)
    {
        int length = 0;
        string fileName = BinaryFileCodec.BuildCacheFileName(entry);
        System.Net.WebClient client = new System.Net.WebClient();
        try
        {
            // The returned length counts the bytes of buffer that hold the downloaded file.
            length = tileDownloader.ReadWithRetry(entry, fileName, ref buffer, client, 0);
        }
        finally
        {
            ((IDisposable)client).Dispose();
        }
        // A zero or negative length skips decoding, so onDecoded is never called.
        if (length > 0)
        {
            BinaryFileCodec.DecompressToBuffer(buffer, length, ref decompressed);
            // Reuses buffer for the encoded output, so the downloaded bytes are no longer needed
            // here; the color mode comes from the entry's processing data.
            BinaryFileCodec.SizeInfo sizeInfo = BinaryFileCodec.EncodeDeltaStream(decompressed, ref buffer, entry.ScaleTable().GetProcessingData().ColorMode);
            onDecoded(buffer, sizeInfo.GetFirstValue(), sizeInfo.GetSecondValue());
        }
    }

    public BimServer.Rendering.PointClouds.Contracts.PointCloudProcessingData GetProcessingData(string id)
    {
        TileDownloader downloader = tileDownloader;
        string key = id;
        return downloader.GetProcessingData(key);
    }

    public BimServer.Rendering.PointClouds.Contracts.PointCloudProcessingNode GetProcessingNode(string id)
    {
        TileDownloader downloader = tileDownloader;
        string key = id;
        return downloader.GetProcessingNode(key);
    }
}
