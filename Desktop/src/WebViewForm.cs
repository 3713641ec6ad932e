using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Desktop;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;

/// <summary>
/// The main window: the web page in a WebView2 and, above it, the control the view is rendered into,
/// which ViewRenderer places through its margins.
/// </summary>
public sealed class WebViewForm : CustomFrameForm
{
    private readonly WebView2 webView;

    private readonly Control renderHost;

    private ViewRenderer renderer;

    private DeviceSession session;


    public WebViewForm()
    {
        webView = new WebView2 { Dock = DockStyle.Fill };
        renderHost = new Panel { Dock = DockStyle.Fill, Margin = Padding.Empty };
        TableLayoutPanel renderLayout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 1, BackColor = Color.Transparent };
        renderLayout.Controls.Add(renderHost);
        Controls.Add(renderLayout);
        Controls.Add(webView);
        KeyPreview = true;
        AppState.MainWindow = this;
    }

    public string GetSourceUrl()
    {
        return webView.Source?.ToString();
    }

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        if (Type.GetType("Mono.Runtime") != null)
        {
            ShowChromeUnderMono(false);
            BeginInvoke((Action)(() => ShowChromeUnderMono(true)));
        }
    }

    /// <summary>
    /// The view and the page start once the window is shown. Mono raises Load while it is still creating the
    /// window's handle, before it records the window's thread, so until then Invoke from another thread (the
    /// update thread's, say) runs on the calling thread instead of the window's.
    /// </summary>
    protected override async void OnShown(EventArgs e)
    {
        base.OnShown(e);
        renderer = new ViewRenderer(renderHost);
        Resize += renderer.OnHostResized;
        Desktop.Commands.Commands.DragAreasUpdated += (sender, areas) => SetSegments(areas.Item1, areas.Item2, areas.Item3);
        session = new DeviceSession(SendToPage, renderHost.Invalidate, renderer);
        await webView.EnsureCoreWebView2Async(null);
        DiagnosticsReporter.WebviewVersion = CoreWebView2Environment.GetAvailableBrowserVersionString();
        webView.CoreWebView2.WebMessageReceived += (sender, args) => session.EnqueueEntries(new[] { new LogEntry(args.TryGetWebMessageAsString()) });
        if (!string.IsNullOrEmpty(Settings.Instance.WebUri))
        {
            webView.CoreWebView2.Navigate(Settings.Instance.WebUri);
        }
        AppUpdater.Start(Environment.GetCommandLineArgs(), true);
    }

    /// <summary>
    /// Mono moves a form whose owner is cleared into its hidden parent window (its list of owned forms
    /// reparents like a list of controls), and CustomFrameForm.OnLoad clears the owners while it orders the
    /// chrome windows. This puts each window of the owner chain back on the screen where it was, and keeps
    /// the chrome windows above the form.
    /// </summary>
    private void ShowChromeUnderMono(bool raise)
    {
        Assembly forms = typeof(Form).Assembly;
        Type x11 = forms.GetType("System.Windows.Forms.XplatUIX11");
        Type hwnd = forms.GetType("System.Windows.Forms.Hwnd");
        BindingFlags any = BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        for (Form form = this; form != null && x11 != null; form = form.OwnedForms.Length > 0 ? form.OwnedForms[0] : null)
        {
            if (raise)
            {
                form.BringToFront();
                continue;
            }
            object window = hwnd.GetMethod("ObjectFromHandle", any).Invoke(null, new object[] { form.Handle });
            object[] at = new[] { "whole_window", "x", "y" }.Select(name => hwnd.GetField(name, any).GetValue(window)).ToArray();
            x11.GetMethod("XReparentWindow", any).Invoke(null, new object[] { x11.GetField("DisplayHandle", any).GetValue(null), at[0], x11.GetField("RootWindow", any).GetValue(null), at[1], at[2] });
        }
    }

    /// <summary>
    /// A reply or notification for the page, as "callback@json"; the update thread sends it, the web
    /// view takes it on the UI thread.
    /// </summary>
    private void SendToPage(string callback, string json)
    {
        if (!IsDisposed && IsHandleCreated)
        {
            BeginInvoke((Action)(() => webView.CoreWebView2?.PostWebMessageAsString(callback + "@" + json)));
        }
    }

    /// <summary>
    /// F12 opens the settings and debug window.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);
        if (e.KeyCode == Keys.F12 && session != null)
        {
            new SettingsForm(webView, session).Show(this);
        }
    }

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
        AppState.IsClosing = true;
        base.OnFormClosing(e);
        if (renderer != null)
            lock (renderer) renderer.ReleaseResources();
    }
}
