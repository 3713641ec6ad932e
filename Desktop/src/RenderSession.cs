/*
 * Runs GPU-side geometry queries on elements of a Containers set: closest points under a timeout,
 * sampling of one element's side, and the largest mutual deviation between two elements. Each
 * query first calls EnsureResources, extracts elements through PipelineState, tessellates them
 * with GpuTessellator and measures them with ProjectionState, ComputeBuffer or
 * ShaderProgramHolder, all under one CancelableTimeout. The helper objects are tied to the current
 * Device11 and are rebuilt when it changes. Renderer is created separately by EnsureRenderer and
 * receives the deviation buffers when render settings are given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Vortice.Direct3D11;

public sealed class RenderSession : IDisposable
{
    public CompareRenderPass Renderer;
    private ID3D11Device device;
    private PipelineState pipeline;
    private GpuTessellator tessellator;
    private ComputeBuffer computeBuffer;
    private ProjectionState projection;
    private ShaderProgramHolder shaderProgram;

    public void EnsureRenderer(ClipVolume volume)
    {
        // The renderer is created only once; later calls with a different volume keep the first
        // one.
        if (Renderer is null)
            Renderer = new CompareRenderPass(volume);
    }

    public static void ReleaseShared(ShaderLibrary<RenderStates.VertexShaderKind, RenderStates.PixelShaderKind, WinDX.DXUtils.EmptyEnum> library)
    {
        // Static per-type calls; only WrapShader is given the library.
        CompareRenderPass.WrapShader(library);
        PipelineState.qko();
        GpuTessellator.WarmUp();
        ComputeBuffer.PrepareKernel();
        ProjectionState.mls();
        ShaderProgramHolder.Preload();
        ResourceCache2.hhm();
    }

    private void EnsureResources()
    {
        // Reference comparison against the global device; a different device gets a fresh set of
        // helper instances.
        if (device == GraphicsDevice.Device11)
            return;
        pipeline = new PipelineState();
        tessellator = new GpuTessellator();
        computeBuffer = new ComputeBuffer();
        projection = new ProjectionState();
        shaderProgram = new ShaderProgramHolder();
        device = GraphicsDevice.Device11;
    }

    public void Dispose()
    {
        // Null-conditional calls, because the helpers exist only after a query and Renderer only
        // after EnsureRenderer; ComputeBuffer is freed through Release.
        Renderer?.Dispose();
        pipeline?.Dispose();
        tessellator?.Dispose();
        computeBuffer?.Release();
        projection?.Dispose();
        shaderProgram?.Dispose();
    }

    public (Vector3, Vector3) SolveWithTimeout(Containers containers, int first, int second, TimeSpan timeout)
    {
        EnsureResources();
        RenderSession.CancelableTimeout cancel = new RenderSession.CancelableTimeout(timeout);
        try
        {
            using DisposablePair pair = pipeline.ExtractElementPair(containers, first, second, cancel);
            (double, double) estimate = computeBuffer.oub(pair.First, pair.Second, cancel.Options);
            // The coarse step is a tenth of the first estimate, with a floor of 0.1: an estimate
            // of 5 gives 0.5, and an estimate of 0.5 gives 0.1.
            float step = (float)Math.Max(estimate.Item1 / 10.0, 0.1);
            // Whichever element the Volume comparison ranks higher is moved to second place. The
            // swapped flag later restores the caller's order.
            bool swapped = pair.First.material.Volume() > pair.Second.material.Volume();
            if (swapped)
                (pair.First, pair.Second) = (pair.Second, pair.First);

            // The second element's material box is scaled by the second estimate, which is also
            // the distance limit passed to mlt.
            BoundingBox2 bounds = pair.Second.material.Scaled(estimate.Item2);
            (Vector3, Vector3) closest;
            using (var pieces = tessellator.TessellateSide(pair.First, step, bounds, cancel))
            {
                var found = projection.mlt(pieces, pair.Second, estimate.Item2, cancel).Value;
                // Swaps the result back so the points follow the caller's first and second order.
                closest = swapped ? (found.Item2, found.Item1) : found;
            }

            double distance = closest.Item1.Distance(closest.Item2);
            // Refinement runs only for distances between 0.0005 and 0.3. It uses a cube of
            // ±distance around the second point, a 0.001 step and a limit of distance + 0.01; a
            // distance of 0.1 gives a 0.2-wide cube and a 0.11 limit. Any exception here,
            // including cancellation, is swallowed and the coarse result is kept.
            if (distance > 0.0005 && distance < 0.3)
            {
                Vector3 margin = new Vector3(distance, distance, distance);
                bounds = new BoundingBox2(closest.Item2 - margin, closest.Item2 + margin);
                try
                {
                    using var refinedPieces = tessellator.TessellateSide(pair.First, 1E-3f, bounds, cancel);
                    var refined = projection.mlt(refinedPieces, pair.Second, distance + 0.01, cancel).Value;
                    closest = swapped ? (refined.Item2, refined.Item1) : refined;
                }
                catch { }
            }
            return closest;
        }
        finally
        {
            // Disposes the token source on every exit, including when extraction or the search
            // throws.
            cancel.Dispose();
        }
    }

    public List<GpuBufferSet> SampleCurve(Containers containers, int index, float step)
    {
        EnsureResources();
        // Fixed one-second budget. The bounds are the element's own material box, so the whole
        // side is sampled.
        RenderSession.CancelableTimeout cancel = new RenderSession.CancelableTimeout(TimeSpan.FromSeconds(1.0));
        using GpuBufferSet2 buffers = pipeline.ExtractElement(containers, index, cancel);
        BoundingBox2 bounds = buffers.material;
        return tessellator.TessellateSide(buffers, step, bounds, cancel);
    }

    public double ComputeDeviation(Containers containers, int first, int second, double maxDistance, Desktop.Commands.ElementCompareRenderSettings settings, TimeSpan timeout)
    {
        EnsureResources();
        RenderSession.CancelableTimeout cancel = new RenderSession.CancelableTimeout(timeout);
        bool ownsResults = true;
        DisposablePair pair = null;
        ResourceHolder tessellation = null;
        Collection<UintGpuBuffer> primaryDeviation = null, secondaryDeviation = null;
        try
        {
            pair = pipeline.ExtractElementPair(containers, first, second, cancel);
            tessellation = tessellator.TessellatePair(pair, 0.1f, maxDistance, cancel);
            primaryDeviation = projection.ComputeVertexDistances(tessellation.PrimaryIndex, pair.Second, maxDistance, cancel);
            secondaryDeviation = projection.ComputeVertexDistances(tessellation.SecondaryIndex, pair.First, maxDistance, cancel);
            // Takes the maximum over per-vertex distances measured in both directions, so swapping
            // first and second gives the same value.
            double deviation = shaderProgram.GetMaxDistance(primaryDeviation.Concat(secondaryDeviation), cancel.Options);
            if (settings != null)
            {
                Collection<BufferPair> primaryPairs = new Collection<BufferPair>(tessellation.PrimaryIndex.Zip(primaryDeviation, (buffer, values) => new BufferPair(buffer, values)));
                Collection<BufferPair> secondaryPairs = new Collection<BufferPair>(tessellation.SecondaryIndex.Zip(secondaryDeviation, (buffer, values) => new BufferPair(buffer, values)));
                // Renderer must already exist through EnsureRenderer, since it is dereferenced
                // without a check. It takes over the buffers, and clearing ownsResults stops the
                // finally block from disposing them.
                Renderer.Configure(primaryPairs, first, secondaryPairs, second, settings);
                ownsResults = false;
            }
            return deviation;
        }
        finally
        {
            cancel.Dispose();
            // The pair is always disposed. Tessellation and distance buffers are disposed only
            // when they were not handed to Renderer, including when an exception occurs.
            pair?.Dispose();
            if (ownsResults)
            {
                tessellation?.Dispose();
                primaryDeviation?.Dispose();
                secondaryDeviation?.Dispose();
            }
        }
    }

    public sealed class CancelableTimeout : IDisposable
    {
        /// <summary>
        /// The token source starts counting at construction, so the timeout runs from when this
        /// object is created; each instance passes its own SolverOptions to the compute calls.
        /// </summary>
        public readonly CancellationTokenSource timeoutSource;
        public readonly SolverOptions Options = new SolverOptions();
        public CancelableTimeout(TimeSpan timeout) => timeoutSource = new CancellationTokenSource(delay: timeout);
        public void Dispose() => timeoutSource.Dispose();
        public bool IsCancelled() => timeoutSource.IsCancellationRequested;
        public void ThrowIfCancelled() => timeoutSource.Token.ThrowIfCancellationRequested();
    }
}
