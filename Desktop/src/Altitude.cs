/*
 * Pairs a double with a DotSpatial DistanceUnit and keeps the unit it was given, converting only
 * on request or when another value is combined with it. ToUnit scales through metres using
 * MetersPer, and Add, Subtract, Multiply, Divide, IsNear and Equals all call it on the other
 * operand, so the receiver's unit always decides the result's unit. The text constructor and
 * ToString both depend on the symbols table.
 */
using System;
using System.Globalization;
using DotSpatial.Positioning;

/// <summary>
/// A distance or height with its unit. Arithmetic and comparison convert the other value into
/// this one's unit; NaN is the undefined value.
/// </summary>
internal struct Altitude : IFormattable, IEquatable<Altitude>
{
    /// <summary>
    /// Each symbol's index is cast to DistanceUnit when parsing, and ToString indexes back with
    /// (int)unit, so this order must follow the enum's numbering.
    /// </summary>
    private static readonly string[] symbols = { "km", "m", "cm", "nmi", "mi", "ft", "in" };

    private readonly double value;
    private readonly DistanceUnit unit;

    public static readonly Altitude Zero = new Altitude(0, DistanceUnit.Meters);
    public static readonly Altitude Empty = Zero;
    public static readonly Altitude Undefined = new Altitude(double.NaN, DistanceUnit.Meters);
    public static readonly Altitude Minimum = new Altitude(double.MinValue, DistanceUnit.Meters);
    public static readonly Altitude Maximum = new Altitude(double.MaxValue, DistanceUnit.Meters);

    public Altitude(double value, DistanceUnit unit)
    {
        this.value = value;
        this.unit = unit;
    }

    /// <summary>
    /// A number followed by an optional unit symbol (km, m, cm, nmi, mi, ft, in); metres when
    /// there is none.
    /// </summary>
    public Altitude(string text, CultureInfo culture)
    {
        // Suffixes are tried in array order and the first one the text ends with wins; "12 km"
        // matches "km" and leaves "12 " for the number.
        string number = text.Trim();
        unit = DistanceUnit.Meters;
        for (int i = 0; i < symbols.Length; i++)
        {
            if (number.EndsWith(symbols[i], StringComparison.OrdinalIgnoreCase))
            {
                unit = (DistanceUnit)i;
                number = number.Substring(0, number.Length - symbols[i].Length);
                break;
            }
        }
        // NumberStyles.Float accepts the space left in front of the removed symbol; text with no
        // digits throws FormatException.
        value = double.Parse(number, NumberStyles.Float, culture);
    }

    public static Altitude FromMeters(double meters) => new Altitude(meters, DistanceUnit.Meters);
    public static Altitude pam(double meters) => FromMeters(meters);

    public double GetValue() => value;
    public double Value() => value;
    public double ToDouble() => value;
    public DistanceUnit GetUnit() => unit;

    public bool IsDefined() => !double.IsNaN(value);
    public bool IsInvalid() => double.IsNaN(value);
    public bool IsEmpty() => value == 0;
    public bool oze() => IsEmpty();

    private static double MetersPer(DistanceUnit distanceUnit)
    {
        switch (distanceUnit)
        {
            case DistanceUnit.Kilometers: return 1000;
            case DistanceUnit.Centimeters: return 0.01;
            case DistanceUnit.NauticalMiles: return 1852;
            case DistanceUnit.StatuteMiles: return 1609.344;
            case DistanceUnit.Feet: return 0.3048;
            case DistanceUnit.Inches: return 0.0254;
            default: return 1;
        }
    }

    /// <summary>
    /// Converts through metres: 1 mile to feet is 1 × 1609.344 / 0.3048 = 5280; asking for the
    /// current unit returns this value untouched.
    /// </summary>
    public Altitude ToUnit(DistanceUnit target) => target == unit ? this : new Altitude(value * MetersPer(unit) / MetersPer(target), target);

    public Altitude ToMeters() => ToUnit(DistanceUnit.Meters);
    public Altitude InMeters() => ToMeters();

    /// <summary>
    /// Metres where the current region is metric, feet elsewhere.
    /// </summary>
    public Altitude ToLocalUnit() => ToUnit(RegionInfo.CurrentRegion.IsMetric ? DistanceUnit.Meters : DistanceUnit.Feet);
    public Altitude InLocalUnit() => ToLocalUnit();

    /// <summary>
    /// The other value is converted into this unit first, so 1 km + 500 m gives 1.5 km, never 1500
    /// m; Multiply and Divide likewise keep this unit.
    /// </summary>
    public Altitude Add(Altitude other) => new Altitude(value + other.ToUnit(unit).value, unit);
    public Altitude Subtract(Altitude other) => new Altitude(value - other.ToUnit(unit).value, unit);
    public Altitude Multiply(Altitude other) => new Altitude(value * other.ToUnit(unit).value, unit);
    public Altitude Divide(Altitude other) => new Altitude(value / other.ToUnit(unit).value, unit);

    public bool IsNear(Altitude other, int decimals) => Math.Round(value, decimals) == Math.Round(other.ToUnit(unit).value, decimals);

    /// <summary>
    /// Exact comparison after conversion, so 1 km equals 1000 m only when the scaled value comes
    /// out exactly 1000; double.Equals also treats two NaN values as equal, so Undefined equals
    /// Undefined.
    /// </summary>
    public bool Equals(Altitude other) => value.Equals(other.ToUnit(unit).value);

    public override bool Equals(object obj) => obj is Altitude && Equals((Altitude)obj);

    /// <summary>
    /// Hashes the value in metres, so 1 km and 1000 m hash alike.
    /// </summary>
    public override int GetHashCode() => ToMeters().value.GetHashCode();

    public string ToString(string format, IFormatProvider formatProvider) => value.ToString(format, formatProvider) + " " + symbols[(int)unit];

    public override string ToString() => ToString(null, CultureInfo.CurrentCulture);
}
