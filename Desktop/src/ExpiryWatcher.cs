using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using static CommandRecorder;

/// <summary>   A thread that dispatches work packets once each one's time has come. </summary>
public sealed class
ExpiryWatcher
{
    private readonly IEnumerable<CommandRecord> workPackets;
    private readonly DateTime? firstExpiry;
    private readonly DateTime startTime;
    private readonly RpcDispatchQueue dispatchQueue;
    private readonly Thread thread;
    private bool hasDispatched;
    private volatile System.Boolean stopRequested;

    /// <summary>Constructor, to create and start the thread.</summary>
    /// <param name="queue">The queue that receives the work packets.</param>
    /// <param name="packets">The work packets.</param>
    public ExpiryWatcher(RpcDispatchQueue queue, IEnumerable<CommandRecord> packets)
    {
        // The sequence is enumerated here and again on the worker thread, so it must yield the
        // same packets in the same order both times.
        workPackets = packets;
        startTime = DateTime.UtcNow;
        // The first timed packet in enumeration order is the reference point, not the earliest
        // time; null when no packet has a time.
        firstExpiry = workPackets.Select(x => x.fjg).Where(x => x.HasValue).FirstOrDefault();
        dispatchQueue = queue;
        thread = new Thread(Run);
        thread.Start();
    }

    /// <summary>
    /// Has our thread finished?
    /// </summary>
    /// <returns>True if the thread is no longer running, false if it is still alive.</returns>
    public System.Boolean IsFinished()
    {
        return !thread.IsAlive;
    }

    /// <summary>Asks the thread to exit and waits for it.</summary>
    public void Stop()
    {
        // The flag is only checked before each wait step, so Join can take up to about a second of
        // sleep plus one dispatch to return.
        stopRequested = true;
        thread.Join();
    }
    /// <summary>Clears the flag that makes the thread wait between packets without a time.</summary>
    public void Reset()
    {
        hasDispatched = false;
    }
    private TimeSpan GetWaitTime(CommandRecord p)
    {
        if (p.fjg is null)
        {
            // Packets without a time go out at once until something has been dispatched, then each
            // waits 15 ms; Reset brings back the no-wait behaviour.
            if (hasDispatched)
            {
                return TimeSpan.FromMilliseconds(15);
            }
            return TimeSpan.Zero;
        }
        else
        {
            TimeSpan elapsed = DateTime.UtcNow - startTime;
            // Packet times are taken relative to the first packet that has a time, so that packet
            // is due at once and a later one 3 s after it waits until 3 s have passed since
            // construction; a packet with a time therefore always finds firstExpiry set.
            return p.fjg.Value - firstExpiry.Value - elapsed;
        }
    }
    private void Run()
    {
        foreach(CommandRecord workpacket in workPackets)
        {
            while (true)
            {
                if (stopRequested)
                {
                    return;
                }

                System.TimeSpan singleTimespan = GetWaitTime(workpacket);
                if (singleTimespan > TimeSpan.Zero)
                {
                    // Only the Milliseconds component (0-999) of the wait is slept, not
                    // TotalMilliseconds, so a wait of 2.5 s sleeps 500 ms; the loop then re-checks
                    // the time and the stop flag, so longer waits are covered by repeated passes.
                    Thread.Sleep(singleTimespan.Milliseconds);
                }
                else
                {
                    break;
                }
            }
            // Each packet is dispatched alone, in enumeration order, and the flag is set only
            // after the first dispatch has happened.
            dispatchQueue.DispatchNow(new LogEntry[] { workpacket.ToLogEntry() }); 
            hasDispatched = true;
        }
    }
}
