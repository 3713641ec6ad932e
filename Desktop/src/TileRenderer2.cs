/*
 * Draws streamed tiles through Direct3D 11 and owns the TileLoader that supplies them. BeginBuild
 * resets the shared file cache, reads a GIS transform through the default client and starts a
 * loader for a new origin. RenderFrame, under the loader's lock, takes changed tiles and draws
 * them over several calls, resuming at the view state's frameCount until the triangle budget in
 * sortKey runs out, then marks the pass done and posts statistics to the debug overlay. ClearTiles
 * drops everything, and RenderFrame calls it once more than twenty seconds have passed since
 * MarkBuildFinished with no build running.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Vortice.Direct3D11;

public sealed partial class TileRenderer2 : IRenderable2
{
	public enum VertexStage
	{
		Default2,
		VSClipCull4
	}

	public enum PixelStage
	{
		Default2,
		PS_Clip6,
		PS_ReverseBoxCut
	}

	public enum ComputeStage
	{
		CSRayResultCollapse,
		CSTrace
	}

	private struct DepthEntry
	{
		public Vector34 Tile;

		public float Depth;
	}

	/// <summary>
	/// Size fixes the layout at 784 bytes, a multiple of 16 as Direct3D 11 constant buffers
	/// require; Marshal.SizeOf returns this size to create ConstantBuffer.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 16, Size = 784)]
	public struct ConstantData
	{
		public CameraBuffer ViewMatrix;

		public CameraBuffer ProjectionMatrix;

		public PathBuilder Light;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 16, Size = 112)]
	private struct ComputeParams
	{
		public Vector34 Bounds;

		public float Scale;

		public Vector4 Transform;

		public CameraBuffer Offset;

		public int GroupCountX;

		public int GroupCountY;

		public int GroupCountZ;

		public int Flags;
	}

	private ClipVolume clipVolume;

	private DebugOverlay debugOverlay;

	private Vector3 tileOrigin;

	private TileLoader tileLoader;

	public bool IsBuilding;

	private DateTime buildFinishedTime;

	internal List<TileLoader.TileEntry> PendingTiles;

	internal ShaderLibrary<VertexStage, PixelStage, ComputeStage> ShaderSet;

	protected ID3D11Buffer ConstantBuffer;

	protected ID3D11SamplerState SamplerState;

	private ID3D11RasterizerState rasterizerState;

	private ID3D11DepthStencilState depthStencilState;

	private ID3D11BlendState blendState;

	private int triangleCount;

	private int drawCount;

	private int geometryMemory;

	private int textureMemory;

	private TilesetSession session;

	public TileRenderer2()
	{
		clipVolume = new ClipVolume();
		// MaxValue keeps the twenty-second clear in RenderFrame from firing until
		// MarkBuildFinished stores a real time.
		buildFinishedTime = DateTime.MaxValue;
		PendingTiles = new List<TileLoader.TileEntry>();
		session = new TilesetSession();
		ShaderSet = CreateShaderSet();
		ID3D11Device2 device = GraphicsDevice.Device11;
		RasterizerDescription rasterizerDescription;
		DepthStencilDescription depthStencilDescription;
		ConstantData constants;
		constants = default(ConstantData);
		// Default usage without CPU access means the buffer cannot be mapped, so it is refilled
		// through UpdateConstantBuffer before each draw.
		BufferDescription bufferDescription = new BufferDescription(Marshal.SizeOf<ConstantData>(constants), BindFlags.ConstantBuffer, ResourceUsage.Default, CpuAccessFlags.None, ResourceOptionFlags.None, 0);
		ConstantBuffer = device.CreateBuffer(ref bufferDescription);
		SamplerState = GraphicsDevice.Device11.CreateSamplerState(new SamplerDescription
		{
			AddressU = TextureAddressMode.Clamp,
			AddressV = TextureAddressMode.Clamp,
			AddressW = TextureAddressMode.Clamp,
			Filter = Filter.MinMagLinearMipPoint,
			MinLOD = 0f,
			MaxLOD = 3f
		});
		rasterizerDescription = new RasterizerDescription
		{
			CullMode = CullMode.Back,
			DepthBias = 0,
			DepthBiasClamp = 0f,
			FillMode = FillMode.Solid,
			AntialiasedLineEnable = false,
			DepthClipEnable = true,
			FrontCounterClockwise = true,
			MultisampleEnable = true,
			ScissorEnable = false,
			SlopeScaledDepthBias = 0f
		};
		rasterizerState = GraphicsDevice.Device11.CreateRasterizerState(rasterizerDescription);
		depthStencilDescription = new DepthStencilDescription
		{
			DepthFunc = ComparisonFunction.GreaterEqual,
			DepthWriteMask = DepthWriteMask.All,
			DepthEnable = true,
			StencilEnable = false,
			StencilReadMask = byte.MaxValue,
			StencilWriteMask = byte.MaxValue
		};
		depthStencilState = GraphicsDevice.Device11.CreateDepthStencilState(depthStencilDescription);
	}

	private static FileCache fileCache = new FileCache(Path.Combine(AppState.GetDataFolder(), StringResolver.GetString(1490390836)));

	bool IRenderable2.IsSupported()
	{
		return false;
	}

	public bool HasPendingPasses(ViewRenderer.RenderableState state)
	{
		return state.isQueued;
	}

	bool IRenderable2.IsActive()
	{
		return false;
	}

	public void ApplySettings(ClipVolume clip)
	{
		clipVolume = clip;
	}

	/// <summary>
	/// The camera position is the inverse view matrix applied to the point (0, 0, 0, 1); its axes
	/// are then reordered with Z negated and tileOrigin added, so a camera at (10, 5, 20) with
	/// tileOrigin (100, 200, 300) gives (110, -20 - 300 = -320, 5 + 200 = 205).
	/// </summary>
	private Vector3 GetCameraPosition()
	{
		Vector4D origin = new Vector4D(0.0, 0.0, 0.0, 1.0);
		Vector4D transformed = RenderSettings.GetInverseViewMatrix().Transform(origin);
		Vector3 position = transformed.XYZ;
		return new Vector3(position.X + tileOrigin.X, 0.0 - position.Z - tileOrigin.Z, position.Y + tileOrigin.Y);
	}

	public List<TileLoader.TileEntry> GetTileList()
	{
		if (tileLoader != null)
		{
			return tileLoader.GetPendingTiles();
		}
		return new List<TileLoader.TileEntry>();
	}

	void IRenderable2.RenderFrame(bool skipDraw, ID3D11Texture2D target, ID3D11RenderTargetView targetView, RenderTargetSet targets, ViewRenderer.RenderableState state)
	{
		lock (tileLoader?.SyncRoot ?? new object())
		{
			if (!IsBuilding)
			{
				// With MarkBuildFinished at time t, a frame at t + 21 s gives t + 1 s, which is
				// later than t, and clears; a frame at t + 20 s gives exactly t and does not.
				DateTime now = DateTime.Now;
				if (now.AddSeconds(-20.0) > buildFinishedTime)
				{
					ClearTiles();
				}
			}
			// Outside a build the state is marked done; with the checks below, drawing happens
			// only while a build runs and the state is neither initialized nor queued.
			if (!IsBuilding)
			{
				state.isInitialized = true;
				state.isQueued = true;
			}
			if (state.isInitialized && !state.isQueued)
			{
				state.isQueued = true;
			}
			if (skipDraw || state.isQueued)
			{
				return;
			}
			if (!state.isQueued || state.frameCount == 0)
			{
				// New tiles restart the pass at index 0.
				List<TileLoader.TileEntry> changedTiles = tileLoader?.TakeChangedTiles();
				if (changedTiles != null)
				{
					PendingTiles = changedTiles;
					state.frameCount = 0;
				}
				tileLoader.Offset = GetCameraPosition();
			}
			// -1 marks a pass that has visited every tile; it holds until changed tiles reset
			// frameCount to 0.
			if (state.frameCount < 0)
			{
				return;
			}
			if (state.frameCount == 0)
			{
				geometryMemory = 0;
				textureMemory = 0;
				drawCount = 0;
				triangleCount = 0;
			}
			Frustum frustum = new Frustum();
			frustum.SetFrustum(RenderSettings.GetProjectionMatrix());
			frustum.LookAt(RenderSettings.GetViewMatrix());
			ConstantData constants = default(ConstantData);
			bool box = clipVolume.PlaneCount() > 1;
			ValueTuple<PathBuilder, ClipMode> clip = clipVolume.ComputeClip(true, RenderSettings.GetClipTransform());
			constants.Light = clip.Item1;
			ClipMode mode = clip.Item2;
			List<Line3> planes = clipVolume.ToPlanes();
			GraphicsDevice.Context11.OMSetRenderTargets(targetView, targets.GetDepthView());
			GraphicsDevice.Context11.RSSetViewport(0f, 0f, (float)target.Description.Width, (float)target.Description.Height, 0f, 1f);
			// The clip-and-cull vertex shader is used only for a box (more than one plane) in
			// Normal mode; the pixel shader is PS_ReverseBoxCut for ReverseBox, else PS_Clip6 for
			// a box, else Default2.
			GraphicsDevice.Context11.VSSetShader(ShaderSet.GetVertexShader((!box || mode != ClipMode.Normal) ? VertexStage.Default2 : VertexStage.VSClipCull4));
			GraphicsDevice.Context11.PSSetShader(ShaderSet.GetPixelShader((mode == ClipMode.ReverseBox) ? PixelStage.PS_ReverseBoxCut : (box ? PixelStage.PS_Clip6 : PixelStage.Default2)));
			GraphicsDevice.Context11.VSSetConstantBuffer(0, ConstantBuffer);
			GraphicsDevice.Context11.PSSetSampler(0, SamplerState);
			GraphicsDevice.Context11.PSSetConstantBuffer(0, ConstantBuffer);
			GraphicsDevice.Context11.OMSetBlendState(blendState);
			GraphicsDevice.Context11.OMSetDepthStencilState(depthStencilState, 0);
			GraphicsDevice.Context11.RSSetState(rasterizerState);
			Matrix4x4 viewProjection = RenderSettings.GetViewMatrix() * RenderSettings.GetProjectionMatrix();
			ShaderInputSignature signature = ShaderSet.GetInputSignature(VertexStage.Default2);
			// sortKey acts as a triangle budget checked only between tiles: with 1000 left, a tile
			// drawing 600 leaves 400, the next drawing 700 leaves -300, and the loop stops before
			// the third tile, leaving frameCount at 2 as the resume point.
			for (int tileIndex = state.frameCount; tileIndex < PendingTiles.Count; tileIndex++)
			{
				if (state.sortKey < 0)
				{
					break;
				}
				// Advanced before drawing, so a tile is always drawn whole and the resume point
				// lies after it even when the budget runs out inside it.
				state.frameCount = tileIndex + 1;
				foreach (TileLoader.TileGroup group in PendingTiles[tileIndex].Groups)
				{
					textureMemory += Geometry.ScaleSize((int)group.resource.GetSize().X, (int)group.resource.GetSize().Y);
					foreach (TileLoader.TileDrawItem item in group.batches)
					{
						// isLoaded serves as a cull flag here, where true means skip; the frustum
						// sets it for boxes wholly outside, and clip planes are tested only for
						// batches the frustum kept.
						item.isLoaded = frustum.ClassifyBox(item.corners) == Frustum.Containment.Outside;
						if (!item.isLoaded && planes.Count > 0)
						{
							for (int planeIndex = 0; planeIndex < planes.Count; planeIndex++)
							{
								Line3 plane = planes[planeIndex];
								// This is the corner farthest along the plane direction; if even
								// it lies on the negative side, the whole box does.
								Vector3 corner = new Vector3((plane.Direction().X > 0.0) ? item.corners.Max.X : item.corners.Min.X, (plane.Direction().Y > 0.0) ? item.corners.Max.Y : item.corners.Min.Y, (plane.Direction().Z > 0.0) ? item.corners.Max.Z : item.corners.Min.Z);
								// With ReverseCut set, planes from index 2 on can only clear the
								// flag, keeping the batch culled only if it is behind them too;
								// the other planes can only set it, so the outcome depends on
								// plane order.
								if (clipVolume.ReverseCut.HasValue && planeIndex > 1)
								{
									item.isLoaded &= plane.Direction().Dot(corner) + plane.offset < 0.0;
								}
								else
								{
									item.isLoaded |= plane.Direction().Dot(corner) + plane.offset < 0.0;
								}
							}
						}
						if (item.isLoaded)
						{
							continue;
						}
						state.sortKey -= item.gpuBuffer.GetTriangleCount();
						constants.ProjectionMatrix = new CameraBuffer(item.worldTransform * RenderSettings.GetViewMatrix());
						constants.ViewMatrix = new CameraBuffer(item.worldTransform * viewProjection);
						ShaderHelper.UpdateConstantBuffer(GraphicsDevice.Context11, ConstantBuffer, constants);
						GraphicsDevice.Context11.PSSetShaderResource(0, item.resource.GetShaderResourceView());
						item.gpuBuffer.Draw(signature, GraphicsDevice.Context11);
						drawCount++;
						triangleCount += item.gpuBuffer.GetTriangleCount();
						// Summed per batch with integer division: 100 vertices and 50 triangles
						// give (800 + 300) / 1024 = 1, and a smaller batch adds 0.
						geometryMemory += (item.gpuBuffer.GetVertexCount() * 8 + item.gpuBuffer.GetTriangleCount() * 6) / 1024;
					}
				}
			}
			// True once the last tile is visited, or at once for an empty PendingTiles; the
			// statistics line is added only when an overlay is set.
			if (state.frameCount == PendingTiles.Count)
			{
				state.frameCount = -1;
				state.isInitialized = true;
				state.isQueued = true;
				DebugOverlay overlay = debugOverlay;
				if (overlay == null)
				{
					return;
				}
				string[] parts = new string[8];
				parts[0] = StringResolver.GetString(1490390722);
				parts[1] = (triangleCount / 1000).ToString();
				parts[2] = StringResolver.GetString(1490410378);
				parts[3] = drawCount.ToString();
				parts[4] = StringResolver.GetString(1490390759);
				parts[5] = (geometryMemory / 1024).ToString();
				parts[6] = StringResolver.GetString(1490390775);
				parts[7] = (textureMemory / 1024).ToString();
				overlay.FrameStats.Add(string.Concat(parts));
			}
		}
	}

	void IRenderable2.SetFrameSize(int width, int height, int sampleCount)
	{
	}

	void IRenderable2.SetDebugOverlay(DebugOverlay overlay)
	{
		debugOverlay = overlay;
	}

	public static ShaderLibrary<VertexStage, PixelStage, ComputeStage> CreateShaderSet()
	{
		return new ShaderLibrary<VertexStage, PixelStage, ComputeStage>(GraphicsDevice.Device11, StringResolver.GetString(1490390665), StringResolver.GetString(1490390706), StringResolver.GetString(1490419578), null, new ShaderMacro2[] { TokenSet.PrimaryToken, CommonShaderMacros.Standard });
	}

	/// <summary>
	/// Releases each entry's resources before the list is emptied and the loader is disposed, and
	/// ends any build.
	/// </summary>
	public void ClearTiles()
	{
		foreach (TileLoader.TileEntry item in PendingTiles)
		{
			item.ReleaseResources();
		}
		PendingTiles.Clear();
		ResourceHelper.SafeDispose(ref tileLoader);
		IsBuilding = false;
	}

	public void MarkBuildFinished()
	{
		buildFinishedTime = DateTime.Now;
		IsBuilding = false;
	}

	public void BeginBuild(Containers containers, TaskCuller.BucketBuffers buffers, HeightmapRenderer index, Vector3 origin, Action onComplete)
	{
		// The same origin with a live loader only resumes building, keeping the loader and its
		// tiles.
		if (tileLoader != null && tileOrigin == origin)
		{
			IsBuilding = true;
			return;
		}
		ClearTiles();
		tileOrigin = origin;
		BoundingBox2 bounds = containers.GetRoot().Bounds;
		Float2 extent = (bounds.Max.XZ - bounds.Min.XZ).ToFloatPoint();
		// Cells are 175 units on each side with one extra per axis: an extent of 400 by 100 gives
		// 2 + 1 = 3 by 0 + 1 = 1 cells.
		System.Drawing.Size size = new System.Drawing.Size((int)(extent.X / 175.0) + 1, (int)(extent.Y / 175.0) + 1);
		VisibilityGrid grid = new VisibilityGrid(containers, index, size, new Float2(175f, 175f), buffers);
		string transform = null;
		// Any failure while reading the transform is swallowed and leaves it null, so it ends in
		// the exception below.
		try
		{
			Desktop.RPC.Response3DContext context = Desktop.Settings.Context;
			bool hasBuilding;
			if (context == null)
			{
				hasBuilding = false;
			}
			else
			{
				int? buildingID = context.BuildingID;
				hasBuilding = buildingID.HasValue;
			}
			if (hasBuilding)
			{
				int buildingTransformID = ClientFactory.CreateDefaultClient().GetBuildingById(Desktop.Settings.Context.BuildingID.Value).BuildingTransformID;
				transform = ClientFactory.CreateDefaultClient().GetBuildingTransform(buildingTransformID).GISTransform;
			}
			else
			{
				transform = ClientFactory.CreateDefaultClient().ListBuildingTransforms(Desktop.Settings.Instance.SiteID)[0].GISTransform;
			}
		}
		catch
		{
		}
		if (string.IsNullOrEmpty(transform))
		{
			// By the time this throws, ClearTiles has run and tileOrigin holds the new origin, yet
			// no loader has been created for it.
			throw new InvalidOperationException(StringResolver.GetString(1490390627));
		}
		// The shared file cache is reset before a loader for the new origin is created. The build
		// runs once the loader stands (its constructor throws on a transform it cannot read).
		fileCache.Reset();
		tileLoader = new TileLoader(this, bounds, onComplete, transform, origin, fileCache, session, grid, GetCameraPosition());
		IsBuilding = true;
	}
}
