/*
 * Feeds a file into the base class's read buffer one line per UpdateState call, sleeping the
 * configured delay after each. At end of file it reopens the file from the start, so lines repeat.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;

internal sealed class ThrottledLineReader : PollingBufferStream
{
    private readonly string path;

    private StreamReader reader;

    private TimeSpan delay;

    public ThrottledLineReader(string path, TimeSpan delay)
    {
        this.path = path;
        this.delay = delay;
    }

    public TimeSpan GetDelay()
    {
        return this.delay;
    }

    public void SetDelay(TimeSpan delay)
    {
        this.delay = delay;
    }

    protected override void UpdateState()
    {
        if (this.reader == null || this.reader.EndOfStream)
        {
            this.reader?.Dispose();
            FileStream stream = new FileStream(this.path, FileMode.Open, FileAccess.Read, FileShare.Read);
            this.reader = new StreamReader(stream);
        }
        string text = this.reader.ReadLine();
        if (text != null)
        {
            // A line that would exceed capacity is dropped, because the reader has already moved
            // past it, and the call returns without sleeping.
            if (base.GetReadBuffer().Count + text.Length > base.GetReadBuffer().Capacity)
            {
                return;
            }
            // ReadLine strips the line terminator, and ASCII encoding turns non-ASCII characters
            // into '?'.
            base.GetReadBuffer().AddRange(Encoding.ASCII.GetBytes(text));
        }
        Thread.Sleep(this.delay);
    }
}
