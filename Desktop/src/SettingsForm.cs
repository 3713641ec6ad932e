/*
 * Builds a settings window whose controls read current values from static render, logging and
 * debug fields and from the shared Settings instance, then write user changes straight back to
 * them. A left-docked list drives navigation of the passed WebView2 browser, while a right-docked,
 * scrolling flow panel holds checkboxes, number boxes, drop-downs and grouped sections. Each
 * widget is made by a static helper that takes the starting value and a callback; the callback
 * runs on user edits, not when the control is first built. The overloads that take a DeviceSession
 * wrap the callback so that session.MarkReady runs after every applied change.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Desktop;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;

/// <summary>
/// Settings window; the whole UI is assembled in the constructor, and the captured browser and
/// session are used later by event handlers.
/// </summary>
public sealed class SettingsForm : Form
{
    /// <summary>
    /// The browser is only touched when a list item is selected; the session is captured by the
    /// change callbacks that must call MarkReady or use its reporter, host or record queue.
    /// </summary>
    public SettingsForm(WebView2 browser, DeviceSession session)
    {
        ShowIcon = false;

        KeyPreview = true;
        Size = new Size(800, 900);

        string[] tabStops = { };
        tabControl = new System.Windows.Forms.ListBox();
        tabControl.Dock = System.Windows.Forms.DockStyle.Left;
        // Selecting an item turns its text into a URI, stores it, navigates the browser there and
        // saves the settings, in that order.
        tabControl.SelectedIndexChanged += (s, e) =>
        {
            var controlTabName = tabControl.SelectedItem?.ToString();

            if (controlTabName == null) return;

            // The URI is everything from the first '/' onward, so an item "Docs /help/start"
            // yields "/help/start".
            var uri = controlTabName.Substring(controlTabName.IndexOf('/'));

            Settings.Instance.WebUri = uri;
            browser.CoreWebView2.Navigate(uri);
            Settings.Save(true);
        };

        // Graphics object used only to measure item text, so the list grows to the widest entry;
        // for example, a 140-pixel label widens a 120-pixel list to 140.
        var g = CreateGraphics();
        foreach (var tab in tabStops)
        {
            tabControl.Items.Add(tab);
            tabControl.Width = (int)Math.Max(g.MeasureString(tab, Font).Width, tabControl.Width);
        }
        Controls.Add(tabControl);

        var outsider = new FlowLayoutPanel();
        outsider.AutoSize = true;
        outsider.Dock = System.Windows.Forms.DockStyle.Right;
        outsider.AutoScroll = true;

        settings = Settings.Instance;

        outsider.Controls.Add(CreateCheckBox(StringResolver.GetString(1490393293), ViewRenderer.DebugCapture, v => ViewRenderer.DebugCapture = v));
        // Checkboxes given the session call MarkReady after writing the value; those without it,
        // such as the first one, only assign the field.
        outsider.Controls.Add(CreateCheckBox("Occlusion Culling", session, settings.OcclusionCulling, v => settings.OcclusionCulling = v));
        outsider.Controls.Add(CreateCheckBox("Progressive Render", session, settings.ProgressiveRender, v => settings.ProgressiveRender = v));
        outsider.Controls.Add(CreateCheckBox("Splatting", session, settings.Splatting, v => settings.Splatting = v));
        // Shown checked when TargetMS is below 25; checking stores 16 and unchecking stores 32, so
        // a TargetMS of 16 starts checked and 32 starts unchecked.
        outsider.Controls.Add(CreateCheckBox("Limit Low FPS", settings.TargetMS < 25, v => settings.TargetMS = v ? 16 : 32));
        // The parsed float is turned back into text and read as an int into ExtraMemory, so an
        // entry of 512 stores 512.
        outsider.Controls.Add(CreateNumberBox(StringResolver.GetString(1490393260), GraphicsDevice.ExtraMemory, v => int.TryParse(v.ToString(), out GraphicsDevice.ExtraMemory)));
        outsider.Controls.Add(CreateCheckBox("Show debug lines", Desktop.Commands.Commands.ShowDebugSelectionBoxes, v => Desktop.Commands.Commands.ShowDebugSelectionBoxes = v));
        outsider.Controls.Add(CreateCheckBox(StringResolver.GetString(1490393175), ViewportRenderer.DebugEnabled, v => ViewportRenderer.DebugEnabled = v));
        outsider.Controls.Add(CreateCheckBox("Limit Video Memory", settings.LimitRenderingToMemory, v => settings.LimitRenderingToMemory = v));
        outsider.Controls.Add(CreateCheckBox(StringResolver.GetString(1490393098), MainRenderable.ShowGrid, v => MainRenderable.ShowGrid = v));
        // The cast truncates toward zero, so an entry of 2.7 sets CellSize to 2.
        outsider.Controls.Add(CreateNumberBox(StringResolver.GetString(1490393111), MainRenderable.CellSize, v => MainRenderable.CellSize = (int)v));
        // Checked means shadingMode holds its default enum value; unchecking stores the value cast
        // from 1.
        outsider.Controls.Add(CreateCheckBox(StringResolver.GetString(1490393126), CloudRenderer.shadingMode == default(ShadingType), v => CloudRenderer.shadingMode = v ? default(ShadingType) : (ShadingType)1));
        outsider.Controls.Add(CreateCheckBox(StringResolver.GetString(1490394079), CloudRenderer.useDynamicScale, v => CloudRenderer.useDynamicScale = v));
        outsider.Controls.Add(CreateCheckBox(StringResolver.GetString(1490394086), DeviceSession.IsDiagnostic, v => DeviceSession.IsDiagnostic = v));

        outsider.Controls.Add(
            CreateGroup("Logging", x =>
            {
                x.Add(CreateCheckBox(StringResolver.GetString(1490394891), CommandRecorder.Enabled, v => CommandRecorder.Enabled = v));
                // Combo position i maps to CommandRecorder.LogSetting value i; choosing the
                // default value also clears the log file through the session's reporter.
                x.Add(
                    Control(
                        "Log Level",
                        new[] { StringResolver.GetString(1490394940), StringResolver.GetString(1490394930), StringResolver.GetString(1490394825) },
                        CommandRecorder.fiy,
                        v => { CommandRecorder.fiy = v; if (v == default(CommandRecorder.LogSetting)) session.Reporter.ClearLogFile(); }
                    )
                );
                // Starts with the recorder's log file path; whatever text is committed is stored
                // as the command log file setting.
                x.Add(Control("Dump event log", CommandRecorder.GetLogFile(), v => Settings.Instance.CommandLogFile = v));
                var syncButton = new Button { Text = "Sync" };
                // Reads a user-picked file, wraps its text between two resolved strings, parses
                // the result as a list of command records and queues them on the session.
                syncButton.Click += (s, e) =>
                {
                    try
                    {
                        using (var fileDialog = new OpenFileDialog())
                        {
                            if (fileDialog.ShowDialog() == DialogResult.OK)
                            {
                                var fileContent = File.ReadAllText(fileDialog.FileName);
                                var content = JsonConvert.DeserializeObject<List<CommandRecorder.CommandRecord>>(StringResolver.GetString(1490394872) + fileContent + StringResolver.GetString(1490394864));
                                session.EnqueueRecords(content);
                            }
                        }
                    } catch (Exception)
                    {
                    }
                };
                x.Add(syncButton);
            })
        );

        outsider.Controls.Add(
            CreateGroup("Debug Rendering", x =>
            {
                // Debug controls here take the session, so each change is followed by MarkReady.
                x.Add(CreateCheckBox(StringResolver.GetString(1490394760), session, RenderPassStack.DebugRendering, v => RenderPassStack.DebugRendering = v));
                // The ten labels must be listed in the enum's numeric order, because the selected
                // index is converted directly into ActiveDebugMode.
                x.Add(
                    Control(
                        "Debug",
                        session,
                        new[]
                        {
                            StringResolver.GetString(1490394812), StringResolver.GetString(1490394700), StringResolver.GetString(1490394715),
                            StringResolver.GetString(1490394734), StringResolver.GetString(1490394750), StringResolver.GetString(1490394629),
                            StringResolver.GetString(1490394668), StringResolver.GetString(1490394681), StringResolver.GetString(1490393540),
                            StringResolver.GetString(1490393553)
                        },
                        ShaderDebugPass.ActiveDebugMode,
                        v => ShaderDebugPass.ActiveDebugMode = v
                    )
                );
                x.Add(CreateNumberBox("Size of debug renders", session, ShaderDebugPass.DebugScale, v => ShaderDebugPass.DebugScale = (int)v));
                x.Add(CreateNumberBox(StringResolver.GetString(1490393590), session, ShaderDebugPass.DebugOverride, v => ShaderDebugPass.DebugOverride = (int)v));
                x.Add(CreateCheckBox("Use Pre-Task Shader", TaskCuller.UsePreTaskShader, v => TaskCuller.UsePreTaskShader = v));
            })
        );
        // Writes the parsed float straight into RenderCache.DefaultScale, without calling
        // MarkReady.
        outsider.Controls.Add(CreateNumberBox("Internal Scaling", RenderCache.DefaultScale, v => RenderCache.DefaultScale = v));
        outsider.Controls.Add(
            CreateGroup("Local Cache Config", x => {
                // Stale directories under the data folder are deleted before the flag is stored,
                // and this happens on every toggle, both on and off.
                x.Add(CreateCheckBox("Use Local Cache", Settings.Instance.UseLocalRenderCache, v => { FileCache.DeleteStaleDirectories(AppState.GetDataFolder()); Settings.Instance.UseLocalRenderCache = v; }));

                x.Add(new Label { Text = "Min Local Render Cache Version", Anchor = AnchorStyles.Left, Width = 200 });
                TextBox minVersionBox;
                x.Add(minVersionBox = new TextBox { Text = Settings.Instance.MinLocalRenderCacheVersion.ToString(), Anchor = AnchorStyles.Right, Width = 200 });
                // Committed only when the box loses focus; text that int.Parse rejects is caught
                // and stores a version of 0.
                minVersionBox.LostFocus += (s, e) =>
                {
                    var version = 0;
                    try
                    {
                        version = int.Parse(minVersionBox.Text);
                    }
                    catch
                    { }

                    Settings.Instance.MinLocalRenderCacheVersion = version;
                };

                x.Add(new Label { Text = "Local Cache Location", Anchor = AnchorStyles.Left, Width = 200 });
                Label localCacheLocationLabel;
                x.Add(localCacheLocationLabel = new Label { Text = Desktop.Settings.Instance.LocalRenderCachePath, Anchor = AnchorStyles.Right, Width = 175 });
                var btnSelectFolderLocalCacheLocation = new Button() { Text = "...", Width = 25 };
                // Cancelling the folder dialog leaves both the stored path and the label
                // unchanged.
                btnSelectFolderLocalCacheLocation.Click += (s, e) =>
                {
                    using (var folderDialog = new FolderBrowserDialog())
                    {
                        if (folderDialog.ShowDialog() != DialogResult.OK)
                            return;

                        Settings.Instance.LocalRenderCachePath = folderDialog.SelectedPath;
                        localCacheLocationLabel.Text = folderDialog.SelectedPath;
                    }
                };
                x.Add(btnSelectFolderLocalCacheLocation);
            })
        );

        #region Clash

        // Created ahead of the group so the button handler can refresh this label after a folder
        // is chosen.
        var clashFolderLabel = new Label { Text = Settings.Instance.OutClashResultFolder, Anchor = AnchorStyles.Right, Width = 175 };
        var btnSelectClashFolder = new Button() { Text = "...", Width = 25 };
        // Cancelling leaves OutClashResultFolder and the label as they were.
        btnSelectClashFolder.Click += (s, e) =>
        {
            using (var folderDialog = new FolderBrowserDialog())
            {
                if (folderDialog.ShowDialog() != DialogResult.OK)
                    return;

                Settings.Instance.OutClashResultFolder = folderDialog.SelectedPath;
                clashFolderLabel.Text = folderDialog.SelectedPath;
            }
        };

        outsider.Controls.Add(
            CreateGroup("Clash", x => {
                x.Add(CreateCheckBox(StringResolver.GetString(1490393423), CollisionSolver.ForceRebuild, v => CollisionSolver.ForceRebuild = v));
                x.Add(btnSelectClashFolder);
                x.Add(clashFolderLabel);
                x.Add(CreateCheckBox("Write clash to files", Settings.Instance.WriteClashResultToFile, v => { Desktop.Settings.Instance.WriteClashResultToFile = v; }));
                x.Add(CreateCheckBox(StringResolver.GetString(1490393354), ModelDumpWriter.DebugEnabled, v => ModelDumpWriter.DebugEnabled = v));

                var scaleLabel = new Label { Text = StringResolver.GetString(1490393388), Anchor = AnchorStyles.Left, Width = 200 };
                // The initial text is set before the handler is attached, so DefaultScale is first
                // written only when the user edits the box.
                var scaleBox = new TextBox { Text = StringResolver.GetString(1490393399), Anchor = AnchorStyles.Right, Width = 200 };
                // Runs on every keystroke; text float.Parse rejects, such as an empty box or a
                // lone "-", stores a scale of 0.
                scaleBox.TextChanged += (s, e) =>
                {
                    var scale = 0f;
                    try
                    {
                        scale = float.Parse(scaleBox.Text);
                    }
                    catch
                    { }

                    ModelDumpWriter.DefaultScale = scale;
                };
                x.Add(scaleLabel);
                x.Add(scaleBox);
            })
        );

        #endregion

        outsider.Controls.Add(
            CreateGroup("Tessellation", x =>
            {
                x.Add(CreateCheckBox(StringResolver.GetString(1490393478), ResourceCache2.ShowWireframe, v => ResourceCache2.ShowWireframe = v));
                x.Add(CreateCheckBox(StringResolver.GetString(1490393494), Desktop.Commands.Commands.EnableTessellatedHighlight, v =>
                {
                    Desktop.Commands.Commands.EnableTessellatedHighlight = v;
                    // The post processor may be absent; its scene items are cleared only when one
                    // exists.
                    session.Host.postProcessor?.ClearSceneItems();
                }));
            })
        );

        outsider.Controls.Add(
            CreateGroup("Advanced", x =>
            {
                // Both checkboxes write directly to the bcw fields, without calling MarkReady.
                x.Add(CreateCheckBox(StringResolver.GetString(1490395063), bcw.wcb, v => bcw.wcb = v));
                x.Add(CreateCheckBox(StringResolver.GetString(1490394962), bcw.wcc, v => bcw.wcc = v));
            })
        );

        outsider.Controls.Add(
            CreateGroup("Edge Grid", x =>
            {
                x.Add(CreateCheckBox(StringResolver.GetString(1490394978), Settings.Instance.ShowEdgeGridDebugLines, v => Settings.Instance.ShowEdgeGridDebugLines = v));
            })
        );

        var exportButton = new Button { Text = "Export" };
        // Writes generated client code for the Commands type into a temporary file, then starts a
        // process with that file path as its argument.
        exportButton.Click += (s, e) =>
        {
            var tempPath = Path.GetTempFileName();
            using (var stream = File.OpenWrite(tempPath))
            {
                RalsaRo.ServiceLib.RPC.CodeGeneration.LocalClientGenerator.GenerateCode(stream, typeof(Desktop.Commands.Commands), StringResolver.GetString(1490395039), null, null, false);
            }
            // The temporary file is deleted when the started process exits; when no process object
            // is returned, the file stays on disk.
            var process = Process.Start(StringResolver.GetString(1490395051), tempPath);
            if (process != null)
            {
                process.EnableRaisingEvents = true;
                process.Exited += (_, __) => File.Delete(tempPath);
            }
        };
        outsider.Controls.Add(exportButton);

        this.Controls.Add(outsider);
        // The window title is the build fingerprint taken from the collected system information.
        this.Text = DiagnosticsReporter.CollectSystemInfo(false).BuildFingerprint();
    }
    /// <summary>
    /// Text that float.TryParse rejects is ignored, so the bound value keeps its previous setting.
    /// </summary>
    private static Control CreateNumberBox(string label, float value, Action<float> changed)
    {
        return Control(label, value.ToString(), v =>
        {
            if (float.TryParse(v, out float num))
                changed(num);
        });
    }
    /// <summary>
    /// MarkReady runs only after a successful parse, because this callback is reached only from the
    /// parse-success branch.
    /// </summary>
    private static Control CreateNumberBox(string label, DeviceSession session, float value, Action<float> changed)
    {
        return CreateNumberBox(label, value, v =>
        {
            changed(v);
            session.MarkReady();
        });
    }
    /// <summary>
    /// Commits the text on Enter, on focus loss and when the handle is destroyed, so closing the
    /// window also commits; the same text can be delivered more than once, and callbacks must
    /// tolerate repeats. A null value shows as an empty box.
    /// </summary>
    private static Control Control(string label, string value, Action<string> changed)
    {
        var labelLabel = new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.None };

        var textbox = new TextBox { Text = value ?? string.Empty };
        textbox.HandleDestroyed += (s, e) => { changed(textbox.Text); };
        textbox.KeyPress += (s, e) => { if (e.KeyChar == '\r') changed(textbox.Text); };
        textbox.LostFocus += (s, e) => { changed(textbox.Text); };

        var c = new FlowLayoutPanel
        {
            AutoSize = true,
            WrapContents = false,
            FlowDirection = FlowDirection.LeftToRight,
            Controls = {
                labelLabel,
                textbox
            }
        };

        return c;
    }
    /// <summary>
    /// The current enum value becomes the starting combo index, so values[i] must label the enum
    /// member whose value is i; indexes that are not defined members, such as -1 after a cleared
    /// selection, are ignored.
    /// </summary>
    private static Control Control<T>(string label, string[] values, T current, Action<T> changed)
        where T : Enum, IConvertible
    {
        return Control(label, values, Convert.ToInt32(current), index =>
        {
            if (Enum.IsDefined(typeof(T), index))
                changed((T)Enum.ToObject(typeof(T), index));
        });
    }
    /// <summary>
    /// Same mapping as the overload above, with MarkReady after each applied enum value.
    /// </summary>
    private static Control Control<T>(string label, DeviceSession session, string[] values, T current, Action<T> changed)
        where T : Enum, IConvertible
    {
        return Control(label, values, current, (T v) =>
        {
            changed(v);
            session.MarkReady();
        });
    }
    /// <summary>
    /// current must be -1 or a valid index into values, because ComboBox throws for any other
    /// index; it is set before the handler is attached, so the starting selection triggers no
    /// callback.
    /// </summary>
    private static Control Control(string label, string[] values, int current, Action<int> changed)
    {
        var labelLabel = new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.None };

        var cbox = new ComboBox();
        cbox.Items.AddRange(values);
        cbox.SelectedIndex = current;
        cbox.SelectedIndexChanged += (s, a) => { changed(((ComboBox)s).SelectedIndex); };
        cbox.Width = 100;

        var c = new FlowLayoutPanel
        {
            AutoSize = true,
            WrapContents = false,
            FlowDirection = FlowDirection.LeftToRight,
            Controls = {
                labelLabel,
                cbox
            }
        };

        return c;
    }

    /// <summary>
    /// Public helper that lets func fill a flow container and then sizes the group box around it;
    /// func must add at least one control, since the height comes from the last one added.
    /// </summary>
    public static Control CreateGroup(string name, Action<Control.ControlCollection> func)
    {
        var gBox = new GroupBox { Text = name };
        var container = new FlowLayoutPanel();
        container.Location = new System.Drawing.Point(10, 20);
        gBox.Controls.Add(container);

        func(container.Controls);

        // Assumes the last added control is the lowest; if it ends at 80, the container is 80
        // high, its bottom is 100 and the group is 110 high.
        container.Height = container.Controls[container.Controls.Count - 1].Bottom;
        gBox.Height = container.Bottom + 10;
        // Adds 20 to the container's right edge, so a container 200 wide at x=10 gives a group 230
        // wide.
        gBox.Width = container.Right + 20;

        return gBox;
    }

    /// <summary>
    /// Checked is set before CheckedChanged is attached, so the starting state does not run the
    /// change action.
    /// </summary>
    private static Control CreateCheckBox(string label, bool isChecked, Action<bool> changeAction)
    {
        var checkbox = new CheckBox();
        checkbox.Text = label;
        checkbox.Width = 190;
        checkbox.Checked = isChecked;
        checkbox.Dock = DockStyle.Right;
        checkbox.Anchor = AnchorStyles.Top;
        checkbox.CheckedChanged += (_, __) => changeAction(checkbox.Checked);

        return checkbox;
    }

    /// <summary>
    /// Each toggle applies the value first and then calls MarkReady on the session.
    /// </summary>
    private static Control CreateCheckBox(string label, DeviceSession session, bool isChecked, Action<bool> changeAction)
    {
        return CreateCheckBox(label, isChecked, v =>
        {
            changeAction(v);
            session.MarkReady();
        });
    }

    #region Variables
    /// <summary>
    /// A ListBox of navigation entries; each item's text carries the path that is navigated to.
    /// </summary>
    ListBox tabControl;
    /// <summary>
    /// Holds Settings.Instance captured in the constructor; several checkbox callbacks write
    /// through it.
    /// </summary>
    Settings settings;
    #endregion

    #region Helper methods
    private void InitializeComponent()
    {
        this.SuspendLayout();
        // 
        // SettingsWindow
        // 
        this.ClientSize = new System.Drawing.Size(284, 261);
        this.Name = "SettingsWindow";
        this.ResumeLayout(false);

    }

    #endregion
}
