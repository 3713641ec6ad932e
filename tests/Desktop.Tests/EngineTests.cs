using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Desktop.Commands;
using Xunit;

[Collection("Settings")]
public class EngineTests : IDisposable
{
    private readonly Form form = new Form { ClientSize = new System.Drawing.Size(64, 48) };
    private readonly Panel host = new Panel { Dock = DockStyle.Fill };
    private readonly ViewRenderer view;

    public EngineTests()
    {
        Desktop.Settings.Instance = new Desktop.Settings();
        form.Controls.Add(host);
        form.CreateControl();
        view = new ViewRenderer(host);
        view.CreateDevice(null);
        view.InitializeWindow();
        RenderSettings.SetView(Matrix4x4.Translation(new Vector3(0, -2, -10)));
        RenderSettings.SetProjection(MatrixMath.CreatePerspective(1.0, 1.0, 0.1, 1000));
        view.ResizeRenderTargets(32, 24, 0, 0, host.Width);
    }

    public void Dispose()
    {
        view.ReleaseResources();
        form.Dispose();
    }

    [Fact]
    public void RenderablesAreBuiltAndAFrameDrawsTheSceneToTheEnd()
    {
        Assert.Equal(new[] { typeof(TileRenderer2), typeof(MainRenderable), typeof(CloudRenderer), typeof(ViewportRenderer) }, view.GetRenderables().Select(r => r.GetType()));
        ViewportRenderer viewport = view.FindRenderable<ViewportRenderer>();
        viewport.AttachScene(Containers.Create(new List<Containers.Triangle> { new Containers.Triangle("a", new Vector34(0, 0, 0), 0, 1), new Containers.Triangle("b", new Vector34(4, 0, 0), 0, 1) }, true));
        viewport.SetResourceCounter(new ProviderSet());

        // The stand-in's culler counts nothing, so every pass of the scene ends within the first
        // frame and no further frame is asked for; a selected renderable starts over.
        Assert.False(view.DrawFrame(true));
        view.SelectRenderable(viewport);
        Assert.False(view.DrawFrame(false));
        Assert.Contains(view.Overlay.FrameStats, line => line.StartsWith(StringResolver.GetString(1490372054)));
    }

    [Fact]
    public void CaptureIsTheRequestedSizeInTheClearColour()
    {
        view.DrawFrame(true);
        byte[] image = view.CaptureImage(20, 10);

        Assert.Equal(20 * 10 * 4, image.Length);
        byte[] clear = { 184, 209, 242, 255 };
        for (int i = 0; i < image.Length; i += 4)
            Assert.Equal(clear, image.Skip(i).Take(4));
    }

    [Fact]
    public void TheSceneIsPickedOnTheDeviceAndTheGridOnTheCpu()
    {
        ViewportRenderer viewport = view.FindRenderable<ViewportRenderer>();
        viewport.AttachScene(Containers.Create(new List<Containers.Triangle> { new Containers.Triangle("a", new Vector34(2, 0, 3), 0, 1) }, true));
        // The stand-in runs no picking kernel, so the scene reports no hit; the grid is hit on the CPU.
        var rays = new List<(Vector3, Vector3)> { (new Vector3(2, 10, 3), new Vector3(2, -10, 3)), (new Vector3(2, 10, 3), new Vector3(2, 5, 3)), (new Vector3(1, -4, 1), new Vector3(1, 4, 1)) };
        List<HitInfo> hits = view.GetRenderables().SelectMany(r => r.HitTest(rays, false, false, false)).ToList();

        HitInfo hit = Assert.Single(hits);
        Assert.Equal(HitInfo.HitType.Grid, hit.Type);
        Assert.Equal(0, hit.RayID);
        Assert.Equal(new Vector3(2, 0, 3), hit.Position);
        // From below the grid is hit only when both sides count.
        Assert.Equal(2, view.GetRenderables().SelectMany(r => r.HitTest(rays, true, false, false)).Count());
    }
}
