/*
 * Gathers a snapshot of machine, process and graphics state into SystemInfo, wraps it in an
 * ErrorReport with a logger name, level, page URL, exception text and message, and passes the JSON
 * to TimedRequest.ClearOption. Lookups through System.Management run on the thread pool while the
 * caller blocks, and their results are cached in static fields. ReportAsync and SendReportToUrl
 * send fire-and-forget, while TrySendError and ReportFatal block until sending ends. ReportFatal
 * also shows dialogs, lets one caller at a time run them, and may end the process.
 */
using Desktop;
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Windows.Devices.Power;
using Newtonsoft.Json;
using Windows.ApplicationModel;
using System.Management;
using System.Threading.Tasks;
using Windows.System.Diagnostics;
using System.Threading;
using Microsoft.Win32;

/// <summary>
/// All members are static and share the cached values below, so every report made in one process
/// reuses the same CPU name, manufacturer, driver and Windows version once they are known.
/// </summary>
public sealed class DiagnosticsReporter
{
    /// <summary>
    /// Set from outside this class; CollectSystemInfo turns null into an empty string, and
    /// BuildFingerprint leaves the webview part out while it is null.
    /// </summary>
    public static string WebviewVersion;
    private static string cpuName;
    /// <summary>
    /// Assigned only by SendReportToUrl; until then it is DateTime.MinValue, so SecondsSinceStart
    /// can be very large.
    /// </summary>
    private static DateTime startTime;
    /// <summary>
    /// DateTime.MinValue means no Direct3D session is active, and GetErrorDetails reports that as
    /// -1.
    /// </summary>
    private static DateTime direct3DStartTime;
    private static string manufacturer;
    private static string gpuDriverVersion;
    private static string windowsVersion;
    /// <summary>
    /// Time of the last report ReportAsync accepted, used for its 100 ms debounce.
    /// </summary>
    private static DateTime lastReportTime;
    /// <summary>
    /// Guard that stops ShowMessage from opening a second box while one is up.
    /// </summary>
    private static bool showingMessage;
    /// <summary>
    /// Holds the task of the ReportFatal caller that currently owns the dialogs; null when none
    /// does.
    /// </summary>
    private static Task fatalReportTask;

    /// <summary>
    /// Stamps the start time, then builds and passes on a report on the thread pool without
    /// waiting; any failure, including a null targetUri, is swallowed inside the task.
    /// </summary>
    public static void SendReportToUrl(Uri targetUri, bool lightweight)
    {
        startTime = DateTime.Now;
        Task.Run(() =>
        {
            try
            {
                // The report has empty error details and message; only the system info and the URI
                // carry data.
                string json = new ErrorReport(StringResolver.GetString(1490391537), StringResolver.GetString(1490391451), CollectSystemInfo(lightweight), targetUri.ToString(), string.Empty, string.Empty).ToJson();
                new TimedRequest(string.Empty).ClearOption(json);
            }
            catch (Exception) { }
        });
    }
    public static void SetDirect3DActive(bool active) => direct3DStartTime = (active ? DateTime.Now : DateTime.MinValue);
    /// <summary>
    /// True for three seconds after SendReportToUrl last ran, e.g. 2.4 s later it is true and 3.0 s
    /// later false.
    /// </summary>
    public static bool IsRecentlyStarted() => (DateTime.Now - startTime).TotalSeconds < 3;

    /// <summary>
    /// Runs the lookup on the thread pool and blocks on it; GetResult rethrows any failure, which
    /// is swallowed. A null result is not cached, so the lookup runs again on the next call.
    /// </summary>
    private static string GetManufacturer()
    {
        if (manufacturer == null)
        {
            try
            {
                manufacturer = Task.Run(() =>
                {
                    string result = null;
                    ManagementClass mc = new ManagementClass(StringResolver.GetString(1490392838));
                    // Only the first instance is read; with none the result stays null.
                    if (mc.GetInstances().Count != 0)
                    {
                        foreach (var item in mc.GetInstances())
                        {
                            result = ((System.Management.ManagementObject)item)[StringResolver.GetString(1490392875)].ToString();
                            break; // just one
                        }
                    }
                    return result;
                }).GetAwaiter().GetResult();
            }
            catch
            {
            }
        }
        return manufacturer;
    }

    /// <summary>
    /// Walks the management objects from a query, returning the named property of the first one
    /// whose name matches GraphicsDevice.AdapterName ignoring case. Null results and failures are
    /// not cached, so a later call tries again.
    /// </summary>
    private static string GetGpuDriverVersion()
    {
        if (gpuDriverVersion == null)
        {
            try
            {
                gpuDriverVersion = Task.Run(() =>
                {
                    ManagementObject mo = null;
                    string driverVersion;
                    var searcher = new ManagementObjectSearcher(StringResolver.GetString(1490392888));
                    foreach (ManagementObject obj in searcher.Get())
                    {
                        mo = obj;
                        // A missing property throws on ToString; the catch skips that object and
                        // the loop goes on to the next one.
                        try
                        {
                            if (mo[StringResolver.GetString(1490392814)].ToString().ToLower() == GraphicsDevice.AdapterName.ToLower())
                            {
                                driverVersion = mo[StringResolver.GetString(1490392829)].ToString();
                                return driverVersion;
                            }
                        }
                        catch
                        {
                        }
                    }
                    return null;
                }).GetAwaiter().GetResult();
            }
            catch
            {
            }
        }
        return gpuDriverVersion;
    }

    /// <summary>
    /// Starts from the build number of Environment.OSVersion, and for unpackaged runs replaces it
    /// with a string built from a management query and the registry. That build number is cached
    /// before the try, so if the query fails it stays as the result and the query is not retried.
    /// </summary>
    private static string GetWindowsVersion()
    {
        if (windowsVersion == null)
        {
            windowsVersion = Environment.OSVersion.Version.Build.ToString();

            if (!AppState.IsPackaged())
            {
                try
                {
                    windowsVersion = Task.Run(() =>
                    {
                        ManagementObject os = new ManagementObjectSearcher(StringResolver.GetString(1490392713)).Get().OfType<ManagementObject>().First();
                        string version = os.GetPropertyValue(StringResolver.GetString(1490395486)).ToString().Replace(StringResolver.GetString(1490392767), string.Empty);
                        // Anything from the first '|' on is cut off, e.g. "X|Y" becomes "X".
                        if (version.Contains('|'))
                        {
                            version = version.Substring(0, version.IndexOf('|'));
                        }
                        string displayVersion = string.Empty;
                        try
                        {
                            string fallback = StringResolver.GetString(1490392654);
                            // Registry.GetValue returns the fallback when the value is missing, so
                            // equality with the fallback means a second value name is tried.
                            displayVersion = Registry.GetValue(StringResolver.GetString(1490392641), StringResolver.GetString(1490392603), fallback).ToString();
                            if (displayVersion == fallback)
                            {
                                displayVersion = Registry.GetValue(StringResolver.GetString(1490392641), StringResolver.GetString(1490392616), fallback).ToString();
                            }
                        }
                        catch
                        {
                        }
                        // If both registry reads fail, displayVersion is still the empty string
                        // and only the separator follows the version.
                        return version + StringResolver.GetString(1490417376) + displayVersion;
                    }).GetAwaiter().GetResult();
                }
                catch { }
            }
        }
        return windowsVersion;
    }

    /// <summary>
    /// Counts running processes with the resolved name; one match alone does not count, more than
    /// one does. Any failure listing processes answers false.
    /// </summary>
    private static bool IsOtherInstanceRunning()
    {
        try
        {
            return Process.GetProcesses().Count(process => process.ProcessName == StringResolver.GetString(1490402656)) > 1;
        }
        catch { return false; }
    }

    /// <summary>
    /// Fills a new SystemInfo step by step inside one try, so an exception at any step leaves that
    /// field and every later one at its default and still returns the object. With lightweight set,
    /// the feature level and GPU driver version get placeholder strings and the driver query is
    /// skipped.
    /// </summary>
    public static SystemInfo CollectSystemInfo(bool lightweight)
    {
        SystemInfo info = new SystemInfo();
        try
        {
            string appName = string.Empty;
            // Read from the executing assembly in both cases; the package branch only supplies the
            // display name.
            string appVersion = Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion;
            if (AppState.IsPackaged())
            {
                var package = Package.Current;
                appName = package.DisplayName;
                var packageId = package.Id;
                var version = packageId.Version;
            }
            info.AppName = appName;
            info.AppVersion = appVersion;
            info.AdapterName = GraphicsDevice.AdapterName;
            info.VideoMemoryMB = GraphicsDevice.GetTotalMemory();
            // Full mode stores the device's highest feature level as text, with a resolved
            // substring removed.
            info.FeatureLevel = (lightweight ? StringResolver.GetString(1490391474) : GraphicsDevice.MaxFeatureLevel.ToString().Replace(StringResolver.GetString(1490391487), string.Empty));
            info.UsingDx11on12 = GraphicsDevice.IsSoftware();
            info.WinVer = GetWindowsVersion();
            info.Manufacturer = GetManufacturer() ?? StringResolver.GetString(1490391368);
            info.GPUDriverVersion = (lightweight ? StringResolver.GetString(1490391368) : GetGpuDriverVersion() ?? StringResolver.GetString(1490391368));
            info.Cores = Environment.ProcessorCount;
            info.Battery = Battery.AggregateBattery.GetReport().Status.ToString();
            info.WebviewRuntimeVersion = WebviewVersion ?? string.Empty;
            // When the user name contains the resolved marker, an environment variable is used in
            // its place; either way the same suffix is appended.
            string user = Environment.UserName.Contains(StringResolver.GetString(1490395280)) ? string.Empty : Environment.UserName + StringResolver.GetString(1490395298);
            if (user == string.Empty)
            {
                user = Environment.GetEnvironmentVariable(StringResolver.GetString(1490395322)) + StringResolver.GetString(1490395298);
            }
            var toHash = user + Environment.MachineName;
            // Keeps only characters from '0' through 'z', which drops characters such as '+' and
            // '/', then takes the first eight, so the same user and machine always give the same
            // short value.
            string hash = new string(PathHelper.ComputeMd5Base64(toHash).Where(c => c >= '0' && c <= 'z').Take(8).ToArray());
            info.UserDeviceHash = hash;
            // Computed once per process; any non-null value, even an empty one, is kept for later
            // calls.
            if (cpuName == null)
            {
                // Seeds the name from an environment variable with two substrings removed, so a
                // failed query below still leaves a usable value.
                cpuName = (Environment.GetEnvironmentVariable(StringResolver.GetString(1490391386)) ?? string.Empty).Replace(StringResolver.GetString(1490391423), string.Empty).Replace(StringResolver.GetString(1490391306), string.Empty);
                try
                {
                    var dr = new ManagementObjectSearcher(StringResolver.GetString(1490391317));
                    ManagementObject si = dr.Get().OfType<ManagementObject>().First();
                    cpuName = si.GetPropertyValue(StringResolver.GetString(1490395486)).ToString();
                    // Strips five resolved substrings and trims the result.
                    cpuName = cpuName.Replace(StringResolver.GetString(1490391345), string.Empty).Replace(StringResolver.GetString(1490391238), string.Empty).Replace(StringResolver.GetString(1490391253), string.Empty).Replace(StringResolver.GetString(1490391266), string.Empty).Replace(StringResolver.GetString(1490391282), string.Empty).Trim();
                }
                catch (Exception) { }
            }
            info.CPUName = cpuName;
            var systemDiagnosticInfo = SystemDiagnosticInfo.GetForCurrentSystem();
            // Divides by 1024 and then twice by 1000, e.g. 17,179,869,184 bytes gives 16,777,216,
            // then 16,777, then 16.
            info.Memory = (int)(systemDiagnosticInfo.MemoryUsage.GetReport().TotalPhysicalSizeInBytes / 1024 / 1000 / 1000);
            // Each flag becomes a binary digit, the first being the most significant, so "10100"
            // (last exit not clean, third flag set) becomes 20 below.
            var startupArgs = new string[] {
                (!Settings.Instance.LastExitClean ? 1 : 0).ToString(),
                (IsOtherInstanceRunning() ? 1 : 0).ToString(),
                (AppState.StartupOption1 ? 1 : 0).ToString(),
                (AppState.StartupOption2 ? 1 : 0).ToString(),
                (AppState.StartupOption3 ? 1 : 0).ToString(),
            };
            var binaryInput = string.Concat(startupArgs);
            info.StartupArgumentBitmap = Convert.ToInt32(binaryInput, 2);
        }
        catch (Exception) { }
        return info;
    }

    /// <summary>
    /// Stamps the timing, closing and device-lost fields onto info, collecting full info first if
    /// it is null, and returns the exception chain as text, or an empty string when exception is
    /// null.
    /// </summary>
    private static string GetErrorDetails(Exception exception, SystemInfo info)
    {
        if (info == null)
        {
            info = CollectSystemInfo(false);
        }
        string details = string.Empty;
        // Only the outermost exception is checked here, since the loop below later moves on to
        // inner ones.
        info.DeviceLost = exception is DeviceSession.DeviceLostException;
        info.SecondsSinceStart = ((int)(DateTime.Now - startTime).TotalSeconds);
        info.SecondsSince3D = ((direct3DStartTime == DateTime.MinValue) ? (-1) : ((int)(DateTime.Now - direct3DStartTime).TotalSeconds));
        info.AppClosing = AppState.IsClosing;
        if (exception != null)
        {
            try
            {
                var text = exception.Message + StringResolver.GetString(1490391170) + exception.GetType().Name + StringResolver.GetString(1490391193) + exception.StackTrace;
                // Each inner exception is put in front of the text so far, so for outer A with
                // inner B the result reads B's part, a separator, then A's part.
                while (exception.InnerException != null)
                {
                    exception = exception.InnerException;
                    text =
                        exception.Message + StringResolver.GetString(1490391170)
                        + exception.GetType().Name + StringResolver.GetString(1490391193)
                        + exception.StackTrace + StringResolver.GetString(1490391202)
                        + text;
                }
                details += text;
            }
            catch (Exception) { }
        }
        return details;
    }

    /// <summary>
    /// Threaded error reporting
    /// </summary>
    public static void ReportAsync(string message, Exception e, bool isFatal)
    {
        // Debounce
        if ((DateTime.Now - lastReportTime).TotalMilliseconds < 100) return;
        // Calls within 100 ms of the last accepted one are dropped without sending anything.
        lastReportTime = DateTime.Now;
        // Everything reported while the app is closing is sent at the fatal level.
        isFatal |= AppState.IsClosing;
        Task.Run(() =>
        {
            SystemInfo info = null;
            string details = null;
            try
            {
                // Failures anywhere in building or passing on the report are swallowed on the
                // worker thread, so the caller never learns of them.
                info = CollectSystemInfo(false);
                details = GetErrorDetails(e, info);
                string logger = StringResolver.GetString(1490392632);
                string level = (isFatal) ? StringResolver.GetString(1490391509) : StringResolver.GetString(1490391489);
                // The resolved format string receives the main window's source URL, or null when
                // there is no main window.
                var str = new ErrorReport(logger, level, info, string.Format(StringResolver.GetString(1490391530), AppState.MainWindow?.GetSourceUrl()), details, message).ToJson();
                string str2 = str;
                new TimedRequest(Settings.Instance.Auth).ClearOption(str2);
            }
            catch (Exception) { }
        });
    }

    /// <summary>
    /// Blocking
    /// Avoid use of Threads
    /// </summary>
    public static bool TrySendError(string message, Exception e, bool isFatal)
    {
        // Passes alwaysFatal as true, so the report always takes the fatal level whatever isFatal
        // says.
        return SendError(message + StringResolver.GetString(1490391134), e, true, isFatal);
    }

    /// <summary>
    /// With a debugger attached nothing is sent and false is returned. Otherwise it returns true
    /// once ClearOption returns without throwing, and false on any exception.
    /// </summary>
    private static bool SendError(string message, Exception e, bool alwaysFatal, bool isFatal)
    {
        SystemInfo info = null;
        string details = null;
        if (!Debugger.IsAttached)
        {
            try
            {
                isFatal = isFatal || AppState.IsClosing;
                info = CollectSystemInfo(false);
                details = GetErrorDetails(e, info);
                // The lower level is used only when the report is neither forced nor fatal and the
                // message lacks the resolved marker; any one of these picks the fatal level.
                var level = (!alwaysFatal && !isFatal && !message.Contains(StringResolver.GetString(1490391146))) ? StringResolver.GetString(1490391489) : StringResolver.GetString(1490391509);
                var errorReport = new ErrorReport(StringResolver.GetString(1490391041), level, info, string.Format(StringResolver.GetString(1490391530), AppState.MainWindow?.GetSourceUrl()), details, message);
                var str = errorReport.ToJson();
                new TimedRequest(Settings.Instance.Auth).ClearOption(str);
                return true;
            }
            catch (Exception) { }
        }
        return false;
    }

    /// <summary>
    /// Not thread safe
    /// </summary>
    private static void ShowMessage(string message, string caption, bool giveUpD3D)
    {
        if (!showingMessage)
        {
            showingMessage = true;
            var owner = AppState.MainWindow;
            // A main window on another thread gets the box marshalled to it and owns it; otherwise
            // the box opens unowned on the current thread.
            if (owner != null && owner.InvokeRequired)
            {
                owner.Invoke(new MethodInvoker(() => MessageBox.Show(owner, message, caption)));
            }
            else
            {
                MessageBox.Show(message, caption);
            }
            showingMessage = false;
        }
    }

    /// <summary>
    /// Sets the text on the main window's thread when called from elsewhere, else on the current
    /// thread.
    /// </summary>
    private static void SetClipboard(string text)
    {
        var owner = AppState.MainWindow;
        if (owner != null)
        {
            if (owner.InvokeRequired)
            {
                owner.Invoke(new MethodInvoker(() => Clipboard.SetText(text)));
                return;
            }
        }
        Clipboard.SetText(text);
    }

    /// <summary>
    /// Sends the report on the thread pool while the first caller shows its dialog, then waits for
    /// the send; if it failed and there is an exception, the details go to the clipboard and a
    /// second dialog. Later callers wait for the first to finish, and any caller whose giveupD3D
    /// ends up true kills the process.
    /// </summary>
    public static void ReportFatal(string message, bool sendReport, string caption, Exception exception, bool giveupD3D, bool isFatal)
    {
        if (caption == null)
        {
            caption = StringResolver.GetString(1490391085);
        }
        var succeeded = false;
        var semaphore = new ManualResetEvent(false);
        // succeeded is written before semaphore.Set, so reading it after WaitOne sees the send's
        // outcome.
        if (sendReport) ThreadPool.QueueUserWorkItem(state =>
        {
            succeeded = SendError(message, exception, false, isFatal);
            semaphore.Set();
        });

        // An AccessViolationException or one of two resolved markers in the message also forces
        // the process to end, but only when an exception was passed.
        giveupD3D = giveupD3D || (exception != null && (exception is AccessViolationException || message.Contains(StringResolver.GetString(1490391073)) || message.Contains(StringResolver.GetString(1490392001))));
        TaskCompletionSource<object> tcs = new TaskCompletionSource<object>();
        // Only the caller that swaps its task into the empty slot runs the dialogs; others get the
        // owner's task back and wait on it. A waiter's own report is still queued above but not
        // awaited.
        var existingTask = Interlocked.CompareExchange(ref fatalReportTask, tcs.Task, null);
        if (existingTask == null)
        {
            try
            {
                if (!AppState.IsClosing)
                {
                    ShowMessage(message, caption, giveupD3D);
                }

                if (sendReport)
                {
                    // Blocks until SendError has finished; with sendReport false the event is
                    // never set, which is why this wait sits inside the same check.
                    semaphore.WaitOne();
                    if (!succeeded && exception != null)
                    {
                        var report = GetErrorDetails(exception, null);
                        SetClipboard(message + StringResolver.GetString(1490392045) + report);
                        ShowMessage(message + StringResolver.GetString(1490392045) + report, StringResolver.GetString(1490392036), giveupD3D);
                    }
                }
            }
            finally
            {
                // Runs even if a dialog throws, clearing the slot before completing the task so
                // waiting callers are released and a later fatal error can show dialogs again.
                fatalReportTask = null;
                tcs.SetResult(null);
            }
        }
        else
        {
            var owner = AppState.MainWindow;
            if (owner != null && owner.IsHandleCreated && !owner.InvokeRequired)
            {
                // On the UI thread, keep pumping messages so a first caller marshalled here through
                // Invoke can finish its dialogs.
                while (!existingTask.Wait(50))
                {
                    Application.DoEvents();
                }
            }
            else
            {
                // Off the UI thread, or with no usable main window, the caller simply blocks until
                // the first caller is done.
                existingTask.Wait();
            }
        }
        if (giveupD3D)
        {
            // Reached by both the first caller and later ones, after the dialogs are done.
            Process.GetCurrentProcess().Kill();
        }
    }

    /// <summary>
    /// Plain data bag serialized by Json.NET through its public properties under their own names,
    /// nested as machineData in ErrorReport.
    /// </summary>
    public sealed class SystemInfo
    {
        private string userDeviceHash;
        private string appName;
        private string appVersion;
        private string winVer;
        private string cpuName;
        private int cores;
        private int memory;
        private string battery;
        private string adapterName;
        private string featureLevel;
        private bool usingDx11on12;
        private int videoMemoryMB;
        private string webviewRuntimeVersion;
        private int secondsSinceStart;
        private int secondsSince3D;
        private bool appClosing;
        private int startupArgumentBitmap;
        private string manufacturer;
        private string gpuDriverVersion;
        private bool deviceLost;

        public string UserDeviceHash { get => userDeviceHash; set => userDeviceHash = value; }
        public string AppName { get => appName; set => appName = value; }
        public string AppVersion { get => appVersion; set => appVersion = value; }
        public string WinVer { get => winVer; set => winVer = value; }
        public string CPUName { get => cpuName; set => cpuName = value; }
        public int Cores { get => cores; set => cores = value; }
        public int Memory { get => memory; set => memory = value; }
        public string Battery { get => battery; set => battery = value; }
        public string AdapterName { get => adapterName; set => adapterName = value; }
        public string FeatureLevel { get => featureLevel; set => featureLevel = value; }
        public bool UsingDx11on12 { get => usingDx11on12; set => usingDx11on12 = value; }
        public int VideoMemoryMB { get => videoMemoryMB; set => videoMemoryMB = value; }
        public string WebviewRuntimeVersion { get => webviewRuntimeVersion; set => webviewRuntimeVersion = value; }
        public int SecondsSinceStart { get => secondsSinceStart; set => secondsSinceStart = value; }
        public int SecondsSince3D { get => secondsSince3D; set => secondsSince3D = value; }
        public bool AppClosing { get => appClosing; set => appClosing = value; }
        public int StartupArgumentBitmap { get => startupArgumentBitmap; set => startupArgumentBitmap = value; }
        public string Manufacturer { get => manufacturer; set => manufacturer = value; }
        public string GPUDriverVersion { get => gpuDriverVersion; set => gpuDriverVersion = value; }
        public bool DeviceLost { get => deviceLost; set => deviceLost = value; }

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Joins the hardware and app fields with one resolved separator, ending with the video
        /// memory, then the static WebviewVersion when set, then the separator and the startup
        /// bitmap. Timing, manufacturer, driver version and closing fields are left out, so they do
        /// not change the result.
        /// </summary>
        public string BuildFingerprint()
        {
            string tmpString;
            tmpString = StringResolver.GetString(1490403483) +  StartupArgumentBitmap.ToString();
            string forStartupJumpList = tmpString;
            string webviewPart = DiagnosticsReporter.WebviewVersion != null ? StringResolver.GetString(1490403483) + DiagnosticsReporter.WebviewVersion : string.Empty;

            var str =
                UserDeviceHash + StringResolver.GetString(1490403483) +
                AppName + StringResolver.GetString(1490403483) +
                AppVersion + StringResolver.GetString(1490403483) +
                WinVer + StringResolver.GetString(1490403483) +
                CPUName + StringResolver.GetString(1490403483) +
                Cores.ToString() + StringResolver.GetString(1490403483) +
                Memory.ToString() + StringResolver.GetString(1490403483) +
                Battery + StringResolver.GetString(1490403483) +
                AdapterName + StringResolver.GetString(1490403483) +
                FeatureLevel + StringResolver.GetString(1490403483) +
                VideoMemoryMB.ToString() + webviewPart + forStartupJumpList;
            return str;
        }
    }

    /// <summary>
    /// Wire shape of a report; JsonProperty fixes the camel-case key names, and MachineData is
    /// written as a nested object.
    /// </summary>
    private sealed class ErrorReport
    {
        [JsonProperty("machineData")]
        public SystemInfo MachineData { get; set; }
        [JsonProperty("logger")]
        public string Logger { get; set; } = string.Empty;
        [JsonProperty("level")]
        public string Level { get; set; } = string.Empty;
        [JsonProperty("webViewUrl")]
        public string WebViewUrl { get; set; } = string.Empty;
        [JsonProperty("errorInfo")]
        public string ErrorInfo { get; set; } = string.Empty;
        [JsonProperty("message")]
        public string Message { get; set; } = string.Empty;

        public ErrorReport(string logger, string level, SystemInfo machineData, string webViewUrl, string errorInfo, string message)
        {
            this.Logger = logger;
            this.Level = level;
            MachineData = machineData;
            this.WebViewUrl = webViewUrl;
            this.ErrorInfo = errorInfo;
            this.Message = message;
        }

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
