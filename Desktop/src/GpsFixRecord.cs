/*
 * Holds one positional fix read from a comma-separated sentence: time of day, a two-dimensional
 * position, a fix method, a satellite count, dilution of precision, two altitudes, a correction
 * age and a station number. Every constructor ends in ParseFields, which reads the words through
 * the base class readers and stores them through private setters, so the public getters always
 * match the parsed text. The value-based constructor works the other way round. It writes the
 * values into sentence text, sets that text on the base, parses it back and only then appends the
 * checksum, so the fields come from the same string that is emitted.
 */
using System;

internal sealed class GpsFixRecord : EventPayload, IRecordSerializer, IRecordFormat, ErrorReply, IRecordSource, IRecordSink, ArrayReply, IRecordPosition, IRecordDisposable
{
    private Coordinate2D source;
    private System.TimeSpan time;
    private Altitude primary;
    private DilutionOfPrecision quality;
    private Altitude secondary;
    private Algorithm fixType;
    private int satelliteCount;
    private System.TimeSpan age;
    private int sequence;
    public GpsFixRecord(string sentence) : base(sentence)
    {
        // -1 means "no station"; ParseFields writes the sequence again on every path.
        sequence = -1;
        ParseFields();
    }
    internal GpsFixRecord(string sentence, string command, string[] words, string checksum) : base(sentence, command, words, checksum)
    {
        sequence = -1;
        ParseFields();
    }
    public GpsFixRecord(TimeSpan fixTime, Coordinate2D position, Algorithm method, int satellites, DilutionOfPrecision dilution, Altitude altitude, Altitude separation, TimeSpan correctionAge, int station) : base()
    {
        sequence = -1;
        var text = new System.Text.StringBuilder(128);
        text.Append(StringResolver.GetString(1490343893)); text.Append(',');
        // Hours, minutes and seconds are appended back to back with no separator between them,
        // then a dot and the milliseconds, each formatted with a resolved format string and the
        // drr provider.
        text.Append(fixTime.Hours.ToString(StringResolver.GetString(1490343912), drr)); text.Append(fixTime.Minutes.ToString(StringResolver.GetString(1490343912), drr));
        text.Append(fixTime.Seconds.ToString(StringResolver.GetString(1490343912), drr)); text.Append('.');
        text.Append(fixTime.Milliseconds.ToString(StringResolver.GetString(1490343935), drr)); text.Append(',');
        text.Append(position.GetLat().ToString(StringResolver.GetString(1490343925), drr));
        text.Append(position.GetLon().ToString(StringResolver.GetString(1490343810), drr));
        // Each Algorithm value maps to one digit: One to '0' through Eight to '7', and None to
        // '8'. A value outside these cases appends nothing and leaves that word empty.
        switch (method)
        {
            case Algorithm.One: text.Append('0'); break;
            case Algorithm.Two: text.Append('1'); break;
            case Algorithm.Three: text.Append('2'); break;
            case Algorithm.Four: text.Append('3'); break;
            case Algorithm.Five: text.Append('4'); break;
            case Algorithm.Six: text.Append('5'); break;
            case Algorithm.Seven: text.Append('6'); break;
            case Algorithm.Eight: text.Append('7'); break;
            case Algorithm.None: text.Append('8'); break;
        }
        text.Append(',');
        text.Append(satellites.ToString(drr)); text.Append(',');
        text.Append(dilution.GetValue().ToString(drr)); text.Append(',');
        // Both distances are written in meters, which matches ParseFields reading words 8 and 10
        // as meters.
        text.Append(altitude.InMeters().ToDouble().ToString(drr)); text.Append(StringResolver.GetString(1490343854));
        text.Append(separation.InMeters().ToDouble().ToString(drr)); text.Append(StringResolver.GetString(1490343854));
        // TimeSpan.MinValue stands for "no correction age" and leaves the word empty, the same
        // sentinel ParseFields stores when the word is absent.
        if (!correctionAge.Equals(TimeSpan.MinValue))
            text.Append(correctionAge.TotalSeconds.ToString(drr));
        text.Append(',');
        // A station of -1 likewise leaves the last word empty.
        if (station != -1)
            text.Append(station.ToString(drr));
        
        SetText(text.ToString());
        ParseFields();
        // The checksum is added only after the text is final and has been parsed.
        AddChecksum();
    }

    private void ParseFields()
    {
        var words = GetFieldValues();
        int wordCount = words.Length;
        // Word positions are fixed: 0 time, 1 to 4 position, 5 fix type, 6 satellites, 7 dilution,
        // 8 and 10 altitudes, 12 age and 13 station.
        SetTime(ReadTimeOfDay(0));
        SetSource(ReadPositionFix(1, 2, 3, 4));
        SetFixType(ReadIndicatorType(5));
        // The satellite count defaults to -1 and becomes a number only when word 6 exists and is
        // non-empty; int.Parse throws on a non-numeric word.
        SetSatelliteCount(-1);
        if (wordCount >= 7)
        {
            if (words[6].Length != 0)
                SetSatelliteCount(int.Parse(words[6], drr));
        }
        SetQuality(ReadQuantity(7));
        SetPrimary(ReadDistance(8, DotSpatial.Positioning.DistanceUnit.Meters));
        SetSecondary(ReadDistance(10, DotSpatial.Positioning.DistanceUnit.Meters));

        // Age and sequence are read only when both words are present and non-empty. The
        // inner emptiness checks are therefore always true.
        if (wordCount >= 14 && words[12].Length != 0 && words[13].Length != 0)
        {
            // Age is read as float seconds, so a word "2.5" becomes 2.5 seconds.
            SetAge(words[12].Length != 0 ? TimeSpan.FromSeconds((double)float.Parse(words[12], drr)) : TimeSpan.MinValue);
            SetSequence(words[13].Length != 0 ? int.Parse(words[13], drr) : -1);
        }
        else
        {
            // If either word is missing or empty, both are reset to their sentinels, even when the
            // other word was present.
            SetSequence(-1);
            SetAge(TimeSpan.MinValue);
        }
    }

    public Coordinate2D Source() => source;

    private void SetSource(Coordinate2D value) => source = value;

    public System.TimeSpan Time() => time;

    private void SetTime(System.TimeSpan value) => time = value;

    public Altitude Primary() => primary;

    private void SetPrimary(Altitude value) => primary = value;

    public DilutionOfPrecision Quality() => quality;

    private void SetQuality(DilutionOfPrecision value) => quality = value;

    public Altitude Secondary() => secondary;

    private void SetSecondary(Altitude value) => secondary = value;

    public Algorithm FixType() => fixType;

    /// <summary>
    /// These explicit interface members forward to the same fields: the ArrayReply frame is the fix
    /// type and the IRecordFormat duration is the time of day.
    /// </summary>
    Algorithm ArrayReply.GetCurrentFrame() => FixType();

    TimeSpan IRecordFormat.GetDuration() => Time();

    private void SetFixType(Algorithm value) => fixType = value;

    public int SatelliteCount() => satelliteCount;

    private void SetSatelliteCount(int value) => satelliteCount = value;

    public System.TimeSpan Age() => age;

    private void SetAge(System.TimeSpan value) => age = value;

    public int Sequence() => sequence;

    private void SetSequence(int value) => sequence = value;
}
