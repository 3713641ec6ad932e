using System;

/// <summary>
/// Process-wide state of the desktop program: its main window, whether it is closing, and the folder
/// it keeps its data in.
/// </summary>
internal static class AppState
{
    public static WebViewForm MainWindow;

    public static bool IsClosing;

    // Turns off the custom frame handling and host resizes; nothing sets it in this build.
    public static bool veq;

    // The files read while a debug capture is on (ViewRenderer.DebugCapture).
    public static readonly CaptureLog Current = new CaptureLog();

    public sealed class CaptureLog
    {
        public readonly System.Collections.Generic.List<string> Paths = new System.Collections.Generic.List<string>();

        public void RecordPath(string path)
        {
            lock (Paths)
                Paths.Add(path);
        }
    }

    public static string GetDataFolder()
    {
        return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
    }
}
