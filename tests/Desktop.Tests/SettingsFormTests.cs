/*
 * Drives the settings window against a running program. Run starts a page through PageRun, and a
 * worker thread waits until the main window and its session exist. The worker then opens the
 * settings window by sending F12 to the window's key handler and hands both the window and the
 * session to the test's action. After the action, a final command queued on the session marks the
 * end, so the page's replies cover whatever the action caused. The tests flip a switch and read
 * back the saved settings, replay a recorded log against the clock, and export a client file and
 * check that it names every command.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Desktop;
using Newtonsoft.Json.Linq;
using Xunit;

[Collection("Settings")]
public class SettingsFormTests
{
    /// <summary>
    /// Starts the program on a page that sets the camera (PageRun; frames then draw), opens the settings
    /// window with F12 once the session runs commands, and gives it and the session to act (on a thread of
    /// its own); returns the page's replies once the callbacks named and a command sent after act answered.
    /// </summary>
    private static List<(string Callback, JObject Json)> Run(Action<SettingsForm, DeviceSession> act, params string[] callbacks)
    {
        // Both statics are cleared so the wait below sees only this run's window and session
        // start, not those of a previous test.
        AppState.MainWindow = null;
        DeviceSession.StartedAt = null;
        Task opened = Task.Run(() =>
        {
            // Waits at most 20 seconds; if they never appear, the following lines fail on the null
            // window and opened.Wait() rethrows that failure to the test.
            SpinWait.SpinUntil(() => DeviceSession.StartedAt != null && AppState.MainWindow != null, 20000);
            WebViewForm window = AppState.MainWindow;
            // The session is a private field of the window, read by reflection.
            var session = (DeviceSession)typeof(WebViewForm).GetField("session", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window);
            // The key handler runs on the window's own thread through Invoke, as Windows Forms
            // controls are only to be touched on the thread that created them.
            window.Invoke((Action)(() => typeof(WebViewForm).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, new object[] { new KeyEventArgs(Keys.F12) })));
            // Single throws unless the main window owns exactly one settings window at this point.
            act(window.OwnedForms.OfType<SettingsForm>().Single(), session);
            // Queued only after act returns, so PageRun, which waits for the "done" reply, cannot
            // finish before act has run.
            session.EnqueueEntries(new[] { new LogEntry("done@GetMachineInfo@{\"args\":{}}") });
        });
        string camera = "cam@ChangeCamera@{\"args\":{\"view\":{\"M11\":1,\"M22\":1,\"M33\":1,\"M44\":1},\"projection\":{\"M11\":1,\"M22\":1,\"M33\":-1.0001,\"M34\":-1,\"M43\":-0.1},"
            + "\"width\":64,\"height\":48,\"xOffset\":0,\"yOffset\":0,\"totalWidth\":64}}";
        // "done" is appended to the callbacks awaited, matching the command the worker queues
        // last.
        var replies = PageRun.Run(new[] { camera }, callbacks.Concat(new[] { "done" }).ToArray());
        // Rethrows, wrapped in an AggregateException, anything the worker or act threw.
        opened.Wait();
        return replies;
    }

    private static T Find<T>(Control parent, string text) where T : Control
    {
        // Depth-first search of the control tree that returns the first control of type T whose
        // Text matches exactly, or null; the children of a matching control are not searched.
        return parent.Controls.Cast<Control>().Select(c => c is T found && found.Text == text ? found : Find<T>(c, text)).FirstOrDefault(c => c != null);
    }

    [Fact]
    public void ASwitchWritesItsSettingSavedOnExitAndTheViewIsDrawnAnew()
    {
        int before = 0, after = 0;
        Run((form, session) =>
        {
            // Once the start's frames are done, only a session marked ready draws again.
            SpinWait.SpinUntil(() => { int frame = session.Host.frameIndex; Thread.Sleep(300); return frame == session.Host.frameIndex; }, 10000);
            before = session.Host.frameIndex;
            // The box is ticked on the form's thread; this is the change that must both cause a
            // new frame and reach the saved settings.
            form.Invoke((Action)(() => Find<CheckBox>(form, "Occlusion Culling").Checked = true));
            // Waits at most 5 seconds for any frame past the settled count before after is read.
            SpinWait.SpinUntil(() => session.Host.frameIndex > before, 5000);
            after = session.Host.frameIndex;
        });
        Assert.True(after > before);
        // Read only after Run has returned, so the file holds what the program wrote during the
        // whole run.
        using (FileStream stream = File.OpenRead(Settings.SettingsFileName))
            Assert.True(new XElementSerializer().Deserialize<Settings>(XElementSerializer.LoadElement(stream)).OcclusionCulling);
    }

    [Fact]
    public void SyncReplaysARecordedLogInOrderAtItsTimeOffsets()
    {
        DateTime ran = DateTime.UtcNow;
        Stopwatch replay = null;
        var replies = Run((form, session) =>
        {
            // The clock starts before the records are queued and is still running at the
            // assertion, so 1000 ms bounds the span from queuing to the end of the run.
            replay = Stopwatch.StartNew();
            // Two records whose fjg times are one second apart.
            session.EnqueueRecords(new[]
            {
                new CommandRecorder.CommandRecord { fjg = ran, Message = "first@GetMachineInfo@{\"args\":{}}" },
                new CommandRecorder.CommandRecord { fjg = ran.AddSeconds(1), Message = "second@GetMachineInfo@{\"args\":{}}" }
            });
        }, "first", "second");
        Assert.True(replay.ElapsedMilliseconds >= 1000);
        // Only the two replayed callbacks are kept for the order check; "done" is dropped here but
        // still has to report Success below.
        var order = replies.Select(reply => reply.Callback).Where(callback => callback == "first" || callback == "second").ToList();
        Assert.Equal(new[] { "first", "second" }, order);
        Assert.All(replies, reply => Assert.Equal("Success", (string)reply.Json["status"]));
    }

    [Fact]
    public void ExportWritesATypeScriptClientNamingEveryCommand()
    {
        // The temp .tmp files are listed beforehand so that only the newly exported file is picked
        // out afterwards.
        string[] before = Directory.GetFiles(Path.GetTempPath(), "*.tmp");
        // The client is written before the program named to open it is started (none here).
        Run((form, session) => Record.Exception(() => form.Invoke((Action)(() => Find<Button>(form, "Export").PerformClick()))));
        // Single also requires that exactly one new file contains that class declaration.
        string file = Directory.GetFiles(Path.GetTempPath(), "*.tmp").Except(before)
            .Single(path => File.ReadAllText(path).Contains("export class " + StringResolver.GetString(1490395039) + " {"));
        string client = File.ReadAllText(file);
        File.Delete(file);
        // Every public instance method declared on Commands must appear by name somewhere in the
        // client text.
        Assert.All(typeof(Desktop.Commands.Commands).GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly), method => Assert.Contains(method.Name, client));
    }
}
