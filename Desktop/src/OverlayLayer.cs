/*
 * Exposes each buffer set as a batch paired with an identity camera, the layer's context and Less
 * depth mode.
 */
using Desktop.Commands;
using System.Collections.Generic;
using System.Linq;

sealed class OverlayLayer
{
    public Vector4 context;
    public List<GpuBufferSet> entries = new List<GpuBufferSet>();
    /// <summary>
    /// The query is deferred, so context is read when the result is enumerated, not when
    /// BuildTuples is called.
    /// </summary>
    public IEnumerable<(BatchBase batch, CameraBuffer camera, Vector4 context, OverlayDepthMode depthMode)> BuildTuples()
        => entries.Select(p => ((BatchBase)p, CameraBuffer.CreateIdentity(), context, OverlayDepthMode.Less));
}
