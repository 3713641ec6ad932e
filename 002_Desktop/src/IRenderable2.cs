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
	/// checkOnly false draws the next part of the frame into target; true only updates the state's
	/// flags (ViewRenderer calls every renderable with false, then with true).
	/// </summary>
	void RenderFrame(bool checkOnly, ID3D11Texture2D target, ID3D11RenderTargetView targetView, RenderTargetSet renderTargets, ViewRenderer.RenderableState state);

	/// <summary>True when this renderable composes the whole picture itself (RenderUnsupported).</summary>
	bool IsSupported();

	void RenderUnsupported(ID3D11Texture2D target, ID3D11RenderTargetView targetView);

	bool HasPendingPasses(ViewRenderer.RenderableState state);

	void ApplySettings(ClipVolume clipVolume);

	bool IsActive();

	List<HitInfo> HitTest(List<(Vector3, Vector3)> rays, bool doubleSided, bool allHits, bool singleRay);

	void SetDebugOverlay(DebugOverlay overlay);
}
