/*
 * Streams point cloud tiles and draws them with Direct3D 11 compute shaders. StartRender builds a
 * PointCloudLoader whose callbacks turn downloaded bytes into vertex batches or GPU tile buffers,
 * then starts LoaderLoop on a background thread to load and present points for the current view.
 * RenderFrame is called repeatedly for a view: the first pass recreates per-pixel plot, depth,
 * index and normal textures, and every pass plots visible, not-yet-drawn tiles with CSPlot until
 * the state's sortKey budget goes negative. Horizontal and optional vertical compute passes then
 * post-process those textures, and DrawFullScreen composes them. frameId is shared between the
 * render thread and the loader thread.
 */
using Desktop.Commands;
using Desktop.RPC;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Vortice.Direct3D;
using Vortice.Direct3D11;
using Vortice.DXGI;

#pragma warning disable CS0649

public sealed partial class CloudRenderer : IRenderable2
{
    /// <summary>
    /// Keys for the vertex shaders in the ShaderLibrary; DrawFullScreen uses the only member.
    /// </summary>
    private enum VertexShaderKind
    {
        VSFullScreen
    }

    /// <summary>
    /// Keys for the pixel shaders that DrawFullScreen and GetColorPixelShader choose between.
    /// </summary>
    private enum PixelShaderKind
    {
        PS_RGB,
        PS_SingleChannel,
        PS_Colorless,
        PS_SphereAndEDLOnly,
        PSVertical_RGB
    }

    /// <summary>
    /// Keys for the compute shaders: CSPlot runs once per tile range, while CSHorizontal and
    /// CSVertical run as post passes over the per-pixel textures.
    /// </summary>
    private enum ComputeShaderKind
    {
        CSPlot,
        CSHorizontal,
        CSVertical
    }

    /// <summary>
    /// Holds the constant buffer contents bound at slot 0 for the vertex, pixel and compute stages.
    /// The constructor sizes the GPU buffer from Marshal.SizeOf of this struct, so the fixed Size
    /// of 336 bytes is the buffer size, and fields must fit inside it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 16, Size = 336)]
    private struct ConstantData
    {
        /// <summary>
        /// Holds the view matrix times the projection matrix, rebuilt for each tile in RenderFrame.
        /// </summary>
        public CameraBuffer viewProjection;

        /// <summary>
        /// Holds the camera transform times the model matrix.
        /// </summary>
        public CameraBuffer viewOrigin;

        /// <summary>
        /// Holds the tile offset transformed by its scale table's Factory, keeping xyz.
        /// </summary>
        public Vector34 colorModeParams;

        public int colorMode;

        /// <summary>
        /// tileOffset and tileCount give the vertex range of one CSPlot dispatch; a tile larger
        /// than the per-dispatch cap is split into two ranges.
        /// </summary>
        public int tileOffset;

        public int tileCount;

        public float scale;

        public float tileScale;

        /// <summary>
        /// Set only on the GPU-tile path, to the smaller of the two distance settings, with 0 in
        /// MaxDistanceComparison treated as unset.
        /// </summary>
        public float maxScaleValue;

        public float boundsMinY;

        public float boundsMaxY;

        /// <summary>
        /// Set to projection M22 divided by M11.
        /// </summary>
        public float aspectRatio;

        public float targetWidth;

        public float targetHeight;

        /// <summary>
        /// depthNear is inverse-projection M34 divided by 65535, and depthFar is inverse-projection
        /// M44.
        /// </summary>
        public float depthNear;

        public float depthFar;

        /// <summary>
        /// Filled from the first item returned by clipVolume.ComputeMesh.
        /// </summary>
        public Router cameraCenter;

        /// <summary>
        /// Holds the ColorChannel value cast to int.
        /// </summary>
        public int shadingFlag;

        /// <summary>
        /// Set to 1 when the clip mode is anything other than ClipMode.Normal.
        /// </summary>
        public int visibilityFlag;

        public float minScale;

        public float clampedScale;

        /// <summary>
        /// Holds the frustum near distance.
        /// </summary>
        public float eyeDistance;
    }

    /// <summary>
    /// Static, so it is shared by every renderer. Full selects the color pixel shader in
    /// DrawFullScreen; any other value selects PS_SphereAndEDLOnly.
    /// </summary>
    public static ShadingType shadingMode = ShadingType.Full;

    /// <summary>
    /// When true, the point scale is depthScale / maxDepthRatio, and maxDepthRatio is reset on each
    /// first pass.
    /// </summary>
    public static bool useDynamicScale = true;

    private DebugOverlay debugOverlay;

    /// <summary>
    /// Null until StartRender succeeds; most public members return early or empty while it is null.
    /// </summary>
    private PointCloudLoader loader;

    private ColorMap colorMap;

    private GradientTexture gradientTexture;

    private ID3D11Buffer constantBuffer;

    private ID3D11DepthStencilState depthStateGreaterEqual;

    private ID3D11DepthStencilState depthStateAlways;

    private ID3D11RasterizerState rasterizerState;

    private ShaderLibrary<VertexShaderKind, PixelShaderKind, ComputeShaderKind> shaders;

    private PointPicker picker;

    /// <summary>
    /// Set by SetFrameSize. LoaderLoop passes the height to the loader, and HitTest passes the
    /// width to the picker.
    /// </summary>
    private int viewportHeight;

    private int viewportWidth;

    private ClipVolume clipVolume;

    /// <summary>
    /// Largest tile vertex count divided by tileScale plotted in this frame; used as the divisor in
    /// GetPointScale.
    /// </summary>
    private double maxDepthRatio;

    /// <summary>
    /// Numerator for the dynamic point scale, fixed at 3.5e7 by the constructor.
    /// </summary>
    private readonly double depthScale;

    /// <summary>
    /// The plot texture is R32_UInt with an unordered-access view only; the depth, index and normal
    /// textures also get shader-resource views. All are recreated at the target size on each first
    /// pass.
    /// </summary>
    private ID3D11Texture2D plotTexture;

    private ID3D11Texture2D depthTexture;

    private ID3D11Texture2D indexTexture;

    private ID3D11Texture2D normalTexture;

    private ID3D11UnorderedAccessView plotUav;

    private ID3D11UnorderedAccessView depthUav;

    private ID3D11UnorderedAccessView indexUav;

    private ID3D11UnorderedAccessView normalUav;

    private ID3D11ShaderResourceView depthSrv;

    private ID3D11ShaderResourceView indexSrv;

    private ID3D11ShaderResourceView normalSrv;

    /// <summary>
    /// Incremented on each first pass. Tiles are stamped with it so each tile is plotted once per
    /// frame, and LoaderLoop polls it to notice new frames.
    /// </summary>
    private ulong frameId;

    /// <summary>
    /// Sum of reader.position over the tiles plotted in the current frame.
    /// </summary>
    private int renderedPoints;

    private Thread loaderThread;

    /// <summary>
    /// Polled by LoaderLoop. StartRender sets it to stop the thread, and the loader callbacks set
    /// it when the device is gone.
    /// </summary>
    private bool cancelLoader;

    /// <summary>
    /// Copied from the render state each pass. When true, RenderFrame skips DrawFullScreen and
    /// IsSupported returns true.
    /// </summary>
    private bool hasSingleMatch;

    /// <summary>
    /// Five null views, bound to clear compute shader resource slots 0 to 4 after plotting.
    /// </summary>
    private static ID3D11ShaderResourceView[] emptySrvs = new ID3D11ShaderResourceView[5];

    public CloudRenderer()
    {
        colorMap = new ColorMap();
        clipVolume = new ClipVolume();
        // Also sets the fixed depthScale and starts frameId at 1, so a tile stamped 0 counts as
        // not yet drawn in a frame.
        depthScale = 3.5e7;
        frameId = 1uL;
        shaders = CreateShaders();
        ID3D11Device device = GraphicsDevice.Device11;
        ConstantData constantData = default(ConstantData);
        BufferDescription description = new BufferDescription(Marshal.SizeOf(constantData), BindFlags.ConstantBuffer, ResourceUsage.Default);
        constantBuffer = device.CreateBuffer(description, (SubresourceData?)null);
        picker = new PointPicker();
        // GreaterEqual with writes enabled is used for the point passes; the Always state below is
        // used only by RenderUnsupported.
        depthStateGreaterEqual = ((ID3D11Device)GraphicsDevice.Device11).CreateDepthStencilState(new DepthStencilDescription
        {
            DepthFunc = ComparisonFunction.GreaterEqual,
            DepthWriteMask = DepthWriteMask.All,
            DepthEnable = true,
            StencilEnable = false,
            StencilReadMask = byte.MaxValue,
            StencilWriteMask = byte.MaxValue
        });
        depthStateAlways = ((ID3D11Device)GraphicsDevice.Device11).CreateDepthStencilState(new DepthStencilDescription
        {
            DepthFunc = ComparisonFunction.Always,
            DepthWriteMask = DepthWriteMask.All,
            DepthEnable = true,
            StencilEnable = false,
            StencilReadMask = byte.MaxValue,
            StencilWriteMask = byte.MaxValue
        });
        // No culling, so the full-screen triangle is drawn whatever its winding.
        rasterizerState = ((ID3D11Device)GraphicsDevice.Device11).CreateRasterizerState(new RasterizerDescription
        {
            CullMode = CullMode.None,
            DepthBias = 0,
            DepthBiasClamp = 0f,
            FillMode = FillMode.Solid,
            AntialiasedLineEnable = false,
            DepthClipEnable = true,
            FrontCounterClockwise = true,
            MultisampleEnable = true,
            ScissorEnable = false,
            SlopeScaledDepthBias = 0f
        });
        ResetColorMap();
    }

    /// <summary>
    /// Returns null when there is no loader or no nodes; otherwise returns one index per layer set,
    /// in Nodes order.
    /// </summary>
    public int[] GetTileIndices()
    {
        PointCloudLoader pointCloud = loader;
        if (pointCloud == null)
        {
            return null;
        }

        PointCloudLayerSet[] array = pointCloud.Nodes;
        if (array == null)
        {
            return null;
        }

        return array.Select((PointCloudLayerSet layerSet) => layerSet.GetContext().GetIndex()).ToArray();
    }

    /// <summary>
    /// Same null rules and order as GetTileIndices, returning context ids.
    /// </summary>
    public int[] GetTileIds()
    {
        PointCloudLoader pointCloud = loader;
        if (pointCloud == null)
        {
            return null;
        }

        PointCloudLayerSet[] array = pointCloud.Nodes;
        if (array == null)
        {
            return null;
        }

        return array.Select((PointCloudLayerSet layerSet) => layerSet.GetContext().GetId()).ToArray();
    }

    /// <summary>
    /// Example: with ForceGpuTiles false and MaxDistanceComparison 0, this returns false and tiles
    /// go through CPU vertex batches without the prepare callback.
    /// </summary>
    public bool UsesGpuTiles()
    {
        if (!PointCloudSettings.ForceGpuTiles)
        {
            return PointCloudSettings.MaxDistanceComparison > 0f;
        }

        return true;
    }

    /// <summary>
    /// Example: with maxDepthRatio 7000, the result is 3.5e7 / 7000 = 5000. With maxDepthRatio
    /// still 0, the double division gives positive infinity.
    /// </summary>
    private float GetPointScale()
    {
        if (useDynamicScale)
        {
            return (float)(depthScale / maxDepthRatio);
        }

        return (float)loader.Tolerance;
    }

    /// <summary>
    /// The GPU-tile path always runs the vertical pass; otherwise it runs for every channel except
    /// Rgb.
    /// </summary>
    private bool UsesVerticalPass()
    {
        if (!UsesGpuTiles())
        {
            return GetColorChannel() != ColorChannel.Rgb;
        }

        return true;
    }

    /// <summary>
    /// Rgb maps to PS_RGB and Intensity to PS_SingleChannel; every other channel falls back to
    /// PS_Colorless.
    /// </summary>
    private ID3D11PixelShader GetColorPixelShader(ColorChannel channel)
    {
        switch (channel)
        {
            case ColorChannel.Rgb:
                return shaders.GetPixelShader(PixelShaderKind.PS_RGB);
            case ColorChannel.Intensity:
                return shaders.GetPixelShader(PixelShaderKind.PS_SingleChannel);
            default:
                return shaders.GetPixelShader(PixelShaderKind.PS_Colorless);
        }
    }

    private static ShaderLibrary<VertexShaderKind, PixelShaderKind, ComputeShaderKind> CreateShaders()
    {
        // Builds the library from three resolved resource strings and two null arguments.
        return new ShaderLibrary<VertexShaderKind, PixelShaderKind, ComputeShaderKind>(GraphicsDevice.Device11, StringResolver.GetString(1490373805), StringResolver.GetString(1490373742), StringResolver.GetString(1490419578), null, null);
    }

    public static void InitializeShaders()
    {
        // Builds a library and drops it, so any effect comes from the construction alone.
        CreateShaders();
    }

    private void ResetColorMap()
    {
        // Replaces the current map and re-runs the static GradientTexture initialization.
        colorMap = new ColorMap();
        GradientTexture.Initialize();
    }

    public BoundingBox2 GetSceneBounds()
    {
        if (loader != null)
        {
            return loader.Bounds;
        }

        // Returns null when nothing is loaded.
        return null;
    }

    /// <summary>
    /// Averages the AABB centres of every capture element. Example: boxes centred at (0,0,0) and
    /// (2,4,6) give (1,2,3). Null groups or no elements give the zero vector.
    /// </summary>
    public Vector3 ComputeCenter(ViewCaptureGroup[] groups)
    {
        Vector3 center = Vector3.Zero();
        if (groups != null)
        {
            int num = 0;
            foreach (ViewCaptureGroup viewCaptureGroup in groups)
            {
                foreach (ViewCaptureElement captureElement in viewCaptureGroup.CaptureElements)
                {
                    center += new Vector3(captureElement.AABB.XMin + captureElement.AABB.XMax, captureElement.AABB.YMin + captureElement.AABB.YMax, captureElement.AABB.ZMin + captureElement.AABB.ZMax) * 0.5;
                    num++;
                }
            }

            if (num > 0)
            {
                center *= 1.0 / (double)num;
            }
        }

        return center;
    }

    public void StartRender(ViewCaptureGroup[] groups, Vector3? center, Action onLoaded, Action<bool, string, string> onStatus)
    {
        // Stops any previous loader thread by raising the flag and polling every 10 ms, then
        // clears the flag so the next thread runs.
        if (loaderThread != null)
        {
            cancelLoader = true;
            while (loaderThread.IsAlive)
            {
                Task.Delay(10).Wait();
            }

            cancelLoader = false;
            loaderThread = null;
        }

        // Disposes the old loader before checking the new groups, so null or empty groups leave
        // the renderer inactive.
        if (loader != null)
        {
            loader.Dispose();
            loader = null;
            RefreshGradient();
        }

        if (groups == null || groups.Length == 0)
        {
            return;
        }

        // Wraps raw downloaded bytes as 8-byte R16G16B16A16_UInt vertices. On the GPU-tile path,
        // the bytes and their length are also kept on the buffer for prepareCallback. The reader's
        // position is the vertex count.
        Func<byte[], int, int, ScopedReader> fsaCallback = delegate (byte[] data, int size, int offset)
        {
            // With the device gone, this stops LoaderLoop and yields no reader.
            if (GraphicsDevice.Device11 == null)
            {
                cancelLoader = true;
                return null;
            }

            VertexBatch vertices = null;
            if (!UsesGpuTiles())
            {
                vertices = new VertexBatch(true);
            }
            else
            {
                vertices = new GpuTileBuffer();
                ((GpuTileBuffer)vertices).SetSourceBytes(data);
                ((GpuTileBuffer)vertices).SetSourceLength(size);
            }

            vertices.AddVertexData(data, size, 8, StringResolver.GetString(1490390038), Format.R16G16B16A16_UInt, true);
            return new ScopedReader
            {
                source = vertices,
                position = vertices.GetVertexCount()
            };
        };
        // Disk cache for parsed tiles, rooted at the app cache directory, with one FileCache per
        // item; its last argument tells it whether GPU tiles are used.
        PersistentCache parseCallback = new PersistentCache(8, 5, AppState.GetCacheDirectory(), (string item) => new FileCache(item), UsesGpuTiles());
        // Used only on the GPU-tile path. It consumes the raw bytes kept by fsaCallback and either
        // reuses a disk cache record or sorts the points into 64-point blocks with bounds.
        Func<CacheEntry, ScopedReader, ScopedReader> prepareCallback = delegate (CacheEntry entry, ScopedReader reader)
        {
            if (GraphicsDevice.Device11 == null)
            {
                cancelLoader = true;
                return null;
            }

            if (reader == null || reader.source == null)
            {
                return null;
            }

            GpuTileBuffer buffer = reader.source as GpuTileBuffer;
            if (buffer == null)
            {
                return null;
            }

            byte[] array = buffer.GetSourceBytes();
            int num = buffer.GetSourceLength();
            // Converts bytes to vertices at 8 bytes each; for example, 80000 bytes give 10000
            // vertices.
            int num2 = num / 8;
            // Clears the kept bytes so they are dropped after this one preparation.
            buffer.SetSourceBytes(null);
            buffer.SetSourceLength(0);
            SaveRecord cached = CacheFileHelper.TryLoadCache(parseCallback.GetSecondaryValue(entry.Level()), entry.ScaleTable().GetContext().GetId(), entry.Level(), entry.Key(), colorMap.GetRangeMin(), colorMap.GetRangeMax(), PointCloudSettings.MaxPointDistanceComparison);
            // A cache record is accepted only if its payload has one entry per vertex and the disk
            // cache is enabled; this marks the entry prepared without sorting.
            if (cached != null && cached.GetPayload().Length == num2 && PointCloudSettings.UseDiskCache)
            {
                buffer.SetPayload(cached.GetPayload());
                entry.IsPrepared = true;
                return new ScopedReader
                {
                    source = buffer,
                    position = num2
                };
            }

            // Scales uniformly by the layer scale for the entry's level, then applies the offset
            // translation and the scale table's Factory, in that order.
            Matrix4x4 scale = Matrix4x4.Scale(entry.ScaleTable().GetLayerScales()[entry.Level()], entry.ScaleTable().GetLayerScales()[entry.Level()], entry.ScaleTable().GetLayerScales()[entry.Level()]);
            Vector34 offset = entry.Offset();
            Matrix4x4 translation = Matrix4x4.Translation(offset.ToDouble());
            buffer.Transform = scale * translation * entry.ScaleTable().Factory;
            CameraBuffer transform = new CameraBuffer(buffer.Transform);
            BoundingBox2[] blockBounds;
            int[] indices = IndexSorter.SortIndicesFromBytes(array, num, transform, out buffer.Bounds, out blockBounds);
            // Rounds the block count up; for example, 1000 indices give (1000 + 63) / 64 = 16
            // blocks.
            int num3 = (indices.Length + 64 - 1) / 64;
            buffer.SetIndices(indices);
            buffer.SetBlockBounds(blockBounds);
            buffer.AllocateBlocks(indices.Length, num3, PointCloudSettings.MaxPointDistanceComparison);
            return new ScopedReader
            {
                source = buffer,
                position = num2
            };
        };
        // The prepare callback and the block size of 64 are passed only in GPU-tile mode;
        // otherwise null and 0 are passed.
        loader = PointCloudLoader.Create(CaptureConverter.ToLayers(groups), fsaCallback, (List<PointCloudLayerSet> layers) => SurfaceMetrics.ComputeNarrowBand(layers), parseCallback, delegate (CacheEntry entry)
        {
            onLoaded();
        }, delegate (bool done, string title, string detail)
        {
            onStatus(done, title, detail);
        }, () => new TileDownloader(new TileSource()), center, UsesGpuTiles() ? prepareCallback : null, UsesGpuTiles() ? 64 : 0);
        // Limits the loader to half of the total GPU memory reported by the device.
        loader.MemoryLimitMb = GetHalfBudget(loader);
        // Adds the drop in the budget, times 1024 and rounded up, to MipChainCache.ReservedBytes
        // atomically. For example, a change from 10 to 8 adds 2048; a rise subtracts.
        loader.Budget.Notifier += delegate (double oldValue, double newValue)
        {
            double total = oldValue - newValue;
            Interlocked.Add(ref MipChainCache.ReservedBytes, (int)Math.Ceiling(total * 1024.0));
        };
        // Reports progress until the loader settles. Each 100 ms, progress rises by 1 until it
        // passes 100, so the loop ends after at most about 10 seconds.
        Task task = Task.Run(delegate
        {
            onStatus(false, StringResolver.GetString(1490373858), string.Empty);
            int progress = 0;
            while (progress < 100)
            {
                if (loader == null)
                {
                    break;
                }

                loader.Budget.Read(delegate (double value)
                {
                    // Example: for a 50 MB cloud, the threshold is min(49, 10) = 10, and a budget
                    // value of 10 or more ends the loop at once. After progress passes 1, an idle
                    // presenter ends it too.
                    progress = ((progress <= 1 || loader.GetPresenter().IsBusy()) ? ((value < Math.Min(GetSizeInMb(loader) - 1.0, 10.0)) ? (progress + 1) : 101) : 101);
                });
                Task.Delay(100).Wait();
            }

            onStatus(true, StringResolver.GetString(1490373765), string.Empty);
        });
        // A background, below-normal thread, so it does not keep the process alive or compete with
        // rendering.
        loaderThread = new Thread(LoaderLoop);
        loaderThread.IsBackground = true;
        loaderThread.Priority = ThreadPriority.BelowNormal;
        loaderThread.Start();
        // StartRender blocks until the progress loop finishes; by then the loader thread is
        // already running.
        task.Wait();
    }

    /// <summary>
    /// Rebuilds the gradient texture only when the gradient actually changes, releasing the old one
    /// first.
    /// </summary>
    public void SetColorMap(ColorMap map)
    {
        if (colorMap.GetGradient() != map.GetGradient())
        {
            colorMap = map;
            gradientTexture?.Release();
            gradientTexture = new GradientTexture(colorMap.GetGradient(), PointCloudSettings.MaxPointDistanceComparison);
        }
    }

    /// <summary>
    /// Loads at least every 5 seconds. Otherwise, when frameId advances, it waits 500 ms and loads
    /// only if no newer frame arrived meanwhile, so loading waits for rendering to settle. Since
    /// lastLoad starts at MinValue, the first iteration loads immediately.
    /// </summary>
    private void LoaderLoop()
    {
        ulong lastFrame = 0uL;
        DateTime lastLoad = DateTime.MinValue;
        while (!cancelLoader)
        {
            double interval = 5000.0;
            TimeSpan elapsed = DateTime.Now - lastLoad;
            if (interval < elapsed.TotalMilliseconds)
            {
                loader.LoadPointsAndPresent(viewportHeight, RenderSettings.GetViewMatrix(), RenderSettings.GetModelMatrix(), RenderSettings.GetProjectionMatrix(), clipVolume.ToPlanes(), frameId);
                lastLoad = DateTime.Now;
                continue;
            }

            // No new frame since the last check, so it polls again in 10 ms.
            if (frameId <= lastFrame)
            {
                lastFrame = frameId;
                Thread.Sleep(10);
            }
            else
            {
                lastFrame = frameId;
                Thread.Sleep(500);
                if (lastFrame == frameId)
                {
                    loader.LoadPointsAndPresent(viewportHeight, RenderSettings.GetViewMatrix(), RenderSettings.GetModelMatrix(), RenderSettings.GetProjectionMatrix(), clipVolume.ToPlanes(), frameId);
                    lastLoad = DateTime.Now;
                }
            }
        }
    }

    /// <summary>
    /// With checkOnly set, only decides whether more passes are queued. Otherwise it plots tiles
    /// into the per-pixel textures and runs the post passes. State.frameCount equal to 0 marks the
    /// first pass of a frame.
    /// </summary>
    public void RenderFrame(bool checkOnly, ID3D11Texture2D target, ID3D11RenderTargetView targetView, RenderTargetSet renderTargets, ViewRenderer.RenderableState state)
    {
        // With no loader, the state is marked done so the caller does not wait on this renderable.
        if (loader == null)
        {
            state.isInitialized = true;
            state.isQueued = true;
            return;
        }

        bool flag = state.frameCount == 0;
        if (checkOnly)
        {
            // Starts from the initialized flag. On the GPU-tile path, the state stays queued
            // unless some entry within the point budget is visible but neither loaded nor
            // prepared. The sort key advances on every call except the first pass.
            bool isQueued = state.isInitialized;
            if (UsesGpuTiles())
            {
                if (!flag)
                {
                    AdvanceSortKey(ref state.sortKey);
                }

                if (loader.Results.Take(loader.GetPointBudget()).Any((CacheEntry entry) => !entry.IsLoaded() && !entry.IsPrepared && entry.IsVisible()))
                {
                    isQueued = false;
                }
            }
            else if (gradientTexture != null && gradientTexture.IsDirty())
            {
                RefreshGradient();
            }

            state.isQueued = isQueued;
            return;
        }

        // Once a frame has finished plotting, further passes do nothing until the state is reset.
        if (state.isInitialized)
        {
            return;
        }

        hasSingleMatch = state.HasSingleMatch();
        if (flag)
        {
            // A new frameId makes every tile eligible again; the old textures are released before
            // new ones are made at the target size.
            frameId++;
            renderedPoints = 0;
            state.frameCount = 1;
            ResourceHelper.SafeDispose(ref plotTexture);
            ResourceHelper.SafeDispose(ref plotUav);
            ResourceHelper.SafeDispose(ref depthTexture);
            ResourceHelper.SafeDispose(ref depthUav);
            ResourceHelper.SafeDispose(ref depthSrv);
            ResourceHelper.SafeDispose(ref indexTexture);
            ResourceHelper.SafeDispose(ref indexUav);
            ResourceHelper.SafeDispose(ref indexSrv);
            ResourceHelper.SafeDispose(ref normalTexture);
            ResourceHelper.SafeDispose(ref normalUav);
            ResourceHelper.SafeDispose(ref normalSrv);
            Texture2DDescription description = target.Description;
            description.Format = Format.R32_UInt;
            description.BindFlags = BindFlags.UnorderedAccess;
            description.MiscFlags = ResourceOptionFlags.None;
            // Forces a single sample, since a multisampled texture cannot have unordered-access
            // views; the plot texture is cleared to zero.
            description.SampleDescription = new SampleDescription(1, 0);
            plotTexture = GraphicsDevice.Device11.CreateTexture2D(description);
            plotUav = GraphicsDevice.Device11.CreateUnorderedAccessView(plotTexture);
            GraphicsDevice.Context11.ClearUnorderedAccessView(plotUav, new Vortice.Mathematics.Int4(0, 0, 0, 0));
            description.BindFlags = BindFlags.UnorderedAccess | BindFlags.ShaderResource;
            description.Format = Format.R16G16B16A16_UInt;
            depthTexture = GraphicsDevice.Device11.CreateTexture2D(description);
            depthUav = GraphicsDevice.Device11.CreateUnorderedAccessView(depthTexture);
            depthSrv = GraphicsDevice.Device11.CreateShaderResourceView(depthTexture);
            description.Format = Format.R32G32_UInt;
            indexTexture = GraphicsDevice.Device11.CreateTexture2D(description);
            indexUav = GraphicsDevice.Device11.CreateUnorderedAccessView(indexTexture);
            indexSrv = GraphicsDevice.Device11.CreateShaderResourceView(indexTexture);
            description.Format = Format.R32_Float;
            normalTexture = GraphicsDevice.Device11.CreateTexture2D(description);
            normalUav = GraphicsDevice.Device11.CreateUnorderedAccessView(normalTexture);
            normalSrv = GraphicsDevice.Device11.CreateShaderResourceView(normalTexture);
            if (useDynamicScale)
            {
                maxDepthRatio = 0.0;
            }
        }

        // Built fresh on every pass, so any field not set below stays zero.
        ConstantData constants = default(ConstantData);
        RenderSettings.UpdateMatrices();
        GraphicsDevice.Context11.OMSetRenderTargets(targetView, renderTargets.GetDepthView());
        GraphicsDevice.Context11.OMSetDepthStencilState(depthStateGreaterEqual, 0);
        GraphicsDevice.Context11.RSSetState(rasterizerState);
        constants.aspectRatio = (float)(RenderSettings.GetProjectionMatrix().M22 / RenderSettings.GetProjectionMatrix().M11);
        constants.targetWidth = target.Description.Width;
        constants.targetHeight = target.Description.Height;
        constants.boundsMinY = (float)loader.Bounds.Min.Y;
        constants.boundsMaxY = (float)loader.Bounds.Max.Y;
        GraphicsDevice.Context11.VSSetConstantBuffer(0, constantBuffer);
        GraphicsDevice.Context11.PSSetConstantBuffer(0, constantBuffer);
        GraphicsDevice.Context11.CSSetShader(shaders.GetComputeShader(ComputeShaderKind.CSPlot));
        GraphicsDevice.Context11.CSSetUnorderedAccessView(1, plotUav, -1);
        GraphicsDevice.Context11.CSSetConstantBuffer(0, constantBuffer);
        GraphicsDevice.Context11.RSSetViewport(0f, 0f, constants.targetWidth, constants.targetHeight, 0f, 1f);
        Matrix4x4 inverse = Matrix4x4.Inverse(RenderSettings.GetProjectionMatrix());
        constants.depthNear = (float)(inverse.M34 / 65535.0);
        constants.depthFar = (float)inverse.M44;
        constants.viewOrigin = new CameraBuffer(RenderSettings.GetCameraTransform() * RenderSettings.GetModelMatrix());
        Frustum frustum = new Frustum();
        frustum.SetFrustum(RenderSettings.GetProjectionMatrix());
        frustum.LookAt(RenderSettings.GetViewMatrix());
        constants.eyeDistance = (float)frustum.GetNearDistance();
        // Snapshot used after the loop to tell whether this pass plotted any points.
        int num = renderedPoints;
        // Set when the sortKey budget runs out mid-loop. The frame then stays uninitialized, so a
        // later pass continues with the remaining tiles.
        bool flag2 = false;
        CameraBuffer viewMatrix = new CameraBuffer(RenderSettings.GetProjectionMatrix());
        var mesh = clipVolume.ComputeMesh(true, null);
        constants.cameraCenter = mesh.Item1;
        ClipMode clipState = mesh.Item2;
        constants.visibilityFlag = ((clipState != ClipMode.Normal) ? 1 : 0);
        constants.scale = (float)loader.Tolerance;
        constants.shadingFlag = (int)GetColorChannel();
        // Skips entries that need post-processing but have not been prepared yet.
        IEnumerable<CacheEntry> enumerable = from entry in loader.Results
                                             where !entry.HasPostProcessor() || entry.IsPrepared
                                             select entry;
        // Caps the vertices per CSPlot dispatch: 60000 when the adapter name contains the resolved
        // string, 200000 otherwise.
        int maxBytes = (GraphicsDevice.AdapterName.Contains(StringResolver.GetString(1490373655)) ? 60000 : 200000);
        using (IEnumerator<CacheEntry> enumerator = enumerable.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                CacheEntry current = enumerator.Current;
                if (state.sortKey < 0)
                {
                    flag2 = true;
                    break;
                }

                // Plots a tile only once per frame, only when it is not loaded but has content,
                // only when it is prepared on the GPU-tile path, and only when it is at least
                // partly inside the frustum.
                if (current.LastUsedFrame() < frameId && !current.IsLoaded() && current.HasUsableContent() && (!UsesGpuTiles() || current.IsPrepared) && frustum.ClassifyBox(current.Bounds) != Frustum.Containment.Outside)
                {
                    current.Content.Read(delegate (ScopedReader reader)
                    {
                        if (reader == null || reader.source == null)
                        {
                            return;
                        }

                        ID3D11ShaderResourceView tileSrv = null;
                        if (UsesGpuTiles())
                        {
                            tileSrv = (reader.source as GpuTileBuffer).ShaderResource;
                        }

                        current.Level();
                        constants.viewProjection = new CameraBuffer(RenderSettings.GetViewMatrix()) * viewMatrix;
                        constants.colorMode = current.ScaleTable().GetProcessingData().ColorMode;
                        constants.colorModeParams = new CameraBuffer(current.ScaleTable().Factory).TransformVector(new Vector4(current.Offset(), 1f)).XYZ;
                        constants.tileScale = (float)current.ScaleTable().GetLayerScales()[current.Level()];
                        if (useDynamicScale)
                        {
                            // Example: 10000 vertices at tileScale 0.5 give 20000, which raises
                            // maxDepthRatio if it is larger.
                            maxDepthRatio = Math.Max(maxDepthRatio, (double)(reader.position / constants.tileScale));
                        }

                        constants.scale = GetPointScale();
                        current.SetLastUsedFrame(frameId);
                        (reader.source as VertexBatch).BindResources(0, GraphicsDevice.Context11, delegate
                        {
                            if (UsesGpuTiles())
                            {
                                GraphicsDevice.Context11.CSSetShaderResource(5, tileSrv);
                                constants.maxScaleValue = Math.Min((PointCloudSettings.MaxDistanceComparison == 0f) ? PointCloudSettings.MaxPointDistanceComparison : PointCloudSettings.MaxDistanceComparison, PointCloudSettings.MaxPointDistanceComparison);
                                constants.minScale = PointCloudSettings.MaxPointDistanceComparison;
                                constants.clampedScale = Math.Min(0.1f, constants.maxScaleValue);
                            }

                            VertexBatch vertices = reader.source as VertexBatch;
                            constants.tileCount = Math.Min(maxBytes, vertices.GetVertexCount());
                            constants.tileOffset = 0;
                            if (constants.tileCount > 0)
                            {
                                ShaderHelper.UpdateConstantBuffer(GraphicsDevice.Context11, constantBuffer, constants);
                                GraphicsDevice.Context11.Dispatch((constants.tileCount + 127) / 128, 1, 1);
                            }

                            constants.tileCount = vertices.GetVertexCount() - maxBytes;
                            constants.tileOffset = maxBytes;
                            if (constants.tileCount > 0)
                            {
                                ShaderHelper.UpdateConstantBuffer(GraphicsDevice.Context11, constantBuffer, constants);
                                GraphicsDevice.Context11.Dispatch((constants.tileCount + 127) / 128, 1, 1);
                            }
                        }, false);
                        // Spends a quarter of the tile's vertex count from the budget; for
                        // example, 10000 vertices cost 2500.
                        state.sortKey -= (int)(reader.position * 0.25);
                        state.frameCount++;
                        renderedPoints += reader.position;
                    });
                }
            }
        }

        GraphicsDevice.Context11.CSSetShaderResources(0, emptySrvs);
        // The post passes run when this pass added points, or on the first pass.
        if (num != renderedPoints || state.frameCount == 1)
        {
            GraphicsDevice.Context11.CSSetUnorderedAccessView(2, depthUav, -1);
            GraphicsDevice.Context11.CSSetUnorderedAccessView(3, indexUav, -1);
            GraphicsDevice.Context11.CSSetUnorderedAccessView(4, normalUav, -1);
            GraphicsDevice.Context11.CSSetShader(shaders.GetComputeShader(ComputeShaderKind.CSHorizontal));
            // Dispatches one group row per texture row, with 128-pixel groups across.
            GraphicsDevice.Context11.Dispatch((depthTexture.Description.Width + 127) / 128, depthTexture.Description.Height, 1);
            // Unbinds the depth UAV before the depth texture is read through its SRV in the
            // vertical pass.
            GraphicsDevice.Context11.CSSetUnorderedAccessView(2, null, -1);
            if (UsesVerticalPass())
            {
                GraphicsDevice.Context11.CSSetShader(shaders.GetComputeShader(ComputeShaderKind.CSVertical));
                GraphicsDevice.Context11.CSSetShaderResource(4, depthSrv);
                // Dispatches one group per column, with 128-pixel groups down; all of its views
                // are unbound afterwards.
                GraphicsDevice.Context11.Dispatch(indexTexture.Description.Width, (indexTexture.Description.Height + 127) / 128, 1);
                GraphicsDevice.Context11.CSSetUnorderedAccessView(1, null, -1);
                GraphicsDevice.Context11.CSSetUnorderedAccessView(3, null, -1);
                GraphicsDevice.Context11.CSSetUnorderedAccessView(4, null, -1);
                GraphicsDevice.Context11.CSSetShaderResource(4, null);
            }

            if (!hasSingleMatch)
            {
                DrawFullScreen();
            }
        }

        if (num != renderedPoints)
        {
            state.ResetOrdering();
        }

        // The frame counts as complete only if the loop ended without exhausting the budget.
        state.isInitialized = !flag2;
        if (flag)
        {
            // debugOverlay must have been set through SetDebugOverlay before this point. Counts
            // are shown in thousands of points.
            debugOverlay.PendingLines.Add(StringResolver.GetString(1490373673) + (renderedPoints / 1000));
        }

        if (state.isInitialized)
        {
            debugOverlay.FrameStats.Add(StringResolver.GetString(1490373685) + (renderedPoints / 1000) + StringResolver.GetString(1490374598) + state.frameCount + StringResolver.GetString(1490374621) + GetPointScale());
        }
    }

    private void RefreshGradient()
    {
        // Marks the gradient texture invalid, if one exists.
        gradientTexture?.Invalidate();
    }

    /// <summary>
    /// Draws three vertices with no input layout or vertex buffer, so the vertex shader must
    /// produce the triangle positions itself. The views are unbound afterwards so the compute
    /// passes can rebind the same textures.
    /// </summary>
    private void DrawFullScreen()
    {
        GraphicsDevice.Context11.VSSetShader(shaders.GetVertexShader(VertexShaderKind.VSFullScreen));
        GraphicsDevice.Context11.IASetPrimitiveTopology(PrimitiveTopology.TriangleList);
        GraphicsDevice.Context11.IASetInputLayout(null);
        if (UsesVerticalPass())
        {
            if (shadingMode == ShadingType.Full)
            {
                GraphicsDevice.Context11.PSSetShader(GetColorPixelShader(GetColorChannel()));
            }
            else
            {
                GraphicsDevice.Context11.PSSetShader(shaders.GetPixelShader(PixelShaderKind.PS_SphereAndEDLOnly));
            }

            GraphicsDevice.Context11.PSSetConstantBuffer(0, constantBuffer);
            GraphicsDevice.Context11.PSSetShaderResource(2, indexSrv);
            GraphicsDevice.Context11.PSSetShaderResource(3, normalSrv);
            GraphicsDevice.Context11.Draw(3, 0);
            GraphicsDevice.Context11.PSSetShaderResource(2, null);
            GraphicsDevice.Context11.PSSetShaderResource(3, null);
        }
        else
        {
            // Without the vertical pass, the result is composed from the depth texture at slot 4
            // instead of the index and normal textures.
            GraphicsDevice.Context11.PSSetShader(shaders.GetPixelShader(PixelShaderKind.PSVertical_RGB));
            GraphicsDevice.Context11.PSSetConstantBuffer(0, constantBuffer);
            GraphicsDevice.Context11.PSSetShaderResource(4, depthSrv);
            GraphicsDevice.Context11.Draw(3, 0);
            GraphicsDevice.Context11.PSSetShaderResource(4, null);
        }
    }

    /// <summary>
    /// Redraws from the textures left by the last RenderFrame, without plotting. It clears the
    /// target first and uses the Always depth state.
    /// </summary>
    public void RenderUnsupported(ID3D11Texture2D target, ID3D11RenderTargetView targetView)
    {
        if (loader == null)
        {
            return;
        }

        ConstantData constantData = default(ConstantData);
        constantData.targetWidth = target.Description.Width;
        constantData.targetHeight = target.Description.Height;
        constantData.boundsMinY = (float)loader.Bounds.Min.Y;
        constantData.boundsMaxY = (float)loader.Bounds.Max.Y;
        constantData.viewOrigin = new CameraBuffer(RenderSettings.GetCameraTransform() * RenderSettings.GetModelMatrix());
        if (useDynamicScale)
        {
            constantData.scale = GetPointScale();
        }
        else
        {
            constantData.scale = (float)loader.Tolerance;
        }

        Matrix4x4 inverse = Matrix4x4.Inverse(RenderSettings.GetProjectionMatrix());
        constantData.depthNear = (float)(inverse.M34 / 65535.0);
        constantData.depthFar = (float)inverse.M44;
        ShaderHelper.UpdateConstantBuffer(GraphicsDevice.Context11, constantBuffer, constantData);
        GraphicsDevice.Context11.OMSetDepthStencilState(depthStateAlways, 0);
        GraphicsDevice.Context11.ClearRenderTargetView(targetView, ViewRenderer.ClearColor);
        DrawFullScreen();
    }

    /// <summary>
    /// True only while a loader exists and the last render state reported a single match.
    /// </summary>
    public bool IsSupported()
    {
        if (loader == null)
        {
            return false;
        }

        return hasSingleMatch;
    }

    public bool HasPendingPasses(ViewRenderer.RenderableState state)
    {
        return state.isQueued;
    }

    public bool IsActive()
    {
        return loader != null;
    }

    /// <summary>
    /// The sizes are stored before validation, so they remain set even when an exception is thrown.
    /// </summary>
    public void SetFrameSize(int width, int height, int sampleCount)
    {
        viewportHeight = height;
        viewportWidth = width;
        if (width <= 0)
        {
            throw new ArgumentOutOfRangeException(StringResolver.GetString(1490374625), StringResolver.GetString(1490374646));
        }

        if (height <= 0)
        {
            throw new ArgumentOutOfRangeException(StringResolver.GetString(1490374544), StringResolver.GetString(1490374565));
        }
    }

    /// <summary>
    /// Replaces the clip volume used by LoaderLoop, RenderFrame and HitTest.
    /// </summary>
    public void ApplySettings(ClipVolume volume)
    {
        clipVolume = volume;
    }

    public void SetDebugOverlay(DebugOverlay overlay)
    {
        debugOverlay = overlay;
    }

    /// <summary>
    /// Clips the rays first, then picks with a radius equal to the larger of the loader tolerance
    /// and the current point scale. Each hit gets a fixed up-facing normal, and its RayID comes
    /// from the clipped ray at the hit's index.
    /// </summary>
    public List<HitInfo> HitTest(List<ValueTuple<Vector3, Vector3>> rays, bool firstHitOnly = false, bool pickAll = false, bool ignoreClip = false)
    {
        if (loader == null)
        {
            return new List<HitInfo>();
        }

        List<ClipSegment> clipRays = clipVolume.ApplyClip(rays, true);
        return picker.Pick(loader, viewportWidth, clipRays, pickAll, Math.Max(loader.Tolerance, (double)GetPointScale())).Select(delegate (PointPicker.PickResult hit)
        {
            HitInfo hitInfo = new HitInfo();
            hitInfo.ID = hit.ElementId;
            hitInfo.CaptureGroupID = hit.GroupId;
            hitInfo.RayID = clipRays[hit.RayIndex].Id;
            hitInfo.Normal = new Vector3
            {
                X = 0.0,
                Y = 1.0,
                Z = 0.0
            };
            hitInfo.Position = hit.Position.ToDouble();
            hitInfo.Type = HitInfo.HitType.Point;
            return hitInfo;
        }).ToList();
    }

    public static double GetHalfBudget(PointCloudLoader pointCloud)
    {
        // Half of the total GPU memory reported by the device.
        return GraphicsDevice.GetTotalMemory() / 2.0;
    }

    /// <summary>
    /// Takes 8 bytes per point, rounded up to whole MiB; for example, 1,000,000 points give 7.63,
    /// which rounds to 8.
    /// </summary>
    private static double GetSizeInMb(PointCloudLoader pointCloud)
    {
        PointCloudLayerSet[] nodes = pointCloud.Nodes;
        return Math.Ceiling(nodes.Aggregate(0uL, (ulong sum, PointCloudLayerSet layerSet) => sum + layerSet.GetProcessingData().NumberOfPoints) * 8.0 / 1048576.0);
    }

    /// <summary>
    /// Rewrites the cache path of each non-null element through TlsUrlRewriter, using the
    /// configured local render cache path.
    /// </summary>
    private static void RedirectToLocalCache(ViewCaptureGroup[] groups)
    {
        foreach (ViewCaptureGroup viewCaptureGroup in groups)
        {
            foreach (ViewCaptureElement captureElement in viewCaptureGroup.CaptureElements)
            {
                if (captureElement != null)
                {
                    captureElement.CachePath = TlsUrlRewriter.ResolveLocalPath(captureElement.CachePath, Desktop.Settings.Instance.LocalRenderCachePath);
                }
            }
        }
    }

    /// <summary>
    /// Returns null for null or empty group ids. Otherwise it keeps the site's groups whose IDs are
    /// listed, optionally redirects them to the local cache, and filters their elements in place by
    /// captureIds. An empty captureIds array removes every element.
    /// </summary>
    internal ViewCaptureGroup[] LoadCaptureGroups(int[] groupIds, int[] captureIds)
    {
        ViewCaptureGroup[] array = null;
        if (groupIds != null)
        {
            if (CollectionHelpers.HasElements(groupIds))
            {
                HashSet<int> groupSet = groupIds.ToHashSet();
                array = ClientFactory.CreateDefaultClient().ListCaptureGroups(Desktop.Settings.Instance.SiteID, true).Where((ViewCaptureGroup group) => groupSet.Contains(group.ID))
                    .ToArray();
                if (Desktop.Settings.Instance.UseLocalRenderCache)
                {
                    RedirectToLocalCache(array);
                }

                if (captureIds != null)
                {
                    HashSet<int> captureSet = captureIds.ToHashSet();
                    ViewCaptureGroup[] array2 = array;
                    foreach (ViewCaptureGroup viewCaptureGroup in array2)
                    {
                        viewCaptureGroup.CaptureElements = viewCaptureGroup.CaptureElements.Where((ViewCaptureElement element) => captureSet.Contains(element.CaptureElementID)).ToList();
                    }
                }
            }
        }

        return array;
    }
}
