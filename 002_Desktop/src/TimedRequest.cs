using System;
using System.Collections.Generic;

public sealed class TimedRequest : RpcRequestClient
{
    public TimedRequest(string Text) : this(Text, TimeSpan.FromMilliseconds(60000))
    {
    }

    public TimedRequest(string Text, TimeSpan duration) : base(Text, Desktop.Settings.Instance.ReportUrl ?? StringResolver.GetString(1490375168))
    {
        // Fractional milliseconds are truncated.
        Timeout = (int)duration.TotalMilliseconds;
    }
}
