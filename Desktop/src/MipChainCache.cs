/*
 * Builds GPU vertex and index data for scene nodes from their blobs and loads it on a thread-pool
 * worker while staying within a memory budget. QueueTextures hands a node list to a CacheWorker,
 * which builds a MipChainCache for each node without a LoadedStream and attaches it under a lock
 * on that node. The constructor fills its VertexBatch in one of two ways: from freshly read
 * arrays, computing the node's Indices and Weight when they are missing, or from one reusable
 * buffer that a worker shares across its nodes. Static fields hold the shared state: AcceptingWork
 * stops workers, PendingWorkers counts them, and the budget helpers size memory use.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Web;
using Vortice.Direct3D11;
using Vortice.DXGI;
using Vortice.Mathematics;

class MipChainCache : CacheBase, IDisposable
{
  public VertexBatch Encoder;
  public static System.Collections.Generic.List<SceneNode2> PendingTextures;
  public static bool IsEnabled;

  public MipChainCache(VertexBatch batch) {
    Encoder = batch;
  }

  public MipChainCache(SceneNode2 node, ref byte[] buffer) {
    ConstructionCount++;
    Encoder = new VertexBatch(true);
    BlobLayout layout = node.GetKind();
    // Fresh arrays are needed here because ComputeIndicesAndWeight reads them after upload; on
    // this path only Mesh layouts add data.
    if (node.Indices == null || node.Weight < 0f)
    {
      if (layout == BlobLayout.Mesh)
      {
        byte[] positions = node.BaseBlob.ReadBytes();
        Encoder.AddVertexData(positions, 8, StringResolver.GetString(1490373194), Format.R16G16B16A16_SInt);
        bytesSinceCollect += positions.Length;
        byte[] ids = node.DetailBlob.ReadBytes();
        Encoder.AddVertexData(ids, 4, StringResolver.GetString(1490373231), Format.R32_UInt);
        bytesSinceCollect += ids.Length;
        byte[] triangles = node.UpperBlob.ReadBytes();
        Encoder.SetIndices(triangles, node.UpperBlob.Format == StringResolver.GetString(1490413520) ? 4 : 2);
        bytesSinceCollect += triangles.Length;
        ComputeIndicesAndWeight(node, positions, ids, triangles);
      }
      // The byte counter is static, so it accumulates across constructions and forces a collection
      // once more than 500,000,000 bytes have been read since the last one.
      if (500000000 < bytesSinceCollect)
      {
        bytesSinceCollect = 0;
        GC.Collect();
      }
    }
    else if (layout == BlobLayout.Mesh)
    {
      // The shared buffer may be larger than the blob, so each call passes GetByteSize as the
      // valid length instead of relying on the array length.
      node.BaseBlob.ReadBytesInto(ref buffer);
      Encoder.AddVertexData(buffer, node.BaseBlob.GetByteSize(), 8, StringResolver.GetString(1490373194), Format.R16G16B16A16_SInt, true);
      node.DetailBlob.ReadBytesInto(ref buffer);
      Encoder.AddVertexData(buffer, node.DetailBlob.GetByteSize(), 4, StringResolver.GetString(1490373231), Format.R32_UInt, true);
      node.UpperBlob.ReadBytesInto(ref buffer);
      Encoder.SetIndices(buffer, node.UpperBlob.GetByteSize(), node.UpperBlob.Format == StringResolver.GetString(1490413520) ? 4 : 2);
    }
    else if (layout == BlobLayout.Points)
    {
      node.BaseBlob.ReadBytesInto(ref buffer);
      Encoder.AddVertexData(buffer, node.BaseBlob.GetByteSize(), 8, StringResolver.GetString(1490373218), Format.R16G16B16A16_SInt, true);
      node.DetailBlob.ReadBytesInto(ref buffer);
      Encoder.AddVertexData(buffer, node.DetailBlob.GetByteSize(), 4, StringResolver.GetString(1490373231), Format.R32_UInt, false);
      node.LowerBlob.ReadBytesInto(ref buffer);
      Encoder.AddVertexData(buffer, node.LowerBlob.GetByteSize(), 4, StringResolver.GetString(1490173853), Format.R8G8B8A8_UNorm, false);
    }
  }

  public static int ConstructionCount = 0;
  static int bytesSinceCollect = 0;
  public static bool AcceptingWork = false;
  public static int QualityPercent = 80;
  public static int PendingWorkers = 0;
  public static int ReservedBytes = 0;
  /// <summary>
  /// Converts available device memory to bytes by multiplying by 1024, then subtracts the reserved
  /// bytes.
  /// </summary>
  public static int GetBudgetBytes() {
    return GraphicsDevice.GetAvailableMemory() * 1024 - ReservedBytes;
  }

  public static int GetMaxBudget() {
    return Math.Max(SceneNode2.TotalMemoryKb, GraphicsDevice.GetCurrentUsage() * 1024 - ReservedBytes);
  }

  public static int GetQualityBudget() {
    // Dividing before multiplying truncates: a budget of 1000 gives 10 * 80 = 800, and 150 gives 1
    // * 80 = 80.
    return GetBudgetBytes() / 100 * QualityPercent;
  }

  public void Dispose() {
    Encoder.ReleaseBuffers();
  }

  public static void QueueTextures(System.Collections.Generic.List<SceneNode2> nodes) {
    MipChainCache.CacheWorker worker = new MipChainCache.CacheWorker();
    worker.Textures = nodes;
    MipChainCache.AcceptingWork = true;
    if (GraphicsDevice.HasConcurrentCreates)
    {
      // The counter is incremented before queueing, so it is already nonzero before the worker can
      // run and decrement it.
      System.Threading.Interlocked.Increment(ref MipChainCache.PendingWorkers);
      System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(worker.ProcessQueue));
    }
  }

  void ComputeIndicesAndWeight(SceneNode2 node, byte[] positions, byte[] ids, byte[] triangles) {
    int vertexIndex, triangleIndex;
    short[] coords;
    System.Collections.Generic.List<Vector34> points;
    int i;
    ushort[] corners;
    if (node.Indices == null)
    {
      HashSet<int> uniqueIds = new HashSet<int>();
      MipChainCache.ByteView view = new MipChainCache.ByteView();
      view.AsBytes = ids;
      int[] values = view.AsInt32s;
      // Through ByteView the array keeps the byte array's Length, so Length / 4 is the number of
      // 32-bit values.
      for (i = 0; i < values.Length / 4; i++)
      {
        // Only the low 24 bits are kept, so 0x01000005 and 0x00000005 both count as id 5.
        uniqueIds.Add(values[i] & 16777215);
      }
      node.Indices = new int[uniqueIds.Count];
      uniqueIds.CopyTo(node.Indices);
    }
    if (node.Weight <= 0f)
    {
      coords = new MipChainCache.ByteView { AsBytes = positions }.AsInt16s;
      points = new System.Collections.Generic.List<Vector34>();
      vertexIndex = 0;
      // Each vertex is four 16-bit values, and the fourth is skipped; coords.Length / 2 is the
      // count of shorts because Length is in bytes.
      while (vertexIndex < coords.Length / 2)
      {
        int x = coords[vertexIndex++];
        int y = coords[vertexIndex++];
        int z = coords[vertexIndex++];
        _ = coords[vertexIndex++];
        // For example, a coordinate of 16384 scales to 0.5 before the node transform is applied.
        points.Add(node.Transform.TransformPoint(new Vector34(x, y, z) * 3.0517578e-05f));
      }
      bool wide = node.UpperBlob.Format == StringResolver.GetString(1490413520);
      corners = new MipChainCache.ByteView { AsBytes = triangles }.AsUInt16s;
      uint[] wideCorners = new MipChainCache.ByteView { AsBytes = triangles }.AsUInt32s;
      node.Weight = 0f;
      triangleIndex = 0;
      // corners.Length / 2 is the number of 16-bit indices (or / 4 for 32-bit indices), and three
      // are read per triangle.
      while (triangleIndex < (wide ? corners.Length / 4 : corners.Length / 2))
      {
        int first = wide ? (int)wideCorners[triangleIndex++] : corners[triangleIndex++];
        int second = wide ? (int)wideCorners[triangleIndex++] : corners[triangleIndex++];
        int third = wide ? (int)wideCorners[triangleIndex++] : corners[triangleIndex++];
        // Half the cross-product length is the triangle's area, so Weight becomes the total
        // surface area; for (0,0,0), (1,0,0), (0,1,0) it adds 0.5.
        node.Weight += Vector34.Cross(points[second] - points[first], points[third] - points[first]).Length() * 0.5f;
      }
    }
  }

  sealed class CacheWorker
  {
    public System.Collections.Generic.List<SceneNode2> Textures;

    internal void ProcessQueue(object state) {
      try
      {
        byte[] buffer = null;
        System.Collections.Generic.List<SceneNode2>.Enumerator enumerator = Textures.GetEnumerator();
        try
        {
          while (enumerator.MoveNext())
          {
            SceneNode2 node = enumerator.Current;
            if (!MipChainCache.AcceptingWork)
            {
              break;
            }
            // Stops once loaded memory exceeds 70% of the budget; for a budget of 1000, that means
            // totals above 700.
            if (SceneNode2.TotalMemoryKb > MipChainCache.GetBudgetBytes() * 7 / 10)
            {
              break;
            }
            if (node.LoadedStream == null)
            {
              // The cache is built outside the lock, so a slow load does not block other threads
              // on this node.
              MipChainCache cache = new MipChainCache(node, ref buffer);
              lock (node)
              {
                // Rechecks both conditions under the lock, because AcceptingWork may have been
                // cleared or another worker may have attached a stream during construction; the
                // losing cache is disposed.
                if (MipChainCache.AcceptingWork && node.LoadedStream == null)
                {
                  node.LoadedStream = cache;
                  node.AddToMemoryTotal();
                }
                else
                {
                  cache.Dispose();
                }
              }
            }
          }
        }
        finally
        {
          enumerator.Dispose();
        }
      }
      catch (Exception) { }

      System.Threading.Interlocked.Decrement(ref MipChainCache.PendingWorkers);
    }
  }

  /// <summary>
  /// The overlapping fields at offset 0 let one array object be read as a different element type
  /// without copying, while Length still reports the original byte count.
  /// </summary>
  [StructLayout(LayoutKind.Explicit, Pack = 2)]
  internal sealed class ByteView
  {
    [FieldOffset(0)]
    public byte[] AsBytes;
    [FieldOffset(0)]
    public short[] AsInt16s;
    [FieldOffset(0)]
    public ushort[] AsUInt16s;
    [FieldOffset(0)]
    public int[] AsInt32s;
    [FieldOffset(0)]
    public uint[] AsUInt32s;
  }
}
