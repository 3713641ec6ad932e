/// <summary>
/// The owner of the methods the page calls (RemoteCallHandler): names the page callback its own messages
/// go to, and turns an exception into the value the page is sent for it.
/// </summary>
internal interface ResponseSink<T>
{
    string GetCallbackMethodName(T value);

    T GetError(object exception);
}
