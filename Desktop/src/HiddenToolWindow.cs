using System.Windows.Forms;

internal sealed class HiddenToolWindow : Form
{
    public HiddenToolWindow()
    {
        FormBorderStyle = FormBorderStyle.FixedToolWindow;
        // Keeps this owner window itself out of the taskbar.
        ShowInTaskbar = false;
        Visible = false;
    }

    protected override CreateParams CreateParams
    {
        get
        {
            var cp = base.CreateParams;
            // Clearing the caption bits removes the tool window's title bar, leaving it
            // borderless.
            cp.Style = cp.Style & ~0x00C00000; // WS_CAPTION
            cp.Style = cp.Style | 0x00000080;
            return cp;
        }
    }
}
