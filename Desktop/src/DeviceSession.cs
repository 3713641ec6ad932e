/*
 * Runs a graphics device session on a dedicated high-priority background thread that the
 * constructor starts, and relays RPC callbacks to the UI through the send-event delegate.
 * HandleCommands drains the queued log entries one at a time. It stamps each entry, records it in
 * Reporter and forwards its pending command to the UI, then checks whether the Direct3D device was
 * removed. OnCommandsExecuted maps the IDs of executed entries to command names, which can reset
 * the context or cancel the panel-model fetch. FetchPanelModels waits a few seconds before
 * rebuilding the render cache so that such a cancellation can still stop it. The volatile flags
 * are written by methods such as MarkReady and OnAfter, which can be called from other threads.
 */
using Desktop.Commands;
using Desktop.RPC;
using SharpGen.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

public sealed partial class DeviceSession
{
    internal readonly ViewRenderer Host;
    private Action<string, string> _sendEventToD2UI;
    private Action _invalidateView;
    private Desktop.Commands.Commands _webpageCommands;
    private DateTime? _lastPerformanceReport;
    private Action<bool> _onRefreshStarted;
    public static DateTime? StartedAt;
    private CommandDispatcher<Desktop.Commands.Commands, RpcCallback> _callbackHandler;
    private bool _stopRequested;
    private volatile bool _isReady;
    private volatile bool _renderedFirstFrame;
    private Result _lastRes;
    public readonly CommandRecorder Reporter = new CommandRecorder();
    private readonly RpcDispatchQueue _commandQueue = new RpcDispatchQueue();
    private readonly CancellationTokenSource _panelModelsFetchingCancellationTokenSource = new CancellationTokenSource();

    internal DeviceSession(Action<string, string> sendEventToD2UI, Action invalidateView, ViewRenderer host, Action<bool> OnRefresh = null)
    {
        _invalidateView = invalidateView;
        _sendEventToD2UI = sendEventToD2UI;
        Host = host;
        _onRefreshStarted = OnRefresh;

        // Marking the thread as background stops it from keeping the process alive after the main
        // window closes.
        var t = new Thread(UpdateThread) { Name = StringResolver.GetString(1490377999), Priority = ThreadPriority.Highest, IsBackground = true };
        t.Start();
    }

    public static bool IsEnabled = true;
    public static bool IsDiagnostic = false;

    /// <summary>
    /// The sets below are looked up by the command name that the callback handler resolves from
    /// each entry ID.
    /// </summary>
    private static readonly ISet<string> NonCancellingCommands = new HashSet<string>()
      {
          StringResolver.GetString(1490378012),
          StringResolver.GetString(1490378016),
          StringResolver.GetString(1490377928),
          StringResolver.GetString(1490377937)
      };

    private static readonly ISet<string> CrashErrorCodes = new HashSet<string>()
      {
          StringResolver.GetString(1490377979),
          StringResolver.GetString(1490377866),
          StringResolver.GetString(1490377884)
      };

    private static readonly ISet<string> OutOfMemoryErrorCodes = new HashSet<string>()
      {
          StringResolver.GetString(1490377873),
          StringResolver.GetString(1490398145),
          StringResolver.GetString(1490377889),
          StringResolver.GetString(1490397307),
          StringResolver.GetString(1490397184),
          StringResolver.GetString(1490377799),
          StringResolver.GetString(1490377838)
      };

    public void DispatchRpcCallback(RpcCallback rpcCb)
    {
        var args = _callbackHandler.HandleCallback(rpcCb);
        _sendEventToD2UI(args.Item1, args.Item2);
    }

    private void RefreshWebpage()
    {
        var before = DateTime.Now;
        Host.CreateDevice(_onRefreshStarted);

        try
        {
            // Invoke runs InitializeHostWindow synchronously on the window's UI thread, so a
            // disposed window or one without a handle is skipped. Any failure is reported as fatal
            // and does not propagate.
            if (!AppState.MainWindow.IsDisposed && AppState.MainWindow.IsHandleCreated)
            {
                AppState.MainWindow.Invoke(new Action(InitializeHostWindow));
            }
        }
        catch (Exception ex)
        {
            DiagnosticsReporter.ReportFatal(ex.Message, true, StringResolver.GetString(1490377846), ex, true, false);
        }
    }

    private bool HandleCommand(string b, string a1, string a2)
    {
        return _commandQueue.ContainsMatch(b, a1, a2);
    }

    private void HandleCommands()
    {
        // If the queue is empty after closing, the first DequeueNext returns null and the method
        // exits at once, leaving _stopRequested unchanged.
        _commandQueue.Close();

        do
        {
            LogEntry entry = _commandQueue.DequeueNext();
            if (entry == null)
                return;

            entry.TimeStamp = DateTime.UtcNow;

            // A pending command that has no value is still recorded, with a null payload, but
            // nothing is sent to the UI.
            var keyValuePair = _callbackHandler.GetPendingCommand(entry.Id);

            Reporter.AddCommand(Host.Overlay, entry, keyValuePair?.Item2);

            if (keyValuePair.HasValue)
            {
                var tuple = keyValuePair.Value;
                var command = tuple.Item1;
                var p = tuple.Item2;

                if (command != StringResolver.GetString(1490378678))
                    _sendEventToD2UI(command, p);
            }

            // If Context11 or its Device is null, the reason falls back to default(Result), which
            // counts as no device loss.
            Result r = GraphicsDevice.Context11?.Device?.DeviceRemovedReason ?? default(Result);
            // _lastRes starts as default and is assigned only after a pass that did not throw, so
            // any removal reason other than Ok throws.
            if (r != Result.Ok && r != _lastRes)
            {
                throw new DeviceLostException();
            }

            _lastRes = r;
        } while (!_stopRequested);

        _stopRequested = false;
    }

    internal void EnqueueEntries(IEnumerable<LogEntry> pendingCommandData)
    {
        _commandQueue.AddPending(pendingCommandData);
    }

    private void OnCommandsExecuted(IEnumerable<LogEntry> enumerable)
    {
        try
        {
            // Crash codes take precedence: if any entry matches one, the OutOfMemory check is
            // skipped. The sequence is enumerated up to three times, and any exception is
            // swallowed.
            if (enumerable.Select(GetCommandNameLike).Any(CrashErrorCodes.Contains))
            {
                Desktop.Commands.Commands.AbortContextLoad();
                ResetContext();
            }
            else if (enumerable.Select(GetCommandName).Any(OutOfMemoryErrorCodes.Contains))
            {
                ResetContext();
            }

            var commands = enumerable.Select(GetCommandNameLikeModelDependent);

            // The token source is readonly and never replaced, so after one cancellation every
            // later FetchPanelModels call returns after its delay.
            if (commands.Any(c => !NonCancellingCommands.Contains(c)))
                _panelModelsFetchingCancellationTokenSource.Cancel();
        }
        catch (Exception)
        {
        }
    }

    public void EnqueueRecords(IEnumerable<CommandRecorder.CommandRecord> results)
    {
        _commandQueue.StartSession(results);
    }

    public static void ResetContext()
    {
        CollisionSolver.ResetCancellation();
    }

    public void MarkReady()
    {
        _isReady = true;
    }

    public void ForwardToHost(string message)
    {
        Host.Overlay.AddRecentMessage(message);
    }

    private void InitializeHostWindow()
    {
        Host.InitializeWindow();
    }

    /// <summary>
    /// false marks that the first frame was rendered, and true marks the session as ready.
    /// </summary>
    private void OnAfter(bool on)
    {
        if (!on)
            _renderedFirstFrame = true;
        else
            _isReady = true;
    }

    private void RequestStop()
    {
        _stopRequested = true;
    }

    private void OnRpcCallbackNative(RpcCallback cb)
    {
        var args = _callbackHandler.HandleCallback(cb);
        _sendEventToD2UI(args.Item1, args.Item2);
    }

    private void FetchPanelModels()
    {
        try
        {
            // Nothing is fetched unless the proxy URL, auth, context handle and a positive site
            // right ID are all set.
            if (string.IsNullOrEmpty(Desktop.Settings.Instance.ProxyUrl) || string.IsNullOrWhiteSpace(Desktop.Settings.Instance.Auth)
            || Desktop.Settings.Instance.SiteRightID <= 0 || string.IsNullOrWhiteSpace(Desktop.Settings.Instance.ContextHandle))
                return;

            var r = new ViewRpcClient(Desktop.Settings.Instance.Auth, Desktop.Settings.Instance.SiteRightID,
                Desktop.Settings.Instance.ProxyUrl);

            Response3DContext context3DDataPackage = r.GetResponse3DContext(Desktop.Settings.Instance.ContextHandle, true, RenderCache.GetCacheVersion());

            if (context3DDataPackage.State3D != Response3DContextReadinessEnum.Available)
                return;

            // The 3000 ms pause gives commands executed in the meantime a chance to cancel the
            // fetch before the cache is cleared.
            var delay = 3000;
            Thread.Sleep(delay);

            if (_panelModelsFetchingCancellationTokenSource.IsCancellationRequested)
                return;

            RenderCache.ClearCache();
            // The same token goes to CreateBatch, so a cancellation during batching can also reach
            // the batch.
            RenderCache.CreateBatch(context3DDataPackage.Models, _panelModelsFetchingCancellationTokenSource.Token, null);
        }
        catch (Exception)
        {
        }
    }

    private string GetCommandNameLike(LogEntry a)
    {
        return _callbackHandler.GetCommandName(a.Id);
    }

    private string GetCommandName(LogEntry a)
    {
        return _callbackHandler.GetCommandName(a.Id);
    }

    private string GetCommandNameLikeModelDependent(LogEntry a)
    {
        return _callbackHandler.GetCommandName(a.Id);
    }

    /// <summary>
    /// These members are the named DXGI HRESULT failure codes, stored as signed 32-bit values.
    /// </summary>
    public enum DeviceErrorCode : int
    {
        DXGI_DEVICE_REMOVED = -2005270523,
        DXGI_DEVICE_RESET = -2005270521,
        DXGI_ERROR_DEVICE_HUNG = -2005270522,
        DXGI_ERROR_DRIVER_INTERNAL_ERROR = -2005270496,
        DXGI_ERROR_INVALID_CALL = -2005270527
    }
}
