using System;
using System.Windows.Forms;
using Windows.ApplicationModel;

/// <summary>
/// Process-wide state of the desktop program: its main window, whether it is closing, and the folder
/// it keeps its data in.
/// </summary>
internal static class AppState
{
    public static WebViewForm MainWindow;

    public static bool IsClosing;

    // Turns off the custom frame handling and host resizes; nothing sets it in this build.
    public static bool DisableCustomFrame;

    // Private browsing: the visit history records nothing; nothing sets it in this build.
    public static bool IsPrivate;

    // Index of the display adapter the Direct3D device is created on (0: the first).
    public static int AdapterIndex;
    // Start flags carried in each diagnostics report; nothing sets them in this build.
    public static bool StartupOption1, StartupOption2, StartupOption3;

    // Whether the program runs with a package identity (without one, Package.Current throws).
    public static bool IsPackaged()
    {
        try { return Package.Current != null; } catch (InvalidOperationException) { return false; }
    }

    // Ends the program once an installed update has been started in its place.
    public static void ExitAfterUpdate()
    {
        Application.Exit();
    }

    // This run of the program; while ViewRenderer.DebugCapture is on, it logs the local files read for the views.
    public static readonly CaptureLog Current = new CaptureLog();

    internal sealed class CaptureLog
    {
        public void RecordPath(string path)
        {
            Serilog.Log.Information("Capture read {Path}", path);
        }
    }

    public static string GetDataFolder()
    {
        return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
    }

    /// <summary>The folder point-cloud tiles are cached in, inside the data folder.</summary>
    public static string GetCacheDirectory()
    {
        return System.IO.Path.Combine(GetDataFolder(), nameof(PointCloudLayerSet));
    }
}
