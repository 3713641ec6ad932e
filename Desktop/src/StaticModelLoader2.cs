/*
 * Defines a measurement record that derives its metre scale from its units text at construction.
 * It also defines a route holding start and end indices with forward and reversed waypoint lists.
 * ApplySample replaces the record's stats with values read from layout settings.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

sealed class MeasurementRecord
{
    public string Id;
    public string Title;
    public string Label;
    public string Units;
    public Vector2D Station;
    public TrackRoute Segments;
    public DisplayMode Zone;
    public bool IsValid;
    public SampleStats Stats;
    [DataMember(IsRequired = false)]
    public double Meters;
    [DataMember(IsRequired = false)]
    public DynamicType? Moment;

    public MeasurementRecord(string id, string title, string label, string units, Vector2D station, TrackRoute segments, DisplayMode zone, bool isValid, SampleStats stats)
    {
        Id = id;
        Title = title;
        Label = label;
        Units = units;
        Station = station;
        Segments = segments;
        Zone = zone;
        IsValid = isValid;
        Stats = stats;
        // Derived once here, so changing Units later does not update Meters.
        Meters = ParseUnitScale(units);
        Moment = null;
    }

    public MeasurementRecord(string id, string title, string label, string units, Vector2D station, TrackRoute segments, DisplayMode zone, bool isValid, SampleStats stats, DynamicType? moment)
    {
        Id = id;
        Title = title;
        Label = label;
        Units = units;
        Station = station;
        Segments = segments;
        Zone = zone;
        IsValid = isValid;
        Stats = stats;
        Moment = moment;
        Meters = ParseUnitScale(units);
    }

    public void ApplySample(LayoutSettings settings)
    {
        // A new SampleStats object replaces the old one, so any references held elsewhere keep the
        // previous values.
        Stats = new SampleStats
        {
            Scale = settings.GetRadius(),
            SwapAxes = settings.GetIsVisible(),
            OffsetY = settings.GetOffsetY(),
            OffsetX = settings.GetAngle()
        };
    }

    private static double ParseUnitScale(string units)
    {
        // A null units string makes Regex.Match throw ArgumentNullException.
        Match unitMatch = Regex.Match(units, StringResolver.GetString(1490408162));
        // Each of the two named units maps to its own fixed factor. Any other name falls through
        // to the numeric pattern.
        if (unitMatch.Success)
        {
            string unitName = unitMatch.Groups[1].Value;
            if (unitName == StringResolver.GetString(1490408075))
            {
                return 0.3048;
            }
            if (unitName == StringResolver.GetString(1490408066))
            {
                return 0.3048006096012192;
            }
        }
        Match factorMatch = Regex.Match(units, StringResolver.GetString(1490408086));
        if (factorMatch.Success)
        {
            // Invariant culture keeps parsing the same under any system locale. Captured text that
            // is not a number throws FormatException.
            return double.Parse(factorMatch.Groups[1].Value, CultureInfo.InvariantCulture);
        }
        // Default factor used when neither pattern matches.
        return 1d;
    }
}

sealed class TrackRoute
{
    public int StartIndex;
    public int EndIndex;
    /// <summary>
    /// Both lists start empty, so neither is null after construction.
    /// </summary>
    public List<Waypoint> Waypoints = new List<Waypoint>();
    public List<Waypoint> Reversed = new List<Waypoint>();
    public TrackRoute()
    {

    }
}
