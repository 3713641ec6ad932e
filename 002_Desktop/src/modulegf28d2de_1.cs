using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Linq;
using Desktop.Commands;
using Vortice.Direct3D11;

public sealed class SizeLimitedCache
{
    private int usedSize;
    private Dictionary<int, VertexBatch> entries = new Dictionary<int, VertexBatch>();
    /// <summary>
    /// The limit is 10 * 1024^2 = 10,485,760 size units.
    /// </summary>
    private readonly int maxSize = 10 * (int)Math.Pow(1024.0, 2.0);

    public SizeLimitedCache()
    {
    }

    public void Clear()
    {
        entries.Clear();
        usedSize = 0;
    }

    public bool Contains(int key)
    {
        return entries.ContainsKey(key);
    }

    public bool TryGet(int key, out VertexBatch batch)
    {
        return entries.TryGetValue(key, out batch);
    }

    public bool WouldExceedLimit(int size)
    {
        return usedSize + size > maxSize;
    }

    /// <summary>
    /// Adding a key that is already present does nothing, and its size is not counted again. If the
    /// new size would push usage over the limit, the whole cache is emptied instead of evicting
    /// entries one at a time. A single batch larger than the limit is still stored.
    /// </summary>
    public void Add(int key, VertexBatch batch, int size)
    {
        if (!Contains(key))
        {
            if (WouldExceedLimit(size))
            {
                Clear();
            }

            entries.Add(key, batch);
            usedSize = usedSize + size;
        }
    }
}

internal sealed class DurationEventArgs : EventArgs
{
    private readonly TimeSpan interval;

    public DurationEventArgs(TimeSpan interval)
    {
        this.interval = interval;
    }

    public TimeSpan GetInterval()
    {
        return interval;
    }
}

public sealed class ProjectDirectory
{
    public ScenePart Scene;
    public AxisFrame Transform;
    public BoundingBox3 Bounds;
    public string RootPath;

    public ProjectDirectory(string path, AppAABS bounds, UVTransformation transformation)
    {
        RootPath = path;
        // The model description is optional. When it is missing or fails to parse, the else branch
        // builds the scene from the two metadata files instead, and those must load.
        XElement modelInfo = LoadXml(TlsUrlRewriter.RewriteUrl(path + StringResolver.GetString(1490416607)), throwOnError: false);
        string metadataPath = TlsUrlRewriter.RewriteUrl(Path.Combine(path, StringResolver.GetString(1490371810)));
        ModelDescriptor descriptor = null;
        if (modelInfo != null)
        {
            descriptor = ModelDescriptor.FromXml(modelInfo, path);
        }

        if (descriptor != null)
        {
            Scene = new ScenePart(descriptor);
            XElement metadata = LoadXml(metadataPath, throwOnError: false);
            // An extent is applied only when all six required attributes are present on the
            // metadata root.
            if (metadata != null && HasExtentAttributes(metadata))
            {
                TileMatrix.TileExtent extent = new TileMatrix.TileExtent(metadata);
                Scene.Tiles.Extent = extent;
            }
        }
        else
        {
            XElement cachedMetadata = LoadXml(TlsUrlRewriter.RewriteUrl(Path.Combine(path, StringResolver.GetString(1490371722))), throwOnError: true);
            XElement metadata = LoadXml(metadataPath, throwOnError: true);
            Scene = new ScenePart(metadata, cachedMetadata);
        }

        SetBounds(bounds);
        Transform = new AxisFrame() { Origin = transformation.Origin, UAxis = transformation.UVec, VAxis = transformation.VVec };
    }

    private bool HasExtentAttributes(XElement element)
    {
        if (element.Attribute(StringResolver.GetString(1490408641)) != null && element.Attribute(StringResolver.GetString(1490408661)) != null && element.Attribute(StringResolver.GetString(1490408681)) != null && element.Attribute(StringResolver.GetString(1490408701)) != null && element.Attribute(StringResolver.GetString(1490408689)) != null)
        {
            return element.Attribute(StringResolver.GetString(1490408576)) != null;
        }

        return false;
    }

    public void SetBounds(AppAABS bounds)
    {
        Bounds = ((bounds != null) ? new BoundingBox3(bounds.Min, bounds.Max) : null);
    }

    private Vector3 GetOffset()
    {
        // Unit normal of the U/V plane scaled to 0.01. It nudges geometry slightly along the
        // normal.
        return Vector3.Normalized(Vector3.Cross(Transform.UAxis, Transform.VAxis)) * 0.01;
    }

    public Matrix4x4 BuildTransformMatrix(Vector3 origin, bool applyOffset)
    {
        // Translation is relative to the given origin, which keeps the matrix values small. The
        // rows are U, V, their unnormalised cross product, and the translation.
        Vector3 translation = Transform.Origin - origin;
        Vector3 u = Transform.UAxis;
        Vector3 v = Transform.VAxis;
        if (applyOffset)
        {
            translation += GetOffset();
        }

        Vector3 normal = Vector3.Cross(u, v);
        return new Matrix4x4(u.X, u.Y, u.Z, 0.0, v.X, v.Y, v.Z, 0.0, normal.X, normal.Y, normal.Z, 0.0, translation.X, translation.Y, translation.Z, 1.0);
    }

    private static XElement LoadXml(string path, bool throwOnError)
    {
        XElement result = null;
        Exception error = null;
        StringDownloadCache cache = new StringDownloadCache(10000);
        try
        {
            // Parse failures and fetch failures are treated the same way. They are either rethrown
            // wrapped with the path, or turned into null.
            result = XElement.Parse(cache.Fetch(path));
        }
        catch (Exception ex)
        {
            error = ex;
            if (throwOnError)
            {
                throw new Exception(string.Format(StringResolver.GetString(1490371728), path), error);
            }

            result = null;
        }
        finally
        {
            ((IDisposable)cache).Dispose();
        }

        return result;
    }
}

public sealed partial class StreamingBufferPair : IDisposable
{
    private StreamingBufferPair.ChannelPair lastCounts;
    public readonly StreamingBufferPair.GpuCounterBuffer Upload;
    public readonly Renderer.RenderResources Parameters;
    public StreamingBufferPair.RangeWindow Left;
    public StreamingBufferPair.RangeWindow Right;
    private TransparencyPass.FrameState state;
    private bool enabled;
    private bool pendingRead;

    public StreamingBufferPair()
    {
        Upload = new StreamingBufferPair.GpuCounterBuffer();
        Parameters = new Renderer.RenderResources();
    }

    public void Dispose()
    {
        Upload.Dispose();
        Parameters.Dispose();
    }

    public void ApplyState(TransparencyPass.FrameState frame, bool enable)
    {
        // A Full request resets both windows and picks up the enable flag. SecondaryOnly resets
        // only Right. Any other kind leaves the windows as they are.
        if (frame.Kind == TransparencyPass.RequestKind.Full)
        {
            Left.Reset();
            Right.Reset();
            enabled = enable;
        }
        else if (frame.Kind == TransparencyPass.RequestKind.SecondaryOnly)
        {
            Right.Reset();
        }

        // Only a frame that is not removed replaces the stored state. After that, each window's
        // Start jumps to its End, so the ranges already drawn are not drawn again.
        if (frame.IsNotRemoved())
        {
            state = frame;
            Left.MarkConsumed();
            Right.MarkConsumed();
        }
    }

    public void Consume(ref int budget, bool allow)
    {
        // Windows advance only when enabled, allowed, budget is positive, and at least one window
        // start is not the sentinel. The non-short-circuit & still evaluates allow, but with no
        // side effect.
        if ((!AreBothStartUnlimited() && enabled) & allow && budget > 0)
        {
            AdvanceWindows(ref budget);
        }

        // Clearing the GPU counter on an initial frame also drops any pending read. This way,
        // stale counts are never read back in AdvanceWindows.
        if (state.IsInitial())
        {
            Upload.ClearCounter();
            pendingRead = false;
        }
    }

    private void AdvanceWindows(ref int budget)
    {
        StreamingBufferPair.ChannelPair counts;
        if (state.IsInitial())
        {
            // On an initial frame the new counts are zero. lastCounts is refreshed only when the
            // previous pass asked for a read.
            counts = default(StreamingBufferPair.ChannelPair);
            if (pendingRead)
            {
                lastCounts = Upload.ReadCounts();
            }
        }
        else
        {
            counts = Upload.ReadCounts();
        }

        // Whatever value is set here controls the ReadCounts call on the next initial frame in the
        // branch above. It is also passed to both windows as their unlimited flag.
        pendingRead = state.ShouldCheckFirstPass();
        Left.Advance(ref budget, counts.Primary, lastCounts.Primary, pendingRead);
        // Right reads the secondary count only at a sequence start. At any other point its start
        // argument is 0, which makes Start 0 too.
        Right.Advance(ref budget, state.IsSequenceStart ? counts.Secondary : 0, lastCounts.Secondary, pendingRead);
    }

    public bool AreBothStartUnlimited()
    {
        if (!enabled)
        {
            return true;
        }

        return Left.IsStartUnlimited() && Right.IsStartUnlimited();
    }

    public bool AreBothEndUnlimited()
    {
        if (!enabled)
        {
            return true;
        }

        return Left.IsEndUnlimited() && Right.IsEndUnlimited();
    }

    public bool IsLeftRightUnlimited()
    {
        if (!enabled)
        {
            return true;
        }

        return Left.IsEndUnlimited();
    }

    public bool AreBothFilled()
    {
        if (!enabled)
        {
            return true;
        }

        return Left.IsFilled() && Right.IsFilled();
    }

    public bool HasAnySpan()
    {
        return HasLeftSpan() || HasRightSpan();
    }

    public bool HasLeftSpan()
    {
        return Left.HasSpan();
    }

    public bool HasRightSpan()
    {
        return Right.HasSpan();
    }

    public bool IsBlocked()
    {
        if (AreBothStartUnlimited() || !HasAnySpan())
        {
            return false;
        }

        return !state.ShouldCheckSecondPass();
    }

    public void RenderLeft(ShaderLibrary<Renderer.VertexShader, Renderer.PixelShader, Renderer.ComputeShader> shaders, Renderer renderer, int baseIndex, ClipVolume clip)
    {
        if (HasLeftSpan())
        {
            int start = baseIndex + Left.Start;
            renderer.DrawStreamed(shaders, Parameters.IndirectArgs, start, 1, false, clip);
        }
    }

    public void RenderRight(ShaderLibrary<Renderer.VertexShader, Renderer.PixelShader, Renderer.ComputeShader> shaders, Renderer renderer, int baseIndex, ClipVolume clip)
    {
        if (HasRightSpan())
        {
            // The right range is indexed backwards from baseIndex and drawn with step -1, the
            // mirror of RenderLeft.
            int start = baseIndex - Right.Start;
            renderer.DrawStreamed(shaders, Parameters.IndirectArgs, start, -1, true, clip);
        }
    }

    public sealed partial class GpuCounterBuffer : IDisposable
    {
        private readonly ID3D11Buffer staging;
        private readonly ID3D11Buffer buffer;
        public readonly ID3D11UnorderedAccessView CounterView;

        public GpuCounterBuffer()
        {
            // The counter buffer holds two 32-bit values, 8 bytes, read as Primary and Secondary.
            // The staging copy exists so the CPU can read them.
            staging = GraphicsDevice.Device11.CreateBuffer(8, BindFlags.None, ResourceUsage.Staging, CpuAccessFlags.Read, ResourceOptionFlags.None, 0);
            buffer = GraphicsDevice.Device11.CreateBuffer(8, BindFlags.UnorderedAccess, ResourceUsage.Default, CpuAccessFlags.None, ResourceOptionFlags.None, 0);
            // The UAV shows the 8-byte buffer as 2 elements of R32_UInt starting at element 0.
            CounterView = GraphicsDevice.Device11.CreateUnorderedAccessView(buffer, new UnorderedAccessViewDescription(buffer, Vortice.DXGI.Format.R32_UInt, 0, 2, BufferUnorderedAccessViewFlags.None));
        }

        public void Dispose()
        {
            staging.Dispose();
            buffer.Dispose();
            CounterView.Dispose();
        }

        public void CopyFrom(ID3D11Buffer target, int offset)
        {
            // Copies the full 8 counter bytes into target at byte offset offset.
            GraphicsDevice.Context11.CopySubresourceRegion(target, 0, offset, 0, 0, buffer, 0, new Vortice.Mathematics.Box(0, 0, 0, 8, 1, 1));
        }

        public void Sync()
        {
            DeviceContextExtensions.CopyResourceFrom(GraphicsDevice.Context11, buffer, staging);
        }

        public void ClearCounter()
        {
            GraphicsDevice.Context11.ClearUnorderedAccessView(CounterView, new Vortice.Mathematics.Int4(0));
        }
    }

    public struct RangeWindow
    {
        public int Start;
        public int End;
        private int limit;

        public void Reset()
        {
            Start = 0;
            End = 0;
        }

        /// <summary>
        /// Moves this window one step forward. Start is capped at the previous End, and End is
        /// capped at both the budget and total. Example: End=40, start=50, budget=30, total=60
        /// gives Start=40, End=60 and takes 20 from the budget.
        /// </summary>
        public void Advance(ref int budget, int start, int total, bool unlimited)
        {
            Start = Math.Min(start, End);
            End = Math.Min(Start + budget, total);
            budget -= End - Start;
            // limit keeps the last total passed in, and IsFilled compares End against it. Before
            // the first Advance, limit is 0, so IsFilled is true.
            limit = total;
            if (unlimited)
            {
                if (End >= total)
                {
                    // When unlimited is set and the window has reached total, End gets the
                    // 1000000000 sentinel. IsEndUnlimited tests for exactly this value, so
                    // changing the number here means changing it there too.
                    End = 1000000000;
                }
            }
        }

        public void MarkConsumed()
        {
            Start = End;
        }

        public bool IsStartUnlimited()
        {
            return Start == 1000000000;
        }

        public bool IsEndUnlimited()
        {
            return End == 1000000000;
        }

        public bool IsFilled()
        {
            return End >= limit;
        }

        public bool HasSpan()
        {
            return End > Start;
        }
    }

    public struct ChannelPair
    {
        public int Primary;
        public int Secondary;
    }
}

internal sealed class NoOpMetadataProvider : TextureBase
{
    public sealed override string Key()
    {
        return StringResolver.GetString(1490407219);
    }

    public sealed override IReadOnlyList<string> Aliases()
    {
        return new List<string>();
    }
}

internal sealed class StateEventArgs : EventArgs
{
    private readonly LayerState state;

    public StateEventArgs(LayerState state)
    {
        this.state = state;
    }

    public LayerState State()
    {
        return state;
    }
}

public struct ShortQuad
{
    public ushort X;
    public ushort Y;
    public ushort Z;
    public ushort W;

    /// <summary>
    /// Reads little-endian ushort quadruples, 8 bytes each. Trailing bytes past a multiple of 8 are
    /// ignored. Example: length 20 gives 2 quads.
    /// </summary>
    public static List<ShortQuad> Deserialize(byte[] data, int length)
    {
        List<ShortQuad> result = new List<ShortQuad>();
        result.Capacity = length / 8;
        int i = 0;
        while (i < length / 8)
        {
            ShortQuad quad = default(ShortQuad);
            quad.X = (ushort)(data[8 * i] | (data[8 * i + 1] << 8));
            quad.Y = (ushort)(data[8 * i + 2] | (data[8 * i + 3] << 8));
            quad.Z = (ushort)(data[8 * i + 4] | (data[8 * i + 5] << 8));
            quad.W = (ushort)(data[8 * i + 6] | (data[8 * i + 7] << 8));
            result.Add(quad);
            i++;
        }

        return result;
    }

    public static byte[] Serialize(List<ShortQuad> quads)
    {
        // Writes the same little-endian 8-byte layout that Deserialize reads, low byte first.
        byte[] e = new byte[8 * quads.Count];
        for (int p = 0; p < quads.Count; p++)
        {
            e[8 * p] = (byte)quads[p].X;
            e[8 * p + 1] = (byte)(quads[p].X >> 8);
            e[8 * p + 2] = (byte)quads[p].Y;
            e[8 * p + 3] = (byte)(quads[p].Y >> 8);
            e[8 * p + 4] = (byte)quads[p].Z;
            e[8 * p + 5] = (byte)(quads[p].Z >> 8);
            e[8 * p + 6] = (byte)quads[p].W;
            e[8 * p + 7] = (byte)(quads[p].W >> 8);
        }

        return e;
    }
}
