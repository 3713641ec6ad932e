/*
 * Wraps a RemoteCallHandler and converts its Tuple results into value tuples; each method passes
 * its arguments straight to the handler.
 */
using System;

internal sealed class CommandDispatcher<TSink, TValue> where TSink : ResponseSink<TValue>
{
    private RemoteCallHandler<TSink, TValue> handler;

    public CommandDispatcher(TSink sink) {
        // The single sink is passed as both handler arguments.
        handler = new RemoteCallHandler<TSink, TValue>(sink, sink);
    }

    public (string, string) HandleCallback(TValue value) {
        Tuple<string, string> pair = handler.CreateResponse(value);
        return (pair.Item1, pair.Item2);
    }

    public string GetCommandName(string message) {
        string payload = handler.ExtractPayload(message);
        return payload;
    }

    public T GetTyped<T>(string message, string key) {
        T value = handler.ReadValue<T>(message, key);
        return value;
    }

    public (string, string)? GetPendingCommand(string message) {
        // A null pair from the handler becomes a null nullable tuple.
        Tuple<string, string> pair = handler.HandleMessage(message, false);
        if (pair != null)
        {
            return (pair.Item1, pair.Item2);
        }

        return null;
    }
}
