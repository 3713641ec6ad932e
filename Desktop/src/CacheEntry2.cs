using System;

/// <summary>
/// What point-cloud loaders over the same documents share (PointCloudLoader's shared caches): their
/// presenters are taken up and released one loader at a time.
/// </summary>
public sealed class CacheEntry2
{
    private readonly object gate = new object();

    /// <summary>Runs the action as a loader takes the entry up.</summary>
    public void Acquire(Action action)
    {
        lock (gate)
        {
            action();
        }
    }

    /// <summary>Runs the action as a loader hands its presenter back.</summary>
    public void Release(Action action)
    {
        lock (gate)
        {
            action();
        }
    }
}
