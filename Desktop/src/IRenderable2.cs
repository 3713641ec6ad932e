using System.Collections.Generic;
using Desktop.Commands;
using Vortice.Direct3D11;

/// <summary>
/// One layer of the picture ViewRenderer composes: the BIM meshlets, point clouds, 3D map tiles and
/// the ground grid. The state's isQueued flag is the renderable's "finished" mark; HasPendingPasses
/// reports it.
/// </summary>
public interface IRenderable2
{
	void SetFrameSize(int width, int height, int sampleCount);

	/// <summary>
	/// ViewRenderer calls every renderable twice a frame: first (foreground false) to draw its next
	/// part into target, then (true) for the foreground, where the viewport draws its see-through
	/// items and the others only update the state's flags.
	/// </summary>
	void RenderFrame(bool foreground, ID3D11Texture2D target, ID3D11RenderTargetView targetView, RenderTargetSet renderTargets, ViewRenderer.RenderableState state);

	/// <summary>True when this renderable composes the whole picture itself (RenderUnsupported).</summary>
	bool IsSupported();

	void RenderUnsupported(ID3D11Texture2D target, ID3D11RenderTargetView targetView);

	bool HasPendingPasses(ViewRenderer.RenderableState state);

	void ApplySettings(ClipVolume clipVolume);

	bool IsActive();

	List<HitInfo> HitTest(List<(Vector3, Vector3)> rays, bool doubleSided, bool allHits, bool singleRay);

	void SetDebugOverlay(DebugOverlay overlay);
}
