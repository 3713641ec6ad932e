/*
 * Wraps a byte array as a hardware address of six or eight bytes, built from an array, a 64-bit
 * integer or a colon-separated hex string. Bytes are stored with the last written group at index
 * 0. The string constructor therefore fills the array back to front, and ToString writes it from
 * the highest index down. Equality, hashing and ToLong read only the first six bytes, so equal
 * values always give equal hash codes.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
internal struct MacAddress : IFormattable, IEquatable<MacAddress>
{
    /// <summary>
    /// Null on a default instance, so members that read it need a constructed value.
    /// </summary>
    private readonly byte[] addressBytes;

    public MacAddress(byte[] unit)
    {
        if (unit == null)
        {
            throw new ArgumentNullException(StringResolver.GetString(1490363585));
        }

        if (unit.Length != 8 && unit.Length != 6)
        {
            throw new ArgumentOutOfRangeException(StringResolver.GetString(1490363606), StringResolver.GetString(1490363627));
        }

        // The caller's array itself is stored, not a copy, so later changes to it show in this
        // address.
        addressBytes = unit;
    }

    [CLSCompliant(false)]
    public MacAddress(ulong unit)
    {
        // BitConverter.GetBytes yields eight bytes in the machine's byte order; on little-endian
        // hardware index 0 holds the lowest byte.
        addressBytes = BitConverter.GetBytes(unit);
    }

    public MacAddress(long unit)
    {
        addressBytes = BitConverter.GetBytes(unit);
    }

    public MacAddress(string unit)
    {
        string[] array = unit.Split(new char[1] { ':' });
        // Exactly six groups are required, and each must parse as hex within one byte or
        // Convert.ToByte throws.
        if (array.Length != 6)
        {
            throw new ArgumentException(StringResolver.GetString(1490363565));
        }

        addressBytes = new byte[6];
        for (int i = 0; i < 6; i++)
        {
            // The first group lands at index 5: "01:02:03:04:05:06" stores 06 at index 0 and 01 at
            // index 5.
            addressBytes[5 - i] = Convert.ToByte(array[i], 16);
        }
    }

    [System.ComponentModel.Category("Data")]
    [System.ComponentModel.Description("Returns the bytes of the address.")]
    [System.ComponentModel.Browsable(true)]
    public byte[] Bytes
    {
        get
        {
            return addressBytes;
        }
    }

    public long ToLong()
    {
        // The top two bytes of the buffer stay zero, so bytes 6 and 7 of an eight-byte address
        // never reach the result.
        byte[] array = new byte[8];
        Array.Copy(addressBytes, array, 6);
        return BitConverter.ToInt64(array, 0);
    }

    public override int GetHashCode()
    {
        return ToLong().GetHashCode();
    }

    public override bool Equals(object obj)
    {
        if (!(obj is MacAddress))
        {
            return false;
        }

        return Equals((MacAddress)obj);
    }

    public override string ToString()
    {
        return ToString(StringResolver.GetString(1490367175), CultureInfo.CurrentCulture);
    }

    public static MacAddress Parse(string unit)
    {
        return new MacAddress(unit);
    }

    public static explicit operator MacAddress(string unit)
    {
        return new MacAddress(unit);
    }

    public static explicit operator MacAddress(long unit)
    {
        return new MacAddress(unit);
    }

    [CLSCompliant(false)]
    public static explicit operator MacAddress(ulong unit)
    {
        return new MacAddress(unit);
    }

    public static explicit operator string(MacAddress obj)
    {
        return obj.ToString();
    }

    public string ToString(string s, IFormatProvider prov)
    {
        string text;
        // A null or empty format puts no separator between bytes; a format matching no case below
        // throws FormatException.
        if (string.IsNullOrEmpty(s))
        {
            text = string.Empty;
        }
        else
        {
            // The separator choice ignores case, but the eight-byte check further down compares
            // the original s.
            string text2 = s.ToUpper(CultureInfo.InvariantCulture);
            if (text2 == StringResolver.GetString(1490414847) || text2 == StringResolver.GetString(1490369014))
            {
                text = string.Empty;
            }
            else if (text2 == StringResolver.GetString(1490367175) || text2 == StringResolver.GetString(1490369059))
            {
                text = StringResolver.GetString(1490411475);
            }
            else if (text2 == StringResolver.GetString(1490407514))
            {
                text = StringResolver.GetString(1490417977);
            }
            else
            {
                throw new FormatException(StringResolver.GetString(1490363444));
            }
        }

        StringBuilder stringBuilder = new StringBuilder(18);
        // Only this format writes bytes 7 and 6 first, so it needs an eight-byte array.
        if (s == StringResolver.GetString(1490414847))
        {
            stringBuilder.Append(addressBytes[7].ToString(StringResolver.GetString(1490364297)) + text);
            stringBuilder.Append(addressBytes[6].ToString(StringResolver.GetString(1490364297)) + text);
        }

        stringBuilder.Append(addressBytes[5].ToString(StringResolver.GetString(1490364297)) + text);
        stringBuilder.Append(addressBytes[4].ToString(StringResolver.GetString(1490364297)) + text);
        stringBuilder.Append(addressBytes[3].ToString(StringResolver.GetString(1490364297)) + text);
        stringBuilder.Append(addressBytes[2].ToString(StringResolver.GetString(1490364297)) + text);
        stringBuilder.Append(addressBytes[1].ToString(StringResolver.GetString(1490364297)) + text);
        // The lowest byte comes last and gets no separator appended.
        stringBuilder.Append(addressBytes[0].ToString(StringResolver.GetString(1490364297)));
        return stringBuilder.ToString();
    }

    public bool Equals(MacAddress address)
    {
        // Only indexes 0 to 5 are compared, matching ToLong and GetHashCode.
        for (int i = 0; i < 6; i++)
        {
            if (addressBytes[i] != address.Bytes[i])
            {
                return false;
            }
        }

        return true;
    }
}
