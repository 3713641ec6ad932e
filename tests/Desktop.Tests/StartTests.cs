using System;
using System.IO;
using System.Linq;
using System.Threading;
using Desktop;
using Xunit;

[Collection("Settings")]
public class StartTests
{
    [Fact]
    public void StartOpensTheMainWindowAndLeavesTheSettingsBehind()
    {
        // A fresh data folder per run, set before anything below reads or writes the settings.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "desktop-start-" + Guid.NewGuid().ToString("N")));
        Directory.CreateDirectory(Settings.TempPath);
        Settings.Instance = new Settings { WebUri = "page.txt", SiteRightID = 7 };
        Settings.Save(false);
        AppState.MainWindow = null;
        DeviceSession.StartedAt = null;

        Exception failure = null;
        Thread ui = new Thread(() =>
        {
            // Main runs on this thread. Its failure is kept so it can fail the test on the test
            // thread.
            try { typeof(Program).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] }); }
            catch (Exception ex) { failure = ex; }
        });
        // Windows Forms needs a single-threaded apartment.
        ui.SetApartmentState(ApartmentState.STA);
        ui.Start();
        // The window is closed, as a user would, once it shows and the update thread has started the session.
        SpinWait.SpinUntil(() => AppState.MainWindow != null && AppState.MainWindow.IsHandleCreated && AppState.MainWindow.Visible && DeviceSession.StartedAt != null, 20000);
        Assert.True(AppState.MainWindow.Visible);
        // By then the window has recorded its thread, so Invoke from this one runs on the window's.
        bool marshalled = AppState.MainWindow.InvokeRequired;
        AppState.MainWindow.Invoke((Action)AppState.MainWindow.Close);
        // Main returns once its window has closed.
        Assert.True(ui.Join(20000));
        Assert.Null(failure);
        Assert.True(marshalled);

        using (FileStream stream = File.OpenRead(Settings.SettingsFileName))
        {
            Settings saved = new XElementSerializer().Deserialize<Settings>(XElementSerializer.LoadElement(stream));
            Assert.Equal("page.txt", saved.WebUri);
            Assert.Equal(7, saved.SiteRightID);
            // A normal close marks the exit clean in the saved settings.
            Assert.True(saved.LastExitClean);
        }
    }

    [Fact]
    public void APageCallsTheDesktopAndGetsItsReplies()
    {
        var replies = PageRun.Run(new[] { "info@GetMachineInfo@{\"args\":{}}", "fly@Fly@{\"args\":{}}" }, "info", "fly");
        Assert.Equal("Success", (string)replies.First(reply => reply.Callback == "info").Json["status"]);
        Assert.NotEmpty((string)replies.First(reply => reply.Callback == "info").Json["result"]);
        // No command is named Fly, so the page gets MethodNotFound and not an exception.
        Assert.Equal("MethodNotFound", (string)replies.First(reply => reply.Callback == "fly").Json["status"]);
    }
}
