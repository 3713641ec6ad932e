using System;
using System.IO;
using Desktop;
using Newtonsoft.Json;

/// <summary>
/// The command recorder (DeviceSession.Reporter). While logging is on, every command the update thread
/// runs is shown in the debug overlay's command history and appended to the command log file as a
/// record; the settings window's Sync replays such a file (DeviceSession.EnqueueRecords).
/// </summary>
public sealed class CommandRecorder
{
    /// <summary>Logging is on.</summary>
    public static bool Enabled;

    /// <summary>What a record keeps.</summary>
    public static LogSetting fiy;

    private readonly object fileLock = new object();

    public enum LogSetting
    {
        /// <summary>The message and when it ran: a replay keeps the time between commands.</summary>
        Timed,
        /// <summary>The message alone: a replay sends the commands 15 ms apart.</summary>
        Untimed,
        /// <summary>The message, when it ran and the reply.</summary>
        Replies
    }

    /// <summary>The command log file.</summary>
    public static string GetLogFile()
    {
        return Settings.Instance.CommandLogFile;
    }

    public void AddCommand(DebugOverlay overlay, LogEntry entry, string reply)
    {
        if (!Enabled)
            return;
        string[] parts = entry.Id.Split(new[] { '@' }, 3);
        overlay.PushCommand(parts.Length == 3 ? parts[1] : entry.Id);
        CommandRecord record = new CommandRecord { Message = entry.Id };
        if (fiy != LogSetting.Untimed)
            record.fjg = entry.TimeStamp;
        if (fiy == LogSetting.Replies)
            record.Reply = reply;
        try
        {
            // One record per line, each followed by a comma: the list that the settings window's Sync
            // wraps and reads back.
            lock (fileLock)
                File.AppendAllText(GetLogFile(), JsonConvert.SerializeObject(record) + "," + Environment.NewLine);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>Starts the command log file anew.</summary>
    public void ClearLogFile()
    {
        try
        {
            lock (fileLock)
                File.Delete(GetLogFile());
        }
        catch (Exception)
        {
        }
    }

    /// <summary>One command of the log.</summary>
    public sealed class CommandRecord
    {
        /// <summary>When it ran (UTC); none in an untimed log.</summary>
        public DateTime? fjg;

        public string Message;

        public string Reply;

        public LogEntry ToLogEntry()
        {
            return new LogEntry(Message);
        }
    }
}
