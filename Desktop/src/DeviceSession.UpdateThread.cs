using System;
using System.Threading;
using System.Threading.Tasks;
using Desktop.Commands;

public sealed partial class DeviceSession
{
    /// <summary>
    /// Creates the device and the page's Commands, then runs what the page sent, forwards the keyboard
    /// to the page and draws a frame whenever one was asked for, until the window closes.
    /// </summary>
    private void UpdateThread()
    {
        RefreshWebpage();
        _webpageCommands = new Desktop.Commands.Commands(Host, OnAfter, HandleCommand, RequestStop);
        _webpageCommands.RegisterCallback(OnRpcCallbackNative);
        _callbackHandler = new CommandDispatcher<Desktop.Commands.Commands, RpcCallback>(_webpageCommands);
        _commandQueue.Attach(OnCommandsExecuted, _callbackHandler);
        StartedAt = DateTime.Now;
        Task.Run(FetchPanelModels);
        DesktopKeyboardState keyboard = KeyboardReader.ReadKeyboardState();
        while (!AppState.IsClosing)
        {
            try
            {
                HandleCommands();
                DesktopKeyboardState state = KeyboardReader.ReadKeyboardState();
                if (!KeyboardReader.AreKeyboardStatesEqual(state, keyboard))
                {
                    keyboard = state;
                    _webpageCommands.SendKeyboardState(state);
                }
                if (IsEnabled && (_isReady || _renderedFirstFrame))
                {
                    // A refresh (true) starts the picture over; new content (false) draws on, and the
                    // engine asks for further frames while its passes are not finished.
                    bool restart = _isReady;
                    _isReady = _renderedFirstFrame = false;
                    // The frame draws from the view the page last set (Commands.ChangeCamera).
                    if (Desktop.Commands.Commands.TargetView != null)
                        RenderSettings.SetView(Desktop.Commands.Commands.TargetView);
                    // The window releases the device under the same lock, so never in the middle of a frame.
                    lock (Host)
                    {
                        if (Host.DrawFrame(restart))
                            _renderedFirstFrame = true;
                    }
                    _invalidateView();
                }
                else
                {
                    Thread.Sleep(1);
                }
            }
            catch (DeviceLostException e)
            {
                // The page hears of it (ErrorType.DeviceLost) and the device is made again.
                DispatchRpcCallback(_webpageCommands.GetError(e));
                RefreshWebpage();
                _isReady = true;
            }
        }
    }
}
