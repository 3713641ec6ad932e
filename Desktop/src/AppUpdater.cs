/*
 * Checks for and installs newer packages of the running desktop app, asking the user before
 * installing and covering the main window with a progress label while the install runs. AppUpdater
 * holds the shared flow and the timer, and each subclass supplies its own check and install;
 * UpdateStatus carries a check's outcome and UpdateResult an install's outcome. Start must run
 * before RunUpdateAsync or any install, because those paths call through the static Instance
 * rather than the current object, and Start always builds an MsixInstaller. Every constructed
 * updater starts its own timer, which checks first after four hours and then every 24 hours.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Windows.Foundation;
using Windows.Management.Deployment;
using Windows.Services.Store;
using System.Security.Principal;

public abstract class AppUpdater
{
    /// <summary>
    /// Set by Start and read by RunUpdateAsync and ShowProgressAsync; it stays null until Start
    /// runs.
    /// </summary>
    public static AppUpdater Instance;

    /// <summary>
    /// This is a WinForms timer, so Tick is raised through the message loop of the thread that
    /// created it. It is created in StartTimer, which the base constructor calls.
    /// </summary>
    private Timer? updateTimer;
    protected abstract Task<UpdateResult> InstallUpdateAsync();
    /// <summary>
    /// Every caller treats Succeeded on the returned status as "an update is available", not merely
    /// as "the check ran".
    /// </summary>
    public abstract Task<UpdateStatus> CheckForUpdateAsync();
    /// <summary>
    /// A single label instance is reused for every install. ShowProgressAsync adds it to the main
    /// window and removes it again, where it fills the window and shows the wait cursor.
    /// </summary>
    protected Label progressLabel = new Label
        { Text = StringResolver.GetString(1490395611), UseWaitCursor = true, TextAlign = System.Drawing.ContentAlignment.MiddleCenter, Dock = DockStyle.Fill, Font = new System.Drawing.Font(Control.DefaultFont.Name, 10f) };

    public AppUpdater()
    {
        StartTimer();
    }

    /// <summary>
    /// Replaces any earlier Instance. When checkNow is true, the check starts without being
    /// awaited, so Start returns before it finishes and RunUpdateAsync handles its errors.
    /// </summary>
    public static void Start(string[] args, bool checkNow) {
        Instance = new MsixInstaller(args);

        if (checkNow)
            Instance.RunUpdateAsync();
    }
    /// <summary>
    /// Runs the check on Instance and, when an update is reported, the confirm-and-install flow. An
    /// exception from either step is reported through DiagnosticsReporter and not rethrown.
    /// </summary>
    public async Task RunUpdateAsync()
    {
        try
        {
            var status = await Instance.CheckForUpdateAsync();
            if (status.Succeeded())
                await ConfirmAndUpdateAsync();
        }
        catch (Exception ex)
        {
            DiagnosticsReporter.TrySendError(StringResolver.GetString(1490402248), ex, false);
        }
    }
    private void StartTimer()
    {
        updateTimer = new Timer();
        updateTimer.Tick += OnTimerTick;
        // 4 × 60 × 60 × 1000 = 14,400,000 ms until the first check; OnTimerTick switches to a
        // daily period after that.
        updateTimer.Interval = 4 * 60 * 60 * 1000;
        updateTimer.Start();
    }
    /// <summary>
    /// Declared async void because it is an event handler. The empty catch keeps any exception from
    /// escaping onto the message loop.
    /// </summary>
    private async void OnTimerTick(object? sender, object? e)
    {
        // Stopping first keeps a new tick from starting a second check while this one, including
        // its confirmation dialog, is still pending.
        updateTimer!.Stop();
        try
        {
            bool hasUpdate = (await CheckForUpdateAsync()).Succeeded();

            if (hasUpdate)
                await ConfirmAndUpdateAsync();
        }
        catch (Exception)
        {
        }
        finally
        {
            // Runs whether the check failed, found nothing or the user declined: 24 × 60 × 60 ×
            // 1000 = 86,400,000 ms, which is still within int range.
            updateTimer!.Interval = 24 * 60 * 60 * 1000;
            updateTimer.Start();
        }
    }

    public async Task ConfirmAndUpdateAsync()
    {
        // Any answer other than Yes, including closing the box, ends the flow without installing.
        if (MessageBox.Show(AppState.MainWindow, StringResolver.GetString(1490402083), StringResolver.GetString(1490401927), MessageBoxButtons.YesNo) != DialogResult.Yes)
            return;

        try
        {
            var result = await ShowProgressAsync();
            // A result with RequiresRestart set is not shown as an error even though IsSuccess is
            // false. StoreUpdater returns such a result for a cancelled store update, so a cancel
            // produces no error box.
            if (!result.IsSuccess() && !result.RequiresRestart())
            {
                // Falls back to a fixed text when the install gave a null, empty or whitespace
                // message.
                string message = string.IsNullOrWhiteSpace(result.ErrorMessage()) ? StringResolver.GetString(1490401960) : result.ErrorMessage()!;
                MessageBox.Show(message, StringResolver.GetString(1490401893), MessageBoxButtons.OK);
                DiagnosticsReporter.TrySendError(message, null, false);
                System.Diagnostics.Process.Start(StringResolver.GetString(1490401803));
            }
        }
        catch (Exception e)
        {
            // Exceptions thrown by the install, as opposed to failure results, go to the fatal
            // reporter with the exception message appended to a fixed prefix.
            DiagnosticsReporter.ReportFatal(StringResolver.GetString(1490401846) + e.Message, true, StringResolver.GetString(1490401893), e, true, false);
        }
    }

    /// <summary>
    /// The label covers AppState.MainWindow only while installing. The finally block removes it even if
    /// the install throws. This requires AppState.MainWindow to be non-null.
    /// </summary>
    private async Task<UpdateResult> ShowProgressAsync() {
        AppState.MainWindow!.Controls.Add(progressLabel);
        progressLabel.BringToFront();
        try {
            return await Instance.InstallUpdateAsync();
        } finally { AppState.MainWindow!.Controls.Remove(progressLabel); }
    }

    /// <summary>
    /// Returns true only when the install returns success. It returns false when no update is found
    /// and force is false, or when the check or install throws or fails.
    /// </summary>
    public async Task<bool> ConfirmUpdateAsync(bool force) {
        try {
            UpdateStatus status = await CheckForUpdateAsync();
            // Returns early when the check failed and force is not set. With force true, the
            // install runs even when no update was reported.
            if (!status.Succeeded() && !force)
                return false;

            // An informational box with no choice; the install goes ahead once it is dismissed.
            MessageBox.Show(AppState.MainWindow, StringResolver.GetString(1490402281), StringResolver.GetString(1490402120));

            // Without a main window there is nothing to overlay, so the install runs directly on
            // Instance.
            UpdateResult result = AppState.MainWindow is not null ? await ShowProgressAsync() : await Instance.InstallUpdateAsync();
            if (!result.IsSuccess()) {
                // Turning a failure result into an exception sends it through the same reporting
                // path as real errors.
                throw new Exception(result.ErrorMessage());
            }
        } catch (Exception ex) {
            // For example, a failed result with message M is reported as prefix + M, and an empty
            // message gets the fixed fallback appended instead.
            string message = StringResolver.GetString(1490402154);
            if (!string.IsNullOrEmpty(ex.Message))
                message += ex.Message;
            else
                message += StringResolver.GetString(1490402052);
            DiagnosticsReporter.TrySendError(message, null, false);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Updates through PackageUpdater, using a path taken from settings, from a fixed default or
    /// from the command-line arguments.
    /// </summary>
    private sealed class MsixInstaller : AppUpdater
    {
        private string? appInstallerPath;
        public MsixInstaller(string[] args)
        {
            // A null or empty setting falls back to the fixed default.
            appInstallerPath = string.IsNullOrEmpty(Desktop.Settings.Instance.AppInstallerPath) ? StringResolver.GetString(1490397054) : Desktop.Settings.Instance.AppInstallerPath;
            // Each argument that ends with the fixed suffix overrides the path, so the last
            // matching argument wins; if none matches, the earlier value stays.
            foreach (var file in args)
                if (file.EndsWith(StringResolver.GetString(1490396967)))
                    appInstallerPath = file;

            // Logging failures are ignored so that they cannot make construction fail.
            try
            {
                Serilog.Log.Information(StringResolver.GetString(1490396980) + appInstallerPath);
            }
            catch
            {
            }
        }

        public override async Task<UpdateStatus> CheckForUpdateAsync()
        {
            // If the current user has any package matching the resolved family string, the user is
            // first offered the removal of a store package. Any failure in this step, including
            // the uninstall, is swallowed so the check itself still runs.
            try
            {
                var store = StoreContext.GetDefault();
                var packageManager = new PackageManager();
                using (var identity = WindowsIdentity.GetCurrent())
                {
                    if (System.Linq.Enumerable.Count(packageManager.FindPackagesForUser(identity.User.ToString(), StringResolver.GetString(1490396554))) > 0)
                        if (MessageBox.Show(AppState.MainWindow, StringResolver.GetString(1490396581), StringResolver.GetString(1490396385), MessageBoxButtons.OKCancel) == DialogResult.OK)
                            await store.UninstallStorePackageByStoreIdAsync(StringResolver.GetString(1490396315));
                }
            }
            catch { }

            // The message-only constructor leaves Succeeded false, so callers see no update.
            if (appInstallerPath == null)
                return new UpdateStatus(StringResolver.GetString(1490396328));

            string appinstaller = appInstallerPath;
            try
            {
                PackageInfo info = await PackageUpdater.GetUpdateInformationAsync(appinstaller);
                if (info.GetName() != null)
                    try
                    {
                        Serilog.Log.Error(GetType().Name + StringResolver.GetString(1490400199) + info.GetName());
                    }
                    catch
                    {
                    }

                // The four-argument constructor throws when the name, family or version is null or
                // empty, and the catch below turns that into a plain "no update" status. Succeeded
                // is taken from IsFlagged.
                var status = new UpdateStatus(info.GetPrimaryValue(), info.GetSecondaryName(), info.GetTertiaryName(), info.IsFlagged());
                // Unlike the store check, this status is always marked silent.
                status.SetSilent(true);
                return status;
            }
            catch (Exception ex)
            {
                try
                {
                    Serilog.Log.Error(ex.StackTrace + StringResolver.GetString(1490400199) + ex.Message);
                }
                catch
                {
                }
                return new UpdateStatus(false);
            }
        }

        /// <summary>
        /// Reads the update information again instead of reusing the check's result, then asks
        /// PackageUpdater to apply it. When the returned text contains a resolved marker, the
        /// method falls back to a direct PackageManager deployment.
        /// </summary>
        protected override async Task<UpdateResult> InstallUpdateAsync()
        {
            if (appInstallerPath == null)
                throw new Exception(StringResolver.GetString(1490396248));

            PackageInfo info = await PackageUpdater.GetUpdateInformationAsync(appInstallerPath!);
            // Incomplete information fails with the package name as the message, which may be
            // null; ConfirmAndUpdateAsync then shows its fallback text.
            if (!info.IsComplete())
                return new UpdateResult(info.GetName());

            var check = await PackageUpdater.UpdateApplicationAsync(System.Threading.CancellationToken.None, info);
            // A default result from UpdateApplicationAsync counts as success.
            if (check.IsDefault())
                return new UpdateResult();
            else if (check.GetText() != null && check.GetText().ToLower().Contains(StringResolver.GetString(1490396278)))
            {
                try
                {
                    var packageManager = new Windows.Management.Deployment.PackageManager();
                    // Deploys from the URI held in the secondary name, with no dependency URIs and
                    // default options.
                    var operation = packageManager.AddPackageAsync(new System.Uri(info.GetSecondaryName()), null, DeploymentOptions.None);
                    var resetEvent = new System.Threading.ManualResetEvent(false);

                    // The handler only signals the event; the outcome is read afterwards from the
                    // operation's own Status.
                    operation.Completed = (asyncInfo, asyncStatus) => resetEvent.Set();

                    // Waits on a pool thread until deployment finishes, so the calling thread
                    // stays free.
                    await Task.Run(() => resetEvent.WaitOne());

                    // Error returns the deployment's ErrorText after a fixed prefix. Canceled, and
                    // any status other than the three tested here, return fixed failure texts.
                    if (operation.Status == Windows.Foundation.AsyncStatus.Error)
                    {
                        var deploymentResult = operation.GetResults();
                        return new UpdateResult(StringResolver.GetString(1490396202) + deploymentResult.ErrorText);
                    }
                    else if (operation.Status == Windows.Foundation.AsyncStatus.Canceled)
                        return new UpdateResult(StringResolver.GetString(1490397149));
                    else if (operation.Status == Windows.Foundation.AsyncStatus.Completed)
                    {
                        if (operation.GetResults().IsRegistered)
                        {
                            var identity = WindowsIdentity.GetCurrent();
                            try
                            {
                                foreach (var package in packageManager.FindPackagesForUser(identity.User.ToString()))
                                {
                                    var version = package.Id.Version;
                                    // Builds a version string from Major, Minor, Build and
                                    // Revision through a resolved format and compares it with the
                                    // tertiary name from the update information.
                                    string versionText = string.Format(StringResolver.GetString(1490397070), version.Major, version.Minor, version.Build, version.Revision);

                                    // For each user package whose name and formatted version match
                                    // the update, a process is started from its install folder
                                    // plus a fixed suffix. If no package matches, nothing is
                                    // started and the method still goes on to return success.
                                    if (package.Id.Name == info.GetPrimaryValue() && versionText == info.GetTertiaryName())
                                        System.Diagnostics.Process.Start(package.InstalledLocation.Path + StringResolver.GetString(1490397080));
                                }
                            }
                            finally
                            {
                                (identity as IDisposable)?.Dispose();
                            }
                        }

                        // Fixed pauses of 2000 ms before and 500 ms after this call, without
                        // blocking the thread.
                        await Task.Delay(2000);
                        AppState.ExitAfterUpdate();
                        await Task.Delay(500);

                        return new UpdateResult();
                    }
                    else
                        return new UpdateResult(StringResolver.GetString(1490397119));
                }
                catch
                {
                    // Any exception during the fallback deployment, including an invalid URI,
                    // gives the same fixed failure text.
                    return new UpdateResult(StringResolver.GetString(1490397119));
                }
            }
            else
                return new UpdateResult(check.GetText());
        }
    }

    /// <summary>
    /// Outcome of a check, where Succeeded means an update is available. HasPackage is true only
    /// when the status was built from a package name, family and version.
    /// </summary>
    public sealed class UpdateStatus
    {
        private readonly bool hasPackage;
        private readonly string? message;
        private readonly string? packageFamily;
        private readonly string? packageVersion;
        private string? packageFullName;
        private bool succeeded;
        private bool silent;

        /// <summary>
        /// A status built from a bare flag is silent. Both message constructors leave silent false,
        /// and the internal one also leaves succeeded false.
        /// </summary>
        public UpdateStatus(bool succeeded) {
            SetSucceeded(succeeded);
            SetSilent(true);
        }
        public UpdateStatus(bool succeeded, string? message) {
            SetSucceeded(succeeded);
            this.message = message;
        }
        internal UpdateStatus(string? message)
        {
            this.message = message;
        }
        /// <summary>
        /// Throws ArgumentNullException even when a value is empty rather than null.
        /// </summary>
        internal UpdateStatus(string fullName, string family, string version, bool succeeded)
        {
            if (string.IsNullOrEmpty(fullName) || string.IsNullOrEmpty(family) || string.IsNullOrEmpty(version))
                throw new ArgumentNullException();

            hasPackage = true;
            packageFamily = family;
            packageVersion = version;
            SetPackageFullName(fullName);
            SetSucceeded(succeeded);
        }
        public bool HasPackage() { return hasPackage; }
        public string? Message() { return message; }
        public string? PackageFamily() { return packageFamily; }
        public string? PackageVersion() { return packageVersion; }
        public string? PackageFullName() { return packageFullName; }
        public void SetPackageFullName(string? value)
        {
            packageFullName = value;
        }
        public bool Succeeded()
        {
            return succeeded;
        }
        public void SetSucceeded(bool value)
        {
            succeeded = value;
        }
        public bool IsSilent()
        {
            return silent;
        }
        public void SetSilent(bool value)
        {
            silent = value;
        }
    }
    /// <summary>
    /// Fixed-behaviour updater: its check waits 1 s and reports no update, and its install waits 6
    /// s on the pool and fails with a fixed message.
    /// </summary>
    private sealed class DelayedUpdater : AppUpdater
    {
        public override async Task<UpdateStatus> CheckForUpdateAsync() {
            await Task.Delay(1000);
            return new UpdateStatus(false);
        }

        protected override Task<UpdateResult> InstallUpdateAsync() => Task.Run(async () => {
            await Task.Delay(6000);
            return new UpdateResult(StringResolver.GetString(1490396651));
        });
    }

    private static class TaskHelper
    {
        private static readonly TaskFactory factory = new TaskFactory(System.Threading.CancellationToken.None, TaskCreationOptions.None, TaskContinuationOptions.None, TaskScheduler.Default);
        /// <summary>
        /// Starts the delegate on a thread-pool thread, so its awaits do not resume on the caller's
        /// synchronization context. The caller can then block on GetResult, which rethrows the
        /// original exception rather than an AggregateException.
        /// </summary>
        public static TResult RunSync<TResult>(Func<Task<TResult>> func)
        {
            return factory.StartNew<Task<TResult>>(func).Unwrap().GetAwaiter().GetResult();
        }
        public static void RunSync(Func<Task> func)
        {
            factory.StartNew(func).Unwrap().GetAwaiter().GetResult();
        }
    }

    private sealed class StoreUpdater : AppUpdater
    {
        /// <summary>
        /// COM interface queried on the StoreContext so that store dialogs get an owner window.
        /// </summary>
        [System.Runtime.InteropServices.ComImport]
        [System.Runtime.InteropServices.Guid("3E68D4BD-7135-4D10-8018-9FB6D9F33FA1")]
        [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
        public interface IOwnerWindow {
            void SetOwnerWindow(IntPtr hwnd);
        }
        public override async Task<UpdateStatus> CheckForUpdateAsync() {
            var store = StoreContext.GetDefault();
            var updates = await store.GetAppAndOptionalStorePackageUpdatesAsync();

            // Succeeded is true when at least one app or optional-package update is pending;
            // silent mirrors whether the store can download without prompting.
            var status = new UpdateStatus(updates.Count > 0);
            status.SetSilent(store.CanSilentlyDownloadStorePackageUpdates);
            return status;
        }

        protected override async Task<UpdateResult> InstallUpdateAsync()
        {
            // The owner is the process's main window handle, which is zero when the process has no
            // main window.
            var store = StoreContext.GetDefault();
            ((IOwnerWindow)(object)store).SetOwnerWindow(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle);
            // Updates are fetched again instead of reusing the check's result, so a list that has
            // emptied since then leads to the final else.
            var updates = await store.GetAppAndOptionalStorePackageUpdatesAsync();

            if (updates.Count > 0)
            {
                StorePackageUpdateResult? updateResult = null;
                try
                {
                    // Installs silently when the store allows it; otherwise the store shows its
                    // own download-and-install prompt.
                    if (store.CanSilentlyDownloadStorePackageUpdates)
                        updateResult = await store.TrySilentDownloadAndInstallStorePackageUpdatesAsync(updates);
                    else
                        updateResult = await store.RequestDownloadAndInstallStorePackageUpdatesAsync(updates);
                }
                catch (Exception ex)
                {
                    DiagnosticsReporter.TrySendError(StringResolver.GetString(1490396892), ex, false);
                    return new UpdateResult(StringResolver.GetString(1490396810));
                }

                switch (updateResult.OverallState)
                {
                    case StorePackageUpdateState.Completed:
                        return new UpdateResult();
                    case StorePackageUpdateState.Canceled:
                        // The cancel result is flagged with restart, so ConfirmAndUpdateAsync
                        // shows no error box for it.
                        return new UpdateResult(StringResolver.GetString(1490396862), true);
                    case StorePackageUpdateState.OtherError:
                    case StorePackageUpdateState.ErrorLowBattery:
                    case StorePackageUpdateState.ErrorWiFiRecommended:
                    case StorePackageUpdateState.ErrorWiFiRequired:
                        // For example, OverallState ErrorLowBattery yields the prefix followed by
                        // "ErrorLowBattery" from the enum's ToString.
                        return new UpdateResult(StringResolver.GetString(1490396739) + updateResult.OverallState.ToString());
                    default:
                        return new UpdateResult(StringResolver.GetString(1490396675) + updateResult.OverallState.ToString());
                }
            }
            else
                return new UpdateResult(StringResolver.GetString(1490396708));
        }
    }

    /// <summary>
    /// Outcome of an install. Only the parameterless constructor means success, and RequiresRestart
    /// can be true only through the two-argument constructor.
    /// </summary>
    protected sealed class UpdateResult
    {
        private readonly bool success;
        private readonly bool requiresRestart;
        private readonly string? errorMessage;
        public UpdateResult() {
            success = true;
            requiresRestart = false;
        }
        public UpdateResult(string? message) {
            success = false;
            errorMessage = message;
            requiresRestart = false;
        }
        public UpdateResult(string? message, bool restart) {
            success = false;
            errorMessage = message;
            requiresRestart = restart;
        }
        public bool IsSuccess() {
            return success;
        }
        public bool RequiresRestart() {
            return requiresRestart;
        }
        public string? ErrorMessage() {
            return errorMessage;
        }
    }
}
