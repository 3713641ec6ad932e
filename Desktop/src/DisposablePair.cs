/*
 * Disposes First and then Second, skipping either one that is null, and leaves both fields holding
 * their objects afterwards.
 */
using System;
using System.Runtime.CompilerServices;

public sealed class DisposablePair : IDisposable
{
    public GpuBufferSet2 First;

    public GpuBufferSet2 Second;

    public void Dispose()
    {
        GpuBufferSet2 first = this.First;
        if (first != null)
        {
            first.Dispose();
        }
        GpuBufferSet2 second = this.Second;
        if (second != null)
        {
            second.Dispose();
        }
    }
}
