/*
 * Draws a borderless window whose title-bar chrome is built from separate small forms: two snap
 * panels, a drag strip, a hover host and three caption-button forms. UpdateLayout places these in
 * screen coordinates relative to this form after every move, resize and segment change. WndProc
 * handles several Win32 messages to drop the standard frame, supply its own resize hit-testing and
 * save pre-move bounds, unless AppState.DisableCustomFrame is set. OnLoad creates the chrome
 * forms, chains their owners and starts the window snapped. isSnapped, snapPending, snappedBounds
 * and restoreBounds are shared by OnFormMove, ToggleSnap and WndProc to switch between snapped and
 * free-floating bounds.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

public class CustomFrameForm : Form
{
	private SnapPanel leftSnapPanel;

	private SnapPanel rightSnapPanel;

	/// <summary>
	/// Stretched along the top edge by UpdateLayout; OnFormMove shows it only while the window is
	/// not snapped.
	/// </summary>
	private WindowDragForm dragForm;

	private Form closeButton;

	private Form maximizeButton;

	private Form minimizeButton;

	/// <summary>
	/// Spans all three caption buttons; its MouseMove picks which button to highlight from the
	/// cursor's x position.
	/// </summary>
	private DragHandleForm captionButtonsHost;

	/// <summary>
	/// WndProc casts the native WM_NCCALCSIZE pointer to this struct and writes only the first
	/// field, so field order must not change. Each Rectangle's four ints receive a native left,
	/// top, right, bottom quadruple, so Height holds the bottom edge.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	private struct CalcSizeParams
	{
		public Rectangle NewBounds;

		public Rectangle OldBounds;

		public Rectangle ClientBounds;

		public WindowPos Position;
	}

	[StructLayout(LayoutKind.Sequential)]
	private struct PointSet
	{
		public Point First;

		public Point Second;

		public Point Third;

		public Point Fourth;

		public Point Fifth;
	}

	[StructLayout(LayoutKind.Sequential)]
	private struct WindowPos
	{
		public IntPtr Handle;

		public IntPtr InsertAfter;

		public int X;

		public int Y;

		public int Width;

		public int Height;

		public uint Flags;
	}

	/// <summary>
	/// Passed to DwmExtendFrameIntoClientArea; WndProc always sends all four margins as zero.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	private struct FrameMargins
	{
		public int Left;

		public int Right;

		public int Top;

		public int Bottom;
	}

	[DllImport("dwmapi.dll", EntryPoint = "DwmExtendFrameIntoClientArea")]
	private static extern int DwmExtendFrameIntoClientArea(IntPtr hwnd, ref FrameMargins margins);

	[DllImport("dwmapi.dll", EntryPoint = "DwmDefWindowProc")]
	private static extern bool DwmDefWindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref IntPtr result);

	[DllImport("user32.dll", EntryPoint = "GetWindowRect")]
	private static extern bool GetWindowRect(IntPtr hwnd, IntPtr rect);

	[DllImport("user32.dll", EntryPoint = "GetDpiForWindow")]
	private static extern uint GetDpiForWindow(IntPtr hwnd);

	/// <summary>
	/// Three unscaled widths read by GetSnapPanelBounds: [0] a leading width, [1] a centred gap and
	/// [2] a trailing width. OnLoad reserves 138 as the trailing width, which is three 46-pixel
	/// caption buttons.
	/// </summary>
	private double[] segments;

	private bool includeLeadingSegment = true;

	/// <summary>
	/// Unscaled height; UpdateLayout multiplies it by the DPI scale.
	/// </summary>
	private double titleBarHeight = 32.0;

	/// <summary>
	/// While true, CreateParams strips the frame-style bits instead of adding the thick frame. It
	/// is set only around WM_WINDOWPOSCHANGED handling and SetClientSizeCore.
	/// </summary>
	private bool suppressFrameStyle;

	/// <summary>
	/// Set just before snapped bounds are assigned, so the Move event that follows records
	/// snappedBounds instead of being read as the user dragging the window out of the snap.
	/// </summary>
	private bool snapPending;

	private bool isSnapped;

	/// <summary>
	/// Set by the minimize button; OnFormMove skips the snap logic once and then clears it.
	/// </summary>
	private bool isMinimizing;

	/// <summary>
	/// Bounds recorded when a snap completes; a later move to any other bounds while snapped
	/// unsnaps the window.
	/// </summary>
	private Rectangle? snappedBounds;

	/// <summary>
	/// Bounds to return to when unsnapping. It is saved by ToggleSnap and by the system move
	/// command, and cleared after ToggleSnap restores it.
	/// </summary>
	private Rectangle? restoreBounds;

	public CustomFrameForm()
	{
		segments = new double[3];
		base.FormBorderStyle = FormBorderStyle.None;
		base.MinimumSize = new Size(400, 300);
	}

	protected override unsafe void WndProc(ref Message m)
	{
		// With the flag set, every message gets default handling and none of the custom frame
		// logic runs.
		if (AppState.DisableCustomFrame)
		{
			base.WndProc(ref m);
			return;
		}
		// WM_ACTIVATE: default handling runs first, then the DWM frame margins are reset to zero
		// on each activation.
		if (m.Msg == 6)
		{
			base.WndProc(ref m);
			FrameMargins margins = new FrameMargins
			{
				Left = 0,
				Right = 0,
				Top = 0,
				Bottom = 0
			};
			DwmExtendFrameIntoClientArea(base.Handle, ref margins);
			m.Result = IntPtr.Zero;
			return;
		}
		// WM_NCCALCSIZE with nonzero wParam: the proposed rectangle's top edge moves up while its
		// bottom stays put. At scale 1.5 the shift is (int)(6*1.5+1) = 10 pixels. The message
		// still falls through to default handling at the end.
		if (m.Msg == 131)
		{
			if (m.WParam != IntPtr.Zero)
			{
				m.Result = IntPtr.Zero;
				IntPtr lParam = m.LParam;
				CalcSizeParams* ptr = (CalcSizeParams*)(void*)lParam;
				(*ptr).NewBounds = new Rectangle((*ptr).NewBounds.X, (*ptr).NewBounds.Y - (int)(6f * GetDpiScale() + 1f), (*ptr).NewBounds.Width, (*ptr).NewBounds.Height);
			}
		}
		else if (m.Msg == 71)
		{
			// WM_WINDOWPOSCHANGED is handled with the frame bits removed. The flag is reset
			// straight after, so later style queries add the thick frame again.
			suppressFrameStyle = true;
			base.WndProc(ref m);
			suppressFrameStyle = false;
			return;
		}
		else if (m.Msg == 274)
		{
			IntPtr wParam = m.WParam;
			// WM_SYSCOMMAND: the low four bits of wParam are masked off before comparing with
			// SC_MOVE (0xF010). Only a free-floating window saves its bounds, so a snapped window
			// keeps its earlier restore size.
			if ((wParam.ToInt32() & 0xFFF0) == 61456 && !isSnapped && !snapPending)
			{
				restoreBounds = Bounds;
			}
		}
		else if (m.Msg == 132)
		{
			// WM_NCHITTEST: DWM answers first. Otherwise default handling runs, and its result is
			// then replaced with this form's own resize hit code.
			IntPtr result = IntPtr.Zero;
			if (DwmDefWindowProc(base.Handle, m.Msg, m.WParam, m.LParam, ref result))
			{
				m.Result = result;
				return;
			}
			base.WndProc(ref m);
			m.Result = HitTestFromLParam(base.Handle, m.WParam, m.LParam);
			return;
		}
		else if (m.Msg == 7)
		{
			// WM_SETFOCUS: repaints the form and its direct child controls.
			Refresh();
			foreach (Control control in Controls)
			{
				control.Refresh();
			}
		}
		base.WndProc(ref m);
	}

	private IntPtr HitTestFromLParam(IntPtr hwnd, IntPtr wParam, IntPtr lParam)
	{
		// lParam packs screen x in its low 16 bits and y in the next 16, both signed. Casting to
		// short keeps negative coordinates on monitors left of or above the primary one. For
		// example, 0xFFF60064 gives x=100, y=-10.
		int x = (short)lParam.ToInt64();
		int y = (short)(lParam.ToInt64() >> 16);
		return new IntPtr(GetHitTestCode(x, y));
	}

	/// <summary>
	/// Splits the window into a 3x3 grid of rows and columns, where index 1 is the interior.
	/// Borders are 20 pixels at the top and left and 20 pixels straddling the right and bottom
	/// edges. Returns the Win32 hit-test code from the table.
	/// </summary>
	public unsafe int GetHitTestCode(int x, int y)
	{
		Rectangle rectangle = new Rectangle(0, 0, 0, 0);
		IntPtr ptr = new IntPtr(&rectangle);
		// GetWindowRect writes native left, top, right, bottom values into the four ints, so Width
		// and Height now hold the right and bottom screen edges. That is why the tests below
		// compare x and y against them.
		GetWindowRect(base.Handle, ptr);
		ushort num = 1;
		ushort num2 = 1;
		if (y >= rectangle.Top && y < rectangle.Top + 20)
		{
			num = 0;
		}
		else if (y >= rectangle.Height - 18 && y < rectangle.Height + 2)
		{
			num = 2;
		}
		if (x >= rectangle.Width - 18 && x < rectangle.Width + 2)
		{
			num2 = 2;
		}
		else if (x < rectangle.Left + 20 && x >= rectangle.Left)
		{
			num2 = 0;
		}
		// Row-major table of Win32 hit-test codes: top-left, top, top-right, left, nowhere, right,
		// bottom-left, bottom, bottom-right. For example, row 0 and column 2 give index 2, which
		// is 14, the top-right corner; the centre cell gives index 4, which is 0.
		int[] array = new int[9] { 13, 12, 14, 10, 0, 11, 16, 15, 17 };
		return array[num * 3 + num2];
	}

	protected override CreateParams CreateParams
	{
		get
		{
			CreateParams createParams = base.CreateParams;
			if (suppressFrameStyle)
			{
				// Clears the 0x00CF0000 overlapping-window bits (caption, system menu, thick
				// frame, minimize/maximize boxes); the other branch adds only the thick frame
				// (0x40000).
				createParams.Style &= -13565953;
			}
			else
			{
				createParams.Style |= 262144;
			}
			return createParams;
		}
	}

	protected override void SetClientSizeCore(int x, int y)
	{
		// Style queries made while the client size is applied see the frameless style.
		suppressFrameStyle = true;
		base.SetClientSizeCore(x, y);
		suppressFrameStyle = false;
	}

	public void SetTitle(string title)
	{
		base.Text = title;
	}

	protected override void OnLoad(EventArgs e)
	{
		AutoScaleMode = AutoScaleMode.Dpi;
		Icon = ImageResources.GetIcon01();
		base.ShowIcon = true;
		base.ShowInTaskbar = true;
		double num = 32.0;
		// Starts with no leading or centre width and 138 reserved at the right for the caption
		// buttons.
		double[] array = new double[3] { 0.0, 0.0, 138.0 };
		bool flag = true;
		// The handle exists here, so UpdateLayout runs through Invoke, but it returns at once
		// because the caption buttons are not created yet.
		SetSegments(num, array, flag);
		base.ControlBox = false;
		SuspendLayout();
		dragForm = new WindowDragForm(this);
		leftSnapPanel = new SnapPanel(this);
		leftSnapPanel.Name = StringResolver.GetString(1490394204);
		rightSnapPanel = new SnapPanel(this);
		rightSnapPanel.Name = StringResolver.GetString(1490394218);
		captionButtonsHost = new DragHandleForm(this);
		base.Name = StringResolver.GetString(1490394232);
		captionButtonsHost.MouseMove += OnCaptionButtonsMouseMove;
		captionButtonsHost.MouseLeave += OnCaptionButtonsMouseLeave;
		ResumeLayout(false);
		base.OnLoad(e);
		CreateCaptionButtons();
		base.Resize += OnFormResize;
		base.Move += OnFormMove;
		// Each chrome form starts minimized before ownership is arranged.
		ForEachChromeForm(delegate(Form form)
		{
			form.WindowState = FormWindowState.Minimized;
		});
		// First owner chain, rooted at dragForm. Each form is then shown once and hidden, so every
		// window handle exists before the chain is cleared and rebuilt.
		base.Owner = dragForm;
		closeButton.Owner = dragForm;
		maximizeButton.Owner = closeButton;
		minimizeButton.Owner = maximizeButton;
		captionButtonsHost.Owner = minimizeButton;
		rightSnapPanel.Owner = captionButtonsHost;
		leftSnapPanel.Owner = rightSnapPanel;
		ForEachChromeForm(delegate(Form form)
		{
			form.Show();
			form.Visible = false;
		});
		ForEachChromeForm(delegate(Form form)
		{
			form.Owner = null;
		});
		base.Owner = null;
		// Final chain: this form owns leftSnapPanel, which owns rightSnapPanel, and so on down to
		// dragForm. Owned windows stay above their owners, so all chrome stays above the main
		// window.
		leftSnapPanel.Owner = this;
		rightSnapPanel.Owner = leftSnapPanel;
		captionButtonsHost.Owner = rightSnapPanel;
		minimizeButton.Owner = captionButtonsHost;
		maximizeButton.Owner = minimizeButton;
		closeButton.Owner = maximizeButton;
		dragForm.Owner = closeButton;
		// Places the chrome before it becomes visible.
		UpdateLayout();
		ForEachChromeForm(delegate(Form form)
		{
			form.Visible = true;
			form.WindowState = FormWindowState.Normal;
		});
		dragForm.Visible = false;
		BringToFront();
		WindowState = FormWindowState.Normal;
		// The window opens snapped. Its restore size is the primary screen inset by 10% on each
		// side, so a 1920x1080 screen gives (192, 108, 1536, 864).
		Bounds = GetSnappedBounds();
		isSnapped = true;
		maximizeButton.BackgroundImage = GetRestoreImage(GetDpiScale());
		restoreBounds = new Rectangle(Screen.PrimaryScreen.Bounds.X + (int)((double)Screen.PrimaryScreen.Bounds.Width * 0.1), Screen.PrimaryScreen.Bounds.Y + (int)((double)Screen.PrimaryScreen.Bounds.Height * 0.1), (int)((double)Screen.PrimaryScreen.Bounds.Width * 0.8), (int)((double)Screen.PrimaryScreen.Bounds.Height * 0.8));
	}

	protected override Size DefaultSize
	{
		get
		{
			Rectangle bounds = Screen.PrimaryScreen.Bounds;
			// Integer math: 1920*8/10 = 1536, and 1080*8/10 = 864.
			return new Size(bounds.Width * 8 / 10, bounds.Height * 8 / 10);
		}
	}

	/// <summary>
	/// Visits the chrome forms in the same order as the final owner chain, from this form's direct
	/// child to the last.
	/// </summary>
	private void ForEachChromeForm(Action<Form> action)
	{
		action(leftSnapPanel);
		action(rightSnapPanel);
		action(captionButtonsHost);
		action(minimizeButton);
		action(maximizeButton);
		action(closeButton);
		action(dragForm);
	}

	private void OnCaptionButtonsMouseLeave(object sender, EventArgs e)
	{
		ResetCloseButton();
		ResetMaximizeButton();
		ResetMinimizeButton();
	}

	private void OnCaptionButtonsMouseMove(object sender, MouseEventArgs e)
	{
		// Three 46-pixel bands, scaled, from left to right: minimize, maximize, close. At scale
		// 1.5, x=80 is past 69 but within 138, so maximize is highlighted. Past 138 scaled,
		// nothing changes.
		if ((float)e.X <= 46f * GetDpiScale())
		{
			HighlightMinimizeButton();
			ResetMaximizeButton();
			ResetCloseButton();
		}
		else if ((float)e.X <= 92f * GetDpiScale())
		{
			ResetMinimizeButton();
			HighlightMaximizeButton();
			ResetCloseButton();
		}
		else if ((float)e.X <= 138f * GetDpiScale())
		{
			ResetMinimizeButton();
			ResetMaximizeButton();
			HighlightCloseButton();
		}
	}

	/// <summary>
	/// Starts at the screen origin, moves to the working area's origin, and shifts left by
	/// 6*scale+1 and up by the truncated scale. Width grows by 12*scale+2 and height by 11*scale+1.
	/// At scale 1 with a 1920x1040 working area at (0,0), the result is (-7, -1, 1934, 1052).
	/// </summary>
	private Rectangle GetSnappedBounds()
	{
		float num = GetDpiScale();
		Screen screen = Screen.FromControl(this);
		Rectangle bounds = screen.Bounds;
		int x = bounds.X;
		bounds = screen.Bounds;
		int y = bounds.Y;
		int num2 = x - (int)(6f * num) - 1;
		bounds = screen.WorkingArea;
		int x2 = bounds.X;
		bounds = screen.Bounds;
		int num3 = num2 + (x2 - bounds.X);
		int num4 = y - (int)num;
		bounds = screen.WorkingArea;
		int y2 = bounds.Y;
		bounds = screen.Bounds;
		int num5 = num4 + (y2 - bounds.Y);
		bounds = screen.WorkingArea;
		int num6 = bounds.Width + (int)(12f * num) + 2;
		bounds = screen.WorkingArea;
		return new Rectangle(num3, num5, num6, bounds.Height + (int)(11f * num) + 1);
	}

	private void OnFormMove(object sender, EventArgs e)
	{
		if (base.IsDisposed)
		{
			return;
		}
		if (base.WindowState != FormWindowState.Minimized && !isMinimizing)
		{
			// A maximize request is turned into a normal window with snapped bounds; snapPending
			// makes the check below record them.
			if (base.WindowState == FormWindowState.Maximized)
			{
				base.WindowState = FormWindowState.Normal;
				snapPending = true;
				Bounds = GetSnappedBounds();
			}
			if (snapPending)
			{
				snapPending = false;
				isSnapped = true;
				snappedBounds = Bounds;
			}
			else if (isSnapped && snappedBounds != Bounds)
			{
				isSnapped = false;
				snappedBounds = null;
				if (restoreBounds.HasValue)
				{
					Point position = Cursor.Position;
					// Keeps the cursor at the same relative x across the restored width. For
					// example, with width 1934 and client x 967, the ratio is 0.5, so a 1000-wide
					// restore sets left to cursor.X - 500; the current top is kept.
					double num = (double)PointToClient(position).X / (double)Width;
					Rectangle saved = restoreBounds.Value;
					int num2 = position.X - (int)((double)saved.Width * num);
					int y = Bounds.Y;
					Bounds = new Rectangle(num2, y, saved.Width, saved.Height);
				}
			}
		}
		else
		{
			// Reached while minimized or on the first move after the minimize button.
			isMinimizing = false;
		}
		UpdateLayout();
		if (isSnapped)
		{
			dragForm.Visible = false;
			maximizeButton.BackgroundImage = GetRestoreImage(GetDpiScale());
		}
		else
		{
			dragForm.Visible = true;
			maximizeButton.BackgroundImage = GetMaximizeImage(GetDpiScale());
		}
		// Each move clears both snap panels' val and the drag form's LastClickTime.
		leftSnapPanel.val = null;
		rightSnapPanel.val = null;
		dragForm.LastClickTime = null;
		foreach (Control control in Controls)
		{
			control.Refresh();
		}
	}

	private void OnFormResize(object sender, EventArgs e)
	{
		if (base.IsDisposed)
		{
			return;
		}
		UpdateLayout();
		foreach (Control control in Controls)
		{
			control.Refresh();
		}
		Refresh();
	}

	public float GetDpiScale()
	{
		if (!IsDisposed)
		{
			// 96 DPI is scale 1.0. For example, 120 gives 1.25 and 144 gives 1.5. A disposed form
			// reports 1.
			return (float)GetDpiForWindow(base.Handle) / 96f;
		}
		return 1f;
	}

	public void UpdateLayout()
	{
		// The null check skips calls that arrive before CreateCaptionButtons has run, such as the
		// SetSegments call in OnLoad.
		if (IsDisposed || maximizeButton == null)
		{
			return;
		}
		float factor = GetDpiScale();
		Rectangle[] array = GetSnapPanelBounds();
		// Panel bounds come back relative to the form, so the form's Left and Top are added to
		// reach screen coordinates. Only the height is scaled here, because GetSnapPanelBounds
		// already scaled the widths.
		leftSnapPanel.Bounds = new Rectangle(array[0].Left + base.Left, array[0].Top + base.Top, array[0].Width, (int)((float)array[0].Height * factor));
		rightSnapPanel.Bounds = new Rectangle(array[1].Left + base.Left, array[1].Top + base.Top, array[1].Width, (int)((float)array[1].Height * factor));
		dragForm.Bounds = new Rectangle(base.Left + (int)(6f * factor), base.Top + ClientRectangle.Y, ClientRectangle.Width + (int)factor, (int)(6f * factor));
		// Buttons are laid out right to left, each 46 pixels wide at scale 1. With Right=1000,
		// close spans 947–993, maximize 901–947 and minimize 855–901. Height is the scaled title
		// height minus the truncated half-scale; at scale 2 that is 64-1 = 63.
		captionButtonsHost.Bounds = new Rectangle(base.Left + base.Width - (int)(factor * 145f), base.Top, (int)(factor * 46f * 3f), (int)(factor * (int)titleBarHeight) - (int)(factor * 0.5));
		closeButton.Bounds = new Rectangle(base.Right - (int)(factor * 53f), base.Top, (int)(factor * 46f), (int)(factor * (int)titleBarHeight) - (int)(factor * 0.5));
		maximizeButton.Bounds = new Rectangle(base.Right - (int)(factor * 99f), base.Top, (int)(factor * 46f), (int)(factor * (int)titleBarHeight) - (int)(factor * 0.5));
		minimizeButton.Bounds = new Rectangle(base.Right - (int)(factor * 145f), base.Top, (int)(factor * 46f), (int)(factor * (int)titleBarHeight) - (int)(factor * 0.5));
		closeButton.BackgroundImage = GetCloseImage(factor);
		minimizeButton.BackgroundImage = GetMinimizeImage(factor);
		maximizeButton.BackgroundImage = ((isSnapped || snapPending) ? GetRestoreImage(factor) : GetMaximizeImage(factor));
	}

	/// <summary>
	/// With OnLoad's values ({0,0,138}, leading included, scale 1, width 1934) and border size b,
	/// both panels meet at the centre, 967. The left panel runs from b-1 to the centre, and the
	/// right from 967 to 1934-138-b. If the right width comes out negative, the left panel is
	/// shortened by that amount.
	/// </summary>
	private Rectangle[] GetSnapPanelBounds()
	{
		Size size = GetBorderSize();
		float num = GetDpiScale();
		double num3 = (double)(Width / 2) + segments[0] * (double)num / 2.0;
		double num4 = num3 - segments[1] * (double)num / 2.0;
		double num5 = (includeLeadingSegment ? (segments[0] * (double)num) : 0.0);
		double num6 = num4 - num5 - (double)size.Width;
		double num7 = segments[2] * (double)num;
		double num8 = num3 + segments[1] * (double)num / 2.0;
		double num9 = (double)Width - num7 - (double)size.Width - num8;
		if (num9 < 0.0)
		{
			num6 += num9;
		}
		return new Rectangle[3]
		{
			new Rectangle((int)num5 + size.Width - 1, 0, (int)num6 + 1, (int)titleBarHeight),
			new Rectangle((int)num8, 0, (int)num9, (int)titleBarHeight),
			new Rectangle(-1, 0, -1, (int)titleBarHeight)
		};
	}

	public void SetSegments(double height, double[] segmentWidths, bool includeLeading)
	{
		if (!IsDisposed)
		{
			// Stores the caller's array reference, so later changes to that array affect the next
			// layout.
			segments = segmentWidths;
			includeLeadingSegment = includeLeading;
			titleBarHeight = height;
			Action action = OnSegmentsChanged;
			if (base.IsHandleCreated)
			{
				// Invoke runs the layout synchronously on the UI thread. Before the handle exists,
				// the values are stored and applied at the next layout.
				Invoke(action);
			}
		}
	}

	private Size GetBorderSize()
	{
		Rectangle bounds = Bounds;
		int width = bounds.Width;
		Size size = ClientSize;
		int width2 = width - size.Width;
		bounds = Bounds;
		int height = bounds.Height;
		size = ClientSize;
		// Half the gap between outer and client size, plus 1. For example, 1934 outer against 1920
		// client gives 8.
		return new Size(width2 / 2 + 1, (height - size.Height) / 2 + 1);
	}

	private void CreateCaptionButtons()
	{
		float factor = GetDpiScale();
		closeButton = new HiddenToolWindow();
		maximizeButton = new HiddenToolWindow();
		minimizeButton = new HiddenToolWindow();
		SuspendLayout();
		// Setting the back colour to the transparency key leaves only the image visible.
		// Highlighting changes BackColor away from the key to fill the button.
		closeButton.TransparencyKey = Color.LimeGreen;
		closeButton.BackColor = closeButton.TransparencyKey;
		closeButton.BackgroundImage = GetCloseImage(factor);
		closeButton.BackgroundImageLayout = ImageLayout.Center;
		closeButton.Name = StringResolver.GetString(1490394114);
		closeButton.TabIndex = 3;
		closeButton.Click += OnCloseButtonClick;
		closeButton.MouseEnter += OnCloseButtonMouseEnter;
		closeButton.MouseLeave += delegate
		{
			ResetCloseButton();
		};
		maximizeButton.TransparencyKey = closeButton.TransparencyKey;
		maximizeButton.BackColor = maximizeButton.TransparencyKey;
		// Starts with the restore image, because OnLoad opens the window snapped.
		maximizeButton.BackgroundImage = GetRestoreImage(factor);
		maximizeButton.BackgroundImageLayout = ImageLayout.Center;
		maximizeButton.Name = StringResolver.GetString(1490394128);
		maximizeButton.TabIndex = 4;
		maximizeButton.Click += OnMaximizeButtonClick;
		maximizeButton.MouseEnter += OnMaximizeButtonMouseEnter;
		maximizeButton.MouseLeave += delegate
		{
			ResetMaximizeButton();
		};
		minimizeButton.TransparencyKey = closeButton.TransparencyKey;
		minimizeButton.BackColor = minimizeButton.TransparencyKey;
		minimizeButton.BackgroundImage = GetMinimizeImage(factor);
		minimizeButton.BackgroundImageLayout = ImageLayout.Center;
		minimizeButton.Name = StringResolver.GetString(1490394171);
		minimizeButton.TabIndex = 5;
		minimizeButton.Click += OnMinimizeButtonClick;
		minimizeButton.MouseEnter += OnMinimizeButtonMouseEnter;
		minimizeButton.MouseLeave += OnMinimizeButtonMouseLeave;
		closeButton.FormBorderStyle = FormBorderStyle.None;
		maximizeButton.FormBorderStyle = FormBorderStyle.None;
		minimizeButton.FormBorderStyle = FormBorderStyle.None;
		base.Name = StringResolver.GetString(1490394232);
		ResumeLayout(false);
	}

	private void HighlightCloseButton()
	{
		// Close is the only button whose hover also swaps its image; the other two change only
		// their back colour.
		closeButton.BackgroundImage = GetCloseHoverImage(GetDpiScale());
		closeButton.BackColor = Color.Red;
	}

	private void HighlightMaximizeButton()
	{
		maximizeButton.BackColor = Color.Green;
	}

	private void HighlightMinimizeButton()
	{
		minimizeButton.BackColor = Color.Green;
	}

	private void ResetCloseButton()
	{
		closeButton.BackgroundImage = GetCloseImage(GetDpiScale());
		closeButton.BackColor = closeButton.TransparencyKey;
	}

	private void ResetMinimizeButton()
	{
		minimizeButton.BackColor = minimizeButton.TransparencyKey;
	}

	private void ResetMaximizeButton()
	{
		maximizeButton.BackColor = maximizeButton.TransparencyKey;
	}

	private void OnCloseButtonClick(object sender, EventArgs e)
	{
		// Closes only after a Yes answer in the confirmation box.
		if (MessageBox.Show(this, StringResolver.GetString(1490395078), StringResolver.GetString(1490395105), MessageBoxButtons.YesNo, MessageBoxIcon.None) == DialogResult.Yes)
		{
			Close();
		}
	}

	/// <summary>
	/// Snapping saves the current bounds and sets snapPending, so the Move raised by the Bounds
	/// assignment records snappedBounds.
	/// </summary>
	internal void ToggleSnap()
	{
		isSnapped = !isSnapped;
		if (isSnapped)
		{
			restoreBounds = Bounds;
			snapPending = true;
			Bounds = GetSnappedBounds();
			maximizeButton.BackgroundImage = GetRestoreImage(GetDpiScale());
			return;
		}
		if (restoreBounds.HasValue)
		{
			Rectangle value = restoreBounds.Value;
			Screen savedScreen = Screen.FromPoint(new Point(value.X + value.Width / 2, value.Y + value.Height / 2));
			Screen currentScreen = Screen.FromControl(this);
			// The saved bounds are reused when their centre lies on the form's current screen.
			// Otherwise the saved size is centred on the current screen. For example, 1000x700 on
			// a 2560x1440 screen at x=1920 gives (2700, 370).
			if (savedScreen.Bounds == currentScreen.Bounds)
			{
				Bounds = value;
			}
			else
			{
				Rectangle bounds = currentScreen.Bounds;
				Point point = new Point(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
				Size size = value.Size;
				Bounds = new Rectangle(point.X - size.Width / 2, point.Y - size.Height / 2, size.Width, size.Height);
			}
		}
		// Once cleared, a later unsnap with no newly saved bounds leaves the window where it is.
		restoreBounds = null;
		maximizeButton.BackgroundImage = GetMaximizeImage(GetDpiScale());
	}

	private void OnMaximizeButtonClick(object sender, EventArgs e)
	{
		ToggleSnap();
	}

	private void OnMinimizeButtonClick(object sender, EventArgs e)
	{
		float factor = GetDpiScale();
		Rectangle bounds = Bounds;
		int x = bounds.X;
		int y = bounds.Y;
		// Grows the bounds by 14 and 8 scaled pixels before minimizing. isMinimizing then makes
		// OnFormMove skip the snap logic once.
		int width = bounds.Width + (int)(14.0 * (double)factor);
		Bounds = new Rectangle(x, y, width, bounds.Height + (int)(8.0 * (double)factor));
		base.WindowState = FormWindowState.Minimized;
		isMinimizing = true;
		Activate();
	}

	private void OnCloseButtonMouseEnter(object sender, EventArgs e)
	{
		HighlightCloseButton();
	}

	private void OnMaximizeButtonMouseEnter(object sender, EventArgs e)
	{
		HighlightMaximizeButton();
	}

	private void OnMinimizeButtonMouseEnter(object sender, EventArgs e)
	{
		HighlightMinimizeButton();
	}

	private void OnMinimizeButtonMouseLeave(object sender, EventArgs e)
	{
		ResetMinimizeButton();
	}

	/// <summary>
	/// Exact float checks are reliable here: 120, 144, 168, 192 and 216 DPI divided by 96 give
	/// exactly 1.25–2.25. Any other scale, including 1.0, gets the base bitmap. The three getters
	/// below follow the same scale ladder.
	/// </summary>
	private Bitmap GetCloseImage(float scale)
	{
		if (scale == 1.25f)
		{
			return ImageResources.GetBitmap08();
		}
		if (scale == 1.5f)
		{
			return ImageResources.GetBitmap09();
		}
		if (scale == 1.75f)
		{
			return ImageResources.GetBitmap10();
		}
		if (scale == 2f)
		{
			return ImageResources.GetBitmap11();
		}
		if (scale == 2.25f)
		{
			return ImageResources.GetBitmap12();
		}
		return ImageResources.GetBitmap07();
	}

	private Bitmap GetCloseHoverImage(float scale)
	{
		if (scale == 1.25f)
		{
			return ImageResources.GetBitmap02();
		}
		if (scale == 1.5f)
		{
			return ImageResources.GetBitmap03();
		}
		if (scale == 1.75f)
		{
			return ImageResources.GetBitmap04();
		}
		if (scale == 2f)
		{
			return ImageResources.GetBitmap05();
		}
		if (scale == 2.25f)
		{
			return ImageResources.GetBitmap06();
		}
		return ImageResources.GetBitmap01();
	}

	private Bitmap GetMinimizeImage(float scale)
	{
		if (scale == 1.25f)
		{
			return ImageResources.GetBitmap20();
		}
		if (scale == 1.5f)
		{
			return ImageResources.GetBitmap21();
		}
		if (scale == 1.75f)
		{
			return ImageResources.GetBitmap22();
		}
		if (scale == 2f)
		{
			return ImageResources.GetBitmap23();
		}
		if (scale == 2.25f)
		{
			return ImageResources.GetBitmap24();
		}
		return ImageResources.GetBitmap19();
	}

	private Bitmap GetMaximizeImage(float scale)
	{
		if (scale == 1.25f)
		{
			return ImageResources.GetBitmap14();
		}
		if (scale == 1.5f)
		{
			return ImageResources.GetBitmap15();
		}
		if (scale == 1.75f)
		{
			return ImageResources.GetBitmap16();
		}
		if (scale == 2f)
		{
			return ImageResources.GetBitmap17();
		}
		if (scale == 2.25f)
		{
			return ImageResources.GetBitmap18();
		}
		return ImageResources.GetBitmap13();
	}

	private Bitmap GetRestoreImage(float scale)
	{
		if (scale == 1.25f)
		{
			return ImageResources.GetBitmap26();
		}
		if (scale == 1.5f)
		{
			return ImageResources.GetBitmap27();
		}
		if (scale == 1.75f)
		{
			return ImageResources.GetBitmap28();
		}
		if (scale == 2f)
		{
			return ImageResources.GetBitmap29();
		}
		if (scale == 2.25f)
		{
			return ImageResources.GetBitmap30();
		}
		return ImageResources.GetBitmap25();
	}

	/// <summary>
	/// Passed to Invoke as an Action by SetSegments.
	/// </summary>
	private void OnSegmentsChanged()
	{
		UpdateLayout();
	}
}
