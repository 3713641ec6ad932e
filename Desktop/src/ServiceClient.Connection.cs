using System;

/// <summary>
/// The parts of ServiceClient its callers use beside ServiceClient.cs: the two-argument constructor, the
/// hook run before the one retry, and the network errors Send throws.
/// </summary>
public abstract partial class ServiceClient
{
    /// <summary>
    /// A client of a service reached at the server URL itself: no service name is put in the request URL.
    /// </summary>
    protected ServiceClient(string server, bool debug)
        : this(server, null, debug)
    {
    }

    /// <summary>
    /// Runs before Send resends a request the service asked to have retried; the request is resent unchanged.
    /// </summary>
    protected virtual void PrepareRetry()
    {
    }

    /// <summary>
    /// The server could not be reached in time: a timeout or a refused connection.
    /// </summary>
    public sealed class HttpLoadException : ServiceExceptionBase
    {
        public HttpLoadException(string message, Exception inner, string url)
            : base(message, url, inner)
        {
        }
    }

    /// <summary>
    /// Any other failure of the HTTP exchange or of reading the reply.
    /// </summary>
    public sealed class RequestFailedException : ServiceExceptionBase
    {
        public RequestFailedException(string message, Exception inner, string url)
            : base(message, url, inner)
        {
        }
    }
}
