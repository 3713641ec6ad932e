using System;
using System.Collections.Generic;
using Desktop.Commands;
using Vortice.Direct3D11;

/// <summary>
/// The ground grid: lines on the plane y = 0 around the origin, drawn under the other renderables,
/// and the plane hit where a pick ray meets it (HitInfo.HitType.Grid, which Commands.Trace keeps only
/// when nothing else is hit).
/// </summary>
public sealed class MainRenderable : IRenderable2
{
	/// <summary>Shows the grid (and lets rays hit it).</summary>
	public static bool ShowGrid = true;

	/// <summary>Size of a grid cell in metres.</summary>
	public static int CellSize = 1;

	/// <summary>Number of cells from the origin to each edge of the grid.</summary>
	private const int HalfCells = 50;

	private readonly PrimitiveBatch lines = new PrimitiveBatch();

	private readonly ShaderHelper.ShadingEffect effect = new ShaderHelper.ShadingEffect
	{
		Tint = new Vector4(0.5f, 0.5f, 0.5f, 1f),
		Cull = CullMode.None,
		DepthFunc = ShaderHelper.DepthComparison.GreaterEqual,
		DepthWrite = false
	};

	private int gridCellSize;

	public MainRenderable()
	{
		lines.SetTopology(BufferKind.LineList);
	}

	public void SetFrameSize(int width, int height, int sampleCount)
	{
	}

	/// <summary>The grid is drawn in the first call of a frame; the foreground call only marks it finished.</summary>
	public void RenderFrame(bool foreground, ID3D11Texture2D target, ID3D11RenderTargetView targetView, RenderTargetSet renderTargets, ViewRenderer.RenderableState state)
	{
		if (foreground || state.isInitialized || !ShowGrid)
		{
			state.isInitialized = true;
			state.isQueued = true;
			return;
		}
		if (gridCellSize != CellSize)
		{
			BuildLines();
		}
		state.BindTargets();
		effect.Camera = RenderSettings.GetViewProjection();
		ShaderHelper.Render(lines, effect, BufferKind.LineList);
		state.isInitialized = true;
	}

	private void BuildLines()
	{
		gridCellSize = CellSize;
		float extent = HalfCells * gridCellSize;
		lines.ClearVertices();
		for (int i = -HalfCells; i <= HalfCells; i++)
		{
			float offset = i * gridCellSize;
			lines.AddVertex(offset, 0f, -extent);
			lines.AddVertex(offset, 0f, extent);
			lines.AddVertex(-extent, 0f, offset);
			lines.AddVertex(extent, 0f, offset);
		}
	}

	public bool IsSupported()
	{
		return false;
	}

	public void RenderUnsupported(ID3D11Texture2D target, ID3D11RenderTargetView targetView)
	{
		throw new InvalidOperationException();
	}

	public bool HasPendingPasses(ViewRenderer.RenderableState state)
	{
		return state.isQueued;
	}

	public void ApplySettings(ClipVolume clipVolume)
	{
	}

	public bool IsActive()
	{
		return ShowGrid;
	}

	/// <summary>
	/// One hit per ray that crosses the grid between its start and end. A one-sided test takes only
	/// rays coming down onto the grid.
	/// </summary>
	public List<HitInfo> HitTest(List<(Vector3, Vector3)> rays, bool doubleSided, bool allHits, bool singleRay)
	{
		List<HitInfo> hits = new List<HitInfo>();
		if (!ShowGrid)
		{
			return hits;
		}
		double extent = HalfCells * CellSize;
		for (int i = 0; i < rays.Count; i++)
		{
			(Vector3 start, Vector3 end) = rays[i];
			if ((start.Y < 0.0 && !doubleSided) || (start.Y < 0.0 == end.Y < 0.0))
			{
				continue;
			}
			Vector3 position = start + (end - start) * (start.Y / (start.Y - end.Y));
			if (Math.Abs(position.X) > extent || Math.Abs(position.Z) > extent)
			{
				continue;
			}
			position.Y = 0.0;
			hits.Add(new HitInfo
			{
				RayID = i,
				Position = position,
				Normal = new Vector3(0.0, 1.0, 0.0),
				Type = HitInfo.HitType.Grid
			});
		}
		return hits;
	}

	public void SetDebugOverlay(DebugOverlay overlay)
	{
	}
}
