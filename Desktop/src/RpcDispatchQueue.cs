using System;
using System.Collections.Generic;
using System.Linq;

public sealed class RpcDispatchQueue {
    private readonly object syncRoot = new object();
    private ExpiryWatcher watcher;
    private CommandDispatcher<Desktop.Commands.Commands, Desktop.Commands.RpcCallback> rpc;
    private Action<IEnumerable<LogEntry>> sink;
    private readonly List<LogEntry> pending = new List<LogEntry>(), queue = new List<LogEntry>();
    private bool IsAttached() { return rpc != null; }
    internal void Attach(Action<IEnumerable<LogEntry>> callback, CommandDispatcher<Desktop.Commands.Commands, Desktop.Commands.RpcCallback> connection) {
        // Held entries are delivered under the same lock that installs the sink, so no AddPending
        // call can slip in between and be delivered ahead of them.
        lock (syncRoot) { sink = callback; rpc = connection; Deliver(pending); pending.Clear(); }
    }
    public void Close() { watcher?.Reset(); }
    /// <summary>
    /// Any entry whose lookup throws counts as a non-match instead of failing the whole search. A
    /// null subKey matches on kind alone.
    /// </summary>
    public bool ContainsMatch(string kind, string subKey, string subValue) { lock (syncRoot) { return queue.Any(entry => { try { return rpc.GetCommandName(entry.Id) == kind && (subKey == null || rpc.GetTyped<string>(entry.Id, subKey) == subValue); } catch { return false; } }); } }
    public LogEntry DequeueNext() {
        lock (syncRoot) {
            if (watcher != null) {
                if (watcher.IsFinished()) {
                    // When the watcher finishes but no connection is attached, held entries are
                    // dropped rather than delivered, since pending is cleared either way.
                    if (IsAttached()) { Deliver(pending); }
                    pending.Clear();
                    watcher = null;
                }
            }
            if (queue.Count == 0) { return null; }
            var next = queue.First();
            queue.RemoveAt(0);
            return next;
        }
    }
    /// <summary>
    /// Adds to the queue what the sink was given, so the sink is called before the entries become
    /// visible to DequeueNext and ContainsMatch.
    /// </summary>
    private void Deliver(IEnumerable<LogEntry> entries) { sink(entries); queue.AddRange(entries); }
    public void AddPending(IEnumerable<LogEntry> entries) {
        lock (syncRoot) {
            // While detached, or while a session watcher is running, entries are held in pending;
            // they are delivered on Attach or once the watcher reports finished.
            if (!IsAttached() || watcher != null) { pending.AddRange(entries); return; }
            Deliver(entries);
        }
    }
    public void DispatchNow(IEnumerable<LogEntry> entries) { lock (syncRoot) { Deliver(entries); } }
    public void StartSession(IEnumerable<CommandRecorder.CommandRecord> items) {
        lock (syncRoot) {
            // A session can only start after Attach. Starting a new one stops any running watcher
            // first.
            if (!IsAttached()) { throw new Exception("progress manager is disabled"); }
            watcher?.Stop();
            watcher = new ExpiryWatcher(this, items);
        }
    }
}
