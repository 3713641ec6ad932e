using System;
using System.Windows.Forms;
using Desktop.Commands;
using SharpGen.Runtime;

public sealed class ErrorReporter
{
    /// <summary>
    /// These are HRESULTs wrapping Win32 errors 39 and 112, as 0x80070027 and 0x80070070.
    /// </summary>
    const int HResultHandleDiskFull = -2147024857;
    const int HResultDiskFull = -2147024784;
    static bool dialogShown;
    /// <summary>
    /// Each inner level appends its message and stack trace. If building the text throws, the text
    /// gathered so far is returned.
    /// </summary>
    public static string FlattenMessage(Exception exception) { Exception innerException = null; var text = exception.Message; try { for (innerException = exception.InnerException; innerException != null; innerException = innerException.InnerException) { var text2 = string.Join(StringResolver.GetString(1490418028), new string[] { text, StringResolver.GetString(1490391973) + innerException.Message, innerException.StackTrace }); text = text2; } } catch (Exception) { } return text; }
    static ErrorInfo2 OutOfMemoryError() { return new ErrorInfo2 { Error = ErrorType.OutOfMemory, Message = StringResolver.GetString(1490391885) }; }
    /// <summary>
    /// Order matters: the first matching type wins, so ArgumentException subclasses map to
    /// InvalidInput. Unmatched exceptions fall through to the disk-full check and then recurse into
    /// InnerException until an Unknown fatal result.
    /// </summary>
    public static ErrorInfo2 ToErrorInfo(Exception ex)
    {
        if (ex is ArgumentException || ex is XElementSerializer.MissingElementException || ex is XElementSerializer.InvalidValueException) return new ErrorInfo2 { Error = ErrorType.InvalidInput };
        if (ex is UnsupportedFormatException) return new ErrorInfo2 { Error = ErrorType.UnsupportedFormat };
        if (ex is ValueRule.ValidationException) return new ErrorInfo2 { Error = ErrorType.ValidationFailed };
        if (ex is ValueRule.ConflictException) return new ErrorInfo2 { Error = ErrorType.Conflict };
        if (ex is ValueRule.NotFoundException) return new ErrorInfo2 { Error = ErrorType.NotFound };
        if (ex is ValueRule.LimitException) return new ErrorInfo2 { Error = ErrorType.LimitExceeded };
        if (ex is ValueRule.RightsException) return new ErrorInfo2 { Error = ErrorType.RightsFail };
        if (ex is ValueRule.BuildingNotReadyException) return new ErrorInfo2 { Error = ErrorType.BuildingNotReady };
        if (ex is ServiceClient.ServiceFaultException)
        {
            string code = ((ServiceClient.ServiceFaultException)ex).Code;
            if (code == StringResolver.GetString(1490391685) || code == StringResolver.GetString(1490391727) || code == StringResolver.GetString(1490391736)) return new ErrorInfo2 { Error = ErrorType.UserError, Message = ex.Message };
            if (code == StringResolver.GetString(1490391644)) return new ErrorInfo2 { Error = ErrorType.ServiceError };
            // Service codes not listed above are treated as fatal.
            return new ErrorInfo2 { Error = ErrorType.ServiceError, IsFatal = true };
        }
        if (ex is DeviceSession.DeviceLostException) return new ErrorInfo2 { Error = ErrorType.DeviceLost };
        SharpGenException nex = ex as SharpGenException;
        // The else branch is skipped for SharpGen exceptions, so a SharpGen exception with another
        // result code goes straight to the disk-full and inner-exception checks.
        if (nex != null)
        {
            // OutOfMemory is compared by Code alone, while DeviceRemoved compares the whole
            // result.
            if (nex.ResultCode.Code == Result.OutOfMemory.Code) return OutOfMemoryError();
            if (nex.ResultCode == Vortice.DXGI.ResultCode.DeviceRemoved) return new ErrorInfo2 { Error = ErrorType.UserError, Message = StringResolver.GetString(1490391657) };
        }
        else
        {
            if (ex is OutOfMemoryException) return OutOfMemoryError();
            if (ex is System.Net.WebException || ex is System.Net.Sockets.SocketException || ex is System.Net.Http.HttpRequestException || ex is ServiceClient.HttpLoadException) return new ErrorInfo2 { Error = ErrorType.UserError, Message = StringResolver.GetString(1490391586) };
            if (ex is UserMessageException) return new ErrorInfo2 { Error = ErrorType.UserError, Message = ex.Message };
            if (ex is BuildException) return new ErrorInfo2 { Error = ErrorType.UserError, Message = ex.Message };
        }
        if (IsDiskFull(ex)) return new ErrorInfo2 { Error = ErrorType.UserError, Message = StringResolver.GetString(1490394562) };
        if (ex.InnerException != null) return ToErrorInfo(ex.InnerException);
        return new ErrorInfo2 { Error = ErrorType.Unknown, IsFatal = true };
    }
    static bool IsDiskFull(Exception ex) { if (ex.HResult == HResultHandleDiskFull) return true; return ex.HResult == HResultDiskFull; }
    public static void ShowErrorDialogOnce() {
        // The flag is set before the dialog, so further calls return at once. Invoke runs the box
        // on the main form's thread and blocks the caller until it is closed.
        if (dialogShown) return; dialogShown = true; string msg = StringResolver.GetString(1490394516) + StringResolver.GetString(1490394481) + StringResolver.GetString(1490394319); AppState.MainWindow.Invoke(new Action(() => { MessageBox.Show(AppState.MainWindow, msg, StringResolver.GetString(1490391955)); }));
    }

    /// <summary>
    /// On a debug adapter, after a context load: puts the camera back to the view the page set last.
    /// </summary>
    public static void SetCameraFromLastSerialized()
    {
        if (Desktop.Commands.Commands.TargetView != null)
        {
            RenderSettings.SetView(Desktop.Commands.Commands.TargetView);
        }
    }
}
