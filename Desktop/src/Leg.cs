/*
 * Builds a leg from parsed event fields: an altitude, a distance measured relative to that
 * altitude, and a speed with a kilometers-per-hour fallback, all set once during construction.
 */
using DotSpatial.Positioning;

internal sealed class Leg : EventPayload, IAltitudeProvider, GroupReply, IDistanceProvider
{
    private Altitude2 altitude;
    private Clock speed;
    private Latitude distance;

    public Leg(string zresxName)
        : base(zresxName)
    {
        Initialize();
    }

    internal Leg(string zresxName, string text, string[] tags, string oid)
        : base(zresxName, text, tags, oid)
    {
        Initialize();
    }

    private void Initialize()
    {
        Altitude2 reference;
        string[] tags = GetFieldValues();
        int num = tags.Length;
        SetAltitude(ReadTextCode(0));
        // Distance is field 2 minus the altitude's degrees, so altitude must be read first; for
        // example, 12.5 with an altitude of 2.5 gives 10. An empty or missing field 2 gives
        // Latitude.Default.
        if (num >= 3 && tags[2].Length != 0)
        {
            var value = double.Parse(tags[2], drr);
            reference = GetAltitude();
            SetDistance(new Latitude(value - reference.GetDegrees()));
        }
        else
            SetDistance(Latitude.Default);

        SetSpeed(ReadSpeed(4, SpeedUnit.Knots));
        // Field 6, read in km/h, replaces the knots value only when that value is bnz or its boa()
        // is zero, and only if field 6 itself is not bnz.
        if (GetSpeed() == Clock.bnz || GetSpeed().boa() == 0.0)
        {
            var fallback = ReadSpeed(6, SpeedUnit.KilometersPerHour);
            if (fallback != Clock.bnz)
                SetSpeed(fallback);
        }
    }

    public Altitude2 GetAltitude()
    {
        return altitude;
    }

    private void SetAltitude(Altitude2 value)
    {
        altitude = value;
    }

    public Clock GetSpeed()
    {
        return speed;
    }

    private void SetSpeed(Clock value)
    {
        speed = value;
    }

    Latitude IDistanceProvider.Create() => GetDistance();

    public Latitude GetDistance()
    {
        return distance;
    }

    private void SetDistance(Latitude value)
    {
        distance = value;
    }
}
