/*
 * Two EventArgs subclasses, each holding one value set at construction and handed back unchanged
 * by its getter: a Longitude in one, an EventPayload in the other.
 */
using System;

internal sealed class ContextEventArgs2 : EventArgs
{
    private readonly Longitude context;

    public ContextEventArgs2(Longitude context)
    {
        this.context = context;
    }

    public Longitude GetContext()
    {
        return context;
    }
}

internal sealed class StateEventArgs3 : EventArgs
{
    private readonly EventPayload source;

    public StateEventArgs3(EventPayload source)
    {
        this.source = source;
    }

    public EventPayload GetSource()
    {
        return source;
    }
}
