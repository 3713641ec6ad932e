using System;

/// <summary>
/// A failure of background work, rethrown on the thread waiting for it; the original is the inner exception.
/// </summary>
public sealed class WrappedException : Exception
{
    public WrappedException(Exception inner)
        : base(inner.Message, inner)
    {
    }
}
