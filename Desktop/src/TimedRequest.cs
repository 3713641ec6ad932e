using System;

public sealed class TimedRequest : RpcRequestClient
{
    // Keeps the client's default timeout of 60 s.
    public TimedRequest(string Text) : this(Text, TimeSpan.FromMilliseconds(60000)) { }

    // The report server is the ReportUrl setting when one is given (a saved, unset setting reads back empty).
    public TimedRequest(string Text, TimeSpan duration) : base(Text, string.IsNullOrEmpty(Desktop.Settings.Instance.ReportUrl) ? StringResolver.GetString(1490375168) : Desktop.Settings.Instance.ReportUrl)
    {
        // Fractional milliseconds are truncated.
        Timeout = (int)duration.TotalMilliseconds;
    }
}
