using System;

/// <summary>
/// The drawable data of a loaded point-cloud tile (ScopedReader.source): usable while it is ready
/// and not yet disposed.
/// </summary>
public interface IRenderable : IDisposable
{
    bool IsReady();

    bool IsDisposed();
}
