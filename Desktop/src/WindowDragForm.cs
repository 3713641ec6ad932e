/*
 * Shows an almost invisible helper window whose mouse presses act as presses on the frame of a
 * custom-framed parent form. Each press is mapped to the parent's hit-test code. After mouse
 * capture is released, the press is sent to the parent as a Win32 non-client left-button message,
 * so the system handles it there. Mouse moves set a resize cursor that matches the top-edge hit
 * codes.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;

internal sealed class WindowDragForm : Form
{
    private readonly CustomFrameForm parentForm;
    public DateTime? LastClickTime;

    [DllImport("user32.dll", EntryPoint = "SendMessage")]
    private static extern int SendMessage(IntPtr handle, Int32 message, Int32 wParam, Int32 lParam);

    [DllImport("user32.dll", EntryPoint = "ReleaseCapture")]
    private static extern Boolean ReleaseCapture();

    public WindowDragForm(CustomFrameForm owner)
    {
        parentForm = owner;

        this.BackColor = Color.Gray;
        this.SuspendLayout();
        this.Visible = false;

        this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
        this.Name = StringResolver.GetString(1490395126);

        MouseDown += (sender, e) =>
        {
            // Adding Left and Top offsets the event position by this window's position before the
            // parent's hit test runs.
            Int32 hitCode = parentForm.GetHitTestCode(e.X + Left, e.Y + Top);
            foreach (var control in parentForm.Controls) ((Control)control).Refresh();

            DateTime now = DateTime.Now;
            // A double-click counts only on hit code 12 (top edge), when the previous top-edge
            // press falls within the system double-click time. Message 163 (non-client
            // double-click) is then sent, and clearing the timestamp makes a third press start
            // over.
            if (LastClickTime != null
                && ((now - LastClickTime.Value).TotalMilliseconds < SystemInformation.DoubleClickTime)
                && (hitCode == 12))
            {
                LastClickTime = null;

                ReleaseCapture();
                SendMessage(parentForm.Handle, 163, hitCode, 0);
            }
            else
            {
                if (hitCode == 12)
                {
                    LastClickTime = now;
                }
                else
                {
                    LastClickTime = null;
                }

                // Capture is released first so that the forwarded 161 (non-client left-button
                // down) is handled by the system on the parent's frame.
                ReleaseCapture();
                SendMessage(parentForm.Handle, 161, hitCode, 0);
            }
            foreach (var control in parentForm.Controls) ((Control)control).Refresh();
        };
        MouseMove += (sender, e) =>
        {
            Int32 hitCode = parentForm.GetHitTestCode(e.X + Left, e.Y + Top);
            // Codes 12, 13 and 14 are the top, top-left and top-right hit codes, mapped to
            // vertical and diagonal size cursors, and other codes leave the cursor unchanged.
            if (hitCode == 12)
            {
                Cursor = Cursors.SizeNS;
                return;
            }
            if (hitCode == 13)
            {
                Cursor = Cursors.SizeNWSE;
                return;
            }
            if (hitCode == 14) Cursor = Cursors.SizeNESW;
        };
        this.ResumeLayout(false);

        this.ShowInTaskbar = false;
        // Near-zero opacity keeps the window practically invisible.
        this.Opacity = 0.004;
    }

    protected override CreateParams CreateParams
    {
        get
        {
            CreateParams p = base.CreateParams;
            p.Style = p.Style & ~0x00C00000; // Turn off WS_CAPTION
            p.Style = p.Style | 0x00000080;
            return p;
        }
    }
}
