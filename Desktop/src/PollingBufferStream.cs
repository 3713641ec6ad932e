/*
 * Abstract Stream whose bytes live in two in-memory lists, paired with a background thread that
 * moves a simulated position. Start launches a named background thread running Run, which calls
 * UpdateState and then waits one interval on stopSignal, so Close can wake it early. Read and
 * ReadByte take bytes from readBuffer and wait on readSignal when it is empty. Write appends to
 * writeBuffer and sets writeSignal, and subclasses reach both buffers and signals through
 * protected accessors. UpdateState either drifts the current position along a heading or walks it
 * through a list of target states, wrapping back to the first one. Dispose calls Close, then
 * closes the three signals.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

internal abstract class PollingBufferStream : Stream
{
    /// <summary>
    /// The initial capacity comes from the static readCapacity when each instance is built, so
    /// SetReadCapacity only affects instances created later. The list still grows past this size.
    /// </summary>
    private volatile List<byte> readBuffer = new List<byte>(readCapacity);
    private volatile ManualResetEvent readSignal = new ManualResetEvent(false);
    private volatile List<byte> writeBuffer = new List<byte>(writeCapacity);
    private volatile ManualResetEvent writeSignal = new ManualResetEvent(false);
    private readonly string name;
    private TimeSpan readTimeout;
    private TimeSpan writeTimeout;
    private bool disposed;
    private Thread worker;
    private ManualResetEvent stopSignal;
    private bool running;
    /// <summary>
    /// These statics are shared by every instance and only seed new instances.
    /// </summary>
    private static int readCapacity = 4096;
    private static int writeCapacity = 4096;
    private static TimeSpan defaultReadTimeout = TimeSpan.FromSeconds(5.0);
    private static TimeSpan defaultWriteTimeout = TimeSpan.FromSeconds(5.0);
    private TimeSpan updateInterval = TimeSpan.FromSeconds(1.0);
    private Altitude profile = Altitude.paj(1000);
    private List<Coordinate2D> states;
    private int stateIndex = 0;
    private readonly List<Filter2> items = new List<Filter2>();
    private Algorithm mode = Algorithm.pkh;
    private Kind kind = Kind.pjb;
    private Phase phase = Phase.pmt;
    private AccessMode level = AccessMode.pbl;
    private DilutionOfPrecision firstLimit = DilutionOfPrecision.Good;
    private DilutionOfPrecision secondLimit = DilutionOfPrecision.Good;
    private DilutionOfPrecision thirdLimit = DilutionOfPrecision.Good;
    private Random random;
    private Clock rate;
    private double minRate;
    private double maxRate;
    private Altitude2 heading;
    private double baseHeading;
    private double headingSpread;
    private Coordinate2D currentState;
    private Coordinate2D nextState;
    private bool dirty;
    private DateTime lastUpdate;
    public static int GetReadCapacity() { return readCapacity; }
    public static void SetReadCapacity(int bufferSize)
    {
        // Sizes below 128 are rejected, and the stored value is left unchanged.
        if (bufferSize < 128)
        {
            throw new ArgumentOutOfRangeException("bufferSize", "Buffer size must be at least 128 octets.");
        }

        readCapacity = bufferSize;
    }
    public static int GetWriteCapacity() { return writeCapacity; }
    public static void SetWriteCapacity(int bufferSize)
    {
        if (bufferSize < 128)
        {
            throw new ArgumentOutOfRangeException("bufferSize", "Buffer size must be at least 128 octets.");
        }

        writeCapacity = bufferSize;
    }
    public static TimeSpan GetDefaultReadTimeout() { return defaultReadTimeout; }
    public static void SetDefaultReadTimeout(TimeSpan timeout)
    {
        // Timeouts shorter than 500 ms are rejected.
        if (timeout.TotalMilliseconds < 500.0)
        {
            throw new ArgumentOutOfRangeException("timeout", "Read timeout must be at least 500ms.");
        }

        defaultReadTimeout = timeout;
    }
    public static TimeSpan GetDefaultWriteTimeout() { return defaultWriteTimeout; }
    public static void SetDefaultWriteTimeout(TimeSpan timeout)
    {
        if (timeout.TotalMilliseconds < 500.0)
        {
            throw new ArgumentOutOfRangeException("timeout", "Write timeout must be at least 500ms.");
        }

        defaultWriteTimeout = timeout;
    }

    protected PollingBufferStream(string name)
    {
        this.name = name;
        // The defaults are copied once here, so changing them later does not change existing
        // instances.
        this.readTimeout = PollingBufferStream.GetDefaultReadTimeout();
        this.writeTimeout = PollingBufferStream.GetDefaultWriteTimeout();
        this.stopSignal = new ManualResetEvent(initialState: false);
        this.random = new Random();
        this.lastUpdate = DateTime.UtcNow;
        this.rate = Clock.bow(20.0);
        this.minRate = Clock.boz(10.0).boa();
        this.maxRate = Clock.boz(25.0).boa();
        this.heading = Altitude2.jgo;
        this.baseHeading = this.random.NextDouble() * 360.0;
        this.headingSpread = 10.0;
        this.currentState = Coordinate2D.Origin;
        this.states = new List<Coordinate2D>();
    }

    public void Start()
    {
        // Start does nothing while a worker exists. Once Close has cleared worker, a later Start
        // creates a fresh thread.
        if (this.worker != null) { return; }

        this.running = true;
        // A background thread does not keep the process alive. Its name is the stream name, which
        // also helps when reading thread lists.
        this.worker = new Thread(this.Run)
        {
            IsBackground = true,
            Priority = ThreadPriority.Normal,
            Name = this.name
        };
        this.worker.Start();
    }
    private void Run()
    {
        TimeSpan interval = TimeSpan.FromMilliseconds(0.0);
        try
        {
            // The loop runs only while the stream is neither disposed nor stopped. Both flags are
            // re-read after every wait.
            while (!(this.disposed || !this.running))
            {
                this.UpdateState();
                interval = this.GetInterval();
                // The wait is cut short when Close sets stopSignal, and its result is ignored
                // because the loop condition decides whether to continue. A 1 s interval becomes a
                // 1000 ms wait.
                this.stopSignal.WaitOne((int)interval.TotalMilliseconds);
            }
        }
        catch (ThreadAbortException) { }
        catch (Exception ex)
        {
            // Any other exception ends the worker for good. It is reported to ErrorRaised if a
            // handler is attached, on the worker thread.
            if (this.ErrorRaised != null)
            {
                this.ErrorRaised(this, new RenderErrorEventArgs(ex));
            }
        }
    }
    protected virtual void UpdateState()
    {
        // Elapsed time since the previous update feeds the rate conversion, so irregular waits
        // still scale the step.
        TimeSpan elapsed = DateTime.UtcNow.Subtract(this.lastUpdate);
        this.lastUpdate = DateTime.UtcNow;
        Altitude skew = rate.bot(elapsed);
        // With no target states the position drifts freely, and while dirty is set the heading is
        // re-randomized on every update.
        if (this.states.Count == 0)
        {
            if (this.dirty)
            {
                this.RandomizeHeading();
            }
            this.currentState = this.currentState.hjs(this.heading, skew);
            return;
        }
        // tHash holds the remaining distance to nextState in meters. It is compared with the
        // distance the current rate covers in one interval.
        Altitude dist = this.currentState.hjq(this.nextState);
        dist = dist.InMeters();
        double tHash = dist.ToDouble();
        dist = rate.bot(this.GetInterval());
        dist = dist.InMeters();
        // If the target is closer than one interval's step, the position snaps to it and the index
        // advances. With 3 states, index 2 moves to 3, which is past the last state, so it wraps
        // to 0.
        if (tHash < dist.ToDouble())
        {
            this.currentState = this.nextState;
            this.stateIndex++;
            if (this.stateIndex > this.states.Count - 1)
            {
                this.stateIndex = 0;
            }
            this.nextState = this.states[this.stateIndex];
        }
        else
        {
            this.currentState = this.currentState.hjs(this.heading, skew);
        }
        // The heading is recomputed toward the current target after every step, so the next drift
        // aims at it.
        this.heading = this.currentState.hjj(this.nextState);
    }
    private bool IsWorkerAlive() { return this.worker.IsAlive; }
    protected Random GetRandom() { return this.random; }
    public virtual TimeSpan GetInterval() { return this.updateInterval; }
    public virtual void SetInterval(TimeSpan value)
    { this.updateInterval = value; }

    protected void SetDirty(bool value) { this.dirty = value; }
    public bool IsReady()
    {
        // Ready only while phase still equals its initial value, Phase.pmt.
        return this.phase == Phase.pmt;
    }
    public bool IsDirty() { return this.dirty; }
    public virtual void RandomizeHeading()
    {
        this.dirty = true;

        // The value passed is drawn uniformly between minRate and maxRate. For example, minRate
        // 10, maxRate 25 and a draw of 0.4 give 0.4 * 15 + 10 = 16.
        this.rate = Clock.bpb((this.random.NextDouble() * (this.maxRate - this.minRate)) + this.minRate);
        // The new heading lies within headingSpread centred on baseHeading: a base of 90 and a
        // spread of 10 give a value from 85 up to 95.
        this.heading = new Altitude2((this.random.NextDouble() * this.headingSpread) + (this.baseHeading - (this.headingSpread * 0.5))).jhf();
        // Saving the new heading as the base lets repeated calls drift gradually instead of
        // jumping around one fixed direction.
        this.baseHeading = this.heading.GetDegrees();
    }
    public void Configure(Random rnd, Clock minskew, Clock maxskew, Altitude2 minloc, Altitude2 maxloc)
    {
        // Setting dirty makes each free-drift update call RandomizeHeading with these new bounds.
        this.dirty = true;
        this.random = rnd;
        this.minRate = minskew.bom().boa();
        this.maxRate = maxskew.bom().boa();
        this.baseHeading = minloc.jhf().GetDegrees();
        this.headingSpread = maxloc.jhf().GetDegrees();
    }
    public string GetName() { return this.name; }
    public override string ToString() { return this.name; }

    public Altitude GetProfile() { return this.profile; }
    public void SetProfile(Altitude value)
    {
        this.profile = value;
        // This setter, like SetRate and SetHeading, clears dirty, so free drift keeps a fixed
        // heading until RandomizeHeading or Configure sets dirty again.
        this.dirty = false;
    }

    public Clock GetRate() { return this.rate; }
    public void SetRate(Clock value)
    {
        this.rate = value; this.dirty = false;
    }
    public Altitude2 GetHeading() { return this.heading; }
    public void SetHeading(Altitude2 value)
    {
        // With a target list, UpdateState overwrites the heading on each step, so a manual heading
        // is refused.
        if (this.states.Count != 0) { throw new InvalidOperationException("Unable to set location when a target list exists"); }
        this.heading = value;
        this.dirty = false;
    }

    public System.Collections.Generic.IList<Filter2> GetItems()
    {
        // The live list is returned, so callers' changes affect CountItems directly.
        return this.items;
    }
    public int CountItems()
    {
        // Counts only the items whose UsedInFix flag is set.
        return (from pt in this.items where pt.UsedInFix select pt).Count();
    }

    public Algorithm GetMode() { return this.mode; }
    public void SetMode(Algorithm value) { this.mode = value; }
    public Kind GetKind() { return this.kind; }
    public void SetKind(Kind value) { this.kind = value; }
    public Phase GetPhase() { return this.phase; }
    public void SetPhase(Phase value) { this.phase = value; }
    public AccessMode GetLevel() { return this.level; }
    public void SetLevel(AccessMode value) { this.level = value; }
    public DilutionOfPrecision GetFirstLimit() { return this.firstLimit; }
    public void SetFirstLimit(DilutionOfPrecision value) { this.firstLimit = value; }
    public DilutionOfPrecision GetSecondLimit() { return this.secondLimit; }
    public void SetSecondLimit(DilutionOfPrecision value) { this.secondLimit = value; }
    public DilutionOfPrecision GetThirdLimit() { return this.thirdLimit; }
    public void SetThirdLimit(DilutionOfPrecision value) { this.thirdLimit = value; }

    /// <summary>
    /// The live list is returned: adding entries switches UpdateState to target-following mode, and
    /// the setters below start throwing.
    /// </summary>
    public System.Collections.Generic.IList<Coordinate2D> GetStates() { return this.states; }
    public Coordinate2D GetCurrentState() { return this.currentState; }
    public void SetCurrentState(Coordinate2D value)
    {
        if (this.states.Count != 0) { throw new InvalidOperationException("Cannot set agent location when a target list exists"); }
        this.currentState = value;
    }
    public Coordinate2D GetNextState() { return this.nextState; }
    public void SetNextState(Coordinate2D value)
    {
        if (this.states.Count > 0) { throw new InvalidOperationException("Cannot a target when a targets list exists"); }
        this.nextState = value;
    }

    public DateTime GetLocalNow() { return DateTime.Now; }
    public DateTime GetUtcNow() { return DateTime.UtcNow; }

    public override bool CanRead { get { return !this.disposed; } }
    public override bool CanSeek { get { return false; } }
    public override bool CanTimeout { get { return true; } }
    public override void Flush()
    {
        // Flush only signals pending data and returns without waiting for it to be consumed.
        if (this.writeBuffer.Count > 0)
        {
            this.writeSignal.Set();
        }
    }
    public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
    public override void SetLength(long value) { throw new NotSupportedException(); }
    public override int Read(byte[] buffer, int offset, int count)
    {
        // The wait happens only when the buffer is empty, and a timeout throws. If the signal is
        // set while the buffer is empty, 0 bytes are returned.
        if ((this.readBuffer.Count == 0)
            && !this.readSignal.WaitOne(this.readTimeout))
        {
            throw new TimeoutException("Read operation timed out");
        }

        // At most count bytes are copied. With 10 buffered bytes and count 4, 4 are returned and 6
        // remain.
        int length = (this.readBuffer.Count < count) ? this.readBuffer.Count : count;
        this.readBuffer.CopyTo(0, buffer, offset, length);
        this.readBuffer.RemoveRange(0, length);
        // The signal is reset once the buffer is drained, so the next Read blocks until more data
        // arrives.
        if (this.readBuffer.Count == 0)
        {
            this.readSignal.Reset();
        }

        return length;
    }
    public override int ReadByte()
    {
        if (this.readBuffer.Count == 0)
        {
            // Unlike Read, a timeout here returns -1 instead of throwing.
            if (!this.readSignal.WaitOne(this.ReadTimeout))
            {
                return -1;
            }
        }

        // The signal can be set while the buffer is empty, so the count is checked again before
        // indexing.
        if (this.readBuffer.Count == 0) { return -1; }
        int value = Convert.ToInt32(this.readBuffer[0]);
        this.readBuffer.RemoveAt(0);
        if (this.readBuffer.Count == 0)
        {
            this.readSignal.Reset();
        }

        return value;
    }
    protected List<byte> GetReadBuffer() { return this.readBuffer; }
    protected ManualResetEvent GetReadSignal() { return this.readSignal; }

    protected IList<byte> GetWriteBuffer() { return this.writeBuffer; }
    protected ManualResetEvent GetWriteSignal() { return this.writeSignal; }

    public override void Write(byte[] buffer, int offset, int count)
    {
        for (int ct = offset; ct < (offset + count); ct++)
        {
            this.writeBuffer.Add(buffer[ct]);
        }
        // The signal is set once, after the whole range has been appended.
        this.writeSignal.Set();
    }
    public override void WriteByte(byte value)
    {
        this.writeBuffer.Add(value);
        this.writeSignal.Set();
    }
    public override long Position
    {
        // Position is not tracked and always reads as 0.
        get { return 0; }
        set { throw new NotSupportedException(); }
    }
    /// <summary>
    /// Length reports how many unread bytes are buffered, not a total stream size.
    /// </summary>
    public override long Length { get { return this.readBuffer.Count; } }
    public override bool CanWrite { get { return !this.disposed; } }
    public override int ReadTimeout
    {
        // The double millisecond count is rounded to the nearest int by Convert.ToInt32.
        get { return Convert.ToInt32(this.readTimeout.TotalMilliseconds); }
        set
        {
            this.readTimeout = TimeSpan.FromMilliseconds(value);
        }
    }
    public override int WriteTimeout
    {
        get { return Convert.ToInt32(this.writeTimeout.TotalMilliseconds); }
        set
        {
            this.writeTimeout = TimeSpan.FromMilliseconds(value);
        }
    }
    public override void Close()
    {
        // Setting stopSignal wakes Run from its wait so it can see running is false and exit.
        if (this.stopSignal != null) { this.stopSignal.Set(); }

        this.running = false;
        if (this.worker != null)
        {
            // The worker gets up to ReadTimeout milliseconds to finish before Abort is called.
            if (this.IsWorkerAlive()
                && !this.worker.Join(this.ReadTimeout))
            {
                this.worker.Abort();
            }
        }
        this.worker = null;
        if (this.readSignal != null)
        {
            this.readSignal.Reset();
        }

        if (this.writeSignal != null)
        {
            this.writeSignal.Reset();
        }

        // stopSignal is reset so that a thread started later by Start waits full intervals again.
        if (this.stopSignal != null)
        {
            this.stopSignal.Reset();
        }
    }
    protected override void Dispose(bool disposing)
    {
        // The disposed flag makes repeated Dispose calls do nothing.
        if (this.disposed) { return; }
        this.disposed = true;

        // Close runs first because it still uses the signals that are closed below.
        this.Close();
        if (this.readSignal != null)
        {
            this.readSignal.Close();
        }

        if (this.writeSignal != null)
        {
            this.writeSignal.Close();
        }

        if (this.stopSignal != null)
        {
            this.stopSignal.Close();
        }

        // References are cleared only on the disposing path; the signals are closed on both paths.
        if (disposing)
        {
            this.writeBuffer = null;
            this.readBuffer = null;
            this.readSignal = null;
            this.writeSignal = null;
            this.stopSignal = null;
            this.worker = null;
            this.states = null;
        }
    }
    /// <summary>
    /// A public field rather than an event, so any caller can replace or invoke it. Run calls it
    /// from the worker thread.
    /// </summary>
    public EventHandler<RenderErrorEventArgs> ErrorRaised;
}
