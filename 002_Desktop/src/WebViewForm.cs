using System;
using System.Drawing;
using System.Windows.Forms;
using Desktop;
using Microsoft.Web.WebView2.WinForms;

/// <summary>
/// The main window: the web page in a WebView2 and, above it, the control the view is rendered into,
/// which ViewRenderer places through its margins.
/// </summary>
public sealed class WebViewForm : CustomFrameForm
{
    private readonly WebView2 webView;

    private readonly Control renderHost;

    public WebViewForm()
    {
        webView = new WebView2 { Dock = DockStyle.Fill };
        renderHost = new Panel { Dock = DockStyle.Fill, Margin = Padding.Empty };
        TableLayoutPanel renderLayout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 1, BackColor = Color.Transparent };
        renderLayout.Controls.Add(renderHost);
        Controls.Add(renderLayout);
        Controls.Add(webView);
        AppState.MainWindow = this;
    }

    public string GetSourceUrl()
    {
        return webView.Source?.ToString();
    }

    protected override async void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        await webView.EnsureCoreWebView2Async(null);
        if (!string.IsNullOrEmpty(Settings.Instance.WebUri))
        {
            webView.CoreWebView2.Navigate(Settings.Instance.WebUri);
        }
    }

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
        AppState.IsClosing = true;
        base.OnFormClosing(e);
    }
}
