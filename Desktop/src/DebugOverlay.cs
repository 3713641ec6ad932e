/*
 * Collects debug text (dictionary labels, frame-time statistics, pending lines, a command history
 * and two timed message lists) and renders it as columns of 16-pixel lines through one
 * TextRenderer. UpdateFrameStats is meant to run once per frame: it times the gap since its
 * previous call and also expires the message lists after quiet periods. Draw creates the renderer
 * on first use, builds every column, draws once and resets the renderer's buffers. ReleaseCanvas
 * drops the renderer so the next Draw builds a fresh one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public sealed class DebugOverlay
{
    private TextRenderer textRenderer;

    private LogAnalyzer logAnalyzer = new LogAnalyzer();

    public List<string> FrameStats = new List<string>();

    public List<string> PendingLines = new List<string>();

    public List<string> CommandHistory = new List<string>();

    public List<string> RecentMessages = new List<string>();

    public List<string> PersistentMessages = new List<string>();

    public readonly Dictionary<string, string> Labels = new Dictionary<string, string>();

    private DateTime lastPersistentMessageTime = DateTime.Now;

    private DateTime lastRecentMessageTime = DateTime.Now;

    private DateTime lastFrameTime = DateTime.Now;

    /// <summary>
    /// Elapsed milliseconds between UpdateFrameStats calls; reaching 101 samples drops the oldest
    /// 50, so the window never exceeds 101 entries.
    /// </summary>
    private List<long> frameTimes = new List<long>();

    public void ClearPendingLines()
    {
        this.PendingLines.Clear();
    }

    public void UpdateFrameStats()
    {
        this.FrameStats.Clear();
        DateTime now = DateTime.Now;
        // The first call measures from construction, since lastFrameTime starts at DateTime.Now.
        TimeSpan timeSpan = now - this.lastFrameTime;
        long elapsed = (long)timeSpan.TotalMilliseconds;
        this.lastFrameTime = now;
        this.frameTimes.Add(elapsed);
        long total = this.frameTimes.Sum();
        long min = this.frameTimes.Min();
        long max = this.frameTimes.Max();
        // Min, integer average and max cover the window including this frame and are computed
        // before the trim below; samples 10, 20, 33 give 10, 21, 33.
        this.FrameStats.Add(StringResolver.GetString(1490372054) + min + StringResolver.GetString(1490383081) + total / this.frameTimes.Count + StringResolver.GetString(1490383081) + max);
        if (this.frameTimes.Count > 100)
        {
            this.frameTimes.RemoveRange(0, 50);
        }
        timeSpan = now - this.lastRecentMessageTime;
        // Whole seconds are truncated, so recent messages clear only once 31 s have passed since
        // the last AddRecentMessage; the persistent check below likewise needs 16 s.
        if ((long)timeSpan.TotalSeconds > 30L)
        {
            this.RecentMessages.Clear();
        }
        timeSpan = now - this.lastPersistentMessageTime;
        if ((long)timeSpan.TotalSeconds > 15L)
        {
            this.PersistentMessages.Clear();
        }
    }

    public void ReleaseCanvas()
    {
        this.textRenderer = null;
    }

    public void PushCommand(string command)
    {
        // Re-pushing this particular resolved command drops every entry up to and including its
        // latest earlier occurrence, so history restarts after it: [x, M, y] plus M gives [y, M].
        // Other commands just append.
        if (command == StringResolver.GetString(1490372067))
        {
            for (int index = this.CommandHistory.Count - 1; index >= 0; index--)
            {
                if (this.CommandHistory[index] == command)
                {
                    this.CommandHistory.RemoveRange(0, index + 1);
                    break;
                }
            }
        }
        this.CommandHistory.Add(command);
    }

    public void AddRecentMessage(string message)
    {
        this.lastRecentMessageTime = DateTime.Now;
        // Long messages keep the first 12 characters (50/4) and the last 37 (3*50/4) around a
        // resolved separator; an 80-character message keeps characters 0–11 and 43–79.
        int maxLength = 50;
        if (message.Length > maxLength)
        {
            string head = message.Substring(0, maxLength / 4);
            // Reversing, taking the first 37 and reversing back yields the last 37 characters in
            // their original order.
            string tail = string.Concat(string.Concat(message.Reverse()).Substring(0, 3 * maxLength / 4).Reverse());
            message = head + StringResolver.GetString(1490392191) + tail;
        }
        // The trim runs before the add, so the list holds at most 6 messages.
        if (this.RecentMessages.Count > 5)
        {
            this.RecentMessages.RemoveRange(0, 1);
        }
        this.RecentMessages.Add(message);
    }

    public void AddPersistentMessage(string message)
    {
        this.lastPersistentMessageTime = DateTime.Now;
        bool found = false;
        for (int i = 0; i < this.PersistentMessages.Count; i++)
        {
            string text = this.PersistentMessages[i];
            // A message already contained in any stored entry is not appended again.
            if (text.Contains(message))
            {
                found = true;
            }
            // When both a stored entry and the new message contain the resolved marker, that entry
            // is overwritten in place; every matching entry is replaced.
            if (text.Contains(StringResolver.GetString(1490372084)) && message.Contains(StringResolver.GetString(1490372084)))
            {
                found = true;
                this.PersistentMessages[i] = message;
            }
        }
        if (!found)
        {
            this.PersistentMessages.Add(message);
        }
    }

    public void Draw(Extent extent)
    {
        if (this.textRenderer == null)
        {
            this.textRenderer = new TextRenderer(null);
        }
        int line = 0;
        // Column at x=430: label values, then frame stats, then pending lines.
        foreach (string item in this.Labels.Values.Concat(this.FrameStats).Concat(this.PendingLines))
        {
            this.textRenderer.BuildText(item, new Float2(430f, line * 16), 16f, false, extent, true, false);
            line++;
        }
        line = 0;
        foreach (string command in this.CommandHistory)
        {
            this.textRenderer.BuildText(command, new Float2(720f, line++ * 16), 16f, false, extent, true, false);
        }
        line = 0;
        if (this.RecentMessages.Count > 0)
        {
            // The recent column at x=1010 has a resolved header line and is drawn only when recent
            // messages exist.
            this.textRenderer.BuildText(StringResolver.GetString(1490371969), new Float2(1010f, line++ * 16), 16f, false, extent, true, false);
            foreach (string recentMessage in this.RecentMessages)
            {
                this.textRenderer.BuildText(recentMessage, new Float2(1010f, line++ * 16), 16f, false, extent, true, false);
            }
        }
        List<string> list = new List<string>();
        list.AddRange(this.PersistentMessages);
        foreach (string item2 in list)
        {
            // The line counter continues from the recent column: with 3 recent messages,
            // persistent ones start at x=1320, y=64; with none they start at x=1010, y=0.
            this.textRenderer.BuildText(item2, new Float2(1010 + 310 * ((this.RecentMessages.Count > 0) ? 1 : 0), line++ * 16), 16f, false, extent, true, false);
        }
        // All queued text is drawn in one call with colors (1,0,0,1) and (0,0,0,1); resetting the
        // buffers keeps this frame's text out of the next Draw.
        this.textRenderer.DrawText(new Vector4(1f, 0f, 0f, 1f), new Vector4(0f, 0f, 0f, 1f));
        this.textRenderer.ResetBuffers();
    }

    public void AddWrappedText(string text)
    {
        // Each string from logAnalyzer.Process goes through AddPersistentMessage's duplicate and
        // replacement rules.
        foreach (string item in this.logAnalyzer.Process(text))
        {
            this.AddPersistentMessage(item);
        }
    }
}
