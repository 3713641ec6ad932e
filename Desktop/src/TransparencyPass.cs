using System;
using Vortice.Direct3D11;
using Vortice.DXGI;

/// <summary>
/// Spreads the viewport's drawing over frames: opaque items first, front to back in distance
/// windows (OpaqueQueryLayer) drawn through OpaqueTracker, then the see-through items
/// (TransparentQueryLayer, TransparentTracker). Each frame takes a share of the polygon budget; a
/// stage is finished when its windows have reached the nearest item and nothing is left to draw.
/// The culler writes each item's visibility of the last frame into StatusBuffer.
/// </summary>
public sealed class TransparencyPass
{
	/// <summary>
	/// What the viewport asks of a frame (Initial, Continue, Foreground, Background) and what that
	/// means to the windows (Reset, ResetSecondary, Advance).
	/// </summary>
	public enum RequestKind
	{
		Initial,
		Continue,
		Foreground,
		Background,
		Reset,
		ResetSecondary,
		Advance
	}

	public struct FrameFlags
	{
		public bool ResetRequested;

		public bool IsRenderable;
	}

	public struct FrameState
	{
		public RequestKind Kind;

		public bool IsSequenceStart;

		public bool Removed;

		public FrameFlags Flags;

		public bool IsInitial() => Kind == RequestKind.Reset;

		/// <summary>A foreground frame: the see-through items are drawn, the opaque ones stay.</summary>
		public bool IsRemoved() => Removed;

		public bool IsNotRemoved() => !Removed;

		/// <summary>Whether the splatted items take a pass of their own.</summary>
		public bool ShouldCheckFirstPass() => Flags.IsRenderable;

		/// <summary>Whether finished windows may stop the drawing (not while a reset is asked for).</summary>
		public bool ShouldCheckSecondPass() => !Flags.ResetRequested;
	}

	/// <summary>One uint per item, written by the culler: whether the item was visible.</summary>
	public sealed class OcclusionBuffer : IDisposable
	{
		public readonly ID3D11Buffer Buffer;

		public readonly ID3D11UnorderedAccessView UnorderedView;

		public OcclusionBuffer(int count)
		{
			Buffer = GraphicsDevice.Device11.CreateBuffer(count * 4, BindFlags.UnorderedAccess | BindFlags.ShaderResource);
			UnorderedView = GraphicsDevice.Device11.CreateUnorderedAccessView(Buffer, new UnorderedAccessViewDescription(Buffer, Format.R32_UInt, 0, count, BufferUnorderedAccessViewFlags.None));
		}

		public void Dispose()
		{
			UnorderedView.Dispose();
			Buffer.Dispose();
		}
	}

	public readonly Rotator OpaqueQueryLayer = new Rotator();

	public readonly Rotator TransparentQueryLayer = new Rotator();

	public readonly StreamingBufferPair OpaqueTracker = new StreamingBufferPair();

	public readonly StreamingBufferPair TransparentTracker = new StreamingBufferPair();

	public OcclusionBuffer StatusBuffer;

	private uint itemCount;

	public void Configure(Containers scene)
	{
		itemCount = (uint)scene.GetItemCount();
		ReleaseStatusBuffer();
		StatusBuffer = new OcclusionBuffer(Math.Max(1, scene.GetItemCount()));
	}

	public void ReleaseStatusBuffer()
	{
		ResourceHelper.DisposeAndClear(ref StatusBuffer);
	}

	/// <summary>The number of items the culler may put into the buckets.</summary>
	public uint GetVisibilityState() => itemCount;

	public FrameState BeginFrame(RequestKind request, bool initialized, FrameFlags flags)
	{
		FrameState frame = new FrameState
		{
			Kind = request == RequestKind.Initial ? RequestKind.Reset : request == RequestKind.Continue ? RequestKind.ResetSecondary : RequestKind.Advance,
			IsSequenceStart = !initialized,
			Removed = request == RequestKind.Foreground,
			Flags = flags
		};
		OpaqueQueryLayer.SetInputState(frame);
		TransparentQueryLayer.SetInputState(frame);
		OpaqueTracker.ApplyState(frame, flags.IsRenderable);
		TransparentTracker.ApplyState(frame, flags.IsRenderable);
		return frame;
	}

	public void UpdateOpaque(ref int budget)
	{
		OpaqueQueryLayer.Apply(ref budget);
		OpaqueTracker.Consume(ref budget, true);
	}

	public void UpdateTransparent(ref int budget)
	{
		TransparentQueryLayer.Apply(ref budget);
		TransparentTracker.Consume(ref budget, true);
	}

	public bool IsOpaqueQueryPending() => !OpaqueQueryLayer.IsBlocked();

	public bool IsTransparentQueryPending() => !TransparentQueryLayer.IsBlocked();

	/// <summary>Whether opaque items were culled and drawn this frame, so the see-through ones start over.</summary>
	public bool IsOpaqueVisible() => IsOpaqueQueryPending();

	/// <summary>Whether the opaque stage is finished.</summary>
	public bool ShouldRenderOpaque() => OpaqueQueryLayer.IsMoving() && !OpaqueTracker.HasAnySpan();

	/// <summary>Whether the see-through stage is finished.</summary>
	public bool IsTransparentVisible() => TransparentQueryLayer.IsMoving() && !TransparentTracker.HasAnySpan();

	/// <summary>Whether the picture is finished.</summary>
	public bool ShouldRenderTransparent() => ShouldRenderOpaque() && IsTransparentVisible();
}
