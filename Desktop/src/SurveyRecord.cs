/*
 * Holds a survey record with a validity status, a fix quality, up to twelve readings and three
 * precision values. One constructor formats these values into comma-separated text, parses that
 * text back through Initialize and appends a checksum, so its getters reflect the stored text; the
 * other constructors parse text that is already supplied. Field 0 is validity, field 1 is quality,
 * fields 2 to 13 are readings, and fields 14 to 16 are mean, bias and variance.
 */
using System.Collections.Generic;
using System.Text;

internal sealed class SurveyRecord : EventPayload, IReadingSource, IQualitySource, IStatisticsSource, IBiasSource, IRecordPosition, IParameterSet
{
    private List<Filter2> readings;
    private Phase quality;
    private DilutionOfPrecision mean;
    private DilutionOfPrecision variance;
    private DilutionOfPrecision bias;
    private Kind validity;

    public SurveyRecord(string zresxName)
        : base(zresxName)
    {
        Initialize();
    }

    public SurveyRecord(Kind validity, Phase quality, IEnumerable<Filter2> readings, DilutionOfPrecision mean,
        DilutionOfPrecision bias, DilutionOfPrecision variance)
    {
        // Validity maps Automatic to 'A' and anything else to 'M'; quality maps Fix2D to '2',
        // Fix3D to '3' and every other phase to '1'.
        var empty = new StringBuilder(128);
        empty.Append(StringResolver.GetString(1490343757));
        empty.Append(',');
        if (validity == Kind.Automatic)
            empty.Append('A');
        else
            empty.Append('M');
        empty.Append(',');
        switch (quality)
        {
            case Phase.Fix2D:
                empty.Append('2');
                break;
            case Phase.Fix3D:
                empty.Append('3');
                break;
            default:
                empty.Append('1');
                break;
        }

        empty.Append(',');
        var num = 0;
        // Only readings with UsedInFix set are written, and at most twelve, so extra or unused ones are
        // dropped silently.
        foreach (var reading in readings)
        {
            if (!reading.UsedInFix)
                continue;

            empty.Append(reading.zip.ToString(drr));
            empty.Append(',');
            num++;
            if (num == 12)
                break;
        }

        // Pads the text to exactly twelve reading slots: with three used readings, three values
        // and commas are written and nine more commas follow, so mean lands in field 14.
        for (var i = 0; i < 12 - num; i++) empty.Append(',');

        // The values are written as mean, bias, variance to match fields 14, 15 and 16 as read by
        // Initialize.
        empty.Append(mean.GetValue().ToString(drr));
        empty.Append(',');
        empty.Append(bias.GetValue().ToString(drr));
        empty.Append(',');
        empty.Append(variance.GetValue().ToString(drr));
        SetText(empty.ToString());
        // Initialize must run after SetText so it parses the new text rather than stale tags.
        Initialize();
        AddChecksum();
    }

    internal SurveyRecord(string zresxName, string text, string[] tags, string oid)
        : base(zresxName, text, tags, oid)
    {
        Initialize();
    }

    public IList<Filter2> GetReadings()
    {
        return readings;
    }

    IList<Filter2> IStatisticsSource.GetItems() => GetReadings();

    /// <summary>
    /// IRecordPosition.Quality returns the bias value, and IParameterSet.GetCursor returns the
    /// variance.
    /// </summary>
    DilutionOfPrecision IRecordPosition.Quality() => GetBias();

    DilutionOfPrecision IParameterSet.GetCursor() => GetVariance();

    public Phase GetQuality()
    {
        return quality;
    }

    private void SetQuality(Phase value)
    {
        quality = value;
    }

    public DilutionOfPrecision GetMean()
    {
        return mean;
    }

    private void SetMean(DilutionOfPrecision value)
    {
        mean = value;
    }

    public DilutionOfPrecision GetVariance()
    {
        return variance;
    }

    private void SetVariance(DilutionOfPrecision value)
    {
        variance = value;
    }

    public DilutionOfPrecision GetBias()
    {
        return bias;
    }

    private void SetBias(DilutionOfPrecision value)
    {
        bias = value;
    }

    public Kind GetValidity()
    {
        return validity;
    }

    private void SetValidity(Kind value)
    {
        validity = value;
    }

    private void Initialize()
    {
        var tags = GetFieldValues();
        var num = tags.Length;
        SetValidity(ReadStatusCode(0));
        SetQuality(ReadQualityLevel(1, true));
        // Readings are rebuilt only when at least three fields exist; otherwise the readings field
        // keeps its previous value, which is null for a new record.
        if (num >= 3)
        {
            readings = new List<Filter2>(12);
            // Only fields 2 to 13 are treated as readings, and empty ones are skipped, so blank
            // padding slots add nothing and the list holds at most twelve entries.
            var num2 = num < 14 ? num : 14;
            for (var index = 2; index < num2; index++)
                if (tags[index].Length != 0)
                    readings.Add(new Filter2(int.Parse(tags[index], drr)));
        }

        SetMean(ReadQuantity(14));
        SetBias(ReadQuantity(15));
        SetVariance(ReadQuantity(16));
    }
}
