/*
 * Contract for looking up point-cloud processing data by path and nodes by name, and for
 * processing an entry's points through a writer callback.
 */
using System;
public interface Context2 {
BimServer.Rendering.PointClouds.Contracts.PointCloudProcessingData GetProcessingData(string path);
BimServer.Rendering.PointClouds.Contracts.PointCloudProcessingNode GetProcessingNode(string name);
void ProcessPoints(CacheEntry entry, Action<byte[], int, int> writer, string path, ref byte[] positions, ref byte[] colors);
}
