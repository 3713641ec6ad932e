/*
 * Converts between a fixed set of named prime meridians, their longitudes in degrees and the
 * numeric codes 8901–8913. It also reads and writes a "TimeZoneInfo[name,longitude]" text form.
 * SetFromMeridian is the one table that sets name, longitude and code together. SetFromCityCode,
 * DetectMeridian, ParseLocation and the name constructor all resolve a meridian and then go
 * through it. The single-field setters and the (longitude, name) constructor bypass that table, so
 * the three fields can disagree after they are used.
 */
using System;
using System.Globalization;

internal sealed class MeridianLocation : RandomizableObject, ILocatable
{
    int cityCode;
    double longitude;
    string cityName;



    /// <summary>
    /// The default is Greenwich, which gives longitude 0, code 8901 and name "Greenwich".
    /// </summary>
    public MeridianLocation() : this(Meridian.Greenwich)
    {
    }

    /// <summary>
    /// Only longitude and name are set here. cityCode stays 0 and no meridian lookup is made.
    /// </summary>
    public MeridianLocation(double longi, string name)
    {
        this.longitude = longi;
        this.cityName = name;
    }


    public MeridianLocation(Meridian t)
    {
        this.SetFromMeridian(t);
    }
    /// <summary>
    /// Matches the name case-insensitively, so "paris" gives Paris. An unknown name leaves every
    /// field at its default: code 0, longitude 0 and a null name.
    /// </summary>
    public MeridianLocation(string t)
    {
        Meridian t2;
        if (Enum.TryParse<Meridian>(t, true, out t2))
            SetFromMeridian(t2);
    }


    public int GetCityCode()
    {
        return this.cityCode;
    }

    public void SetCityCode(int v)
    {
        this.cityCode = v;
    }

    /// <summary>
    /// Codes outside 8901–8913 return with nothing changed. A matched code rewrites all three
    /// fields from the meridian table.
    /// </summary>
    public void SetFromCityCode(int d)
    {
        switch (d)
        {
            default: return;

            case 8901: SetFromMeridian(Meridian.Greenwich); break;
            case 8902: SetFromMeridian(Meridian.Lisbon); break;
            case 8903: SetFromMeridian(Meridian.Paris); break;
            case 8904: SetFromMeridian(Meridian.Bogota); break;
            case 8905: SetFromMeridian(Meridian.Madrid); break;
            case 8906: SetFromMeridian(Meridian.Rome); break;
            case 8907: SetFromMeridian(Meridian.Bern); break;
            case 8908: SetFromMeridian(Meridian.Jakarta); break;
            case 8909: SetFromMeridian(Meridian.Ferro); break;
            case 8910: SetFromMeridian(Meridian.Brussels); break;
            case 8911: SetFromMeridian(Meridian.Stockholm); break;
            case 8912: SetFromMeridian(Meridian.Athens); break;
            case 8913: SetFromMeridian(Meridian.Oslo); break;
        }


    }


    public void SetFromMeridian(Meridian e)
    {
        // The name is assigned before the switch. An enum value not listed below therefore changes
        // the name but keeps the old longitude and code.
        cityName = e.ToString();


        switch (e)
        {
            default: break;

            case Meridian.Greenwich: longitude = 0; cityCode = 8901; break;
            case Meridian.Lisbon: longitude = -9.131906111; cityCode = 8902; break;
            case Meridian.Paris: longitude = 2.337229167; cityCode = 8903; break;
            case Meridian.Bogota: longitude = -74.08091667; cityCode = 8904; break;
            case Meridian.Madrid: longitude = -3.687938889; cityCode = 8905; break;
            case Meridian.Rome: longitude = 12.45233333; cityCode = 8906; break;
            case Meridian.Bern: longitude = 7.439583333; cityCode = 8907; break;
            case Meridian.Jakarta: longitude = 106.8077194; cityCode = 8908; break;
            case Meridian.Ferro: longitude = -17.66666667; cityCode = 8909; break;
            case Meridian.Brussels: longitude = 4.367975; cityCode = 8910; break;
            case Meridian.Stockholm: longitude = 18.05827778; cityCode = 8911; break;
            case Meridian.Athens: longitude = 23.7163375; cityCode = 8912; break;
            case Meridian.Oslo: longitude = 10.72291667; cityCode = 8913; break;


        }


    }

    /// <summary>
    /// Matches a longitude to a table entry within 1e-7 degrees. For example, 2.3372291 is about
    /// 6.7e-8 from Paris and resolves to Paris, after which the longitude is replaced by the exact
    /// table value.
    /// </summary>
    private void DetectMeridian(double t)
    {
        if (Math.Abs(t - 0) < 0.0000001)
            SetFromMeridian(Meridian.Greenwich);
        else if (Math.Abs(t - -9.131906111) < 0.0000001)
            SetFromMeridian(Meridian.Lisbon);
        else if (Math.Abs(t - 2.337229167) < 0.0000001)
            SetFromMeridian(Meridian.Paris);
        else if (Math.Abs(t - -74.08091667) < 0.0000001)
            SetFromMeridian(Meridian.Bogota);
        else if (Math.Abs(t - -3.687938889) < 0.0000001)
            SetFromMeridian(Meridian.Madrid);
        else if (Math.Abs(t - 12.45233333) < 0.0000001)
            SetFromMeridian(Meridian.Rome);
        else if (Math.Abs(t - 7.439583333) < 0.0000001)
            SetFromMeridian(Meridian.Bern);
        else if (Math.Abs(t - 106.8077194) < 0.0000001)
            SetFromMeridian(Meridian.Jakarta);
        else if (Math.Abs(t - -17.66666667) < 0.0000001)
            SetFromMeridian(Meridian.Ferro);
        else if (Math.Abs(t - 4.367975) < 0.0000001)
            SetFromMeridian(Meridian.Brussels);
        else if (Math.Abs(t - 18.05827778) < 0.0000001)
            SetFromMeridian(Meridian.Stockholm);
        else if (Math.Abs(t - 23.7163375) < 0.0000001)
            SetFromMeridian(Meridian.Athens);
        else if (Math.Abs(t - 10.72291667) < 0.0000001)
            SetFromMeridian(Meridian.Oslo);
        else
        {
            // The longitude itself is left as passed in. Only the name and code mark the location
            // as not matching any known meridian.
            cityName = "Custom";
            cityCode = 0;
        }

    }

    public string GetCityName()
    {
        return this.cityName;
    }

    public void SetCityName(string v)
    {
        this.cityName = v;
    }

    public double GetLongitude()
    {
        return this.longitude;
    }

    /// <summary>
    /// Alias of GetLongitude that returns the same stored degrees.
    /// </summary>
    public double LongitudeDegrees() => GetLongitude();

    public void SetLongitude(double v)
    {
        this.longitude = v;
    }






    public string BuildLabel()
    {

        // FormatLongitude returns null for a longitude of exactly 0, so Greenwich gets no label.
        // Otherwise, for example, 2.5 yields "TimeZoneInfo[2.5]", which has no name part, unlike
        // Serialize.
        if (string.IsNullOrWhiteSpace(FormatLongitude())) return null;

        return string.Format("TimeZoneInfo[{0}]", FormatLongitude());

    }

    public void ParseLocation(string v)
    {

        double r;
        // Numeric text parses with invariant culture, so "-9.131906111" becomes Lisbon. Text that
        // is not a number is tried as a meridian name. Text that is neither leaves every field
        // unchanged.
        if (double.TryParse(v, NumberStyles.Any, CultureInfo.InvariantCulture, out r))
        {
            this.longitude = r;
            DetectMeridian(r);
        }
        else
        {
            Meridian k;
            if (Enum.TryParse<Meridian>(v, true, out k))
                this.SetFromMeridian(k);
        }

    }





    public string FormatLongitude()
    {
        // Exact comparison with 0, so only a longitude of precisely zero produces null.
        if (this.longitude == 0) return null;

        return this.longitude.ToString(CultureInfo.InvariantCulture);
    }



    public string Serialize()
    {
        // For Paris this gives "TimeZoneInfo[Paris,2.337229167]". Deserialize reads back the first
        // two comma-separated fields; the code is not written.
        string s =
            @"TimeZoneInfo[" + this.cityName + "," +
            Convert.ToString(this.longitude, CultureInfo.InvariantCulture) +
        "]";
        return s;
    }

    public void Deserialize(string v)
    {
        // Null, empty, or text without the marker returns silently with the fields untouched.
        if (string.IsNullOrEmpty(v)) return;

        if (!v.Contains("TimeZoneInfo[")) return;

        // Adds the 13-character marker length to the start index. The substring taken therefore
        // begins just after the marker text.
        int valueStrStart = v.IndexOf("TimeZoneInfo[", StringComparison.Ordinal) + 13;

        // The search starts after the marker. A missing "]" yields -1, which is less than the
        // start, and the check below returns.
        int valueStrEnd = v.IndexOf("]", valueStrStart, StringComparison.Ordinal);

        if (valueStrEnd < valueStrStart) return;

        // "Paris,2.337229167" splits into ["Paris", "2.337229167"]. cityCode is not recomputed
        // from the result.
        string[] arr = v.Substring(valueStrStart, valueStrEnd - valueStrStart).Split(new[] { ',' });
        this.cityName = arr[0];
        // Removes any surrounding double quotes from the name field.
        this.cityName = this.cityName.Trim('"');
        // A body with no comma leaves only arr[0]. This index then throws IndexOutOfRangeException
        // after cityName has already been overwritten. A non-numeric field throws FormatException.
        this.longitude = double.Parse(arr[1], CultureInfo.InvariantCulture);
    }

}
