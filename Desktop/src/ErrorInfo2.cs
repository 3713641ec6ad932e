/// <summary>
/// Holds one error: its message, its Desktop.Commands error type and whether it is fatal.
/// </summary>
public sealed class ErrorInfo2 {
public string Message;
public Desktop.Commands.ErrorType Error;
public bool IsFatal;
}
