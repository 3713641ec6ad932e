using System.Diagnostics;

/// <summary>
/// This run of the program, as told apart from other copies sharing the render cache.
/// </summary>
internal static class SessionInfo
{
    public static int GetSessionId()
    {
        return Process.GetCurrentProcess().Id;
    }
}
