using System;
using System.Collections.Generic;
using System.Threading;
using Desktop.Commands;
using Vortice.Direct3D;
using Vortice.Direct3D11;
using Xunit;

[Collection("GraphicsDevice")]
public class CompareTests : IDisposable
{
    private readonly GraphicsDevice device = new GraphicsDevice(0, null, DeviceCreationFlags.None, null, null, a => Vortice.Direct3D12.D3D12.IsSupported(a, FeatureLevel.Level_11_0));

    private readonly RenderSession session = new RenderSession();

    private readonly Containers scene = Containers.Create(new List<Containers.Triangle>
    {
        new Containers.Triangle("a", new Vector34(0, 0, 0), 0, null),
        new Containers.Triangle("b", new Vector34(2, 0, 0), 0, null),
    }, true);

    public void Dispose()
    {
        session.Dispose();
        scene.Dispose();
        device.Dispose();
    }

    [Fact]
    public void DeviationIsComputedAndItsPiecesHandedToTheComparePass()
    {
        var settings = new ElementCompareRenderSettings { RangeMin = 0, RangeMax = 1 };
        session.EnsureRenderer(new ClipVolume());

        // Without settings only the deviation is computed. The GPU wrote no distance: 0.
        Assert.Equal(0, session.ComputeDeviation(scene, 0, 1, 1.0, null, TimeSpan.FromMinutes(1)));

        // With settings the pass draws both sides into a target of the viewport's size and the
        // viewport's shaders are the ones extended to read it.
        GraphicsDevice.Context11.RSSetViewport(0, 0, 64, 32);
        var viewportShaders = RenderStates.CreateShaderSet(false);
        var bundle = new ShaderBundle { FjShaders = viewportShaders };
        Assert.Equal(0, session.ComputeDeviation(scene, 0, 1, 1.0, settings, TimeSpan.FromMinutes(1)));
        session.Renderer.Attach(bundle);
        session.Renderer.Detach(bundle);
        Assert.NotNull(bundle.FjShaders);
        Assert.NotSame(viewportShaders, bundle.FjShaders);
    }

    [Fact]
    public void DistanceWithNoPointInReachFindsNoPair()
    {
        // The stand-in GPU writes no geometry, so no point comes within the coarse estimate's reach.
        Assert.Throws<InvalidOperationException>(() => session.SolveWithTimeout(scene, 0, 1, TimeSpan.FromMinutes(1)));
    }

    [Fact]
    public void EveryStepStopsOnceTheTimeoutHasPassed()
    {
        var elapsed = new RenderSession.CancelableTimeout(TimeSpan.Zero);
        Assert.True(SpinWait.SpinUntil(elapsed.IsCancelled, 5000));
        using var live = new RenderSession.CancelableTimeout(TimeSpan.FromMinutes(1));
        using var pipeline = new PipelineState();
        using var tessellator = new GpuTessellator();
        using var projection = new ProjectionState();
        using var pair = pipeline.ExtractElementPair(scene, 0, 1, live);
        using var pieces = tessellator.TessellateSide(pair.First, 0.1f, pair.Second.material, live);

        Assert.Throws<OperationCanceledException>(() => pipeline.ExtractElementPair(scene, 0, 1, elapsed));
        Assert.Throws<OperationCanceledException>(() => tessellator.TessellateSide(pair.First, 0.1f, pair.Second.material, elapsed));
        Assert.Throws<OperationCanceledException>(() => projection.mlt(pieces, pair.Second, 1.0, elapsed));
        Assert.Throws<OperationCanceledException>(() => projection.ComputeVertexDistances(pieces, pair.Second, 1.0, elapsed));
    }
}
