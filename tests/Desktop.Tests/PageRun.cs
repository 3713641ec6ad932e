using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Desktop;
using Newtonsoft.Json.Linq;

/// <summary>
/// Starts the program as its start command does, on a page file of the given messages, and gathers what the
/// desktop posts to the page (callback, JSON) until every callback named has answered; then closes the window.
/// </summary>
public static class PageRun
{
    public static List<(string Callback, JObject Json)> Run(IEnumerable<string> messages, params string[] callbacks)
    {
        return Run(messages, replies => callbacks.All(callback => replies.Any(reply => reply.Callback == callback)));
    }

    /// <summary>As above, until done holds for what has been posted so far.</summary>
    public static List<(string Callback, JObject Json)> Run(IEnumerable<string> messages, Func<List<(string Callback, JObject Json)>, bool> done)
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "desktop-page-" + Guid.NewGuid().ToString("N")));
        Directory.CreateDirectory(Settings.TempPath);
        string page = Path.Combine(Settings.TempPath, "page.txt");
        File.WriteAllLines(page, messages);
        Settings.Instance = new Settings { WebUri = page };
        Settings.Save(false);

        TextWriter console = Console.Out;
        Posts posts = new Posts(console);
        Console.SetOut(posts);
        AppState.MainWindow = null;
        AppState.IsClosing = false;
        Thread ui = new Thread(() => typeof(Program).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] }));
        ui.SetApartmentState(ApartmentState.STA);
        try
        {
            ui.Start();
            SpinWait.SpinUntil(() => { lock (posts.Replies) return done(posts.Replies.ToList()); }, 60000);
        }
        finally
        {
            SpinWait.SpinUntil(() => AppState.MainWindow != null && AppState.MainWindow.IsHandleCreated, 20000);
            AppState.MainWindow.Invoke((Action)AppState.MainWindow.Close);
            ui.Join(20000);
            Console.SetOut(console);
        }
        lock (posts.Replies) return posts.Replies.ToList();
    }

    /// <summary>
    /// Runs tests/pages/name.txt with its server address pointed at serverUrl; gives each callback's reply
    /// (notifications left out).
    /// </summary>
    public static Dictionary<string, JObject> RunPage(string name, string serverUrl)
    {
        string[] page = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../pages", name + ".txt"))
            .Select(line => Regex.Replace(line, @"http://127\.0\.0\.1:\d+", serverUrl)).ToArray();
        return Run(page, page.Select(line => line.Split('@')[0]).ToArray())
            .Where(reply => reply.Callback != "Notification").ToDictionary(reply => reply.Callback, reply => reply.Json);
    }

    /// <summary>
    /// Standard output, where the web view stand-in prints what the desktop posts to the page. What else is written
    /// meanwhile (the test runner's own report shares the console) goes on to the console.
    /// </summary>
    private sealed class Posts : TextWriter
    {
        public readonly List<(string Callback, JObject Json)> Replies = new List<(string, JObject)>();

        private readonly TextWriter console;

        public Posts(TextWriter console)
        {
            this.console = console;
        }

        public override Encoding Encoding => console.Encoding;

        public override void Write(char value) => console.Write(value);

        public override void Write(string value) => console.Write(value);

        public override void Flush() => console.Flush();

        public override void WriteLine(string value)
        {
            int at = value?.IndexOf('@') ?? -1;
            if (at > 0 && value.IndexOf('{') == at + 1)
            {
                lock (Replies) Replies.Add((value.Substring(0, at), JObject.Parse(value.Substring(at + 1))));
            }
            else
            {
                console.WriteLine(value);
            }
        }
    }
}
