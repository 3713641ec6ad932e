using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;

#pragma warning disable 1591
namespace RalsaRo.RPC;

/// <summary>
/// Whole-number value that wraps a long. Equality, hashing and ordering all defer to the long, and
/// conversions to and from long are implicit in both directions.
/// </summary>
public struct RPC_ID : IEquatable<RPC_ID>, IComparable<RPC_ID>, IComparable
{
    private long value;

    public RPC_ID(long value)
    {
        this.value = value;
    }

    public static implicit operator RPC_ID(long value) => new RPC_ID(value);

    public static implicit operator long(RPC_ID value) => value.value;

    /// <summary>
    /// Uses invariant culture so the text has no group separators or culture-specific sign, and
    /// Parse reads it back to the same value whatever the thread's culture.
    /// </summary>
    public override string ToString() => value.ToString(CultureInfo.InvariantCulture);

    public long AsLong() => value;

    public override bool Equals(object other) => other is RPC_ID value && Equals(value);

    public override int GetHashCode() => value.GetHashCode();

    /// <summary>
    /// NumberStyles.Integer allows surrounding whitespace and a leading sign, but no decimal point
    /// or thousands separator. Null, bad format or a value outside the long range returns false and
    /// sets result to default (zero); it never wraps.
    /// </summary>
    public static bool TryParse(string s, out RPC_ID result)
    {
        if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var val))
        {
            result = new RPC_ID(val);
            return true;
        }
        result = default;
        return false;
    }

    /// <summary>
    /// Takes the same input as TryParse. Null, bad format and overflow all surface here as
    /// ArgumentException, never FormatException or OverflowException.
    /// </summary>
    public static RPC_ID Parse(string s)
    {
        if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var val))
        {
            return new RPC_ID(val);
        }
        throw new ArgumentException($"{nameof(RPC_ID)} '{s}' has an invalid format.");
    }

    /// <summary>
    /// Null, empty or whitespace-only input, or input equal to the one resolved string, yields
    /// null. Any other text goes to Parse, so non-numeric text still throws.
    /// </summary>
    public static RPC_ID? ParseNullable(string s)
    {
        if (string.IsNullOrWhiteSpace(s) || s == StringResolver.GetString(1490415993))
        {
            return default;
        }
        return Parse(s);
    }

    public bool Equals(RPC_ID other)
    {
        return value == other.value;
    }

    public int CompareTo(RPC_ID other) => ((long)this).CompareTo((long)other);

    /// <summary>
    /// Null sorts before every value (returns 1), as IComparable expects. Any object that is not a
    /// RPC_ID throws rather than comparing.
    /// </summary>
    public int CompareTo(object obj)
    {
        if (obj == null) return 1;
        if (obj is RPC_ID val)
        {
            return ((long)this).CompareTo((long)val);
        }
        throw new ArgumentException(StringResolver.GetString(1490408310) + obj);
    }
}
