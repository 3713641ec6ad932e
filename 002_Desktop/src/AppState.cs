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

    // Index of the display adapter the Direct3D device is created on (0: the first).
    public static int vel;

    public static string GetDataFolder()
    {
        return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
    }
}
