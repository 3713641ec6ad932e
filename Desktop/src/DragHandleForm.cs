using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

internal sealed class DragHandleForm : Form
{
    [DllImport("user32.dll")]
    private static extern int SendMessage(IntPtr handle, int message, int wParam, int lParam);

    [DllImport("user32.dll")]
    private static extern bool ReleaseCapture();

    [DllImport("user32.dll")]
    private static extern IntPtr SetCapture(IntPtr handle);

    public DragHandleForm(CustomFrameForm owner)
    {
        // The negative size, hidden state, near-zero opacity and no taskbar entry keep this helper
        // window from being seen.
        base.Bounds = new Rectangle(0, 0, -5, -5);
        SuspendLayout();
        base.Visible = false;
        FormBorderStyle = FormBorderStyle.FixedToolWindow;
        base.Name = StringResolver.GetString(1490387278);
        TopMost = false;
        TopLevel = true;
        ResumeLayout(performLayout: false);
        ShowInTaskbar = false;
        base.Opacity = 0.004;
    }

    protected override CreateParams CreateParams
    {
        get
        {
            CreateParams p = base.CreateParams;
            // Clears two style bits and sets one, changing the window frame style before the
            // handle is created.
            p.Style = p.Style & -12582913;
            p.Style = p.Style | 128;
            return p;
        }
    }
}
