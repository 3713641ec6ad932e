/*
 * Event arguments carrying one TimeSpan, set at construction and read back through GetInterval.
 */
using System;

internal sealed class DurationEventArgs : EventArgs
{
    private readonly TimeSpan interval;

    public DurationEventArgs(TimeSpan interval)
    {
        this.interval = interval;
    }

    public TimeSpan GetInterval()
    {
        return interval;
    }
}
