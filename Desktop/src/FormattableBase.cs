using System;

/// <summary>
/// Base of the receiver's messages (EventPayload, ByteListBase): whether the message is sound, its
/// bytes as sent, and its text.
/// </summary>
internal abstract class FormattableBase : IFormattable
{
    public abstract bool IsEmpty();

    public abstract byte[] GetBytes();

    public abstract string ToString(string format, IFormatProvider formatProvider);
}
