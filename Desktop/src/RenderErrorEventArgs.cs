/*
 * Event arguments that hold one exception, given at construction and returned unchanged by
 * GetError.
 */
using System;

internal sealed class RenderErrorEventArgs : EventArgs
{
    private readonly Exception error;

    public RenderErrorEventArgs(Exception error)
    {
        this.error = error;
    }

    public Exception GetError()
    {
        return this.error;
    }
}
