/*
 * Reads ASCII text lines from a stream, wraps each one in an EventPayload and turns it into a
 * reply subclass chosen by how its keyword ends. ReadReply is the base read. ReadNonEmptyReply
 * skips blank lines on top of it, ReadTypedReply classifies what that returns, and each ReadX
 * method calls ReadTypedReply until a reply of the wanted type appears, then returns one value
 * from it. A reply whose keyword matches none of the known endings goes to listeners kept in one
 * static field shared by every instance, and a listener may hand back a different reply.
 * IsGreetingStream is a separate static check on a stream.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;

/// Reads replies line by line from a stream and turns them into their specific reply types.
internal sealed class ServerReplyReader
{
    public ServerReplyReader(Stream stream)
    {
        if(stream == null)
        {
            throw new ArgumentNullException(nameof(stream), "No stream was given to the Parser.");
        }

        this.stream = stream;
        // ASCII with byte-order-mark detection off and a 128-byte buffer. StreamReader can read
        // ahead of the lines it returns, so anything that reads the stream directly may miss bytes
        // this reader has already buffered.
        this.reader = new StreamReader(stream, Encoding.ASCII, false, 128);
    }

    public static void AddResponseListener(EventHandler<ValueChangedEventArgs> handler)
    {
        EventHandler<ValueChangedEventArgs> @new;
        EventHandler<ValueChangedEventArgs> comparand;
        do
        {
            // This is a lock-free update. Take a snapshot, build a new combined delegate, and
            // publish it only if the field still holds the snapshot. If another thread changed the
            // field in between, the loop retries with the fresh value.
            comparand = _responseListeners;
            @new = (EventHandler<ValueChangedEventArgs>)Delegate.Combine(comparand, handler);
        }
        while (Interlocked.CompareExchange(ref _responseListeners, @new, comparand) != comparand);
    }

    public static void RemoveResponseListener(EventHandler<ValueChangedEventArgs> handler)
    {
        EventHandler<ValueChangedEventArgs> @new;
        EventHandler<ValueChangedEventArgs> comparand;
        do
        {
            // Uses the same compare-and-swap retry as AddResponseListener. If the handler was
            // never added, Delegate.Remove returns the snapshot unchanged and the exchange still
            // succeeds.
            comparand = _responseListeners;
            @new = (EventHandler<ValueChangedEventArgs>)Delegate.Remove(comparand, handler);
        }
        while (Interlocked.CompareExchange(ref _responseListeners, @new, comparand) != comparand);
    }

    public static bool IsGreetingStream(Stream stream)
    {
        string line = null;
        // Reads at most ten lines and returns true at the first one that starts with "FileFmtVer"
        // (case ignored) and whose first "196" is its last three characters. An example is
        // "FileFmtVer 196". Null lines at end of stream still use up attempts, and an IOException
        // returns false at once.
        var reader = new StreamReader(stream, Encoding.ASCII, false, 128);
        for (int i = 0; i < 10; i++)
        {
            try
            {
                line = reader.ReadLine();
            }
            catch (IOException)
            {
                return false;
            }
            if (line != null && line.StartsWith("FileFmtVer", StringComparison.OrdinalIgnoreCase) && line.IndexOf("196", StringComparison.OrdinalIgnoreCase) == line.Length - 3)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Reads the next line from the input, waiting briefly between up to five attempts.
    /// </summary>
    /// <returns>The line read from the input</returns>
    public EventPayload ReadReply()
    {
        try
        {
            int count;
            string data;
            // Makes up to five reads. A null line sleeps 100 ms before the next try, so about half
            // a second passes before the IOException.
            for (count = 0; count < 5; count++)
            {
                data = this.reader.ReadLine();

                if (data != null)
                    return new EventPayload(data);

                Thread.Sleep(100);
            }
            throw new IOException("Timed out with no error message.");
        }
        catch(TimeoutException e)
        {
            // After a TimeoutException, up to five more reads run with no delay. Whatever the
            // first read that does not throw returns is wrapped, null included. If all five time
            // out, an ApplicationException wraps the first timeout.
            int i;
            for (i = 0; i < 5; i++)
            {
                try
                {
                    return new EventPayload(reader.ReadLine());
                }
                catch (TimeoutException)
                {
                }
            }
            throw new ApplicationException("Too much time has passed and no input is available.", e);
        }
    }

    public EventPayload ReadNonEmptyReply()
    {
        // There is no limit on how many blank lines are skipped. Only an exception from ReadReply
        // ends the loop early.
        EventPayload line = ReadReply();
        while (!line.HasContent())
        {
            line = ReadReply();
        }
        return line;
    }

    /// <summary>
    /// Reads a reply and converts it to its specific reply type based on its keyword.
    /// </summary>
    public EventPayload ReadTypedReply()
    {
        var reply = this.ReadNonEmptyReply();
        // Matching is on the keyword's ending, ordinal and case-sensitive, and the first match
        // wins. For example, a keyword ending in GPS_FIX becomes a GpsFixRecord. Each subtype is
        // built from the payload's raw text, keyword, parameters and trailer.
        if (reply.GetKeyword().EndsWith("STATUS_MESSAGE", StringComparison.Ordinal))
            return new StatusMessage(reply.GetRaw(), reply.GetKeyword(), reply.GetParameters(), reply.GetTrailer());
        if (reply.GetKeyword().EndsWith("STATUS_REPLY", StringComparison.Ordinal))
            return new StatusReply(reply.GetRaw(), reply.GetKeyword(), reply.GetParameters(), reply.GetTrailer());
        if (reply.GetKeyword().EndsWith("GPS_FIX", StringComparison.Ordinal))
            return new GpsFixRecord(reply.GetRaw(), reply.GetKeyword(), reply.GetParameters(), reply.GetTrailer());
        if (reply.GetKeyword().EndsWith("STAMPED", StringComparison.Ordinal))
            return new StampedRecord(reply.GetRaw(), reply.GetKeyword(), reply.GetParameters(), reply.GetTrailer());
        if (reply.GetKeyword().EndsWith("ARRAY_LINE", StringComparison.Ordinal))
            return new ArrayLine(reply.GetRaw(), reply.GetKeyword(), reply.GetParameters(), reply.GetTrailer());
        if (reply.GetKeyword().EndsWith("SURVEY", StringComparison.Ordinal))
            return new SurveyRecord(reply.GetRaw(), reply.GetKeyword(), reply.GetParameters(), reply.GetTrailer());
        if (reply.GetKeyword().EndsWith("LEG", StringComparison.Ordinal))
            return new Leg(reply.GetRaw(), reply.GetKeyword(), reply.GetParameters(), reply.GetTrailer());
        if (reply.GetKeyword().EndsWith("BOUND_ENTRY", StringComparison.Ordinal))
            return new BoundEntry(reply.GetRaw(), reply.GetKeyword(), reply.GetParameters(), reply.GetTrailer());

        // Reached only when no known ending matched. All listeners share one args object, so if
        // several set Secondary, the value present after the last one runs is returned in place of
        // the reply.
        if(_responseListeners != null)
        {
            var args = new ValueChangedEventArgs(reply);
            _responseListeners(this, args);
            if(args.Secondary() != null)
                return args.Secondary();
        }
        return reply;
    }

    public Coordinate2D ReadResultText()
    {
        // Any reply that is not of the wanted type, including substitutes from listeners, is
        // consumed and dropped. Every ReadX method below follows this pattern and blocks until a
        // match arrives or a read throws.
        IRecordSerializer reply = this.ReadTypedReply() as IRecordSerializer;
        while(reply == null)
        {
            reply = this.ReadTypedReply() as IRecordSerializer;
        }
        return reply.Source();
    }

    public DateTime ReadTimestamp()
    {
        TimestampReply reply = this.ReadTypedReply() as TimestampReply;
        while(reply == null)
        {
            reply = this.ReadTypedReply() as TimestampReply;
        }
        return reply.GetTimestamp();
    }

    public DateTime ReadLocalTimestamp()
    {
        // DateTime.ToLocalTime leaves a Local value unchanged and treats an Unspecified one as
        // UTC.
        return ReadTimestamp().ToLocalTime();
    }

    public Clock ReadGroup()
    {
        GroupReply reply = this.ReadTypedReply() as GroupReply;
        while(reply == null)
        {
            reply = this.ReadTypedReply() as GroupReply;
        }
        return reply.GetSpeed();
    }

    public Altitude2 ReadIntegerValue()
    {
        IAltitudeProvider reply = this.ReadTypedReply() as IAltitudeProvider;
        while(reply == null)
        {
            reply = this.ReadTypedReply() as IAltitudeProvider;
        }
        return reply.GetAltitude();
    }

    public Altitude2 ReadBulkValue()
    {
        BulkReply reply = this.ReadTypedReply() as BulkReply;
        while(reply == null)
        {
            reply = this.ReadTypedReply() as BulkReply;
        }
        return reply.GetSource();
    }

    public Algorithm ReadListValue()
    {
        ArrayReply reply = this.ReadTypedReply() as ArrayReply;
        while(reply == null)
        {
            reply = this.ReadTypedReply() as ArrayReply;
        }
        return reply.FixType();
    }

    public Altitude ReadItemValue()
    {
        ErrorReply reply = this.ReadTypedReply() as ErrorReply;
        while(reply == null)
        {
            reply = this.ReadTypedReply() as ErrorReply;
        }
        return reply.Primary();
    }

    public DilutionOfPrecision ReadValueResult()
    {
        IRecordPosition reply = this.ReadTypedReply() as IRecordPosition;
        while(reply == null)
        {
            reply = this.ReadTypedReply() as IRecordPosition;
        }
        return reply.Quality();
    }

    private readonly Stream stream;
    private readonly StreamReader reader;
    /// <summary>
    /// Static, so registered listeners apply to every reader instance. It is changed only through
    /// the two compare-and-swap methods.
    /// </summary>
    private static EventHandler<ValueChangedEventArgs> _responseListeners;
}
