using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

/// <summary>
/// A nearly invisible helper window over a title-bar zone beside the page's centre segment. A press on
/// it moves the owner form as a caption drag would; a double-click snaps or restores the owner.
/// </summary>
internal sealed class SnapPanel : Form
{
    private readonly CustomFrameForm parentForm;

    // Time of the last press, for double-click detection; the owner clears it when it moves.
    public DateTime? val;

    [DllImport("user32.dll", EntryPoint = "SendMessage")]
    private static extern int SendMessage(IntPtr handle, int message, int wParam, int lParam);

    [DllImport("user32.dll", EntryPoint = "ReleaseCapture")]
    private static extern bool ReleaseCapture();

    public SnapPanel(CustomFrameForm owner)
    {
        parentForm = owner;

        BackColor = Color.Gray;
        SuspendLayout();
        Visible = false;
        FormBorderStyle = FormBorderStyle.None;

        MouseDown += (sender, e) =>
        {
            DateTime now = DateTime.Now;
            if (val != null && (now - val.Value).TotalMilliseconds < SystemInformation.DoubleClickTime)
            {
                val = null;
                parentForm.ToggleSnap();
                return;
            }
            val = now;
            // 161 is WM_NCLBUTTONDOWN and 2 is HTCAPTION: the owner runs its own move loop.
            ReleaseCapture();
            SendMessage(parentForm.Handle, 161, 2, 0);
        };
        ResumeLayout(false);

        ShowInTaskbar = false;
        Opacity = 0.004;
    }
}
