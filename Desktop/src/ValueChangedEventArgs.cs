/*
 * Carries one EventPayload fixed at construction and a second one that can be replaced later;
 * Secondary returns the field's default until SetSecondary is called.
 */
using System;
using Serilog;

using Vortice.Direct3D11;

internal sealed class ValueChangedEventArgs: System.EventArgs
{
    private readonly EventPayload m_point;
    private EventPayload m_element;
    

    public ValueChangedEventArgs(EventPayload a)
    {
        m_point = a;
    }

    public EventPayload Primary()
    {
        return m_point;
    }
    public EventPayload Secondary()
    {
        return m_element;
    }

    public void SetSecondary(EventPayload a)
    {
        m_element = a;
    }
}
