/*
 * Looks up point-cloud processing data and nodes through the ClientSession it wraps. It also
 * decodes one cached point file into a byte array and hands the result to a callback.
 */
using System;

internal sealed class FileSource : Context2 {
    public ClientSession Host;

    public FileSource(ClientSession session) {
        Host = session;
    }

    public BimServer.Rendering.PointClouds.Contracts.PointCloudProcessingData GetProcessingData(string path) {
        return Host.Resolve<BimServer.Rendering.PointClouds.Contracts.PointCloudProcessingData>(path);
    }

    public BimServer.Rendering.PointClouds.Contracts.PointCloudProcessingNode GetProcessingNode(string name) {
        return Host.Resolve<BimServer.Rendering.PointClouds.Contracts.PointCloudProcessingNode>(name);
    }

    /// <summary>
    /// Reads the compressed file for the entry's level and key into buffer, then decodes it into
    /// output in the colour mode of the entry's processing data. Both arrays are passed by ref so
    /// that repeated calls can reuse them or receive replacements.
    /// </summary>
    public void ProcessPoints(CacheEntry entry, Action<byte[], int, int> callback, string path, ref byte[] output, ref byte[] buffer) {
        BinaryFileCodec.ReadCompressedFile(path, entry.Level(), entry.Key(), ref buffer, true);
        int length = BinaryFileCodec.DecodeDeltaStream(buffer, ref output, entry.ScaleTable().GetProcessingData().ColorMode);
        // The third argument is the decoded byte length divided by 8; 800 decoded bytes give 100.
        callback(output, length, length / 8);
    }
}
