/*
 * Simulates a streaming device by generating records on timers and appending them to the base read
 * buffer, each followed by CR LF. RandomizeHeading draws random speeds within the configured
 * ranges and fills the shared item list once. UpdateState moves the current state when no states
 * are queued, emits each record kind whose own interval has elapsed, then sets or resets the read
 * signal to match the buffer. SetInterval retimes all record kinds together, with array records
 * running five times slower.
 */
using System;
using System.Collections.Generic;
using System.Linq;

class SimulationLoop : PollingBufferStream
{
    Kind source;
    /// <summary>
    /// Last emission time per record kind. All start at construction time, so the first record of
    /// each kind comes only after a full interval.
    /// </summary>
    DateTime lastFix = DateTime.UtcNow, lastSurvey = DateTime.UtcNow, lastStamp = DateTime.UtcNow, lastArray = DateTime.UtcNow, lastStatus = DateTime.UtcNow;
    /// <summary>
    /// Per-kind intervals. A zero interval switches that record kind off in UpdateState.
    /// </summary>
    TimeSpan fixInterval = TimeSpan.FromSeconds(1), surveyInterval = TimeSpan.FromSeconds(1), stampInterval = TimeSpan.FromSeconds(1), arrayInterval = TimeSpan.FromSeconds(5), statusInterval = TimeSpan.FromSeconds(1);

    /// <summary>
    /// The two speed components and their combined magnitude, recomputed together in
    /// RandomizeHeading and reported in survey records.
    /// </summary>
    DilutionOfPrecision speedX = DilutionOfPrecision.Good;
    DilutionOfPrecision speedY = DilutionOfPrecision.Good;
    DilutionOfPrecision speed = DilutionOfPrecision.Good;
    AccessMode direction = AccessMode.ReadWrite;
    Phase phase = Phase.Active;
    Algorithm unit = Algorithm.Simulated;
    Latitude scale = new Latitude(1);
    /// <summary>
    /// Bounds for the random speed draws. Both axes default to a range of 1 to 6.
    /// </summary>
    double minX = 1;
    double maxX = 6;
    double minY = 1;
    double maxY = 6;
    public SimulationLoop(string port) : base(port)
    {
    }

    public override TimeSpan GetInterval()
    {
        return base.GetInterval();
    }

    public override void SetInterval(TimeSpan value)
    {
        base.SetInterval(value);
        statusInterval = value;
        // Example: 200 ms gives 200 ms for fix, survey, stamp and status records and 1000 ms for
        // array records.
        fixInterval = surveyInterval = stampInterval = value;
        arrayInterval = TimeSpan.FromMilliseconds(value.TotalMilliseconds * 5);
    }

    public override void RandomizeHeading()
    {
        base.RandomizeHeading();
        // Draws uniformly in [minX, maxX). With the range 1 to 6, a draw of 0.4 gives 1 + 0.4 × 5
        // = 3.
        speedX = new DilutionOfPrecision((float)(GetRandom().NextDouble() * (maxX - minX) + minX));
        speedY = new DilutionOfPrecision((float)(GetRandom().NextDouble() * (maxY - minY) + minY));
        // Magnitude of the two components; for example, 3 and 4 give 5.
        speed = new DilutionOfPrecision((float)Math.Sqrt(Math.Pow(speedX.GetValue(), 2) + Math.Pow(speedY.GetValue(), 2)));
        // The list is locked so filling it cannot interleave with other code that locks the same
        // list. It is filled only when empty, so later calls keep the existing items.
        lock (GetItems())
        {
            if (GetItems().Count == 0)
            {
                // Next(4, 12) yields 4 to 11. The first entry is always added, and each threshold
                // below adds one more entry with a fixed first argument and a random angle,
                // elevation and range, so the list ends with itemCount entries.
                int itemCount = GetRandom().Next(4, 12);
                GetItems().Add(new Filter2(32, new Altitude2(GetRandom().Next(360)), new Elevation(GetRandom().Next(90)), new Range(GetRandom().Next(50))));
                if (itemCount > 1) { GetItems().Add(new Filter2(24, new Altitude2(GetRandom().Next(360)), new Elevation(GetRandom().Next(90)), new Range(GetRandom().Next(50)))); }
                if (itemCount > 2) { GetItems().Add(new Filter2(25, new Altitude2(GetRandom().Next(360)), new Elevation(GetRandom().Next(90)), new Range(GetRandom().Next(50)))); }
                if (itemCount > 3) { GetItems().Add(new Filter2(26, new Altitude2(GetRandom().Next(360)), new Elevation(GetRandom().Next(90)), new Range(GetRandom().Next(50)))); }
                if (itemCount > 4) { GetItems().Add(new Filter2(27, new Altitude2(GetRandom().Next(360)), new Elevation(GetRandom().Next(90)), new Range(GetRandom().Next(50)))); }
                if (itemCount > 5) { GetItems().Add(new Filter2(16, new Altitude2(GetRandom().Next(360)), new Elevation(GetRandom().Next(90)), new Range(GetRandom().Next(50)))); }
                if (itemCount > 6) { GetItems().Add(new Filter2(14, new Altitude2(GetRandom().Next(360)), new Elevation(GetRandom().Next(90)), new Range(GetRandom().Next(50)))); }
                if (itemCount > 7) { GetItems().Add(new Filter2(6, new Altitude2(GetRandom().Next(360)), new Elevation(GetRandom().Next(90)), new Range(GetRandom().Next(50)))); }
                if (itemCount > 8) { GetItems().Add(new Filter2(7, new Altitude2(GetRandom().Next(360)), new Elevation(GetRandom().Next(90)), new Range(GetRandom().Next(50)))); }
                if (itemCount > 9) { GetItems().Add(new Filter2(4, new Altitude2(GetRandom().Next(360)), new Elevation(GetRandom().Next(90)), new Range(GetRandom().Next(50)))); }
                if (itemCount > 10) { GetItems().Add(new Filter2(19, new Altitude2(GetRandom().Next(360)), new Elevation(GetRandom().Next(90)), new Range(GetRandom().Next(50)))); }
                if (itemCount > 11) { GetItems().Add(new Filter2(8, new Altitude2(GetRandom().Next(360)), new Elevation(GetRandom().Next(90)), new Range(GetRandom().Next(50)))); }
            }
        }
        SetDirty(true);
    }

    /// <summary>
    /// Both minimums reset to 1, so only the upper bounds come from the arguments. The new ranges
    /// apply at the next RandomizeHeading.
    /// </summary>
    public void SetSpeedRange(DilutionOfPrecision xMax, DilutionOfPrecision yMax)
    {
        this.minX = 1d;
        this.maxX = xMax.GetValue();
        this.minY = 1d;
        this.maxY = yMax.GetValue();
        SetDirty(true);
    }

    public void SetFullRange(DilutionOfPrecision x1, DilutionOfPrecision x2, DilutionOfPrecision y1, DilutionOfPrecision y2)
    {
        this.minX = x1.GetValue();
        this.maxX = x2.GetValue();
        this.minY = y1.GetValue();
        this.maxY = y2.GetValue();
        SetDirty(true);
    }

    public void Reconfigure(Random random, Clock start, Clock end, Altitude2 heading, Altitude2 heading2, DilutionOfPrecision minX, DilutionOfPrecision maxX, DilutionOfPrecision minY, DilutionOfPrecision maxY)
    {
        this.Configure(random, start, end, heading, heading2);
        this.minX = minX.GetValue();
        this.maxX = maxX.GetValue();
        this.minY = minY.GetValue();
        this.maxY = maxY.GetValue();
        SetDirty(true);
    }

    protected override void UpdateState()
    {
        base.UpdateState();
        // The current state gets a random offset only while no states are queued.
        if (GetStates().Count == 0)
        {
            SetCurrentState(ComputeOffsetLocation(GetCurrentState()));
        }
        if (!fixInterval.Equals(TimeSpan.Zero))
        {
            DateTime dt = GetUtcNow();
            // The comparison is strictly greater than, so an update landing exactly one interval
            // after the last record waits for the next update.
            if (dt.Subtract(lastFix) > fixInterval)
            {
                IList<Filter2> items = GetItems();
                // Counts the items whose fed() result is positive; that count goes into the fix
                // record.
                int activeCount = items.Count(item => item.SignalToNoise.fed() > 0);
                lastFix = GetUtcNow();
                dt = GetUtcNow();
                QueueMessage(new GpsFixRecord(dt.TimeOfDay, GetCurrentState(), unit, activeCount, speedX, GetProfile().ozx(RandomDisplacement(speedY)), Altitude.oyw, TimeSpan.Zero, -1));
            }
        }
        if (!statusInterval.Equals(TimeSpan.Zero))
        {
            DateTime dt = GetUtcNow();
            if (dt.Subtract(lastStatus) > statusInterval)
            {
                lastStatus = GetUtcNow();
                // The boolean passed is true only in ReadWrite mode.
                QueueMessage(new StatusMessage(GetUtcNow(), direction == AccessMode.ReadWrite, GetCurrentState(), GetRate(), GetHeading(), scale));
            }
        }
        if (!stampInterval.Equals(TimeSpan.Zero))
        {
            DateTime dt = GetUtcNow();
            if (dt.Subtract(lastStamp) > stampInterval)
            {
                lastStamp = GetUtcNow();
                Coordinate2D dir = GetCurrentState();
                DateTime time = GetUtcNow();
                QueueMessage(new StampedRecord(dir, time.TimeOfDay, direction));
            }
        }
        if (!surveyInterval.Equals(TimeSpan.Zero))
        {
            DateTime dt = GetUtcNow();
            if (dt.Subtract(lastSurvey) > surveyInterval)
            {
                lastSurvey = GetUtcNow();
                QueueMessage(new SurveyRecord(source, phase, GetItems(), speed, speedX, speedY));
            }
        }
        if (!arrayInterval.Equals(TimeSpan.Zero))
        {
            DateTime dt = GetUtcNow();
            if (dt.Subtract(lastArray) > arrayInterval)
            {
                // One call may produce several lines, and each is queued as its own record.
                IList<ArrayLine> lines = ArrayLine.tnt(GetItems());
                lastArray = GetUtcNow();
                foreach (ArrayLine line in lines)
                {
                    QueueMessage(line);
                }
            }
        }
        // The signal mirrors the buffer: it is set while bytes are waiting and reset when the
        // buffer is empty, so waits on it pass only when there is data to read.
        if (GetReadBuffer().Count == 0)
        {
            GetReadSignal().Reset();
        }
        else
        {
            GetReadSignal().Set();
        }
    }

    /// <summary>
    /// Moves the position in a random direction from 0 to 360 degrees, by a displacement scaled
    /// from speedX.
    /// </summary>
    protected virtual Coordinate2D ComputeOffsetLocation(Coordinate2D coordinates)
    {
        Angle heading = new Angle(GetRandom().NextDouble() * 360);

        return coordinates.hjs(heading, RandomDisplacement(speedX));
    }

    /// <summary>
    /// Returns the value's distance in metres times a random factor in [-0.5, 0.5); for example, 4
    /// m gives a result between -2 and 2 m.
    /// </summary>
    protected virtual Altitude RandomDisplacement(DilutionOfPrecision value)
    {
        Altitude distance = value.GetDistance();
        distance = distance.InMeters();
        return Altitude.pam(distance.ToDouble() * (GetRandom().NextDouble() - 0.5));
    }

    protected void QueueMessage(EventPayload message)
    {
        byte[] bytes = message.__n05cb656a897dabe60ca95001();
        // A record that would overflow capacity is dropped whole, never truncated; the +2 counts
        // the CR LF. Example: count 1000, 30 bytes and capacity 1024 give 1032 > 1024, so the
        // record is dropped.
        if (GetReadBuffer().Count + bytes.Length + 2 > GetReadBuffer().Capacity)
        {
            return;
        }
        GetReadBuffer().AddRange(bytes);
        GetReadBuffer().Add(13);
        GetReadBuffer().Add(10);
    }

    public DilutionOfPrecision GetSpeedX()
    {
        return this.speedX;
    }
    /// <summary>
    /// Setting a component directly passes false to SetDirty, unlike the range setters, and does
    /// not recompute the combined speed.
    /// </summary>
    public void SetSpeedX(DilutionOfPrecision speedX)
    {
        this.speedX = speedX;
        this.SetDirty(false);
    }
    public DilutionOfPrecision GetSpeedY()
    {
        return this.speedY;
    }
    public void SetSpeedY(DilutionOfPrecision speedY)
    {
        this.speedY = speedY;
        this.SetDirty(false);
    }
    public DilutionOfPrecision GetSpeed()
    {
        return this.speed;
    }
    public void SetSpeed(DilutionOfPrecision speed)
    {
        this.speed = speed;
        this.SetDirty(false);
    }
    public Kind GetSource()
    {
        return this.source;
    }
    public void SetSource(Kind source)
    {
        this.source = source;
    }
    public AccessMode GetDirection()
    {
        return this.direction;
    }
    public void SetDirection(AccessMode direction)
    {
        this.direction = direction;
    }
    public Phase GetPhase2()
    {
        return this.phase;
    }
    public void SetPhase2(Phase phase)
    {
        this.phase = phase;
    }
    public Algorithm GetUnit()
    {
        return this.unit;
    }
    public void SetUnit(Algorithm unit)
    {
        this.unit = unit;
    }
    public Latitude GetScale()
    {
        return this.scale;
    }
    public void SetScale(Latitude scale)
    {
        this.scale = scale;
    }
}
