/*
 * Serial port set up with job timeouts, 128-byte buffers and ASCII text. It adds a buffered line
 * reader over BaseStream, and its disposal closes the stream before the base class disposes.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Text;

sealed class BufferedSerialPort : SerialPort {
    StreamReader Reader;
    /// <summary>
    /// True when a type named by a resolved string can be loaded; when false,
    /// ReceivedBytesThreshold is raised to 65535.
    /// </summary>
    bool Framework = Type.GetType(StringResolver.GetString(1490333754)) != null;

    public BufferedSerialPort() : base() { }

    public BufferedSerialPort(string name, int baud, Parity parity, int data, StopBits sb) :
        base(name, baud, parity, data, sb) {
        ReadTimeout      = (int)Job.GetReadTimeout().TotalMilliseconds;
        WriteTimeout     = (int)Job.GetWriteTimeout().TotalMilliseconds;
        NewLine          = StringResolver.GetString(1490418005);
        WriteBufferSize  = 128;
        ReadBufferSize   = 128;
        if (!Framework) ReceivedBytesThreshold = 65535;
        Encoding         = Encoding.ASCII;
    }

    public void OpenUnfinalized() {
        Open();
        // BaseStream's finalizer is suppressed after opening, so the stream depends on an explicit
        // close, which Dispose performs.
        GC.SuppressFinalize(BaseStream);
    }

    public string ReadLineBuffered() {
        if (Reader == null)
            Reader = new StreamReader(BaseStream, Encoding.ASCII, false, 128);
        return Reader.ReadLine();
    }

    protected override void Dispose(bool disposing) {
        if (disposing)  {
            try {
                // Close errors are swallowed so base.Dispose still runs.
                if (IsOpen) BaseStream.Close();
            }
            catch { }
        }
        base.Dispose(disposing);
    }
}
