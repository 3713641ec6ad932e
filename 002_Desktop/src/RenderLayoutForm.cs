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

internal static class ParallelTree
{
    public static List<T> CollectDescendants<T>(this IEnumerable<T> items, Func<T, IEnumerable<T>> childSelector, Func<T, bool> predicate) where T : class
    {
        // Null input gives null rather than an empty list.
        if (items is null) return null;
        var results = new List<T>();
        ForEachDescendant(items, childSelector, item =>
        {
            if (predicate(item)) results.Add(item);
        }, true);
        return results;
    }
    public static void ForEachDescendant<T>(IEnumerable<T> items, Func<T, IEnumerable<T>> childSelector, Action<T> action, bool topFirst) where T : class
    {
        if (items is null) return;
        foreach (var item in items)
        {
            // topFirst true visits a parent before its children and false visits it after them. A
            // null children sequence ends that branch.
            if (topFirst) action(item);
            var children = childSelector(item);
            ForEachDescendant(children, childSelector, action, topFirst);
            if (!topFirst) action(item);
        }
    }
    /// <summary>
    /// A leaf counts 1, and an inner node adds 1 only when leavesOnly is false. For a root with two
    /// leaf children this gives 2 with leavesOnly and 3 without. childSelector must return an empty
    /// sequence, not null, for leaves.
    /// </summary>
    public static int CountDescendants<T>(this IEnumerable<T> items, Func<T, IEnumerable<T>> childSelector, bool leavesOnly) { return items.Select<T, int>(item => { var children = childSelector(item); return ((children.Count() != 0) ? (children.CountDescendants(childSelector, leavesOnly) + (leavesOnly ? 0 : 1)) : 1); }).Aggregate<int, int>(0, (sum, count) => { return sum + count; }); }
    public static int MaxDepth<T>(this IEnumerable<T> items, Func<T, IEnumerable<T>> childSelector) { return items.MaxDepthFrom(childSelector, 1); }
    /// <summary>
    /// An empty sequence returns the seed depth, so MaxDepth of an empty list is 1, as is a single
    /// leaf; root plus one child gives 2.
    /// </summary>
    static int MaxDepthFrom<T>(this IEnumerable<T> items, Func<T, IEnumerable<T>> childSelector, int depth) { return items.Aggregate<T, int>(depth, (max, item) => { var children = childSelector(item); var childDepth = ((children.Count() == 0) ? depth : children.MaxDepthFrom(childSelector, depth + 1)); return (max > childDepth) ? max : childDepth; }); }
    /// <summary>
    /// ToList enumerates the lazy Where again, so predicate runs twice for each top-level item and
    /// must answer the same both times. Child lists are pruned in place, and only the top level is
    /// a new list.
    /// </summary>
    public static List<T> PruneTree<T>(this List<T> items, Func<T, List<T>> childSelector, Func<T, bool> predicate) { if (items is null) return null; if (items.Count == 0) return new List<T>(); var kept = items.Where(item => { return predicate(item); }); foreach (var item in kept) item.PruneChildren(childSelector, predicate); return kept.ToList(); }
    /// <summary>
    /// The loop walks a copy so RemoveAt does not break the enumeration. A removed child's subtree
    /// is not visited, and with duplicate entries IndexOf removes the first equal one.
    /// </summary>
    static void PruneChildren<T>(this T node, Func<T, List<T>> childSelector, Func<T, bool> predicate) { var res = childSelector(node); if (res is null) return; foreach (var child in new List<T>(res)) { if (!predicate(child)) { var idx = res.IndexOf(child); res.RemoveAt(idx); continue; } child.PruneChildren(childSelector, predicate); } }
}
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
    public Velocity(XmlReader reader) {
        // A struct constructor must assign every field before calling an instance method such as
        // ReadXml.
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
    public bool IsUndefined() {
        return speed.IsInvalid() || heading.IsInvalid();
    }
    public static bool operator ==(Velocity left, Velocity right) {
        return left.Equals(right);
    }
    public static bool operator !=(Velocity left, Velocity right) {
        return !left.Equals(right);
    }
    public override int GetHashCode() {
        // XOR means equal speed and heading values with their fields swapped hash alike. This is
        // allowed, since only Equals decides equality.
        return speed.GetHashCode() ^ heading.GetHashCode();
    }
    public override bool Equals(object obj) {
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
    /// This compares both parts to the given number of decimals instead of exactly.
    /// </summary>
    public bool AlmostEquals(Velocity other, int decimals) {
        if (!speed.AlmostEquals(other.GetSpeed(), decimals)) return false;
        return heading.AlmostEquals(other.GetHeading(), decimals);
    }
    public string ToString(string format, IFormatProvider formatProvider) {
        // A provider that is not a CultureInfo makes this cast throw InvalidCastException.
        CultureInfo culture = (CultureInfo)formatProvider ?? CultureInfo.CurrentCulture;
        if (string.IsNullOrEmpty(format)) {
            format = StringResolver.GetString(1490367175);
        }
        return speed.ToString(format, culture) + StringResolver.GetString(1490414976) + heading.ToString(format, culture);
    }
    XmlSchema IXmlSerializable.GetSchema() {
        return null;
    }
    public void WriteXml(XmlWriter writer) {
        writer.WriteStartElement(StringResolver.GetString(1490336781));
        speed.WriteXml(writer);
        writer.WriteEndElement();
        writer.WriteStartElement(StringResolver.GetString(1490336769));
        heading.WriteXml(writer);
        writer.WriteEndElement();
    }
    public void ReadXml(XmlReader reader) {
        // If the reader is not on the speed element, it moves down to it. The speed then heading
        // order must match WriteXml.
        if (!reader.IsStartElement(StringResolver.GetString(1490336781))) {
            reader.ReadToDescendant(StringResolver.GetString(1490336781));
        }
        speed.ReadXml(reader);
        heading.ReadXml(reader);
        // This consumes the end element that closes the pair.
        reader.Read();
    }
    public Velocity Clone() {
        return new Velocity(speed, heading);
    }
}
