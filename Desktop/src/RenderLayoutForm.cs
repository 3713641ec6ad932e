/*
 * Holds a speed (a Clock) and a heading (an Altitude2) as one value type that can be built from
 * values, strings or XML. Equality, hashing, near-equality and formatting all hand off to the two
 * fields' own methods and combine their results. XML output writes the speed element and then the
 * heading element, and XML input reads them back in that same order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Desktop.Commands;
using SharpGen.Runtime;

internal struct Velocity : IFormattable, IEquatable<Velocity>, ICloneable<Velocity>, IXmlSerializable
{
    private Clock speed;
    private Altitude2 heading;
    public Velocity(Clock speed, Altitude2 heading) {
        this.speed = speed;
        this.heading = heading;
    }
    public Velocity(Clock speed, double heading) {
        this.speed = speed;
        this.heading = new Altitude2(heading);
    }
    public Velocity(double speed, DotSpatial.Positioning.SpeedUnit unit, Altitude2 heading) {
        this.speed = new Clock(speed, unit);
        this.heading = heading;
    }
    public Velocity(double speed, DotSpatial.Positioning.SpeedUnit unit, double heading) {
        this.speed = new Clock(speed, unit);
        this.heading = new Altitude2(heading);
    }
    public Velocity(string speed, string heading, CultureInfo culture) {
        this.speed = new Clock(speed, culture);
        this.heading = new Altitude2(heading, culture);
    }
    /// <summary>
    /// Both fields are set to Invalid first because a struct constructor must assign every field
    /// before it can call an instance method such as ReadXml.
    /// </summary>
    public Velocity(XmlReader reader) {
        speed = Clock.Invalid;
        heading = Altitude2.Invalid;
        ReadXml(reader);
    }
    public static readonly Velocity Zero = new Velocity(Clock.Zero, Altitude2.Zero);
    public static readonly Velocity Unknown = new Velocity(Clock.Invalid, Altitude2.Invalid);
    public Clock GetSpeed() {
        return speed;
    }
    public Altitude2 GetHeading() {
        return heading;
    }
    public bool HasValue() {
        return speed.HasValue() && heading.HasValue();
    }
    /// <summary>
    /// This is true when either part is invalid, so a velocity with a valid speed but an invalid
    /// heading counts as undefined.
    /// </summary>
    public bool IsUndefined() {
        return speed.IsInvalid() || heading.IsInvalid();
    }
    public static bool operator ==(Velocity left, Velocity right) {
        return left.Equals(right);
    }
    public static bool operator !=(Velocity left, Velocity right) {
        return !left.Equals(right);
    }
    /// <summary>
    /// The two hashes are XORed, so two velocities that are equal under Equals, which compares the
    /// same two fields, get the same hash.
    /// </summary>
    public override int GetHashCode() {
        return speed.GetHashCode() ^ heading.GetHashCode();
    }
    public override bool Equals(object obj) {
        // Null and any non-Velocity object return false here, before the unboxing cast is reached.
        if (!(obj is Velocity)) return false;
        return Equals((Velocity)obj);
    }
    public override string ToString() {
        return ToString(StringResolver.GetString(1490367183), CultureInfo.CurrentCulture);
    }
    public bool Equals(Velocity other) {
        if (!speed.Equals(other.GetSpeed())) return false;
        return heading.Equals(other.GetHeading());
    }
    /// <summary>
    /// The same decimals value goes to both parts, and both parts must match.
    /// </summary>
    public bool AlmostEquals(Velocity other, int decimals) {
        if (!speed.AlmostEquals(other.GetSpeed(), decimals)) return false;
        return heading.AlmostEquals(other.GetHeading(), decimals);
    }
    public string ToString(string format, IFormatProvider formatProvider) {
        // A null provider falls back to the current culture, while a provider that is not a
        // CultureInfo makes this cast throw.
        CultureInfo culture = (CultureInfo)formatProvider ?? CultureInfo.CurrentCulture;
        if (string.IsNullOrEmpty(format)) {
            format = StringResolver.GetString(1490367175);
        }
        // The single format string is applied to the speed and to the heading, and a fixed
        // separator is placed between the two results.
        return speed.ToString(format, culture) + StringResolver.GetString(1490414976) + heading.ToString(format, culture);
    }
    XmlSchema IXmlSerializable.GetSchema() {
        return null;
    }
    public void WriteXml(XmlWriter writer) {
        // The speed element is written before the heading element, and ReadXml depends on that
        // order.
        writer.WriteStartElement(StringResolver.GetString(1490336781));
        speed.WriteXml(writer);
        writer.WriteEndElement();
        writer.WriteStartElement(StringResolver.GetString(1490336769));
        heading.WriteXml(writer);
        writer.WriteEndElement();
    }
    public void ReadXml(XmlReader reader) {
        // If the reader is not already on the speed element, it moves to the first descendant with
        // that name, and then both parts are read in turn.
        if (!reader.IsStartElement(StringResolver.GetString(1490336781))) {
            reader.ReadToDescendant(StringResolver.GetString(1490336781));
        }
        speed.ReadXml(reader);
        heading.ReadXml(reader);
        reader.Read();
    }
    public Velocity Clone() {
        return new Velocity(speed, heading);
    }
}
