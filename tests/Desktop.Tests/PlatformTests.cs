using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.IO.Pipes;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Desktop;
using Newtonsoft.Json.Linq;
using Windows.ApplicationModel;
using Windows.UI.Notifications;
using Xunit;

// Tests that replace the process-wide Settings.Instance run one at a time.
[Collection("Settings")]
public class PlatformTests
{
    [Fact]
    public async Task UpdateCheckOffersOnlyANewerVersionThanTheProgramsOwn()
    {
        string file = Path.Combine(Path.GetTempPath(), "update-" + Guid.NewGuid().ToString("N") + ".appinstaller");
        Settings.Instance = new Settings { AppInstallerPath = new Uri(file).AbsoluteUri };
        PackageId id = Package.Current.Id;
        SynchronizationContext testContext = SynchronizationContext.Current;
        AppUpdater.Start(new string[0], false);
        // The updater's label installs the Windows Forms context, which has no message loop on this thread.
        SynchronizationContext.SetSynchronizationContext(testContext);

        File.WriteAllText(file, AppInstaller(id.Name, $"{id.Version.Major}.{id.Version.Minor}.{id.Version.Build}.{id.Version.Revision}"));
        Assert.False((await AppUpdater.Instance.CheckForUpdateAsync()).Succeeded());

        File.WriteAllText(file, AppInstaller(id.Name, "99.0.0.0"));
        AppUpdater.UpdateStatus status = await AppUpdater.Instance.CheckForUpdateAsync();
        Assert.True(status.Succeeded());
        Assert.Equal("99.0.0.0", status.PackageVersion());
    }

    private static string AppInstaller(string name, string version)
    {
        return $"<AppInstaller Uri=\"http://127.0.0.1/a\" Version=\"{version}\"><Application Name=\"{name}\" Version=\"{version}\" Uri=\"http://127.0.0.1/p\" /></AppInstaller>";
    }

    [Fact]
    public void FatalErrorReportReachesTheReportServerWithTheMachineInfo()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        using (HttpListener listener = new HttpListener())
        {
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Settings.Instance = new Settings { ReportUrl = $"http://127.0.0.1:{port}" };
            Task<string> received = Task.Run(() =>
            {
                HttpListenerContext context = listener.GetContext();
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                // The answer every request of this protocol expects: the success code and an empty text.
                byte[] reply = System.Text.Encoding.UTF8.GetBytes(new XElement("r", new XAttribute(StringResolver.GetString(1490409763), StringResolver.GetString(1490409672)), new XAttribute(StringResolver.GetString(1490409782), "")).ToString());
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
                return body;
            });

            Assert.True(DiagnosticsReporter.TrySendError("boom", new InvalidOperationException("inner"), true));

            Assert.True(received.Wait(10000));
            string json = XElement.Parse(received.Result).Descendants().Attributes().Select(a => a.Value).First(v => v.StartsWith("{"));
            JObject report = JObject.Parse(json);
            Assert.StartsWith("boom", (string)report["message"]);
            Assert.Contains("inner", (string)report["errorInfo"]);
            Assert.Equal(Environment.ProcessorCount, (int)report["machineData"]["Cores"]);
        }
    }

    [Fact]
    public void TaskbarBadgeIsSetAndAZeroCountClearsIt()
    {
        BadgeNotifier.SetBadge(BadgeNotifier.BadgeType.Number, 3);
        Assert.Equal("<badge value=\"3\" />", BadgeUpdater.Value);
        BadgeNotifier.SetBadge(BadgeNotifier.BadgeType.Alert, 0);
        Assert.Equal("<badge value=\"alert\" />", BadgeUpdater.Value);
        BadgeNotifier.SetBadge(BadgeNotifier.BadgeType.Number, 0);
        Assert.Null(BadgeUpdater.Value);
    }

    [Fact]
    public void APageSetsTheBadgeAndWritesToAPipeOnlyWhenThePipeIsThere()
    {
        string name = "BIMEU" + Guid.NewGuid().ToString("N");
        using (NamedPipeServerStream pipe = new NamedPipeServerStream(name, PipeDirection.In))
        {
            Task<string> read = Task.Run(() => { pipe.WaitForConnection(); return new StreamReader(pipe).ReadToEnd(); });
            var replies = PageRun.Run(new[]
            {
                "badge@SetTaskbarBadge@{\"args\":{\"badgeType\":100,\"number\":3}}",
                "pipe@SendOnPipe@{\"args\":{\"pipeName\":\"" + name + "\",\"data\":\"hello\"}}",
                "none@SendOnPipe@{\"args\":{\"pipeName\":\"BIMEUnone\",\"data\":\"hello\"}}",
            }, "badge", "pipe", "none");
            Assert.Equal(new[] { "Success", "Success" }, replies.Where(r => r.Callback != "none").Select(r => (string)r.Json["status"]));
            Assert.NotEqual("Success", (string)replies.Single(r => r.Callback == "none").Json["status"]);
            Assert.Equal("<badge value=\"3\" />", BadgeUpdater.Value);
            Assert.True(read.Wait(10000));
            Assert.Equal("hello", read.Result);
        }
    }

    [Fact]
    public void KeysHeldInTheTestsXServerReachThePageAsTheKeyboardState()
    {
        // Once the page's reply shows the update thread has read the starting state, W is held, then Shift+Left,
        // then all are released, each step once the page has heard the state of the one before.
        string[] keys = { "keydown w", "keydown shift keydown Left", "keyup Left keyup shift keyup w" };
        string[] pressed = { "w", "w shift left", "" };
        int step = 0;
        var replies = PageRun.Run(new[] { "info@GetMachineInfo@{\"args\":{}}" }, posted =>
        {
            if (step == 0 ? posted.Any(r => r.Callback == "info") : Pressed(posted).LastOrDefault() == pressed[step - 1])
            {
                if (step == keys.Length)
                    return true;
                Process.Start("xdotool", keys[step++]).WaitForExit();
            }
            return false;
        });
        Assert.Equal(pressed, Pressed(replies).Where(pressed.Contains).Distinct());
    }

    /// <summary>The keys held in each keyboard state the page heard.</summary>
    private static IEnumerable<string> Pressed(List<(string Callback, JObject Json)> posted)
    {
        return posted.Select(r => (r.Json["result"] as JObject)?["desktopKeyboardState"] as JObject).Where(s => s != null)
            .Select(s => string.Join(" ", s.Properties().Where(p => (bool)p.Value).Select(p => p.Name)));
    }
}
