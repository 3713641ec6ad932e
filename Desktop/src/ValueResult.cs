using System;

/// <summary>
/// The reply to one page call: what the method returned (or the error it was turned into) and how the
/// call went.
/// </summary>
internal sealed class ValueResult<TValue, TStatus>
{
    public TValue Result;

    public TStatus Status;

    public ValueResult(TValue result, TStatus status)
    {
        Result = result;
        Status = status;
    }
}

/// <summary>
/// How a page call went.
/// </summary>
internal enum ResultCode2
{
    Success,
    MethodNotFound,
    MissingArgument,
    InvalidArgument,
    Failure
}

/// <summary>
/// The page called a method its owner does not have.
/// </summary>
internal sealed class MethodNotFoundException : Exception
{
    public MethodNotFoundException(string message) : base(message)
    {
    }
}
