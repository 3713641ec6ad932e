// Stand-in for the WebView2 browser control (Microsoft.Web.WebView2), which needs Windows and the Edge
// runtime. A "page" here is a local text file: each non-blank line is a message the page posts
// (callback@Method@{json}), raised as WebMessageReceived on the UI thread after Navigate. What the
// program posts to the page is written to standard output, one message per line.
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;

namespace Microsoft.Web.WebView2.WinForms
{
    public class WebView2 : Control
    {
        public CoreWebView2 CoreWebView2 { get; private set; }

        public Uri Source => CoreWebView2?.Source == null ? null : new Uri(CoreWebView2.Source, UriKind.RelativeOrAbsolute);

        public Task EnsureCoreWebView2Async(CoreWebView2Environment environment)
        {
            if (CoreWebView2 == null) CoreWebView2 = new CoreWebView2(this);
            return Task.FromResult(0);
        }
    }
}

namespace Microsoft.Web.WebView2.Core
{
    public class CoreWebView2Environment
    {
        public static string GetAvailableBrowserVersionString()
        {
            return "0.0.0.0";
        }
    }

    public class CoreWebView2
    {
        private readonly Control host;

        internal CoreWebView2(Control host)
        {
            this.host = host;
        }

        public string Source { get; private set; }

        public event EventHandler<CoreWebView2WebMessageReceivedEventArgs> WebMessageReceived;

        public void Navigate(string uri)
        {
            Source = uri;
            string path = Uri.TryCreate(uri, UriKind.Absolute, out Uri parsed) && parsed.IsFile ? parsed.LocalPath : uri;
            if (!File.Exists(path))
            {
                Console.Error.WriteLine("page not found: " + uri);
                return;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                if (line.Trim().Length == 0) continue;
                string message = line;
                host.BeginInvoke((Action)(() => WebMessageReceived?.Invoke(this, new CoreWebView2WebMessageReceivedEventArgs(uri, message))));
            }
        }

        public void PostWebMessageAsString(string message)
        {
            Console.Out.WriteLine(message);
            Console.Out.Flush();
        }
    }

    public class CoreWebView2WebMessageReceivedEventArgs : EventArgs
    {
        private readonly string message;

        internal CoreWebView2WebMessageReceivedEventArgs(string source, string message)
        {
            Source = source;
            this.message = message;
        }

        public string Source { get; }

        public string TryGetWebMessageAsString()
        {
            return message;
        }
    }
}
