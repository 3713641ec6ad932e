/*
 * Drives GPU rendering and picking for an attached item scene, owning the per-scene buffers and
 * the pass objects that cull and draw it. AttachScene releases any previous scene and rebuilds
 * buckets, instance data and item-state buffers, while Detach hands the scene back to the caller
 * undisposed. RenderFrame advances the caller's RenderableState and calls RenderPass. RenderPass
 * uploads pending scene changes, reclassifies items when the clip volume changed, binds five
 * shared shader views, then culls and draws either the opaque or the transparent item range.
 * HitTest and Snap3D clip rays against the cutter and clip planes before passing them to the GPU
 * picker, and UpdateMemoryUsage refreshes a video-memory estimate whenever buffers or frame size
 * change.
 */
using System.Linq;
using D3D11 = Vortice.Direct3D11;

public sealed class ViewportRenderer : IRenderable2
{
    public static bool DebugEnabled = false;

    /// <summary>
    /// The attached scene, null before AttachScene and after Detach. ReleaseResources disposes it,
    /// so Detach clears this field first to return the scene alive.
    /// </summary>
    private Containers containers;

    private ItemStateBuilder.ItemStateBuffer buffers;
    /// <summary>
    /// Overlay buffer holding uploaded tile indices; EnsureBuffer is called with 1 on attach and
    /// with the index count in SetTileIndices.
    /// </summary>
    private ColorOverlayState.ShaderBuffer overlayBuffer;
    /// <summary>
    /// Cutline output binding cached by DrawOpaque. It is disposed on attach, release and in
    /// ComputeDirtyState, and recreated when missing or when the instance-data buffer it targets
    /// was replaced.
    /// </summary>
    private CutlineGenerator.CutlineBinding cutlineBinding;

    private readonly TransparencyPass transparencyPass;

    private readonly TaskCuller culler;

    private readonly ItemClipClassifier clipResolver;

    private readonly CutlineGenerator cutlineGenerator;

    private readonly IndirectDrawStage drawStage;

    private readonly RenderStates renderStates;

    private readonly IndirectDrawResources indirectDraw;

    private readonly Renderer renderer;

    private readonly GpuRayPicker picker;

    private readonly FilterStage filterStage;

    private readonly ItemStateBuilder bufferFactory;

    private readonly OverlayFlagSource flagSource;

    private readonly DoubleBufferedStats stats = new();

    /// <summary>
    /// Pick passes pushed and popped by callers; GetActivePass supplies the one that receives
    /// shader bundles during rendering.
    /// </summary>
    private readonly RenderPassStack pickStack = new();

    private DebugOverlay debugOverlay;

    /// <summary>
    /// Owned provider set, disposed when replaced or on Detach; its TotalLength feeds the memory
    /// estimate and its primary is bound in DrawBuckets.
    /// </summary>
    private ProviderSet resourceCounter;

    /// <summary>
    /// Set when the clip volume or tile indices change, cleared once items are reclassified against
    /// the volume.
    /// </summary>
    private bool clipDirty;

    private ClipVolume clipVolume = new();

    /// <summary>
    /// Used only by the memory estimate; both stay 1 until SetFrameSize runs.
    /// </summary>
    private int pixelCount = 1;

    private int sampleCount = 1;

    public ViewportRenderer()
    {
        this.transparencyPass = new TransparencyPass();
        this.culler = new TaskCuller();
        this.clipResolver = new ItemClipClassifier();
        this.cutlineGenerator = new CutlineGenerator();
        this.drawStage = new IndirectDrawStage();
        this.renderStates = new RenderStates();
        this.renderer = new Renderer();
        this.indirectDraw = new IndirectDrawResources();

        this.picker = new GpuRayPicker();
        this.filterStage = new FilterStage();
        this.bufferFactory = new ItemStateBuilder();
        this.flagSource = new OverlayFlagSource();
        this.pickStack = new RenderPassStack();
    }

    /// <summary>
    /// Returns the clip volume, first reclassifying items when a change is pending. Without a scene
    /// or item buffer the flag stays set, so the work runs on the first call after AttachScene.
    /// </summary>
    public ClipVolume ResolveSettings()
    {
        if (this.clipDirty && this.containers != null && this.buffers != null)
        {
            this.clipResolver.ClassifyItems(this.containers, this.buffers, this.overlayBuffer, this.clipVolume);
            this.clipDirty = false;
        }

        return this.clipVolume;
    }

    /// <summary>
    /// Any assignment marks the volume dirty, even an equal one, so the next ResolveSettings or
    /// RenderPass reclassifies items.
    /// </summary>
    private void SetClipVolume(ClipVolume volume)
    {
        this.clipVolume = volume;
        this.clipDirty = true;
    }

    /// <summary>
    /// Releasing first disposes the previously attached scene and its buffers, so a scene that must
    /// outlive this call has to be taken back with Detach beforehand.
    /// </summary>
    public void AttachScene(Containers scene)
    {
        this.ReleaseResources();

        this.containers = scene;
        this.transparencyPass.Configure(scene);
        // Order matters: the culler sizes its buckets from the scene before instance data is sized
        // from their MaxItems, and the overlay buffer must exist before BuildItemStates reads its
        // shader view.
        this.culler.SizeBuckets(scene);
        this.drawStage.CreateInstanceData(this.culler.Buckets.MaxItems);
        this.cutlineBinding = null;
        this.renderer.SetScene(scene);
        ColorOverlayState.EnsureBuffer(ref this.overlayBuffer, 1);
        this.buffers = this.bufferFactory.BuildItemStates(scene, this.overlayBuffer.ShaderView);
        ColorOverlayState.SetEnabledFlags(this.flagSource.GetEnabledFlags(scene));

        this.UpdateMemoryUsage();
    }

    public void SetResourceCounter(ProviderSet counter)
    {
        this.resourceCounter?.Dispose();
        this.resourceCounter = counter;
    }

    public void PushPickItem(IRenderPass item)
    {
        this.pickStack.PushPass(item);
    }

    public IRenderPass PopPickItem()
    {
        return this.pickStack.PopPass();
    }

    /// <summary>
    /// Uploads pending scene changes, refreshing the memory estimate through the callback, before
    /// handing the scene out.
    /// </summary>
    public Containers GetScene()
    {
        this.containers?.UploadChanges(this.UpdateMemoryUsage);
        return this.containers;
    }

    public ItemStateBuilder.ItemStateBuffer GetBuffers()
    {
        return this.buffers;
    }

    public TaskCuller.BucketBuffers GetCullingState()
    {
        return this.culler.Buckets;
    }

    public IndirectDrawStage.InstanceDataBuffer GetShadowState()
    {
        return this.drawStage.pze;
    }

    public CutlineGenerator GetAmbientPass()
    {
        return this.cutlineGenerator;
    }

    /// <summary>
    /// Disposes the scene and owned buffers and releases the pass-side buffers; the resource
    /// counter and pick stack are left untouched.
    /// </summary>
    private void ReleaseResources()
    {
        ResourceHelper.DisposeAndClear(ref this.containers);
        ResourceHelper.DisposeAndClear(ref this.buffers);
        ResourceHelper.DisposeAndClear(ref this.overlayBuffer);
        ResourceHelper.DisposeAndClear(ref this.cutlineBinding);

        this.transparencyPass.ReleaseStatusBuffer();
        this.culler.ReleaseBuckets();
        this.drawStage.ReleaseInstanceData();
    }

    /// <summary>
    /// Consumes change flags and reports whether a redraw is needed. The instance data's written
    /// flag is consumed when present; level 1 also consumes the scene's moved flag and level 2 its
    /// added flag, each call running even if an earlier one returned true. Example: level 2 with
    /// nothing written or moved but items added returns true and refreshes the estimate. Dropping
    /// the cutline binding first makes DrawOpaque rebuild it.
    /// </summary>
    public bool ComputeDirtyState(int level)
    {
        ResourceHelper.DisposeAndClear(ref this.cutlineBinding);

        var complete = (this?.drawStage?.pze?.ConsumeWritten()) ?? false;
        var any = false;
        if (level >= 1)
        {
            var tmp = any | (this.containers?.ConsumeMoved() ?? false);
            any |= tmp;
            complete = complete || tmp;
        }

        if (level >= 2)
        {
            var tmp = any | (this.containers?.ConsumeAdded() ?? false);
            any |= tmp;
            complete = complete || tmp;
        }

        if (any)
        {
            this.UpdateMemoryUsage();
        }

        return complete;
    }

    /// <summary>
    /// Ownership of the returned scene passes to the caller. The resource counter is disposed and a
    /// null entry is pushed onto the pick stack.
    /// </summary>
    public Containers Detach()
    {
        var rs = this.containers;
        this.containers = null;
        ResourceHelper.DisposeAndClear(ref this.resourceCounter);
        this.ReleaseResources();
        this.PushPickItem(null);

        return rs;
    }

    /// <summary>
    /// IsSupported reports false, and this entry point always throws InvalidOperationException.
    /// </summary>
    public void RenderUnsupported(D3D11.ID3D11Texture2D texture, D3D11.ID3D11RenderTargetView view)
    {
        throw new System.InvalidOperationException();
    }

    public bool IsSupported()
    {
        return false;
    }

    /// <summary>
    /// Active means a scene is attached and holds at least one item; rendering and picking bail out
    /// otherwise.
    /// </summary>
    public bool IsActive()
    {
        return this.containers != null && this.containers.GetItemCount() > 0;
    }

    /// <summary>
    /// Ignores the state and asks only whether the transparency pass wants a transparent pass.
    /// </summary>
    public bool HasPendingPasses(ViewRenderer.RenderableState state)
    {
        return this.transparencyPass.ShouldRenderTransparent();
    }

    /// <summary>
    /// frameCount 0 marks the first frame and index 0 the second. Both become 1 after a pass, and a
    /// foreground cycle may raise index to 2, after which a call with statistics ready only handles
    /// statistics.
    /// </summary>
    public void RenderFrame(bool foregroundOnlyCycle, D3D11.ID3D11Texture2D clientTexure, D3D11.ID3D11RenderTargetView dstView, RenderTargetSet renderTargets, ViewRenderer.RenderableState state)
    {
        // With no items the state is marked queued and initialized without rendering.
        if (!this.IsActive())
        {
            state.isQueued = true;
            state.isInitialized = true;
            return;
        }

        // Once statistics are ready and index exceeds 1, nothing is drawn: background cycles swap
        // and report them, foreground cycles only mark the state queued.
        if (this.stats.IsReady() && state.index > 1)
        {
            state.isQueued = true;
            if (!foregroundOnlyCycle)
            {
                this.stats.SwapBuffers(false);
                this.stats.ReportStatistics(this.debugOverlay);
            }

            return;
        }

        var first = state.frameCount == 0;
        var second = state.index == 0;

        // On the first frame the active pick pass, if any, gets a shader bundle, and the
        // destination and depth views are bound as render targets.
        if (first)
        {
            var csCollector = this.pickStack.GetActivePass();
            if (csCollector != null)
            {
                ShaderBundle cb = new()
                {
                    Device = this.containers,
                    FjShaders = this.renderStates.GetShaderSet(this.containers.NeedsTransparencyShaders()),
                    GsShaders = this.indirectDraw.Shaders,
                    AilShaders = this.cutlineGenerator.Shaders,
                    BleShaders = this.renderer.yyw,
                };

                csCollector.Attach(cb);
            }

            D3D11.ID3D11DeviceContext ctx = GraphicsDevice.Context11;

            ctx.OMSetRenderTargets(dstView, renderTargets.GetDepthView());
        }

        // Foreground cycles only do the setup above on the first or second frame and draw nothing.
        if (foregroundOnlyCycle && (first || second))
        {
            return;
        }

        // Example: frameCount 0 gives Initial and frameCount 1 with index 0 gives Continue;
        // because foreground cycles returned above in both cases, these only occur in background
        // cycles. Otherwise a foreground cycle gives Foreground and a background one Background.
        var renderMode = first ? TransparencyPass.RequestKind.Initial : second ? TransparencyPass.RequestKind.Continue : foregroundOnlyCycle ? TransparencyPass.RequestKind.Foreground : TransparencyPass.RequestKind.Background;

        // Reset is requested only when GhostHidden is on and the scene has transparent items; the
        // Splatting setting decides IsRenderable.
        var flags = new TransparencyPass.FrameFlags
        {
            ResetRequested = Desktop.Settings.Instance.GhostHidden && this.containers.GetTransparentItemCount() != 0,
            IsRenderable = Desktop.Settings.Instance.Splatting,
        };
        var frame = this.transparencyPass.BeginFrame(renderMode, state.isInitialized, flags);

        if (foregroundOnlyCycle)
        {
            state.BindTargets();
        }

        // The render targets' extent serves as the mip chain for culling, and state.sortKey is
        // advanced in place as the query index.
        this.RenderPass(frame, renderTargets.GetExtent(), ref state.sortKey);

        if (!foregroundOnlyCycle && this.transparencyPass.IsOpaqueVisible())
        {
            state.ResetOrdering();
        }

        // Both counters become 1, so following calls are neither first nor second frames.
        state.index = state.frameCount = 1;

        // Foreground with statistics ready: index becomes 2 if transparent items are visible, else
        // 1, the state is dequeued and usage reported; without them it stays queued only while
        // transparent items are visible. Background cycles store ShouldRenderOpaque in
        // isInitialized.
        if (foregroundOnlyCycle)
        {
            if (this.stats.IsReady())
            {
                state.index = this.transparencyPass.IsTransparentVisible() ? 2 : 1;
                state.isQueued = false;
                this.stats.ReportUsage(this.debugOverlay);
            }
            else
            {
                state.isQueued = this.transparencyPass.IsTransparentVisible();
            }
        }
        else
        {
            state.isInitialized = this.transparencyPass.ShouldRenderOpaque();
        }
    }

    /// <summary>
    /// A frame state that is not removed runs the opaque path; a removed one runs the transparent
    /// path, though DrawOpaque still draws Overlay buckets first when the opaque query layer is not
    /// blocked.
    /// </summary>
    public void RenderPass(TransparencyPass.FrameState renderMode, MipChain mipChain, ref int queryIndex)
    {
        ShaderBundle cb = new()
        {
            Device = this.containers,
            FjShaders = this.renderStates.GetShaderSet(this.containers.NeedsTransparencyShaders()),
            GsShaders = this.indirectDraw.Shaders,
            AilShaders = this.cutlineGenerator.Shaders,
            BleShaders = this.renderer.yyw,
        };

        // Uploads and reclassification happen before the views below are bound, so bound buffers
        // hold current data.
        this.containers?.UploadChanges(this.UpdateMemoryUsage);

        if (this.clipDirty)
        {
            this.clipResolver.ClassifyItems(this.containers, this.buffers, this.overlayBuffer, this.clipVolume);
            this.clipDirty = false;
        }

        D3D11.ID3D11DeviceContext ctx = GraphicsDevice.Context11;
        // Slots 0 to 4 of the compute and vertex stages get the same five views: bounds,
        // placement, id, slot, then overlay; both are unset at the end of the pass.
        ctx.CSSetShaderResources(0, new D3D11.ID3D11ShaderResourceView[] { this.containers.GetBoundsView(), this.containers.GetPlacementView(), this.containers.GetIdView(), this.containers.GetSlotView(), this.overlayBuffer.ShaderView });
        ctx.VSSetShaderResources(0, new D3D11.ID3D11ShaderResourceView[] { this.containers.GetBoundsView(), this.containers.GetPlacementView(), this.containers.GetIdView(), this.containers.GetSlotView(), this.overlayBuffer.ShaderView });

        this.renderStates.ApplyDrawStates(renderMode.IsRemoved());
        // The active pick pass, if any, gets the bundle through Detach after draw states are
        // applied and is released at the end of the pass.
        this.pickStack.GetActivePass()?.Detach(cb);

        if (renderMode.IsNotRemoved())
        {
            this.stats.SwapBuffers(renderMode.IsInitial());

            // Opaque order: query update, culling only while a query is pending, pick draw args
            // for tracked spans, then draw args and dispatch only when the query layer is not
            // blocked, with cutline dispatch prepared only if clip planes exist.
            this.transparencyPass.UpdateOpaque(ref queryIndex);

            if (this.transparencyPass.IsOpaqueQueryPending())
            {
                this.CullOpaque(renderMode, mipChain);
            }

            if (this.transparencyPass.OpaqueTracker.HasAnySpan())
            {
                this.renderer.WriteDrawArgs(this.transparencyPass.OpaqueTracker);
            }

            if (!this.transparencyPass.OpaqueQueryLayer.IsBlocked())
            {
                this.drawStage.WriteDrawArgs(this.culler.Buckets.CountUav, this.culler.CountMode, this.stats, false);
                this.indirectDraw.DispatchDrawCommands(this.culler.Buckets.CountUav);
                if (this.ResolveSettings().PlaneCount() != 0)
                {
                    this.cutlineGenerator.PrepareDispatch(this.culler.Buckets.CountUav);
                }
            }
        }

        if (!this.transparencyPass.OpaqueQueryLayer.IsBlocked())
        {
            this.DrawOpaque(renderMode.IsRemoved(), cb);
        }

        if (renderMode.IsNotRemoved())
        {
            // Opaque spans are rendered with RenderLeft from index 0 after drawing.
            this.transparencyPass.OpaqueTracker.RenderLeft(cb.BleShaders, this.renderer, 0, this.ResolveSettings());
        }
        else
        {
            // The transparent path mirrors the opaque one using the transparent tracker and query
            // layer, with true passed to WriteDrawArgs.
            this.transparencyPass.UpdateTransparent(ref queryIndex);

            if (this.transparencyPass.IsTransparentQueryPending())
            {
                this.CullTransparent(renderMode, mipChain);
            }

            if (this.transparencyPass.TransparentTracker.HasAnySpan())
            {
                this.renderer.WriteDrawArgs(this.transparencyPass.TransparentTracker);
            }

            if (!this.transparencyPass.TransparentQueryLayer.IsBlocked())
            {
                this.drawStage.WriteDrawArgs(this.culler.Buckets.CountUav, this.culler.CountMode, this.stats, true);
                this.indirectDraw.DispatchDrawCommands(this.culler.Buckets.CountUav);
                this.DrawTransparent(cb);
            }

            // Tracker indices are last-item indices. With GetOpaqueItemCount() items as the opaque range, the
            // opaque index is GetOpaqueItemCount()-1 and the transparent index is GetItemCount()-1.
            this.transparencyPass.OpaqueTracker.RenderRight(cb.BleShaders, this.renderer, this.containers.GetOpaqueItemCount() - 1, this.ResolveSettings());
            this.transparencyPass.TransparentTracker.RenderRight(cb.BleShaders, this.renderer, this.containers.GetItemCount() - 1, this.ResolveSettings());
        }

        // The five views bound above are unbound so the buffers are not left attached after the
        // pass.
        ctx.VSUnsetShaderResources(0, 5);
        ctx.CSUnsetShaderResources(0, 5);

        this.pickStack.GetActivePass()?.Release();
    }

    /// <summary>
    /// The separate shader variant is used for Overlay buckets or any secondary draw. Each of six
    /// buckets of the kind whose scan range has a nonzero Last gets one indexed indirect draw per
    /// count mode that has an index buffer, reading args at the offset for the range key and mode.
    /// </summary>
    private void DrawBuckets(TaskCuller.PassKind kind, bool clipped, bool secondary, ShaderBundle cb)
    {
        var separate = kind == TaskCuller.PassKind.Overlay | secondary;

        this.drawStage.BindVertexResources(this.culler.Buckets);
        this.renderStates.BindShadersAndConstants(separate, secondary, this.ResolveSettings(), clipped, cb.FjShaders, this.resourceCounter.GetPrimary(), this.containers.GetTriangleCount(), this.containers.GetHeader().Stamp);

        for (var j = 0; j < 6; j++)
        {
            var range = this.culler.Buckets.GetRange(kind, j).GetScanRange(clipped);
            if (range.Last == 0)
            {
                continue;
            }

            for (var i = 0; i < this.culler.CountMode; i++)
            {
                var argsBuffer = this.drawStage.GetIndexBuffer(range, i);
                if (argsBuffer != null)
                {
                    this.renderStates.DrawIndirectIndexed(this.drawStage.GetArgsBuffer(), IndirectDrawStage.GetArgsOffset(range.Key, i), argsBuffer);
                }
            }
        }

        this.drawStage.UnbindVertexResources();
    }

    /// <summary>
    /// Counters reset only on the Initial frame, and the item limit is the visibility state cast to
    /// int. The flag before the pick target is true only when Splatting is on and no pick pass is
    /// active.
    /// </summary>
    private void CullOpaque(TransparencyPass.FrameState frame, MipChain mipChain)
    {
        TaskCuller.CullSettings settings = default;
        settings.ResetCounters = frame.IsInitial();
        settings.IsSecondary = frame.ShouldCheckFirstPass();
        settings.UseAlternate = false;
        settings.MinDistance = this.transparencyPass.OpaqueQueryLayer.GetPrimaryAngle();
        settings.MaxDistance = this.transparencyPass.OpaqueQueryLayer.GetSecondaryAngle();
        settings.ItemLimit = (int)this.transparencyPass.GetVisibilityState();

        // Opaque items occupy the range [0, GetOpaqueItemCount()); transparent items follow in [GetOpaqueItemCount(), GetItemCount()).
        this.culler.Cull(settings, new Vortice.Mathematics.Int2(0, this.containers.GetOpaqueItemCount()), this.ResolveSettings(), mipChain, this.transparencyPass.StatusBuffer, this.transparencyPass.OpaqueQueryLayer.frameTimer, Desktop.Settings.Instance.Splatting && this.pickStack.HasNoActivePass(), this.renderer.PickTarget, this.transparencyPass.OpaqueTracker.Upload, this.buffers, this.stats, this.drawStage.pze);
    }

    /// <summary>
    /// When removed, Overlay buckets replace Opaque ones and the indirect geometry draw, raster
    /// state and cutlines are skipped. With clip planes, clipped buckets follow the unclipped ones.
    /// </summary>
    private void DrawOpaque(bool removed, ShaderBundle cb)
    {
        var passKind = removed ? TaskCuller.PassKind.Overlay : TaskCuller.PassKind.Opaque;
        this.DrawBuckets(passKind, false, false, cb);

        if (!removed)
        {
            this.indirectDraw.DrawIndirect(this.culler.Buckets, this.ResolveSettings(), false, this.containers.GetTriangleCount(), cb.GsShaders);
            this.renderStates.ApplyRasterState();
        }

        if (this.ResolveSettings().PlaneCount() > 0)
        {
            this.DrawBuckets(passKind, true, false, cb);
            if (removed)
            {
                return;
            }

            this.renderStates.ApplyDepthState();

            // The binding is rebuilt when missing or when its output resource differs from the
            // current instance-data buffer, using a four-channel half-float format.
            if (this.cutlineBinding == null || this.cutlineBinding.OutputView.Resource != this.drawStage.pze.GetBuffer())
            {
                ResourceHelper.DisposeAndClear(ref this.cutlineBinding);
                this.cutlineBinding = this.cutlineGenerator.CreateBufferBinding(this.drawStage.pze.GetBuffer(), Vortice.DXGI.Format.R16G16B16A16_Float);
            }

            // Cutlines are rendered for Masked, Opaque and Overlay buckets in that order.
            this.cutlineGenerator.RenderCutlines(this.culler.Buckets, TaskCuller.PassKind.Masked, this.ResolveSettings(), this.cutlineBinding, cb.AilShaders);
            this.cutlineGenerator.RenderCutlines(this.culler.Buckets, TaskCuller.PassKind.Opaque, this.ResolveSettings(), this.cutlineBinding, cb.AilShaders);
            this.cutlineGenerator.RenderCutlines(this.culler.Buckets, TaskCuller.PassKind.Overlay, this.ResolveSettings(), this.cutlineBinding, cb.AilShaders);
        }
    }

    /// <summary>
    /// Uses the alternate setting, and counters reset when the transparent query layer is
    /// primary-only rather than on the Initial frame.
    /// </summary>
    private void CullTransparent(TransparencyPass.FrameState frame, MipChain mipChain)
    {
        TaskCuller.CullSettings settings = default;
        settings.ResetCounters = this.transparencyPass.TransparentQueryLayer.IsPrimaryOnly();
        settings.IsSecondary = frame.ShouldCheckFirstPass();
        settings.UseAlternate = true;
        settings.MinDistance = this.transparencyPass.TransparentQueryLayer.GetPrimaryAngle();
        settings.MaxDistance = this.transparencyPass.TransparentQueryLayer.GetSecondaryAngle();
        settings.ItemLimit = (int)this.transparencyPass.GetVisibilityState();

        this.culler.Cull(settings,
            new Vortice.Mathematics.Int2(this.containers.GetOpaqueItemCount(),
                this.containers.GetItemCount()),
            this.ResolveSettings(), mipChain, this.transparencyPass.StatusBuffer,
            this.transparencyPass.TransparentQueryLayer.frameTimer,
            Desktop.Settings.Instance.Splatting
                && this.pickStack.HasNoActivePass(),
            this.renderer.PickTarget,
            this.transparencyPass.TransparentTracker.Upload, this.buffers,
            this.stats, this.drawStage.pze);
    }

    /// <summary>
    /// Draws secondary Opaque then Overlay buckets, repeats them clipped when clip planes exist,
    /// then issues the indirect geometry draw with a triangle count of 0.
    /// </summary>
    private void DrawTransparent(ShaderBundle cb)
    {
        this.DrawBuckets(TaskCuller.PassKind.Opaque, false, true, cb);
        this.DrawBuckets(TaskCuller.PassKind.Overlay, false, true, cb);

        if (this.ResolveSettings().PlaneCount() != 0)
        {
            this.DrawBuckets(TaskCuller.PassKind.Opaque, true, true, cb);
            this.DrawBuckets(TaskCuller.PassKind.Overlay, true, true, cb);
        }

        this.indirectDraw.DrawIndirect(this.culler.Buckets, this.ResolveSettings(), true, 0, cb.GsShaders);
    }

    /// <summary>
    /// The pixel and sample counts feed only the memory estimate; cutline quality depends on height
    /// alone.
    /// </summary>
    public void SetFrameSize(int width, int height, int samples)
    {
        this.pixelCount = width * height;
        this.sampleCount = samples;
        this.cutlineGenerator.SetQuality(height);

        this.UpdateMemoryUsage();
    }

    public void SetDebugOverlay(DebugOverlay overlay)
    {
        this.debugOverlay = overlay;
    }

    /// <summary>
    /// Returns the segment clipped by the cutter's normal plane alone, or unchanged when there is
    /// no cutter, and the segment clipped by every plane of the clip volume; both results are
    /// nullable.
    /// </summary>
    private System.ValueTuple<ClipSegment?, ClipSegment?> SplitRay(ClipSegment pair)
    {
        ClipSegment? cutterClipped;
        if (this.ResolveSettings().Cutter == null)
        {
            cutterClipped = pair;
        }
        else
        {
            cutterClipped = pair.Clip(new System.Collections.Generic.List<Line3>()
            {
                this.ResolveSettings().Cutter.NormalPlane,
            });
        }
        ClipSegment? planeClipped = pair.Clip(this.ResolveSettings().ToPlanes().ToList());
        return new System.ValueTuple<ClipSegment?, ClipSegment?>(cutterClipped, planeClipped);
    }

    /// <summary>
    /// Returns an empty list when inactive. Each segment becomes a ClipSegment tagged with its list
    /// position, and both clipped forms go to the picker after pending scene changes are uploaded.
    /// </summary>
    public System.Collections.Generic.List<Desktop.Commands.HitInfo> HitTest(System.Collections.Generic.List<System.ValueTuple<Vector3, Vector3>> segments, bool firstOption = false, bool secondOption = false, bool thirdOption = false)
    {
        if (!this.IsActive())
        {
            return new();
        }

        var pairs = segments.Select((segment, i) => ClipSegment.Create(i, segment.Item1.ToFloatVector(), segment.Item2.ToFloatVector())).ToList().Select(this.SplitRay).ToList();

        if (this.containers != null)
        {
            this.containers.UploadChanges(this.UpdateMemoryUsage);
        }

        var rs = this.picker.lrr(this.containers, this.pickStack.GetActivePass(), this.drawStage.pze.AsBucketView(12), this.overlayBuffer.ShaderView, pairs, firstOption, secondOption, thirdOption);
        return rs;
    }

    /// <summary>
    /// Same flow for one segment tagged 0; returns null when inactive.
    /// </summary>
    public Desktop.Commands.Snap3DResult Snap3D(Vector34 start, Vector34 end, bool option)
    {
        if (!this.IsActive())
        {
            return null;
        }
        var pair = ClipSegment.Create(0, start, end);
        var (cutterClipped, planeClipped) = this.SplitRay(pair);

        if (this.containers != null)
        {
            this.containers.UploadChanges(this.UpdateMemoryUsage);
        }

        var rs = this.picker.lrs(this.containers, this.pickStack.GetActivePass(), this.drawStage.pze.AsBucketView(12), this.overlayBuffer.ShaderView, cutterClipped, planeClipped, option);
        return rs;
    }

    public void ApplySettings(ClipVolume volume)
    {
        this.SetClipVolume(volume);
    }

    /// <summary>
    /// Refills the overlay buffer, then marks items for reclassification only if clip planes exist;
    /// ResolveSettings runs first, so a pending reclassification completes before the flag is
    /// overwritten. Without a scene nothing else happens; with rebuild, instances are filtered and
    /// the item-state buffer is rebuilt against the new view.
    /// </summary>
    public void SetTileIndices(uint[] indices, bool rebuild)
    {
        ColorOverlayState.EnsureBuffer(ref this.overlayBuffer, indices.Length);
        ColorOverlayState.UploadBuffer(this.overlayBuffer, indices);
        this.clipDirty = this.ResolveSettings().PlaneCount() != 0;

        if (this.containers == null)
        {
            return;
        }

        if (rebuild)
        {
            this.filterStage.FilterInstances(this.containers, this.overlayBuffer.ShaderView);
            this.buffers?.Dispose();
            this.buffers = this.bufferFactory.BuildItemStates(this.containers, this.overlayBuffer.ShaderView);
        }
    }

    /// <summary>
    /// Skipped unless video memory is limited. The megabyte estimate adds three separately
    /// truncated terms: pixels times samples times 24 bytes, the summed byte widths of eight scene,
    /// culler, pick and item buffers (absent ones count 0), and the counter's TotalLength. Example:
    /// 1920x1080 at 4 samples is 199,065,600 bytes, truncated to 189.
    /// </summary>
    public void UpdateMemoryUsage()
    {
        if (!VideoMemoryEstimate.IsMemoryLimited())
        {
            return;
        }

        long[] rs =
        [
            SizeOf(this.containers?.GetBoundsBuffer()),
            (uint)(this.containers != null ? (int)BufferExtensions.GetByteWidth(this.containers.GetPlacementBuffer()) : 0),
            SizeOf(this.containers?.GetIdBuffer()),
            SizeOf(this.containers?.GetSlotBuffer()),
            SizeOf(this.culler?.Buckets?.ItemBuffer),
            SizeOf(this.culler?.Buckets?.CountBuffer),
            SizeOf(this.renderer?.PickTarget?.Buffer),
            SizeOf(this.buffers?.Buffer),
        ];

        VideoMemoryEstimate.SetEstimatedMegabytes((int)(((long)this.pixelCount * this.sampleCount * 24 / 1024 / 1024) + (rs.Sum() / 1024 / 1024) + (this.resourceCounter?.TotalLength() ?? 0)));
    }

    /// <summary>
    /// Byte width of the buffer, or 0 when there is none.
    /// </summary>
    private static long SizeOf(D3D11.ID3D11Buffer buffer)
    {
        return buffer == null ? 0 : BufferExtensions.GetByteWidth(buffer);
    }
}
