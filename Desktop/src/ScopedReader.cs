/*
 * Pairs a renderable source with a read position, disposing the source unless it already reports
 * being disposed.
 */
using System;

public sealed class ScopedReader : IDisposable
{
    public IRenderable source;
    public int position;

    public void Dispose()
    {
        if (!this.source.IsDisposed())
        {
            this.source.Dispose();
        }
    }
}
