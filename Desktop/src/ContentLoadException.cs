/*
 * An IOException tied to the Job it was raised for: each constructor stores the job, and GetSource
 * returns it to whoever catches it.
 */
using System;
using System.IO;

internal sealed class ContentLoadException : IOException
{
    private readonly Job source;

    /// <summary>
    /// Takes its message from inner.Message, so inner must not be null here.
    /// </summary>
    public ContentLoadException(Job job, Exception inner) : base(inner.Message, inner)
    {
        source = job;
    }

    public ContentLoadException(Job job, string message) : base(message)
    {
        source = job;
    }

    public ContentLoadException(Job job, string message, Exception inner) : base(message, inner)
    {
        source = job;
    }

    public Job GetSource()
    {
        return source;
    }
}
