using System;
using Desktop.RPC;

/// <summary>
/// What ContextLoader.Load did: the context was already loaded (Same), a new comparison was built (New),
/// or the context was loaded with no difference to show (Unchanged).
/// </summary>
public enum Model3DContextStatus
{
    Same,
    New,
    Unchanged
}

/// <summary>
/// A slot of the loaded scene as the context holding it and its index there.
/// </summary>
public sealed class ResponseKey
{
    public Response3DContext Context;
    public int Slot;

    /// <summary>An element of the primary context.</summary>
    public static ResponseKey Create(int index)
    {
        return new ResponseKey { Context = Desktop.Settings.Context, Slot = index };
    }
}

/// <summary>
/// A context's models can't be loaded: the server's scene isn't ready, or a model lacks what loading needs.
/// </summary>
public sealed class ModelImporterException : Exception
{
    public ModelImporterException(string message)
        : base(message)
    {
    }
}

/// <summary>
/// The local render cache lacks the context; the server was asked to build it, and no new request helps
/// until the cache is updated.
/// </summary>
public sealed class BasdtpNoNewRequestException : Exception
{
    public BasdtpNoNewRequestException(string message)
        : base(message)
    {
    }
}

/// <summary>
/// The server is still building the model's scene; the load is to be tried again later.
/// </summary>
public sealed class ResourceGeneratingException : Exception
{
    public ResourceGeneratingException(string message)
        : base(message)
    {
    }
}
