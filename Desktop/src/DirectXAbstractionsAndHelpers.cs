using System;
using System.Collections.Generic;
using System.Linq;
using Vortice.Direct3D11;
using Vortice.DXGI;
using Vortice.Mathematics;
using DXGI = Vortice.DXGI;

sealed class PolyBudget {
    /// <summary>
    /// Saved setting clamped to 6 to 60 million on startup.
    /// </summary>
    int polysPerFrame = Math.Max(6_000_000, Math.Min(60_000_000, Desktop.Settings.Instance.MaxPolysPerFrame));
    /// <summary>
    /// How many polygons may be processed each frame? More is generally better,
    /// and we have configured the setting to grow or shrink automatically.
    /// </summary>
    public int GetBudget() {
        // With progressive rendering off the budget is effectively unlimited.
        return Desktop.Settings.Instance.ProgressiveRender ? polysPerFrame : 500000000;
    }
    
    public void Adjust(int elapsedMsTotal, int framesTotal, int thisPolyCount) {
        // At least 100,000, so an over-budget frame still yields a positive ideal.
        long polysRemaining = Math.Max(polysPerFrame - thisPolyCount, 100000);
        // Scales remaining polys by frames per millisecond; e.g. 2,000,000 remaining, 30 frames
        // over 60 ms gives 1,000,000, clamped to 100,000..300,000,000.
        int polysPerFrameIdeally = (int)Math.Max(100000L, Math.Min(300000000L, polysRemaining * framesTotal / Math.Max(1, elapsedMsTotal)));
        // When frames take under a millisecond each and real work was done, the budget is never
        // lowered.
        if (elapsedMsTotal < framesTotal && thisPolyCount > 0 && polysPerFrameIdeally < polysPerFrame) {
            return;
        }
        // Moves halfway toward the ideal to damp swings, and persists it for the next start.
        polysPerFrame = (polysPerFrame + polysPerFrameIdeally)/2;
        Desktop.Settings.Instance.MaxPolysPerFrame = polysPerFrame;
    }

    public void Scale(float growOrShrinkBy) {
        polysPerFrame = (int)(polysPerFrame * growOrShrinkBy);
    }
}

sealed class RenderScheduler
{
    struct Sample {
        public bool complete;
        public int milliseconds;
    }
    int refreshInterval;
    readonly PolyBudget budget = new PolyBudget();
    readonly QualityController quality = new QualityController();
    readonly FrameStatistics statistics = new FrameStatistics();
    readonly List<Sample> samples = new List<Sample>();
    /// <summary>
    /// Sample threshold before the first adjustment; it doubles after each one up to 400.
    /// </summary>
    int hireWire = Desktop.Settings.Instance.MaxPolysPerFrame == int.MaxValue ? 50 : 200;

    public RenderScheduler() { }
    
    /// <summary>How many polygons may be processed each frame? More is generally better, and we have configured the setting to grow or shrink automatically.</summary>
    public int GetPolyBudget() => budget.GetBudget();
    public bool IsProgressive() => quality.IsActive();
    public int GetTargetFrameTime() => statistics.GetTargetFrameRate();
    public override string ToString()
    {
        string str = "{0:#,000}K tris, {1:#,000} ms call, one second? {2}";
        return string.Format(str, GetPolyBudget()/1000, GetTargetFrameTime(), IsProgressive());
    }
    public void ResetSampler() {
        quality.Update();
    }
    public void UpdateFrame(Extent extent) {
        int millisecondsTotal = samples.Sum(item=>item.milliseconds);
        // Adjusts only after enough milliseconds or more than 100 samples, so one frame's noise does
        // not steer the budget.
        if (millisecondsTotal > hireWire || samples.Count > 100) {
            hireWire = Math.Min(hireWire * 2, 400);
            int averageMilliseconds = millisecondsTotal / samples.Count;
            // Finishing sooner is allowed only if every sampled frame completed and averaged
            // below the target frame time.
            bool wouldBeOkToCompleteSooner = samples.All(sample=>sample.complete) && averageMilliseconds < statistics.GetTargetFrameRate();
            samples.Clear();
            var targetMilliseconds = statistics.GetTargetFrameRate();
            bool finished = statistics.UpdateQuality(budget.GetBudget(), quality.IsActive(), wouldBeOkToCompleteSooner);
            quality.Adjust(extent, budget.GetBudget(), wouldBeOkToCompleteSooner);
            budget.Adjust(averageMilliseconds, targetMilliseconds, refreshInterval);
            // Shrinks by 30% once caught up, otherwise grows by 30%.
            if (finished) budget.Scale(statistics.useLowTarget? 0.7f : 1.3f);
        }
    }
    public void AddSample(int milliseconds, bool complete)
    {
        samples.Add(new Sample { milliseconds = milliseconds, complete = complete });
    }
    public void SetRefreshInterval(int interval)
    {
        refreshInterval = interval;
    }
}
