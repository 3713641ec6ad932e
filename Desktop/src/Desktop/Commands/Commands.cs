using Desktop.RPC;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Desktop.Commands
{
    internal partial class Commands : ResponseSink<RpcCallback>
    {
        /// <summary>
        /// The rendering engine itself
        /// </summary>
        private readonly ViewRenderer ProgressiveHandler;

        private SunExposureRenderer _spacesManagerEdgeGrid;
        private CollisionSolver _clashDetector;
        private BoundingBoxRefiner _meshletBoundingBoxCompute;
        private GpuPairSelector _cutlineExtractor;
        private HeightmapRenderer _heightmapRenderer;
        private VolumeCalculator _volumeCalculator;
        private GpuLineSnapper _snap2dCompute;

        /// <summary>
        /// Single source of truth for overlay command buffers.
        /// </summary>
        private SceneOverlayRenderer Overlays => ProgressiveHandler.postProcessor;

        /// <summary>
        /// Overlay commands recorded for the next frame
        /// </summary>
        private SlotRegistry2 PendingOverlay = new SlotRegistry2();

        /// <summary>
        /// This function gets called whenever the engine wants to trigger a refresh
        /// </summary>
        private readonly Action<bool> RequestRefresh;
        private Action<RpcCallback> SendCallback;

        public Vector3 RenderOffset() => _renderOffset;

        /// <summary>
        /// Gives us a way back out to the caller. The function itself returns true if the call
        /// should not be processed now.
        /// </summary>
        private readonly Func<string, string, string, bool> CommandQueued;

        public static Matrix4x4 TargetView;
        public static DateTime TargetViewTime;

        /// <summary>
        /// Vector from the world origin to the model space origin.
        /// </summary>
        private Vector3 _renderOffset = Vector3.Zero();
        public ColorOverlayState Map = new ColorOverlayState();

        private ClipVolume _clipState = new ClipVolume();

        public DownloadBatch CurrentLoadingModels = DownloadBatch.CreateEmpty();
        public AsyncLoadResult BackgroundModels = AsyncLoadResult.Empty();

        private readonly RenderSession _compareRenderManager = new RenderSession();
        private readonly TileUpdater _meshletLoader = new TileUpdater();

        public static bool ShowDebugSelectionBoxes = false;
        public static bool EnableTessellatedHighlight = false;

        /// <summary>
        /// Our 'normal' DX transform has z in 0..1, but GL has z in -1..1
        /// So when we get a perspective projection matrix from GL we need to transform it into our system
        /// Which is a scale of z by 0.5 and then a translate of z by 0.5
        /// </summary>
        private static readonly Matrix4x4 GL_PROJ_TO_DX_TRANSFROM
            = Matrix4x4.Scale(new Vector3(1, 1, 0.5))
            * Matrix4x4.Translation(new Vector3(0, 0, 0.5));

        private static CancellationTokenSource s_loadCancellation = new CancellationTokenSource();

        /// <summary>
        /// Allows us to call into the command loop to break it early
        /// </summary>
        private readonly Action BreakCommandLoop;
        private bool BreakOnEndFrame = false;

        private string SetSpaces2Hash = null;

        bool ClearanceMode = false;

        /// <summary>
        /// Number of consecutive frames that had a non-empty overlay command list
        /// </summary>
        private int _numConsecutiveCommandListFrames = 0;
        private readonly int _consecutiveCommandListFramesSoftLimit = 3;
        private readonly int _consecutiveCommandListFrameHardLimit = 8;

        /// <summary>
        /// Loader for the secondary (comparison) context
        /// </summary>
        private ContextLoader _secondaryContext = new ContextLoader();

        /// <summary>
        /// Used to optimize the call to refresh the secondary context
        /// </summary>
        private int _lastSecondaryContextChangeIndex = 0;

        /// <summary>
        /// Keeps track of the primitive meshes for primitive 3d drawing
        /// </summary>
        private PrimitiveMeshes PrimitiveMeshes;

        private float _lastLaserTraceFullTimeMS = 0;

        /// <summary>
        /// Constructor for our commands object
        /// </summary>
        /// <param name="p">The engine</param>
        /// <param name="requestRefresh">Callback to request a refresh</param>
        /// <param name="commandQueued">Checks whether a call should be skipped</param>
        /// <param name="breakCommandLoop">Callback to exit the command loop</param>
        internal Commands(
            ViewRenderer p,
            Action<bool> requestRefresh,
            Func<string, string, string, bool> commandQueued,
            Action breakCommandLoop)
        {
            ProgressiveHandler = p;
            RequestRefresh = requestRefresh;
            CommandQueued = commandQueued;
            BreakCommandLoop = breakCommandLoop;
        }

        /// <summary>
        /// Connects the callback function to our callback object
        /// </summary>
        /// <param name="callback"></param>
        internal void RegisterCallback(Action<RpcCallback> callback)
        {
            SendCallback = callback;
        }

        /// <summary>
        /// Events that emit information about where to drag around the window
        /// </summary>
        public static EventHandler<(double, double[], bool)> DragAreasUpdated;

        /// <summary>
        /// Sends key state
        /// </summary>
        internal void SendKeyboardState(DesktopKeyboardState state)
        {
            SendCallback(RpcCallback.KeyboardState(state));
        }


        /// <summary>
        /// Sets the camera parameters for the next frame.
        /// </summary>
        /// <param name="view"></param>
        /// <param name="projection"></param>
        [JsCallback]
        public void ChangeCamera(Matrix4x4 view, Matrix4x4 projection, int width, int height, int xOffset, int yOffset, int totalWidth)
        {
            // Convert to DX transform
            projection *= GL_PROJ_TO_DX_TRANSFROM;

            // A resize alone forces a refresh even when the view is unchanged.
            if (ProgressiveHandler.ResizeRenderTargets(width, height, xOffset, yOffset, totalWidth))
            {
                RequestRefresh(true);
            }

            // Divides the z translation term of the converted projection by its z scale term, so
            // for this depth convention it is the ratio CreateProjection expects as its last
            // argument rather than a plain plane distance.
            var ratio = projection.M43/projection.M33;
            // Recovers a near distance from the DX-style projection. For example, with M43 = -0.1
            // and M33 = -1.0001 it gives -0.1 / -0.0001 = 1000, so a maintainer changing the
            // matrix convention must recheck this formula.
            var near = projection.M43 / (projection.M33 + 1);

            LogAnalyzer.Record(ratio, GetNearPlaneDistance(), ProgressiveHandler.Overlay);

            // Rebuilds the projection from aspect (M22/M11), vertical scale, near and ratio, so
            // the stored projection never carries the raw GL matrix.
            var projection2 = ProjectionMath.CreateProjection(projection.M22/projection.M11, projection.M22, near, ratio);

            // TargetView is static and compared by value. A refresh is requested only when the
            // view or the rebuilt projection actually differs, which keeps repeated identical
            // camera calls from redrawing.
            var viewChanged = TargetView != view || RenderSettings.GetProjection() != projection2;
            if (viewChanged)
            {
                TargetView = view;
                // Records when the target view last changed. TargetViewTime is public static, so
                // any reader sees the time of the most recent real change, not of every call.
                TargetViewTime = DateTime.Now;
                RenderSettings.SetProjection(projection2);
                RequestRefresh(true);
            }
        }

        /// <summary>
        /// Finds intersections with our currently loaded geometry.
        /// </summary>
        /// <param name="picks">Rays, each given as start and end point</param>
        /// <returns>Picking results.</returns>
        public List<HitInfo> Trace(List<Vector3[]> picks, bool doublesided = false, bool allhits = false)
        {
            List<HitInfo> results = new List<HitInfo>();

            // Each pick must hold at least two points. Only index 0 (start) and 1 (end) are used,
            // and the position in this list becomes the RayID the sort below relies on.
            var rays = picks.Select(_ => (_[0], _[1])).ToList();

            var rayCount=rays.Count();

            foreach(var Renderer in ProgressiveHandler.GetRenderables())
            {
                // The last argument is true only for a single ray, letting renderers treat a lone
                // pick differently from a batch.
                results.AddRange(Renderer.HitTest(rays, doublesided, allhits, rays.Count==1));
            }


            // Without allhits, results are ordered by ray and then by squared distance from that
            // ray's start, so the first entry per ray is the nearest hit. Squared length is used
            // because only the order matters.
            if(!allhits)
                results.Sort(delegate (HitInfo r1, HitInfo r2) { if (r1.RayID == r2.RayID) { var d1 = r1.Position - rays[r1.RayID].Item1; var d2 = r2.Position - rays[r2.RayID].Item1; return d1.SquaredLength().CompareTo(d2.SquaredLength()); } else return r1.RayID.CompareTo(r2.RayID); });

            foreach ( var h in results)
            {
                if (h.Type == HitInfo.HitType.BackgroundSpriteGrid)
                {
                    // Background sprite grid IDs count down from 16777215 (the largest 24-bit
                    // value). For example, ID 16777210 maps to context index 5. A lookup that
                    // finds nothing leaves Context null.
                    h.Context = BackgroundModels.GetNameAt(16777215-h.ID);
                }
            }


            // For a single ray the grid is dropped whenever any other hit exists, so real geometry
            // wins over the ground grid. If only grid hits exist they are kept.
            if (rayCount == 1)
            {
                if(results.Any(_=>_.Type!= HitInfo.HitType.Grid))
                    results = results.Where(_=>_.Type!= HitInfo.HitType.Grid).ToList();
            }

            return results;
        }


        /// <summary>
        /// Identifies the nearest snap points visible on the canvas given the mouse position in render space, and
        /// a radius in render space units.
        /// Please check the validity of the result in all cases.
        /// </summary>
        /// <param name="mousePos"></param>
        /// <param name="range"></param>
        /// <returns></returns>
        public Snap2DResult Snap2D(Vector3 mousePos, double range)
        {
            // Returning null here means the call was deferred by the command queue. Callers must
            // treat null as "not now", not as "no snap".
            if (CommandQueued(JSInterop.Snap2D, null, null))
                return null;

            // Makes the next EndFrame break the command loop, so the GPU result is produced
            // without waiting for more queued commands.
            BreakOnEndFrame = true;

            // Snap2D works in the measuring plane, so a missing Cutter is a caller error rather
            // than an empty result.
            if (_clipState.Cutter == null)
                throw new CommandArgumentException("ClipPlanes were not set. This method should only be called while ClipPlanes are set as well.");

            //This is possible if the camera is too zoomed out
            if (MeshletEngine == null)
                return new Snap2DResult() { ValidLine = false, ValidPoint = false };

            // Created lazily and kept; RestoreEngine drops it so it is rebuilt against the new
            // device.
            if (_snap2dCompute == null)
                _snap2dCompute = new GpuLineSnapper();

            return _snap2dCompute.SnapOnGpu(MeshletEngine.GetScene(), MeshletEngine.GetBuffers(), _clipState, mousePos, range, MeshletEngine.GetShadowState(), MeshletEngine.GetCullingState(), MeshletEngine.GetAmbientPass());
        }


        /// <summary>
        /// Finds the nearest snap result along the given ray.
        /// </summary>
        /// <param name="rayStart"></param>
        /// <param name="rayEnd"></param>
        /// <returns></returns>
        public Snap3DResult Snap3D(Vector3 rayStart, Vector3 rayEnd)
        {
            // Null means deferred by the queue; an empty Snap3DResult means nothing was hit.
            if (CommandQueued(JSInterop.Snap3D, null, null))
                return null;

            BreakOnEndFrame = true;

            // GPU snapping is turned off for one adapter name resolved at run time; all renderers
            // then fall back to a CPU hit test.
            bool usesGpuSnapping = GraphicsDevice.AdapterName != StringResolver.GetString(1490399220);

            var rays = new List<(Vector3, Vector3)> { (rayStart, rayEnd) };

            List<Snap3DResult> results = new List<Snap3DResult>();

            foreach(var Renderer in ProgressiveHandler.GetRenderables())
            {
                var viewport = Renderer as ViewportRenderer;
                if(viewport != null && usesGpuSnapping)
                {
                    // The last flag tells the viewport whether a color mask is active, so masked
                    // elements can be treated differently during snapping.
                    var resultI = viewport.Snap3D(rayStart.ToFloatVector(), rayEnd.ToFloatVector(), Map.ColorMask != null);
                    if(resultI != null)
                    results.Add(resultI);
                }
                else
                {
                    var hits = Renderer.HitTest(rays, false, false, false);
                    // HitTest is called without allhits, so hits[0] is taken as this renderer's
                    // nearest hit.
                    if(hits.Count > 0)
                    results.Add(new Snap3DResult() { Hit = hits[0] });
                }
            }

            // The nearest result across all renderers wins, measured from the ray start. With no
            // results an empty Snap3DResult is returned rather than null.
            var optimal = results.OrderBy(_=>_.Hit.Position.Distance(rayStart)).FirstOrDefault();

            if (optimal == null)
                return new Snap3DResult();

            return optimal;
        }


        /// <summary>
        /// Laser-trace along a horizontal direction from a position on the measuring plane.
        /// </summary>
        /// <param name="position"></param>
        /// <param name="horizontalTangent"></param>
        /// <param name="measureRange">How far away to count things as hit</param>
        /// <returns></returns>
        public List<HitInfo> LaserTrace2D(Vector3 position, Vector3 horizontalTangent, float measureRange, int skipID, string handle=null)
        {
            // The queue key includes the handle, so traces for different handles are deferred
            // separately.
            if (CommandQueued(JSInterop.LaserTrace2D, nameof(handle), handle))
                return null;

            BreakOnEndFrame = true;

            var cp = _clipState.Cutter;
            if (cp == null)
                throw new CommandArgumentException("ClipPlanes were not set. This method should only be called while ClipPlanes are set as well.");

            // Traces are double-sided and collect every hit, because HitDetection walks all
            // crossings along the probe, not just the first surface.
            Func<List<(Vector3, Vector3)>, List<HitInfo>> traceCallback =
                (List<(Vector3, Vector3)> rays) =>
                {
                    List<HitInfo> result = new List<HitInfo>();
                    foreach (var Renderer in ProgressiveHandler.GetRenderables())
                    {
                        var hitInfo = Renderer.HitTest(rays, true, true, false);
                        result.AddRange(hitInfo);
                    }
                    return result;
                };

            // The probe starts as a synthetic hit at the given position, facing along the
            // measuring plane normal.
            var posHit = new HitInfo() { Position = position, Normal = cp.NormalPlane.Direction()};

            // A skipID of zero or less means no element is excluded.
            var skip = skipID > 0 ? (int?)skipID : null;

            // The plane's bias (its 1 cm offset from SetMeasuringPlane) is passed so hits lying on
            // the plane itself are not counted.
            var options = new HitDetection.ProbeOptions(measureRange, cp.BiasAlongRayInWorldUnits, false);

            var results = HitDetection.CollectHits(traceCallback, posHit, horizontalTangent, options, skip);

            // The first entry is the synthetic start hit, so it is dropped. With no real hits the
            // list is empty.
            return results.Skip(1).ToList();
        }

        /// <summary>
        /// Calculate the volume between 2 surfaces over a mesh.
        /// </summary>
        /// <param name="surfaceADescriptor">Filter descriptor A</param>
        /// <param name="surfaceBDescriptor">Filter descriptor B</param>
        /// <param name="meshVertices">Mesh vertices in relative coordinates</param>
        /// <param name="meshIndices">Mesh triangle indices</param>
        /// <returns>VolumeResult containing volume and positive/negative breakdown</returns>
        public VolumeResult CalculateVolume(
            string surfaceADescriptor,
            string surfaceBDescriptor,
            List<Vector3> meshVertices,
            List<int> meshIndices)
        {
            // Initialize heightmap renderer and volume calculator if needed
            if (_heightmapRenderer == null)
                _heightmapRenderer = new HeightmapRenderer();

            if (_volumeCalculator == null)
                _volumeCalculator = new VolumeCalculator();


            // Returns one mask per descriptor, in order, so index 0 is surface A and index 1 is
            // surface B.
            var filters = Map.LoadColorSets(surfaceADescriptor, surfaceBDescriptor);

            // Unlike the slope variants this does not check MeshletEngine for null first, so a
            // missing engine fails here with a null reference rather than a
            // CommandArgumentException.
            var cb = MeshletEngine.GetScene();
            var gs = MeshletEngine.GetCullingState();

            return _volumeCalculator.CalculateVolume(
                cb,
                _heightmapRenderer,
                filters[0],
                filters[1],
                meshVertices,
                meshIndices,
                 gs
            );
        }

        /// <summary>
        /// Converts the single-angle mesh into SlopedMesh2, using the same cut angle and the same
        /// fill angle for both the positive and negative sides.
        /// </summary>
        public VolumeResult CalculateVolumeWithSlope(
        string surfaceDescriptor,
        SlopedMesh mesh)
        {
            if (MeshletEngine == null)
                throw new CommandArgumentException("Meshlet engine must be initialized before calculating volume.");

            // Initialize volume calculator and heightmap renderer if needed
            if (_volumeCalculator == null)
                _volumeCalculator = new VolumeCalculator();

            if (_heightmapRenderer == null)
                _heightmapRenderer = new HeightmapRenderer();


            // Negative vertex distances are flipped to positive; the sign is not carried into
            // SlopedMesh2.
            var mesh2 = new SlopedMesh2()
            {
                Indices = mesh.Indices,
                Vertices = mesh.Vertices.Select(_ => _.Distance >= 0 ? _ : new SlopedMeshVertex(){ Position = _.Position, Distance = -_.Distance}).ToList(),
                PositiveCutAngle = mesh.CutAngle,
                NegativeCutAngle = mesh.CutAngle,
                PositiveFillAngle = mesh.FillAngle,
                NegativeFillAngle = mesh.FillAngle
            };

            // Delegate to the new function
            return CalculateVolumeWithSlope2(
                surfaceDescriptor,
                mesh2
            );
        }

        /// <summary>
        /// Calculate volume between a surface and a sloped mesh.
        /// </summary>
        /// <param name="surfaceDescriptor">Filter descriptor for the surface</param>
        /// <param name="mesh">The sloped mesh</param>
        /// <returns>Volume calculation result with positive/negative breakdown</returns>
        public VolumeResult CalculateVolumeWithSlope2(
            string surfaceDescriptor,
            SlopedMesh2 mesh)
        {
            if (MeshletEngine == null)
                throw new CommandArgumentException("Meshlet engine must be initialized before calculating volume.");

            // Initialize volume calculator and heightmap renderer if needed
            if (_volumeCalculator == null)
                _volumeCalculator = new VolumeCalculator();

            if (_heightmapRenderer == null)
                _heightmapRenderer = new HeightmapRenderer();

            // Parse surface descriptor to get mask
            var surfaceMask = Map.GetColorsForKey(surfaceDescriptor);

            var cb = MeshletEngine.GetScene();
            var gs = MeshletEngine.GetCullingState();

            return _volumeCalculator.CalculateVolumeWithSlope(
                cb,
                _heightmapRenderer,
                gs,
                surfaceMask,
               mesh
            );
        }

        /// <summary>
        /// Generate a 3D texture view for volume visualization (e.g., cut/fill heatmap).
        /// </summary>
        /// <param name="surfaceADescriptor">Filter descriptor A</param>
        /// <param name="surfaceBDescriptor">Filter descriptor B</param>
        /// <param name="meshVertices">Mesh vertices in relative coordinates</param>
        /// <param name="meshIndices">Mesh triangle indices</param>
        /// <returns>3D texture view</returns>
        public TextureView GenerateVolumeTextureView(
            string surfaceADescriptor,
            string surfaceBDescriptor,
            List<Vector3> meshVertices,
            List<int> meshIndices,
            Vector3 bbMin,
            Vector3 bbMax)
        {
            // Initialize heightmap renderer and volume calculator if needed
            if (_heightmapRenderer == null)
                _heightmapRenderer = new HeightmapRenderer();

            if (_volumeCalculator == null)
                _volumeCalculator = new VolumeCalculator();

            // Parse surface descriptors to get masks
            var filters = Map.LoadColorSets(surfaceADescriptor, surfaceBDescriptor);

            var cb = MeshletEngine.GetScene();
            var gs = MeshletEngine.GetCullingState();

            // Create AABB from bbMin and bbMax
            var meshBounds = new BoundingBox2
            {
                Min = bbMin,
                Max = bbMax
            };

            // Generate the 3D texture
            var volumeTexView = _volumeCalculator.GenerateVolumeTextureView(
                cb,
                _heightmapRenderer,
                filters[0],
                filters[1],
                meshVertices,
                meshIndices,
                meshBounds,
                gs
            );

            return volumeTexView;
        }

        public TextureView GenerateVolumeTextureViewWithSlope(
            string surfaceDescriptor,
            SlopedMesh mesh, AppAABB bb)
        {
            if (MeshletEngine == null)
                throw new CommandArgumentException("Meshlet engine must be initialized before calculating volume.");

            // Initialize volume calculator and heightmap renderer if needed
            if (_volumeCalculator == null)
                _volumeCalculator = new VolumeCalculator();

            if (_heightmapRenderer == null)
                _heightmapRenderer = new HeightmapRenderer();

            // Same conversion as CalculateVolumeWithSlope: distances are made non-negative and
            // each angle is used for both sides.
            var mesh2 = new SlopedMesh2()
            {
                Indices = mesh.Indices,
                Vertices = mesh.Vertices.Select(a => a.Distance >= 0 ? a : new SlopedMeshVertex() { Position = a.Position, Distance = -a.Distance }).ToList(),
                PositiveCutAngle = mesh.CutAngle,
                NegativeCutAngle = mesh.CutAngle,
                PositiveFillAngle = mesh.FillAngle,
                NegativeFillAngle = mesh.FillAngle
            };

            // Delegate to the new function
            return GenerateVolumeTextureViewWithSlope2(
                surfaceDescriptor,
                mesh2,
                bb
            );
        }

        public TextureView GenerateVolumeTextureViewWithSlope2(
            string surfaceDescriptor,
            SlopedMesh2 mesh, AppAABB bb)
        {
            if (MeshletEngine == null)
                throw new CommandArgumentException("Meshlet engine must be initialized before calculating volume.");

            // Initialize volume calculator and heightmap renderer if needed
            if (_volumeCalculator == null)
                _volumeCalculator = new VolumeCalculator();

            if (_heightmapRenderer == null)
                _heightmapRenderer = new HeightmapRenderer();

            // Parse surface descriptor to get mask
            var surfaceMask = Map.GetColorsForKey(surfaceDescriptor);

            var cb = MeshletEngine.GetScene();
            var gs = MeshletEngine.GetCullingState();


            var volumeTexView = _volumeCalculator.GenerateVolumeTextureViewWithSlope(
                cb,
                _heightmapRenderer,
                gs,
                surfaceMask,
                mesh,
                new BoundingBox2(bb.Min, bb.Max)
            );


            // Unlike GenerateVolumeTextureView, the calculator here returns a wrapper, and the
            // view is taken from it.
            return volumeTexView.GetTextureView();
        }

        /// <summary>
        /// Gets cutline data around the specified center within the given radius and returns their
        /// vertices in a flat array format for efficient transfer to JavaScript.
        /// </summary>
        /// <param name="center">Center position for cutline extraction</param>
        /// <param name="radius">Radius in world units to extract cutlines</param>
        /// <returns>Flat array of cutline vertex coordinates in format [x, y, z, x, y, z, ...]</returns>
        public float[] GetCutlinesData(Vector3 center, double radius)
        {
            var lcs = new Sphere()
            {
                Center = center.ToFloatVector(),
                Radius = (float)radius,
            };

            // Checked after the sphere is built but before any GPU work.
            if (MeshletEngine == null)
                throw new CommandArgumentException("Meshlet engine must be initialized before calculating volume.");

            if (_clipState.Cutter == null)
                throw new CommandArgumentException("Clip planes must be set before extracting cutlines.");

            if (_cutlineExtractor == null)
                _cutlineExtractor = new GpuPairSelector();

            // A fresh filter buffer is made on every call, sized to the current color table and
            // filled from it.
            ColorOverlayState.ShaderBuffer filter = null;
            ColorOverlayState.EnsureBuffer(ref filter, Map.Colors.Length);
            ColorOverlayState.UploadBuffer(filter, Map.Colors);

            // Extract cutlines using the cutline extractor
            var cutlines = _cutlineExtractor.SelectPairs(
                MeshletEngine.GetScene(),
                MeshletEngine.GetCullingState(),
                filter,
                _clipState,
                lcs,
                TargetView,
                1001
            );

            // Flatten the vertex array into a float array for efficient transfer
            // Format: [vertex1.x, vertex1.y, vertex1.z, vertex2.x, vertex2.y, vertex2.z, ...]
            var vertexData = cutlines
                .SelectMany(cutline => new[] { cutline.X, cutline.Y2, cutline.Z })
                .ToArray();

            return vertexData;
        }

        /// <summary>
        /// Called by JavaScript layer to initialize engine state.
        /// </summary>
        /// <param name="auth"></param>
        /// <param name="siteRightsID"></param>
        /// <param name="bimProxyUrl"></param>
        public void Init(string auth, int siteRightsID, string bimProxyUrl)
        {
            // Give engine a chance to initialize if it's still null after a small wait period
            if (MeshletEngine == null || GraphicsDevice.Device11 == null)
            {
                Thread.Sleep(1500);
                RestoreEngine();
            }

            Settings.Instance.Auth = auth;
            Settings.Instance.SiteRightID = siteRightsID;
            Settings.Instance.ProxyUrl = bimProxyUrl;

            if (PrimitiveMeshes == null)
                PrimitiveMeshes = new PrimitiveMeshes();

            // Set SiteID
            var client = ClientFactory.CreateDefaultClient();

            // SiteID comes from the server after Auth, SiteRightID and ProxyUrl are set above,
            // because the default client is built from those settings.
            Settings.Instance.SiteID = client.GetCurrentSiteRights().SiteID;
        }

        /// <summary>
        /// Called at the end of each frame to hand the recorded overlay commands to the renderer.
        /// </summary>
        [JsCallback]
        public void EndFrame()
        {
            if (Overlays != null)
            {
                // Keep track of how many consecutive frames we've had a non-empty
                // command list
                if (PendingOverlay.GetCustomCount() > 0)
                {
                    _numConsecutiveCommandListFrames++;
                }
                else
                    _numConsecutiveCommandListFrames = 0;

                // SyncLayers hands back the list to record into next, and PendingOverlay is
                // replaced with it. A refresh is requested only when the layers actually changed.
                PendingOverlay = Overlays.SyncLayers(PendingOverlay, out var changed);

                if (changed)
                    RequestRefresh(false);
            }
            else
            {
                _numConsecutiveCommandListFrames = 0;
            }

            // The loop is broken after the overlays are synced, so commands recorded this frame
            // still reach the renderer. The flag is cleared so only one break happens per request.
            if (BreakOnEndFrame)
            {
                BreakCommandLoop();
                BreakOnEndFrame = false;
            }
        }

        /// <summary>
        /// Text can be rendered with a solid background.
        /// worldPosition is the world space location the text will be anchored at
        /// screenOffset is how many pixels away from the worldPosition anchor the text will move.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="size"></param>
        /// <param name="color"></param>
        /// <param name="worldPosition"></param>
        /// <param name="screenOffset"></param>
        [JsCallback]
        public void RenderTextWithBackground(string text, int size, Vector3 color, Vector3 worldPosition, Vector2D screenOffset = default, string bufferHandle = null)
        {
            // Note the argument order of the second method: this call passes white as the
            // foreground color and the given color as the background.
            RenderTextWithBackground2(text, size, new Vector3(1, 1, 1), color, worldPosition, screenOffset, bufferHandle);
        }

        /// <summary>
        /// Text can be rendered with a solid colored background. The background color and text color can be specified.
        /// worldPosition is the world space location the text will be anchored at
        /// screenOffset is how many pixels away from the worldPosition anchor the text will move.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="size"></param>
        /// <param name="bgColor"></param>
        /// <param name="fgColor"></param>
        /// <param name="worldPosition"></param>
        /// <param name="screenOffset"></param>
        [JsCallback]
        public void RenderTextWithBackground2(string text, int size, Vector3 fgColor, Vector3 bgColor, Vector3 worldPosition, Vector2D screenOffset = default, string bufferHandle = null)
        {
            var renderSize = ProgressiveHandler.GetRenderSize();

            PendingOverlay.ConfigureEntry(bufferHandle, Overlays, text, worldPosition, screenOffset, size, renderSize, fgColor.ToFloatVector(), bgColor.ToFloatVector(), true, false);
        }


        /// <summary>
        /// Text rendered with an outline of the given color.
        /// worldPosition is the world space location the text will be anchored at
        /// screenOffset is how many pixels away from the worldPosition anchor the text will move.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="size"></param>
        /// <param name="color"></param>
        /// <param name="worldPosition"></param>
        /// <param name="screenOffset"></param>
        [JsCallback]
        public void RenderTextWithOutline(string text, int size, Vector3 color, Vector3 worldPosition, Vector2D screenOffset = default, string bufferHandle = null)
        {
            var renderSize = ProgressiveHandler.GetRenderSize();

            // For outlined text the given color is passed in the background slot, with white as
            // the text color.
            PendingOverlay.ConfigureEntry(bufferHandle, Overlays, text, worldPosition, screenOffset, size, renderSize, new Vector34(1f, 1f, 1f), color.ToFloatVector(), false, true);
        }



        /// <summary>
        /// Renders an icon in 3D space.
        /// </summary>
        /// <param name="iconSourcePath">the source to load the icon from</param>
        /// <param name="modelTransform">the transform of the icon.</param>
        /// <param name="color">the color to multiply the icon with.</param>
        /// <param name="depthMode">what depth buffer test should be used.</param>
        [JsCallback]
        public void AddIcon3D(string iconSourcePath, Matrix4x4 modelTransform, Vector4D color = default, OverlayDepthMode depthMode = OverlayDepthMode.Greater, string bufferHandle=null)
        {
            var icons = new List<Icon3DPlaced>();
            icons.Add(new Icon3DPlaced()
                {
                IconSourcePath=iconSourcePath,
                ModelTransform=modelTransform,
                Color=color
            });

            AddIcons3D(icons, depthMode, bufferHandle);
        }
        /// <summary>
        /// Renders a list of icons in 3D space.
        /// </summary>
        /// <param name="icons">the icons to place</param>
        /// <param name="depthMode">what depth buffer test should be used.</param>
        [JsCallback]
        public void AddIcons3D(List<Icon3DPlaced> icons, OverlayDepthMode depthMode = OverlayDepthMode.Greater, string bufferHandle = null)
        {
            if (GraphicsDevice.Device11 == null)
                return;

            foreach (var item in icons)
            {
                // TryConfigureEntry returning true means success; only failures fall through to the
                // error report.
                if (PendingOverlay.TryConfigureEntry(bufferHandle, Overlays,
                        Overlays.LoadTexture(item.IconSourcePath),
                        item.ModelTransform,
                        item.Color,
                        depthMode,
                        out var result))
                    continue;
                // Report the error
                ProgressiveHandler.Overlay.AddPersistentMessage(result);
            }
        }

        /// <summary>
        /// Renders a screen aligned icon.
        /// </summary>
        /// <param name="iconSourcePath">the source to load the icon from</param>
        /// <param name="worldPosition">world position of the icon</param>
        /// <param name="pixelSize">number of screen pixels wide to square the icon to</param>
        /// <param name="rotationRadians">rotation angle in radians to apply to the icon in the current view plane</param>
        /// <param name="color">the color to multiply the icon with. The default value keeps the icon colors unmodified.</param>
        /// <param name="depthMode">what depth buffer test should be used.</param>
        [JsCallback]
        public void AddIcon(string iconSourcePath, Vector3 worldPosition, int pixelSize, float rotationRadians, Vector4D color = default, OverlayDepthMode depthMode = OverlayDepthMode.Ignore, string bufferHandle = null)
        {
            if (GraphicsDevice.Device11 == null)
                return;

            // A default color means white, so the icon keeps its own colors.
            Vector4 pointColor = color == default(Vector4D) ? new Vector4(1f, 1f, 1f, 1f) : color.ToVector4F();

            PendingOverlay.ConfigureEntryScale(
                    bufferHandle,
                    Overlays,
                    Overlays.LoadTexture(iconSourcePath),
                    worldPosition.ToFloatVector(),
                    pixelSize,
                    rotationRadians,
                    pointColor,
                    depthMode
                );
        }

        /// <summary>
        /// Renders a sphere at the specified world space position with the specified radius
        /// </summary>
        /// <param name="position"></param>
        /// <param name="radius"></param>
        [JsCallback]
        public void AddSphere(Vector3 position, float radius, Vector4D color, OverlayDepthMode depthMode, string bufferHandle = null)
        {
            if (PendingOverlay.TryApplyEntry(bufferHandle, Overlays, PrimitiveMeshes.Sphere,
                    CameraBuffer.CreateScale(new Vector34(radius, radius, radius)) *
                    CameraBuffer.CreateTranslation(position.ToFloatVector()),
                    color.ToVector4F(),
                    depthMode,
                    out var result))
                return;
            // Report the error
            ProgressiveHandler.Overlay.AddPersistentMessage(result);
        }

        /// <summary>
        /// Builds the rotation that turns the mesh's +z axis onto dir. dir is assumed to be of unit
        /// length, or Acos gets a value outside its range.
        /// </summary>
        private CameraBuffer CylinderRotation(Vector34 dir)
        {
            Vector34 down = new Vector34(0f, 0f, 1f); // our cylinder mesh has the axis of rotation along z
            Vector34 axis = Vector34.Cross(down, dir);
            // When dir is almost parallel to z the cross product is too short to serve as an axis.
            // Same direction gives identity; opposite direction gives a half turn of pi.
            if (axis.Length() < 0.001)
            {
                if(Vector34.Dot(down, dir)> 0.95)
                    return CameraBuffer.Identity();
                else
                    return CameraBuffer.CreateRotation(3.1415927f);
            }

            var radianAngle = (float)Math.Acos((double)Vector34.Dot(down, dir));
            return CameraBuffer.CreateFromAxisAngle(radianAngle, axis);
        }

        /// <summary>
        /// Renders a cone at the specified world space position with the specified overall length and radius.
        /// </summary>
        /// <param name="position"></param>
        /// <param name="length"></param>
        /// <param name="radius"></param>
        [JsCallback]
        public void AddCone(Vector3 position, Vector3 direction, float length, float radius, Vector4D color, OverlayDepthMode depthMode, string bufferHandle = null)
        {
            var dir = direction.ToFloatVector();
            var rotation = CylinderRotation(dir);

            // Matrices apply left to right: lift by 0.5 along z, scale, rotate, then move. The
            // cone therefore grows from position along direction instead of being centred on it.
            if (PendingOverlay.TryApplyEntry(bufferHandle, Overlays, PrimitiveMeshes.Cone, 
                CameraBuffer.CreateTranslation(new Vector34(0f, 0f, 0.5f)) * 
                    CameraBuffer.CreateScale(new Vector34(radius, radius, length)) * 
                    rotation * 
                    CameraBuffer.CreateTranslation(position.ToFloatVector()), color.ToVector4F(), depthMode, out var result))
                return;

            // Report the error
            ProgressiveHandler.Overlay.AddPersistentMessage(result);
        }

        /// <summary>
        /// Renders a cylinder between two world space points with the provided radius.
        /// </summary>
        /// <param name="from">the world point from which the cylinder begins</param>
        /// <param name="to">the world point to which the cylinder ends</param>
        /// <param name="radius"></param>
        [JsCallback]
        public void AddCylinder(Vector3 from, Vector3 to, float radius, Vector4D color, OverlayDepthMode depthMode, string bufferHandle = null)
        {
            var start = from;
            var v3d = to - from;
            var length = (float)v3d.Length();
            // A zero-length segment has no direction, so from and to must differ for the rotation
            // to be meaningful.
            var dir = Vector3.Normalized(v3d);

            var dirt = dir.ToFloatVector();
            var rotation = CylinderRotation(dirt);

            // The cylinder mesh is centred, so it is placed at the midpoint. Scaling z by the full
            // length spans from and to.
            var center = start + v3d * 0.5;

            if (PendingOverlay.TryApplyEntry(bufferHandle, Overlays, PrimitiveMeshes.Disc, 
                CameraBuffer.CreateScale(new Vector34(radius, radius, length)) * 
                    rotation *
                    CameraBuffer.CreateTranslation(center.ToFloatVector()), color.ToVector4F(), depthMode, out var result))
                return;
                // Report the error
                ProgressiveHandler.Overlay.AddPersistentMessage(result);
        }


        /// <summary>
        /// Renders an elbow joint (a 90 degree turned cylinder) that starts at position, in direction zeroAxis.
        /// </summary>
        /// <param name="position">the world space location at which the elbow is placed.</param>
        /// <param name="zeroAxis">a unit vector giving the direction the elbow starts</param>
        /// <param name="upAxis">a unit vector giving the direction the elbow turns to.</param>
        /// <param name="radius">the world space radius</param>
        [JsCallback]
        public void AddBendedCylinder(Vector3 position, Vector3 zeroAxis, Vector3 upAxis, float radius, Vector4D color, OverlayDepthMode depthMode, string bufferHandle = null)
        {
            // Only the X and Z of zeroAxis set the turn, about one fixed axis; upAxis is not used.
            var rot = (float)Math.Atan2(zeroAxis.X, zeroAxis.Z) - 1.5708f; // 90 degree arc

            if (PendingOverlay.TryApplyEntry(bufferHandle, Overlays, PrimitiveMeshes.SmallTorus, 
                CameraBuffer.CreateRotation(rot) * 
                    CameraBuffer.CreateScale(new Vector34(radius, radius, radius)) *
                    CameraBuffer.CreateTranslation(position.ToFloatVector()),
                    color.ToVector4F(), depthMode, out var result))
                return;
            // Report the error
            ProgressiveHandler.Overlay.AddPersistentMessage(result);
        }

        /// <summary>
        /// Renders a torus at world space position with the given radius perpendicular to direction
        /// </summary>
        /// <param name="position">the global space location that will be the center of the torus</param>
        /// <param name="direction">the direction the plane of the torus will face</param>
        /// <param name="radius">the radius of the torus ring</param>
        [JsCallback]
        public void AddRing(Vector3 position, Vector3 direction, float radius, Vector4D color, OverlayDepthMode depthMode, string bufferHandle = null)
        {
            var v = new Vector3(0, 1, 0);
            CameraBuffer rotation;
            // When direction is within about 11 degrees of +y no rotation is applied, which also
            // avoids a near-zero cross product.
            if (Math.Abs(v.Dot(direction))>0.98)
            {
                rotation = CameraBuffer.Identity();
            }
            else
            {
                var cross = Vector3.Cross(v, direction);
                rotation = CameraBuffer.CreateFromAxisAngle((float)Math.Acos(v.Dot(direction)), cross.ToFloatVector());
            }

            if (PendingOverlay.TryApplyEntry(bufferHandle, Overlays, PrimitiveMeshes.LargeTorus, 
                CameraBuffer.CreateScale(new Vector34(radius, radius*0.1f, radius)) * 
                    rotation * 
                    CameraBuffer.CreateTranslation(position.ToFloatVector()), color.ToVector4F(), depthMode, out var result)) 
                return;
            // Report the error
            ProgressiveHandler.Overlay.AddPersistentMessage(result);
        }


        /// <summary>
        /// Renders a list of lines with the appropriate thickness. Thickness and dash are the same for all lines in the batch.
        /// </summary>
        /// <param name="lines">lines and their start and end points, using global coordinates as start and end</param>
        /// <param name="thickness">thickness of the lines</param>
        /// <param name="depthMode">the depth mode to use</param>
        [JsCallback]
        public void AddLines(List<Line> lines, OverlayDepthMode depthMode, float thickness = 3.5f, List<float> dashSequence = null, string bufferHandle = null)
        {
            // A null or empty dash list becomes one solid entry, since the renderer needs at least
            // one non-zero value.
            if(dashSequence==null || dashSequence.Count==0)
                dashSequence=new List<float>() { 1f}; // must have some non-zero entry

            foreach (var line in lines)
            {
                if (PendingOverlay.TryApplyEntryRange(bufferHandle, Overlays, line.From.ToFloatVector(), line.To.ToFloatVector(), line.Color.ToVector4F(), depthMode, thickness, dashSequence, out var result))
                    continue;
                // Report the error
                ProgressiveHandler.Overlay.AddPersistentMessage(result);
            }
        }

        /// <summary>
        /// Renders a mesh in the scene
        /// </summary>
        /// <param name="vertices">list of global space vertex locations</param>
        /// <param name="indices">list of indices describing mesh</param>
        /// <param name="depthMode">the depth mode to use</param>
        [JsCallback]
        public void AddMesh3D(List<Vector3> vertices, List<int> indices, Vector4D color, OverlayDepthMode depthMode, string bufferHandle = null)
        {
            if (!PendingOverlay.TryApplyIndexedEntry(bufferHandle, Overlays,  vertices.Select(_=>_.ToFloatVector()).ToArray(), 
                indices.ToArray(), 
                CameraBuffer.Identity(),
                color.ToVector4F(), depthMode, out var result)) 
                // Report the error
                ProgressiveHandler.Overlay.AddPersistentMessage(result);
        }

        /// <summary>
        /// This clears a particular overlay command list (buffer) of its commands.
        /// </summary>
        /// <param name="bufferHandle">a string handle to the overlay buffer to be cleared</param>
        [JsCallback]
        public void ClearCommandList(string bufferHandle = null)
        {
            // Only the named buffer is cleared; a null handle refers to the default buffer.
            PendingOverlay.ResetEntry(bufferHandle);
        }

        /// <summary>
        /// cancel any in-progress context load immediately (if there is one)
        /// </summary>
        internal static void AbortContextLoad()
        {
            // Cancels every load holding the current token. A fresh source is then made so later
            // loads are not born cancelled.
            s_loadCancellation.Cancel();
            s_loadCancellation = new CancellationTokenSource();
        }

        /// <summary>
        /// Download and prepare the geometry data for a context handle.
        /// 
        /// This will wait a little before actually loading the context and is abandoned if a context gets set meanwhile.
        /// </summary>
        /// <param name="handle"></param>
        [JsCallback]
        public void PreloadContext(string handle)
        {
            // Does nothing once a context is set. Otherwise it waits up to about 400 ms (20 polls
            // of 20 ms) and quits if a SetContext cancels first.
            if (String.IsNullOrEmpty(Settings.Instance.ContextHandle)) // immediately abandon if someone has called SetContext before we got to do anything
            {
                var token = s_loadCancellation.Token;
                for (int i = 0; i < 20 && !token.IsCancellationRequested; ++i)
                    Thread.Sleep(20);


                if (token.IsCancellationRequested) // abandon if SetContext has been called
                    return;

                if (this.MeshletEngine == null || string.IsNullOrEmpty(handle))
                    return;

                try
                {
                    var client = new ViewRpcClient(Settings.Instance.Auth, Settings.Instance.SiteRightID, Settings.Instance.ProxyUrl);

                    var downloadStatusContext = client.GetResponse3DContext(handle, true, RenderCache.GetCacheVersion());
                    if (downloadStatusContext.State3D == Response3DContextReadinessEnum.Available)
                    {
                        // The cache is cleared before the batch is created, so only the preloaded
                        // context's models remain cached.
                        RenderCache.ClearCache();

                        RenderCache.CreateBatch(downloadStatusContext.Models, token, null);

                    }
                }
                catch (Exception ex)
                {
                    // Preload errors are only reported, never thrown, because preloading is
                    // optional.
                    DiagnosticsReporter.ReportAsync("Error preload context " + handle, ex, true);
                }
            }
        }

        private void SetEnginesMeshlets(Containers meshlets)
        {
            // Reattaches only when the scene differs by reference, to avoid rebuilding for the
            // same containers.
            if (MeshletEngine != null && !ReferenceEquals(MeshletEngine.GetScene(), meshlets))
                MeshletEngine?.AttachScene(meshlets);

            // The color map is rebuilt every time, from the current context handle and version
            // hash. Those must be set before this call.
            var colorMap = new ColorMap(Settings.Instance.ContextHandle, Settings.Context.VersionHash, meshlets);
            PointCloudRenderEngine.SetColorMap(colorMap);
        }

        /// <summary>
        /// Set the context using a download context handle. This will select the parts of your model that should become visible, and automatically download and load their geometry data.
        /// </summary>
        public void SetContext(string handle, List<string> backgroundContextHandles = null, bool isTemporaryContext = false)
        {
            if (MeshletEngine == null)
                return;

            //JS might send nulls but we wont make that mistake
            backgroundContextHandles = backgroundContextHandles ?? new List<string>();

            var token = s_loadCancellation.Token;

            var client = ClientFactory.CreateDefaultClient();

            // Run the initialize task in parallel to save time
            var initializeTask = String.IsNullOrEmpty(handle) ? null : Task.Run(() => client.GetResponse3DContext(handle, true, RenderCache.GetCacheVersion()));

            Response3DContext downloadStatusContext = null;

            // The steps below reset every piece of per-context state before the new context loads,
            // so nothing from the old one leaks in.
            try
            {
                // clear out and deactivate clipping planes
                _clipState = new ClipVolume();
                ProgressiveHandler.NotifyRenderables(_clipState);

                // current loading models and offsets
                CurrentLoadingModels = DownloadBatch.CreateEmpty();
                BackgroundModels = AsyncLoadResult.Empty();
                _renderOffset = Vector3.Zero();
                Map.Initialize(0);

                if (_clashDetector != null)
                    _clashDetector.Reset(false);

                // Settings are cleared first, so a failure later on leaves no half-set context
                // behind.
                Settings.Instance.ContextHandle = null;
                Settings.Context = null;

                PointCloudSettings.MaxDistanceComparison = 0f;
                SetCompareContext(null);

                Overlays.ResetLayers(); // we might have loaded last time with some lingering overlays
                SetSpaces2(null, null, null, false, false);

                GoogleTileRenderEngine?.ClearTiles();

                // The old scene is detached and kept by the loader, so ComputeDiff can reuse
                // unchanged tiles.
                var meshlets = MeshletEngine.Detach();
                if (meshlets != null)
                {
                    _meshletLoader.ReplacePrevious(meshlets);
                }

                // An empty handle only clears. Because initializeTask is null, the finally block
                // does not wait on anything.
                if (String.IsNullOrEmpty(handle))
                {
                    RequestRefresh(true);
                    DiagnosticsReporter.SetDirect3DActive(false);
                    return;
                }

                // Zero-sized targets hold back rendering while loading. The next ChangeCamera
                // resizes them.
                ProgressiveHandler.ResizeRenderTargets(0, 0, 0, 0, 1);

                RenderCache.ClearCache();
            }
            finally // ensure we always call no matter what throws
            {
                // The server result is always awaited, even when teardown throws, so the
                // background task is never left unobserved.
                if (initializeTask != null)
                {
                    downloadStatusContext = initializeTask.GetAwaiter().GetResult();
                }
            }

            // After a request to rebuild the scene on the server, the call still throws, so the
            // caller must retry later.
            if (downloadStatusContext.State3D == Response3DContextReadinessEnum.NotAvailable)
            {
                if (downloadStatusContext.BuildingID.HasValue) // Regenerate the building scene
                {
                    downloadStatusContext = client.Get3DContextById(downloadStatusContext.BuildingID.Value, true, RenderCache.GetCacheVersion(), true);
                }
                else if (downloadStatusContext.BuildingModelID.HasValue) // Regenerate the building model scene
                {
                    downloadStatusContext = client.Get3DContextByIndex(downloadStatusContext.BuildingModelID.Value, RenderCache.GetCacheVersion(), true);
                }

                throw new ResourceGeneratingException(string.Format("Expected minimum local render cache version {0}. Model scene not available", Settings.Instance.MinLocalRenderCacheVersion));
            }

            if (downloadStatusContext.State3D != Response3DContextReadinessEnum.Available)
                throw new ArgumentException("Model scene not available.");

            var buildingsDownloader = new ResultCollector(downloadStatusContext.Models, backgroundContextHandles, downloadStatusContext.CachePath, client, token);

            var minRenderSphereOffset = RenderCache.GetMedianOffset(downloadStatusContext.Models);

            List<TileRecord> meshletLoaders;

            try
            {
                // A cancelled load (from AbortContextLoad) ends quietly and leaves the context
                // unset.
                meshletLoaders = buildingsDownloader.Collect(RenderCache.DefaultScale, RenderCache.DefaultScale, LoaderProgressCallback);
            }
            catch (WrappedException ex) when (ex.InnerException is OperationCanceledException)
            {
                // conversion was cancelled, return immediately
                return;
            }


            LoaderProgressCallback(false, "Building render scene");

            var mhlts = _meshletLoader.ComputeDiff(meshletLoaders, minRenderSphereOffset);
            
            LoaderProgressCallback(false, "Populating rooms");

            // The handle and context are set only after geometry is built, which is also what
            // makes PreloadContext stand down.
            Settings.Instance.ContextHandle = handle;
            Settings.Context = downloadStatusContext;

            // Save this in case new compare contexts are swapped in
            CurrentLoadingModels = buildingsDownloader.Tracker;
            BackgroundModels = buildingsDownloader.Pipeline;

            DiagnosticsReporter.SetDirect3DActive(true);

            // One past the highest global ID across models sizes the color map. For example,
            // offset 1000 with MaxID 499 gives 1500. No models gives 0.
            var maxID = CollectionHelpers.HasElements(downloadStatusContext.Models) ? downloadStatusContext.Models.Max(_ => _.IDOffset + _.MaxID + 1) : 0;


            var opacities = new List<(int, DistanceAdvisor)>();

            var lookupRuns = new ProviderSet(buildingsDownloader.Session, opacities, minRenderSphereOffset);

            _renderOffset = minRenderSphereOffset;

            // Set after _renderOffset and before SetEnginesMeshlets, because the color map and
            // engine rely on both.
            Map.Initialize(maxID);

            SetEnginesMeshlets(mhlts);

            MeshletEngine.SetResourceCounter(lookupRuns);

            SendCallback(RpcCallback.Progress(new DownloadProgress() { Completed = true }));

            RequestRefresh(true);

            if (GraphicsDevice.AdapterName.StartsWith("DEBUG"))
                ErrorReporter.SetCameraFromLastSerialized();
        }


        /// <summary>
        /// returns a list of base url strings of map tile attribution, most used first
        /// </summary>
        /// <returns>list of base url strings</returns>
        public List<string> GetGoogleTileAttributions()
        {
            var copyright = GoogleTileRenderEngine?.GetTileList();

            if (copyright == null || copyright.Count == 0)
                return new List<string>();

            var dict = new Dictionary<string, int>();

            foreach (var copy in copyright)
            {
                foreach (var provider in copy.Handle.GetUrlsWithoutPathAndFilename())
                {
                    int val;
                    // A missing key leaves val at 0, so the first sighting counts as 1.
                    dict.TryGetValue(provider, out val);

                    dict[provider] = val + 1;
                }
            }


            // Order the strings by their use count
            return dict.OrderByDescending((a) => a.Value)
                        .Select(_=>_.Key)
                        .ToList();
        }

        /// <summary>
        /// turn on or off map tile overlay
        /// </summary>
        /// <param name="enable"></param>
        public void SetGoogleTiles(bool enable)
        {
            if (enable && (MeshletEngine?.IsActive() ?? false))
            {
                if (_heightmapRenderer == null)
                    _heightmapRenderer = new HeightmapRenderer();

                var scene = MeshletEngine.GetScene();
                var cullingState = MeshletEngine.GetCullingState();

                if (GoogleTileRenderEngine != null)
                {
                    // The callback selects the tile renderer and redraws when the build is done;
                    // it may fire later than this call.
                    GoogleTileRenderEngine.BeginBuild(scene, cullingState, _heightmapRenderer, RenderOffset(), () => { ProgressiveHandler.SelectRenderable(GoogleTileRenderEngine); RequestRefresh(false); });
                }
            }
            else
            {
                GoogleTileRenderEngine?.MarkBuildFinished();
            }

            RequestRefresh(true);
        }

        /// <summary>
        /// Common callback given to the loaders so that we can sync to javascript
        /// progress tracking.
        /// </summary>
        private void LoaderProgressCallback(bool downloading, string message)
        {
            var retrieving = downloading ? "Retrieving geometry" : "Loading geometry";

            SendCallback(RpcCallback.Progress(new DownloadProgress { Completed = false, LoadingMessage = retrieving, LoadingProgress = message }));
        }

        /// <summary>
        /// Sets which kinds of differences are shown in comparison mode
        /// </summary>
        /// <param name="compareKinds"></param>
        public void SetCompareKinds(ElementSnapshot.ElementFlags compareKinds)
        {
            if (MeshletEngine == null)
                return;

            // Masked to the defined flags, so stray bits from JS are dropped.
            _secondaryContext.defaultFlags = compareKinds & ElementSnapshot.ElementFlags.All;
            UpdateMeshletEngineElementMaskTexture(false);
            RequestRefresh(true);
        }

        /// <summary>
        /// Sets the secondary context for comparison operation. A primary context must have been set with SetContext.
        /// Pass null to leave comparison mode.
        /// </summary>
        /// <param name="compareHandle"></param>
        public int? SetCompareContext(string compareHandle)
        {
            if (string.IsNullOrEmpty(compareHandle))
            {
                _secondaryContext.Unload();

                UpdateCompareState(false, true);
                return null;
            }

            // Blocks until the primary context's models have finished loading.
            var primaryContext = CurrentLoadingModels.WaitForResults();

            if (!string.IsNullOrEmpty(compareHandle) && !CollectionHelpers.HasElements(primaryContext))
                throw new CommandArgumentException("You must call SetContext with a valid primary context prior to setting a compare context. Automatic population, while it seems user friendly in the past, is frequently the cause of errors in performance if automated/scripted where s early error can't be recovered and its ugly.");

            Model3DContextStatus result;

            try
            {
                result = _secondaryContext.Load(primaryContext, compareHandle, RenderOffset(), LoaderProgressCallback, s_loadCancellation.Token);
            }
            catch (WrappedException ex) when (ex.InnerException is OperationCanceledException)
            {
                return null;
            }


            SendCallback(RpcCallback.Progress(new DownloadProgress() { Completed = true }));

            int? increaseInSize = null;

            // Returns the secondary ID offset only when the load changed something, otherwise
            // null.
            if (result != Model3DContextStatus.Same)
            {
                UpdateCompareState(result == Model3DContextStatus.New, true);

                _secondaryContext.GetState(out var idOffset, out var activeContext);
                increaseInSize = idOffset;
            }
            else
            {
                UpdateCompareState(false, true);
            }

            return increaseInSize;
        }

        /// <summary>
        /// Reloads the combined geometry of the primary and secondary contexts when the secondary context changed.
        /// </summary>
        /// <param name="initialize"></param>
        private void UpdateCompareState(bool initialize, bool canRetry = true)
        {
            if (MeshletEngine == null)
                return;

            // The ref count acts as a change counter. An equal value means the geometry is up to
            // date and nothing is rebuilt.
            if (_secondaryContext.GetRefCount() == _lastSecondaryContextChangeIndex)
                return;

            Map.SetSizeFromItems(_secondaryContext, initialize);

            var loadStates = CurrentLoadingModels.WaitForResults();
            if (_secondaryContext.loadedItems != null)
                loadStates.AddRange(_secondaryContext.loadedItems);

            Containers combinedMeshlets = null;

            try
            {
                if (loadStates.Count != 0)
                {
                    var combinedLoaders = _meshletLoader.ComputeDiff(loadStates, RenderOffset());
                    combinedMeshlets = combinedLoaders;
                }
            }
            catch (IOException e)
            {
                // Retries only once. On an IO error it downloads the primary models again and
                // rebuilds with retries off, and a second failure is rethrown.
                if (!canRetry)
                    throw e;

                // Re-downloads the context we just attempted to load, in case there is an error with an actual file
                RenderCache.CreateBatch(Settings.Context.Models, s_loadCancellation.Token, null).WaitForResults();
                UpdateCompareState(initialize, false);
                return;
            }

            // Swap in the new geometry
            if (combinedMeshlets != null)
            {
                SetEnginesMeshlets(combinedMeshlets);
                UpdateMeshletEngineElementMaskTexture(false);
                RequestRefresh(true);
            }

            // Recorded last, so a thrown or retried pass is not counted as done.
            _lastSecondaryContextChangeIndex = _secondaryContext.GetRefCount();
        }

        /// <summary>
        /// Update the element masks the meshlet engine uses to render the elements
        /// </summary>
        /// <param name="skipVisibilityCheck"></param>
        private void UpdateMeshletEngineElementMaskTexture(bool skipVisibilityCheck = false)
        {
            if (_secondaryContext.IsLoaded())
            {
                var masksUpdated = _secondaryContext.UpdateMasks(Map.Colors);
                // Updated masks force the visibility check even when the caller asked to skip it.
                skipVisibilityCheck &= !masksUpdated;
            }

            // In comparison mode the secondary slot masks replace the plain color table.
            var elementFilterIds = !_secondaryContext.IsLoaded() ? Map.Colors : _secondaryContext.slotMasks;
            var sharedCombinationMask = Map.HasChanged(skipVisibilityCheck, elementFilterIds);

            MeshletEngine.SetTileIndices(elementFilterIds, sharedCombinationMask);
        }


        /// <summary>
        /// sets various simple settings in one function.
        /// </summary>
        /// <param name="ghostMode"></param>
        /// <param name="sixtyHertz"></param>
        /// <param name="wireFrame"></param>
        public void SetSettings(bool ghostMode, bool sixtyHertz, bool wireFrame)
        {
            // Frame budget in ms: 16 for about 60 Hz, otherwise 32.
            var targetMS = sixtyHertz ? 16 : 32;
            var settingsChanged =   ghostMode != Settings.Instance.GhostHidden || 
                                    Settings.Instance.TargetMS != targetMS || 
                                    ViewportRenderer.DebugEnabled != wireFrame;

            Settings.Instance.GhostHidden = ghostMode;
            Settings.Instance.TargetMS = targetMS;
            ViewportRenderer.DebugEnabled = wireFrame;

            if(settingsChanged)
                RequestRefresh(true);
        }


        /// <summary>
        /// Point clouds use a larger near plane distance
        /// </summary>
        /// <returns></returns>
        public double GetNearPlaneDistance()
        {
            // Point clouds need a larger near plane (0.7 rather than 0.01), presumably to keep
            // depth precision.
            if (PointCloudRenderEngine?.IsActive() ?? false)
                return 0.7;
            else
                return 0.01;
        }

        /// <summary>
        /// Shows the point cloud for the given capture groups.
        /// Set both arrays to null to clear it.
        /// </summary>
        /// <param name="captureGroupIds">One capture group id per selected element.</param>
        /// <param name="captureElementIDs">One element id per selected element (parallel array).</param>
        public void SetPointCloud(int[] captureGroupIds, int[] captureElementIDs = null)
        {
            if (this.PointCloudRenderEngine == null)
                return;

            var selectedGroups = PointCloudRenderEngine.LoadCaptureGroups(captureGroupIds, captureElementIDs);

            // Per-frame callbacks
            Action refresh = () =>
            {
                RequestRefresh(false);
                ProgressiveHandler.SelectRenderable(PointCloudRenderEngine);
            };

            Action<bool, string, string> progress = (isComplete, message, progressPercent) => SendCallback(RpcCallback.Progress(new DownloadProgress { Completed = isComplete, LoadingMessage = message, LoadingProgress = progressPercent }));

            // If the meshlet engine is not initialized, take the render offset from the point cloud
            if (!(MeshletEngine?.IsActive() ?? false))
                this._renderOffset = PointCloudRenderEngine.ComputeCenter(selectedGroups);

            PointCloudRenderEngine.StartRender(selectedGroups, RenderOffset(), refresh, progress);

            RequestRefresh(true);
        }

        /// <summary>
        /// Sets the maximum distance for the point distance comparison.
        /// </summary>
        public void PointDistanceComparisonMode(float maxDistance)
        {
            if (PointCloudRenderEngine == null || MeshletEngine == null || PointCloudRenderEngine.GetTileIndices() == null)
                return;

            var oldValue = PointCloudRenderEngine.UsesGpuTiles();

            // Checked after oldValue is read but before any state changes, so an out-of-range
            // value leaves things as they were.
            if (maxDistance > PointCloudSettings.MaxPointDistanceComparison || maxDistance < 0f)
                throw new ArgumentException(string.Format("The given maximum point distance must be set between 0 and {0}", PointCloudSettings.MaxPointDistanceComparison));

            PointCloudSettings.MaxDistanceComparison = maxDistance;

            if (PointCloudRenderEngine.UsesGpuTiles())
            {
                SetEnginesMeshlets(MeshletEngine.GetScene());
            }

            // Force an update if the comparison was switched on or off
            if ((oldValue == false && PointCloudSettings.MaxDistanceComparison > 0) || (oldValue == true && PointCloudSettings.MaxDistanceComparison == 0))
            {
                SetPointCloud(PointCloudRenderEngine.GetTileIndices(), PointCloudRenderEngine.GetTileIds());
                return;
            }

            RequestRefresh(true);
        }


        /// <summary>
        /// Gets the count of visible elements based on the current map's element filter properties.
        /// </summary>
        public int GetVisibleElementCount()
        {
            var map = Map;


            return map?.CountEnabledVisible() ?? 0;
        }


        public void ExitCollisionsMode()
        {
            ExitClashMode();
        }

        private void MultiClashLoadingScreenCallback(CancellationToken loadingScreenCallbackCreatedToken, string message)
        {
            var cancel = CollisionSolver.CancelSource.Token;

            // Drops progress from a clash run that has since been replaced.
            if (loadingScreenCallbackCreatedToken != cancel) // ABORT IF ITS THE WRONG TOKEN
                return;

            var loadingMessage = "Identifying collisions";

            SendCallback(RpcCallback.Progress(new DownloadProgress { Completed = false, LoadingMessage = loadingMessage, LoadingProgress = message }));
        }

        private void ClashLoadingScreenCallback(CollisionSolver.ProgressStage clashLoadingState, CancellationToken loadingScreenCallbackCreatedToken, DateTime callbackCreated, string message)
        {
            // Take the callback create time, if its been less than 500ms, we don't bother
            var tDiff = DateTime.Now - callbackCreated;
            if (tDiff.TotalMilliseconds < 500)
                return;

            var cancel = CollisionSolver.CancelSource.Token;

            // Skip if its the wrong cancellationtoken, and skip if its intentionally disabled
            if (loadingScreenCallbackCreatedToken != cancel  || CollisionSolver.IsIdle)
                return;

            var loadingMessage = string.Empty;

            switch (clashLoadingState)
            {
                case CollisionSolver.ProgressStage.BuildingCacheForFilterA:
                    loadingMessage = "Calculating Filter A collision results";
                    break;
                case CollisionSolver.ProgressStage.BuildingCacheForFilterB:
                    loadingMessage = "Calculating Filter B collision results";
                    break;
                case CollisionSolver.ProgressStage.BuildingOverlap:
                    loadingMessage = "Processing collision overlaps";
                    break;
                case CollisionSolver.ProgressStage.BuildingGpuData:
                    loadingMessage = "Preparing GPU data";
                    break;
                case CollisionSolver.ProgressStage.PickingElements:
                    loadingMessage = "Identifying collisions";
                    break;
            }

            SendCallback(RpcCallback.Progress(new DownloadProgress { Completed = false, LoadingMessage = loadingMessage, LoadingProgress = message }));
        }

        public List<CollisionInfo> RunClashes(List<ClashTaskDescription> clashTaskDescriptions, bool isClearance = false, int[] allowedViolations = null,
            string adhocFilter=null)
        {
            try
            {
                if (MeshletEngine == null || GraphicsDevice.Device11 == null)
                {
                    var output = new List<CollisionInfo>();
                    return output;
                }

                if (Settings.Context == null)
                    throw new ArgumentException("Context cannot be null.");

                if (_clashDetector == null)
                    _clashDetector = new CollisionSolver();
                else
                    _clashDetector.Reset(false);


                ClearanceMode = isClearance;

                var ep = CollisionSolver.CancelSource.Token;
                Action<string> loadingScreenCallback = message => MultiClashLoadingScreenCallback(ep, message);

                // Each distinct filter ID gets one mask, in order, so adhocMasks[i] belongs to
                // filterIDs[i].
                var filterIDs = clashTaskDescriptions.Select(a => a.FilterA).ToList().Concat(clashTaskDescriptions.Select(a => a.FilterB).ToList())
                    .Distinct().ToList();

                var adhocMasks = filterIDs.Count > 0 ? Map.LoadColorSets(filterIDs.ToArray(), adhocFilter) : new uint[0][];

                var filterMasks = new Dictionary<int, uint[]>();

                for (var i = 0; i < filterIDs.Count; i++)
                {
                    filterMasks[filterIDs[i]] = adhocMasks[i];
                }

                var clashTasks = new List<Fingerprint>();

                foreach (var collisionTaskDescription in clashTaskDescriptions)
                {
                    var filterMaskA = filterMasks[collisionTaskDescription.FilterA];
                    var filterMaskB = filterMasks[collisionTaskDescription.FilterB];

                    clashTasks.Add(new Fingerprint(Guid.NewGuid().ToString(), filterMaskA, filterMaskB,
                        collisionTaskDescription.FilterA.ToString(), collisionTaskDescription.FilterB.ToString(), collisionTaskDescription.Tolerance,
                        isClearance));
                }

                var cb = MeshletEngine.GetScene();

                var modelRunsAndOpacities = CurrentLoadingModels.WaitForResults();
                _clashDetector.Initialize(modelRunsAndOpacities, RenderOffset(), Settings.Context.CachePath);

                var collisionResults = _clashDetector.FindCollisionGroups(cb, clashTasks,
                    loadingScreenCallback, Map?.Colors.Length ?? 0, Map?.Colors, allowedViolations, isClearance, true);

                return collisionResults;
            }
            finally
            {
                // Always closes the loading screen, including on early return and on error.
                SendCallback(RpcCallback.Progress(new DownloadProgress { Completed = true, Interruptable = true, LoadingMessage = string.Empty, LoadingProgress = string.Empty }));

            }
        }

        public void EnterCollisionsMode2(int filterA, int filterB, string adhocFilterA, string adhocFilterB, float tolerance, int[] allowedCollisions = null, bool hideNonClashingElements = true)
        {
            if (CommandQueued(JSInterop.EnterClashMode, null, null))
                return;


            this.EnterClashMode(filterA, filterB, adhocFilterA, adhocFilterB, tolerance, allowedCollisions, hideNonClashingElements, false);
        }

        public void EnterCollisionsMode(int filterA, int filterB, float tolerance, int[] allowedCollisions = null)
        {
            this.EnterCollisionsMode2(filterA, filterB, null, null, tolerance, allowedCollisions, true);
        }


        public void EnterClearanceMode(int filterA, int filterB, string adhocFilterA, string adhocFilterB, float minimumClearance,
            int[] allowedClearanceViolations = null, bool hideNonViolatingElements = true)
        {
            if (CommandQueued(JSInterop.EnterClearanceMode, null, null))
                return;


            this.EnterClashMode(filterA, filterB, adhocFilterA, adhocFilterB, minimumClearance, allowedClearanceViolations, hideNonViolatingElements, true);
        }


        private void EnterClashMode(int filterA, int filterB, string adhocFilterA, string adhocFilterB, float tolerance, int[] allowedViolations = null, bool hideNonViolatingElements = true, bool isClearance = false)
        {
            try
            {
                if (Settings.Context == null)
                    throw new ArgumentException("Context cannot be null.");

                if (MeshletEngine == null || GraphicsDevice.Device11 == null)
                    return;


                if (_clashDetector == null)
                    _clashDetector = new CollisionSolver();
                else if (isClearance != ClearanceMode)
                    _clashDetector.Reset(false);


                ClearanceMode = isClearance;

                var filterMasks = Map.LoadColorSets(filterA, filterB, adhocFilterA, adhocFilterB);

                var filterMaskA = filterMasks[0];
                var filterMaskB = filterMasks[1];

                var cachePath = Settings.Context.CachePath;

                var loadingScreenCallbackCreatedToken = CollisionSolver.CancelSource.Token; // get the current token
                var loadingScreenCallbackCreated = DateTime.Now;

                Action<CollisionSolver.ProgressStage, string> loadingScreenCallback = (a, b) => { ClashLoadingScreenCallback(a, loadingScreenCallbackCreatedToken, loadingScreenCallbackCreated, b); };

                var clashTask = new Fingerprint(Guid.NewGuid().ToString(), filterMaskA, filterMaskB, null, null, tolerance, isClearance);

                var cb = MeshletEngine.GetScene();

                var modelRunsAndOpacities = CurrentLoadingModels.WaitForResults();

                _clashDetector.Initialize(modelRunsAndOpacities, RenderOffset(), cachePath);

                var violationResults = _clashDetector.RunAndExtract(cb, clashTask,
                    loadingScreenCallback, Map?.Colors.Length ?? 0, Map?.Colors, allowedViolations, false);

                // Results are shown as color overrides, and the selection is then cleared.
                Map.SetColorOverrides(violationResults, filterMaskA, filterMaskB, hideNonViolatingElements);

                ChangeSelectedElements3(null, null);
            }
            finally
            {
                SendCallback(RpcCallback.Progress(new DownloadProgress { Completed = true, Interruptable = true, LoadingMessage = string.Empty, LoadingProgress = string.Empty }));
            }
        }

        public void ExitClearanceMode()
        {
            ExitClashMode();
        }

        private void ExitClashMode()
        {
            DeviceSession.ResetContext();

            if (MeshletEngine != null)
            {
                // A VersionHash of -1 skips restoring the loaded colors.
                if (Settings.Context != null && Settings.Context.VersionHash != -1)
                {
                    Map.ColorOverrides = null;

                    Map.ApplyLoadedColors(null, string.Empty, null, _secondaryContext);
                }
            }
        }

        public CollisionInfo GetCollidingElements(int startId, int pageSize)
        {
            if (MeshletEngine == null || GraphicsDevice.Device11 == null)
            {
                throw new CommandArgumentException("GetCollidingElements(): Engine not available or GSCallbackControl.Instance is not set.");
            }

            if (_clashDetector == null)
            {
                _clashDetector = new CollisionSolver();
            }
            // Paging may update Map.ColorOverrides in place.
            return _clashDetector.GetCollisionsAt(startId, pageSize, ref Map.ColorOverrides);
        }

        public CollisionInfo GetCollisionsWith(int sourceId, int pageSize)
        {
            if (MeshletEngine == null || GraphicsDevice.Device11 == null)
            {
                throw new CommandArgumentException("GetCollidingElements(): Engine not available or GSCallbackControl.Instance is not set.");
            }

            if (_clashDetector == null)
            {
                _clashDetector = new CollisionSolver();
            }
            return _clashDetector.GetCollisionsForRow(sourceId, pageSize);
        }

        public int[] GetCollisionsMetaData(int startId, int pageSize)
        {
            if (MeshletEngine == null || GraphicsDevice.Device11 == null)
            {
                throw new CommandArgumentException("GetCollidingElements(): Engine not available or GSCallbackControl.Instance is not set.");
            }

            if (_clashDetector == null)
            {
                _clashDetector = new CollisionSolver();
            }
            return _clashDetector.GetSortedIndices(startId, pageSize);
        }

        /// <summary>
        /// Set the element filters that determine which elements are visible and which are hidden.
        /// </summary>
        /// <remarks>
        /// These calls can throw. You should check if a context is loaded first if you want to not see potential errors
        /// </remarks>
        /// <param name="filterIDs"></param>
        /// <param name="filterDescriptor"></param>
        public void SetFilters(List<int> filterIDs, string filterDescriptor, int? globalFilterID = null, int? colorFilterID = null)
        {
            var loadingScreenShown = false;
            var finished = false;

            if (CommandQueued(JSInterop.SetFilter, null, null))
                return;

            if (MeshletEngine == null || GraphicsDevice.Device11 == null)
            {
                return;
            }

            loadingScreenShown = false;
            var isCancelled = false;
            finished = false;

            // Waits 500 ms before showing progress, so quick filter changes never flash a loading
            // screen.
            Action<DownloadProgress> loadingScreenCallback = delegate (DownloadProgress a)
            {
                Thread.Sleep(500);
                if (finished)
                    return;

                loadingScreenShown = true;
                SendCallback(RpcCallback.Progress(a));
            };

            // Should not get this far without a prior context set
            if (Settings.Context == null)
            {
                throw new ArgumentException("Context cannot be null.");
            }

            // A context that is not ready is fetched again. If it is still not ready, an empty
            // filter request resets the map and any other request throws.
            if (Settings.Context.StateProperties != Response3DContextReadinessEnum.Available)
            {
                Settings.Context = ClientFactory.CreateDefaultClient().GetResponse3DContext(Settings.Context.Handle, true, RenderCache.GetCacheVersion());
                if (Settings.Context.StateProperties != Response3DContextReadinessEnum.Available)
                    if(!CollectionHelpers.HasElements(filterIDs) && string.IsNullOrWhiteSpace(filterDescriptor))
                        Map.Reset();
                    else
                        throw new ArgumentException("Current context is no longer available on server. Please reload context.");
            }


            var filterInput = !string.IsNullOrEmpty(filterDescriptor) ? filterDescriptor : string.Empty;

            filterInput = ColorOverlayState.ParseXmlLayout(filterInput, out var loadProperties, out var refreshBoxSizes);

            try
            {
                if (filterInput.Contains(StringResolver.GetString(1490398081)))
                {
                    var updatingProgress = new DownloadProgress { Completed = false, Interruptable = isCancelled, LoadingMessage = "Updating elements... please wait.", LoadingProgress = string.Empty };
                    new Task(() => loadingScreenCallback(updatingProgress)).Start();
                }

                Map.ApplyLoadedColors(filterIDs, filterInput, globalFilterID, colorFilterID, _secondaryContext);

                // refresh box sizes if necessary
                if (refreshBoxSizes.HasValue)
                {
                    var roomsProgress = new DownloadProgress { Completed = false, Interruptable = isCancelled, LoadingMessage = "Reloading rooms...", LoadingProgress = string.Empty };
                    new Task(() => loadingScreenCallback(roomsProgress)).Start();

                    Map.ComputeRanges(refreshBoxSizes.Value, MeshletEngine.GetScene());
                }

                // reload properties if necessary
                if (loadProperties)
                {
                    var propertiesProgress = new DownloadProgress { Completed = false, Interruptable = isCancelled, LoadingMessage = "Reloading properties...", LoadingProgress = string.Empty };
                    new Task(() => loadingScreenCallback(propertiesProgress)).Start();

                    Map.SetSelectionFromItems(CurrentLoadingModels.WaitForResults());
                }

            }
            finally { 

                // Set in finally so late progress tasks do not show, and the loading screen is
                // closed only if it was shown.
                finished = true;
                if (loadingScreenShown)
                {
                    SendCallback(RpcCallback.Progress(new DownloadProgress { Completed = true, Interruptable = isCancelled, LoadingMessage = string.Empty, LoadingProgress = string.Empty }));
                }
            }

            UpdateMeshletEngineElementMaskTexture(false);

            RequestRefresh(true);
        }

        /// <summary>
        /// if youre only going to have one filter to combine with, you can use SetFilter instead
        /// </summary>
        /// <param name="filterId"></param>
        /// <param name="filterDescriptor"></param>
        public void SetFilter(int filterId, string filterDescriptor)
        {
            
            var filtersToUse = new List<int>();
            // Filter IDs of zero or less mean no filter.
            if (filterId > 0)
                filtersToUse.Add(filterId);

            SetFilters(filtersToUse, filterDescriptor, null, null);
        }

        public void ChangeSelectedElements(int[] selectedElementIds)
        {
            ChangeSelectedElements3(selectedElementIds, null);
        }



        public void ChangeSelectedElements3(int[] selectedIds, uint[] colors, bool showSelectionBoxes = false)
        {
            if (MeshletEngine == null)
                return;

            Map.SetHighlightsOrClear(selectedIds, colors);

            // When any selected ID is hidden, the visibility check must run so those elements can
            // be shown.
            var hasAdhocSelectionMask = selectedIds != null ? selectedIds.Any(id => Map.IsHidden(id)) : false;
            UpdateMeshletEngineElementMaskTexture(!hasAdhocSelectionMask);

            if (showSelectionBoxes || ShowDebugSelectionBoxes)
            {
                List<ResponseKey> selBoxes;

                if (!_secondaryContext.IsLoaded())
                {
                    selBoxes = selectedIds?.Select(ResponseKey.Create).ToList();
                }
                else
                {
                    selBoxes = _secondaryContext.GetContexts(selectedIds);

                }

                Overlays?.ScheduleOffscreen(selBoxes, colors?.ToList() ?? new List<uint>(), RenderOffset());
            }
            else
            {
                // Clears the boxes by scheduling an empty list.
                Overlays?.ScheduleOffscreen(new List<ResponseKey>(), new List<uint>(), RenderOffset());
            }

            RequestRefresh(true);
        }

        public void ChangePeeledElements(int[] peeledElementIds)
        {
            if (MeshletEngine == null || Map?.Colors == null)
                return;

            Map.SetHiddenIndices(peeledElementIds);

            UpdateMeshletEngineElementMaskTexture(false);

            RequestRefresh(true);
        }

        public void ReverseBoxCut(ReverseCutBox oobb)
        {
            // A zero extent turns the reverse cut off.
            _clipState.ReverseCut = oobb.Extent == Vector3.Zero() ? (ReverseCutBox?)null : oobb;
            ProgressiveHandler.NotifyRenderables(_clipState);
            RequestRefresh(true);
        }


        public void SetIgnoreCutFilter(string descriptor)
        {
            if (MeshletEngine == null)
                return;

            if (!string.IsNullOrWhiteSpace(descriptor) && _secondaryContext.IsLoaded())
            {
                ProgressiveHandler.Overlay.AddPersistentMessage("Ignore filter is not supported in comparison mode due to insufficient GPU memory for an additional per-pixel mask. Ignore filter not set.");
            }

            Map.LoadColorMask(descriptor);
            UpdateMeshletEngineElementMaskTexture(false);

            RequestRefresh(true);
        }

        /// <summary>
        /// JS API: Performs clipping operation based on the arguments given.
        /// </summary>
        /// <param name="index">The clip plane index.</param>
        /// <param name="position"></param>
        /// <param name="direction">A zero direction removes the clip plane.</param>
        /// <param name="color">color of the clip plane end cap</param>
        [JsCallback]
        public void ChangeClipPlane(int index, Vector3 position, Vector3 direction, Vector3? color = null)
        {
            var changed = false;
            // A zero direction removes the plane with that index; any other direction adds or
            // replaces it.
            if (direction == Vector3.Zero())
            {
                changed = _clipState.RemoveByKey(index);
            }
            else
            {
                direction.Normalize();

                var clipper = new ShapeInstance();
                clipper.SetIndex(index);
                // The plane is stored with the negated normal and the position's distance along
                // the direction.
                clipper.SetShape(new Line3(-direction, position.Dot(direction)));

                // Yellow is the default end-cap color.
                var colValue = color == null ? new Vector3(1, 1, 0) : color.Value;
                clipper.SetScale(colValue);

                changed = _clipState.AddOrReplace(clipper);
            }

            if (changed)
            {
                ProgressiveHandler.NotifyRenderables(_clipState);
                RequestRefresh(true);
            }
        }


        /// <summary>
        /// Set a clip plane for measuring, with which Snap2D and LaserTrace2D interact.
        /// Passing a zero plane removes it.
        /// </summary>
        /// <param name="plane">the plane in internal engine space</param>
        /// <param name="color">the color of the plane</param>
        public void SetMeasuringPlane(Vector4D plane, Vector4D color)
        {
            if (plane == Vector4D.Zero())
            {
                _clipState.Cutter = null;
            }
            else
            {
                // Shifts the plane half of 1 cm along the normal and stores the full 1 cm as the
                // trace bias.
                var d = 0.01f; // 1 cm
                var clip = new ClipPlane();
                Vector3 normal = plane.XYZ;

                clip.NormalPlane = new Line3(normal.Normalize(), plane.W + d * 0.5f);
                clip.BiasAlongRayInWorldUnits = d;

                _clipState.Cutter = clip;
            }

            ProgressiveHandler.NotifyRenderables(_clipState);
            RequestRefresh(true);
        }

        /// <summary>
        /// Returns the axis-aligned bounding box of the model and point cloud, clipped by the current clip state.
        /// </summary>
        /// <returns></returns>
        public AppAABB BoundingBox(bool viewSpace)
        {
            // Starts inverted (min at +infinity, max at -infinity) so the first Extend sets real
            // bounds.
            var mhltBounds = new BoundingBox2(Vector3.PositiveInfinity(), Vector3.NegativeInfinity());
            BoundingBox2 meshBoundsResult = null;

            if (MeshletEngine?.IsActive() ?? false)
            {
                if (_meshletBoundingBoxCompute == null)
                    _meshletBoundingBoxCompute = new BoundingBoxRefiner();

                var meshlets = MeshletEngine.GetScene();
                var buffers = MeshletEngine.GetBuffers();
                meshBoundsResult = _meshletBoundingBoxCompute.Compute(meshlets, buffers);

                if (meshBoundsResult != null)
                {
                    mhltBounds.Extend(meshBoundsResult.Min);
                    mhltBounds.Extend(meshBoundsResult.Max);
                }
            }

            var pointCloudBounds = PointCloudRenderEngine?.GetSceneBounds();
            if(pointCloudBounds!=null)
            {
                mhltBounds.Extend(pointCloudBounds.Min);
                mhltBounds.Extend(pointCloudBounds.Max);
            }

            // Null when there is neither geometry nor a point cloud, or when clipping leaves
            // nothing.
            if (meshBoundsResult == null && pointCloudBounds==null)
                return null;

            var wall = _clipState.ClipGeometry(mhltBounds);

            if(!wall.IsValid())
                return null;

            return new AppAABB()
            {
                Min = wall.Min,
                Max = wall.Max
            };
        }

        /// <summary>
        /// Recreates a missing engine.
        /// 
        /// This is automatically called if js calls init and its missing.
        /// </summary>
        public void RestoreEngine()
        {
            // If the device session started just now, we do nothing
            if (DeviceSession.StartedAt.HasValue)
            {
                // Skips restoring within a second of a device start, to avoid a second rebuild
                // while the first is still settling.
                if ((DateTime.Now - DeviceSession.StartedAt.Value).TotalSeconds < 1.0)
                    return;
            }

            if (MeshletEngine == null)
            {
                ProgressiveHandler.RefreshDevice();

                // recreate the primitive meshes.
                PrimitiveMeshes = new PrimitiveMeshes();

                // The objects below hold resources of the old device, so they are dropped and
                // created again lazily.
                Map.heatmapModel = null;

                SetContext(null);

                _secondaryContext.Unload();

                _spacesManagerEdgeGrid = null;
                _snap2dCompute = null;
                _clashDetector = null;
                _meshletBoundingBoxCompute = null;
                _cutlineExtractor = null;
                _heightmapRenderer = null;
                _volumeCalculator = null;
            }
        }

        public string Screenshot(int screenshotWidth, int screenshotHeight)
        {
            if (MeshletEngine == null || GraphicsDevice.Device11 == null || Settings.Context == null)
                throw new CommandArgumentException("Meshlet engine must be initialized before calculating volume.");

            var b64 = Convert.ToBase64String(ProgressiveHandler.CaptureImage(screenshotWidth, screenshotHeight));
            return b64;
        }


        /// <summary>
        /// Sets the title bar areas with a default height of 32 pixels.
        /// </summary>
        /// <param name="left">width in pixels of the left section</param>
        /// <param name="middle">width in pixels of the middle section</param>
        /// <param name="right">width in pixels of the right section</param>
        public void SetTitleBarWidths(double left, double middle, double right, bool leftIsButton = true)
        {
            SetTitleBarSizes(32, left, middle, right, leftIsButton);
        }

        /// <summary>
        /// Sets the title bar areas that can be used to drag the window.
        /// </summary>
        /// <param name="height">height of the title bar</param>
        /// <param name="left">width in pixels of the left section</param>
        /// <param name="middle">width in pixels of the middle section</param>
        /// <param name="right">width in pixels of the right section</param>
        public void SetTitleBarSizes(double height, double left, double middle, double right, bool leftIsButton = true)
        {
            var handler = DragAreasUpdated;
            if (handler == null) return;

            handler(this, (height, new double[] { left, middle, right }, leftIsButton));
        }

        /// <summary>
        /// Sets spaces information. This does nothing if geometry isn't set.
        /// </summary>
        public void SetSpaces(List<SpaceOld> rooms, Vector4D colorBelow, Vector4D colorOutside)
        {
            if (MeshletEngine == null)
                return;

            RequestRefresh(true);
        }


        /// <summary>
        /// Hash of a list of spaces to see if they need to be recomputed or can be reused
        /// </summary>
        /// <param name="spaces"></param>
        /// <returns></returns>
        private string SpacesHashString(List<Space> spaces)
        {
            if (spaces == null)
                return string.Empty;

            var sb = new System.Text.StringBuilder();

            foreach (var space in spaces)
            {
                sb.Append(string.Format("clr={0}i={1}p={2}mine={3}maxe={4}", space.Color, space.Indices.Count, space.Positions.Count, space.MinElevation, space.MaxElevation));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Hash of a list of spaces without their colors
        /// </summary>
        /// <param name="spaces"></param>
        /// <returns></returns>
        private string SpacesHashStringNoColors(List<Space> spaces)
        {
            if (spaces == null)
                return string.Empty;

            var sb = new System.Text.StringBuilder();

            foreach (var space in spaces)
            {
                var bounds = new BoundingBox3();
                bounds.Expand(space.Positions);

                sb.Append(string.Format("clr={0}i={1}p={2}mine={3}maxe={4}", bounds, space.Indices.Count, space.Positions.Count, space.MinElevation, space.MaxElevation));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Applies a compressed per-element filter combination mask for 4D styling.
        /// </summary>
        /// <param name="colorMap"></param>
        /// <param name="colorMapWidth"></param>
        /// <param name="filterCombinationMaskBase64"></param>
        public void Set4DColorMap(uint[] colorMap, int colorMapWidth, string filterCombinationMaskBase64 = null)
        {
            if (filterCombinationMaskBase64 != null)
            {
                var filterCombinationMask = ValueRule.Decompress(Convert.FromBase64String(filterCombinationMaskBase64));

                var draw = 1;
                var selection = 15;

                // Data is 4 bytes per element; bytes 2 and 3 are overwritten with fixed draw and
                // selection values.
                for(int i=0; i < filterCombinationMask.Length; i+=4)
                {
                    filterCombinationMask[i + 2] = (byte)draw;
                    filterCombinationMask[i + 3] = (byte)selection;
                }
                
                Map.ApplyLoadedColors(filterCombinationMask);
                UpdateMeshletEngineElementMaskTexture(false);
            }
        }

        [JsCallback]
        public void SetTaskbarBadge(BadgeNotifier.BadgeType badgeType, int number)
        {
            BadgeNotifier.SetBadge(badgeType, number);
        }

        public void SendOnPipe(string pipeName, string data)
        {
            // Only pipes with this prefix may be used, and the pipe must already exist.
            if (!pipeName.StartsWith("BIMEU"))
                throw new ArgumentException("Only can communicate on a pipe prefixed BIMEU.", nameof(pipeName));
            // Mono on Unix keeps each pipe as a socket file CoreFxPipe_<name> in the temp folder.
            bool unix = Path.DirectorySeparatorChar == '/';
            var pipes = Directory.GetFiles(unix ? Path.GetTempPath() : @"\\.\pipe\");

            if (!pipes.Contains((unix ? Path.GetTempPath() + "CoreFxPipe_" : @"\\.\pipe\") + pipeName))
                throw new ArgumentException("Expected to find a pipe at [" + pipeName + "] but no files found of that type", nameof(pipeName));

            using (var pipeClient = new NamedPipeClientStream(".", pipeName, PipeDirection.Out))
            {
                // Wait 2 seconds for the other side to start up
                pipeClient.Connect(2000);

                using (var sw = new StreamWriter(pipeClient))
                {
                    sw.Write(data);
                }
            }
        }

        /// <summary>
        /// Grab element history data from the server.
        /// </summary>
        /// <param name="renderColor">the render color of the element you want to retrieve the element history for</param>
        /// <param name="buildingModelIds">optional filter so that only history for certain models may be returned.</param>
        /// <exception cref="ArgumentException">Thrown when no element filter is returned for the element</exception>
        /// <returns>A list of basic element history entries.</returns>
        public List<ElementHistoryEntry> GetElementHistory(int renderColor, List<int> buildingModelIds = null)
        {
            if (Settings.Context == null)
                return new List<ElementHistoryEntry>();

            _secondaryContext.ResolveContext(renderColor, out var buildingIndex, out var context);

            // Identify what model this element belongs to
            foreach (var modelToSearchFor in context.Models)
            {
                // IDs run from IDOffset to IDOffset + MaxID inclusive. An ID outside every model
                // returns an empty list.
                if (renderColor < modelToSearchFor.IDOffset)
                    continue;

                if (renderColor <= modelToSearchFor.IDOffset + modelToSearchFor.MaxID)
                {
                    var metaList = ClientFactory.CreateDefaultClient().ListElements(context.Handle, context.VersionHash, new List<int> { buildingIndex }, false);
                    if (metaList.Count == 0)
                        throw new ArgumentException("Expected to get back at least one element filter.");

                    return ElementSnapshot.GetElementHistory(modelToSearchFor, buildingModelIds, metaList[0].UniqueID);
                }
            }

            return new List<ElementHistoryEntry>();
        }

        /// <summary>
        /// Get a page of the compared element pairs.
        /// </summary>
        /// <param name="pageSize">The page size for results.</param>
        /// <param name="page">The page of results.</param>
        /// <returns>A comparison result listing.</returns>
        public ComparedElementsPage GetComparedElements(int pageSize, int page)
        {
            var cmp = _secondaryContext.bufferSet;

            if(cmp== null)
            {
                return new ComparedElementsPage()
                {
                    TotalRowCount = 0,
                    PrimaryVisibleElementCount = 0,
                    SecondaryVisibleElementCount = 0,
                    Rows = new List<ComparePair>(),
                    AddedCount = 0,
                    RemovedCount = 0,
                    GeometryChangedCount = 0,
                    PropertyChangedCount = 0,
                    UnchangedCount = 0,
                };
            }

            return cmp.BuildPage(Map.Colors, _secondaryContext.defaultFlags, pageSize, page);
        }

        /// <summary>
        /// Computes the closest points between two elements in the currently set context.
        /// </summary>
        /// <param name="elementA"></param>
        /// <param name="elementB"></param>
        /// <param name="timeoutSeconds"></param>
        /// <returns></returns>
        public ElementDistance ComputeElementDistance(int elementA, int elementB, float timeoutSeconds)
        {
            var mhlts = MeshletEngine.GetScene();
            try
            {
                var minPoints = _compareRenderManager.SolveWithTimeout(mhlts, elementA, elementB,
                    TimeSpan.FromSeconds((double)timeoutSeconds));

                return new ElementDistance()
                {
                    MinPointA = minPoints.Item1,
                    MinPointB = minPoints.Item2,
                };
            }
            catch (OperationCanceledException e)
            {
                throw new CompareTimeoutException("Compare distance timed out. Try decreasing the thoroughness or choosing a larger timeout.", e);
            }
        }


        /// <summary>
        /// Computes the deviation between two elements and optionally renders it
        /// </summary>
        /// <param name="elementA"></param>
        /// <param name="elementB"></param>
        /// <param name="maxDistance"></param>
        /// <param name="renderSettings">render settings, or null to only compute</param>
        /// <returns></returns>
        public double CompareElements(int elementA, int elementB, float maxDistance, float timeoutSeconds, ElementCompareRenderSettings renderSettings=null)
        {
            if (renderSettings != null)
            {
                // When rendering, the search distance is widened to cover the color range plus
                // 0.2.
                maxDistance = Math.Max(maxDistance, renderSettings.RangeMax + 0.2f);
            }


            var cmp = _secondaryContext.bufferSet;
            
            if(cmp != null)
            {
                // In comparison mode, an element that is out of range or has no geometry change
                // returns 0 without computing anything.
                if (elementA >= cmp.GetLength() || (cmp.GetFlags(elementA) & ElementSnapshot.ElementFlags.Geometry) != ElementSnapshot.ElementFlags.Geometry)
                {
                    return 0;
                }
            }


            _compareRenderManager.EnsureRenderer(_clipState);

            var mhlts = MeshletEngine.GetScene();

            double dist;
            try
            {
                dist = _compareRenderManager.ComputeDeviation(mhlts, elementA, elementB, maxDistance, renderSettings,
                    TimeSpan.FromSeconds((double)timeoutSeconds));
            }
            catch (OperationCanceledException e)
            {
                throw new CompareTimeoutException("Compare distance timed out. Try decreasing the thoroughness or choosing a larger timeout.", e);

            }

            if (renderSettings != null)
            {
                MeshletEngine.PushPickItem(_compareRenderManager.Renderer);
                RequestRefresh(true);
            }

            return dist;
        }

        /// <summary>
        /// Stops rendering the element comparison.
        /// </summary>
        public void ClearComparedElements()
        {
            if (MeshletEngine != null)
            {
                // Pops the top pick item. If it was the compare renderer it is replaced with null;
                // otherwise the item is not pushed back.
                var mm = MeshletEngine.PopPickItem();
                if (ReferenceEquals(mm, _compareRenderManager.Renderer))
                {
                    MeshletEngine.PushPickItem(null);
                    RequestRefresh(true);
                }
            }
        }


        /// <summary>
        /// gets a string of basic machine data for customer support
        /// </summary>
        public string GetMachineInfo()
        {
            return DiagnosticsReporter.CollectSystemInfo(false).BuildFingerprint();

        }

        List<HitInfo> RaytraceInternal(List<(Vector3, Vector3)> rays)
        {
            List<HitInfo> results = new List<HitInfo>();

            foreach (var Renderer in ProgressiveHandler.GetRenderables())
            {
                results.AddRange(Renderer.HitTest(rays, true, true, false));
            }

            return results;
        }

        void UpdateView()
        {
            RequestRefresh(true);
        }



        /// <summary>
        /// Getting the method name from an RPC callback.
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        public string GetCallbackMethodName(RpcCallback a)
        {
            return "Notification";
        }

        /// <summary>
        /// Converts an exception into an error callback.
        /// </summary>
        /// <returns></returns>
        public RpcCallback GetError(object exception)
        {
            Exception kss = exception as Exception;

            if (kss != null)
            {
                var baseMessages = ErrorReporter.ToErrorInfo(kss);
                // Context-version errors are not reported, because a client missing models is
                // expected.
                if(baseMessages.Error!=ErrorType.ContextVersionFail) // When the client is missing models, suppress these errors
                    DiagnosticsReporter.ReportAsync(kss.Message, kss, baseMessages.IsFatal);

                // If there's a possibility that we can heal the context, and we haven't done so already
                if (kss is TextureFile.DataLoadException && !string.IsNullOrEmpty(Settings.Instance.ProxyUrl) && !string.IsNullOrWhiteSpace(Settings.Instance.Auth)
                    && Settings.Instance.SiteRightID > 0 && !string.IsNullOrWhiteSpace(Settings.Instance.ContextHandle) && MeshletEngine != null)
                {
                    var client = new ViewRpcClient(Settings.Instance.Auth, Settings.Instance.SiteRightID, Settings.Instance.ProxyUrl);
                    var downloadStatusContext = client.GetResponse3DContext(Settings.Context.Handle, true, RenderCache.GetCacheVersion());
                    if (downloadStatusContext.State3D == Response3DContextReadinessEnum.Available)
                    {
                        RenderCache.CreateBatch(downloadStatusContext.Models, s_loadCancellation.Token, null);
                    }
                }

                var cbe = new CallbackError()
                {
                    Type = kss.GetType().Name,
                    Message = ErrorReporter.FlattenMessage(kss),
                    UserMessage = baseMessages.Message,
                    StackTrace = kss.StackTrace,
                    ErrorType = baseMessages.Error
                };

                return RpcCallback.Error(cbe);
            }
            else
            {
                return RpcCallback.Error(new CallbackError());
            }
        }

        /// <summary>
        /// Resets the engine state back to a blank slate.
        /// </summary>
        [JsCallback]
        public void Cleanup()
        {
            // Tile map and point cloud are cleared before SetContext, which then resets the rest.
            ProgressiveHandler.ResizeRenderTargets(0, 0, 0,0,0);
            SetTileMap(null, null, null, 1, null);
            SetPointCloud(null,null);
            _clipState = new ClipVolume();
            ProgressiveHandler.NotifyRenderables(_clipState);

            GoogleTileRenderEngine?.ClearTiles();

            SetContext(null);
        }
    }
}
