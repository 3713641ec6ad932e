using System;
using Vortice.Direct3D11;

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
        // A Reset request resets both windows and picks up the enable flag. ResetSecondary resets
        // only Right. Any other kind leaves the windows as they are.
        if (frame.Kind == TransparencyPass.RequestKind.Reset)
        {
            Left.Reset();
            Right.Reset();
            enabled = enable;
        }
        else if (frame.Kind == TransparencyPass.RequestKind.ResetSecondary)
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
