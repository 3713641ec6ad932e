using System;

/// <summary>
/// One message from the page ("callback@Method@{json}") on its way through the command queue, with the
/// time the update thread ran it.
/// </summary>
public sealed class LogEntry
{
    public readonly string Id;

    public DateTime TimeStamp;

    public LogEntry(string id)
    {
        Id = id;
    }
}
