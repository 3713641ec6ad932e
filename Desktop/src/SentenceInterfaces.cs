/// <summary>
/// What a parsed receiver sentence carries, one interface per value (ServerReplyReader's typed
/// reads ask for them). The ones no reader asks a member of stay markers.
/// </summary>
internal interface IRecordSerializer
{
    Coordinate2D Source();
}

internal interface ErrorReply
{
    Altitude Primary();
}

internal interface IRecordPosition
{
    DilutionOfPrecision Quality();
}

internal interface IAltitudeProvider
{
    Altitude2 GetAltitude();
}

internal interface GroupReply
{
    Clock GetSpeed();
}

internal interface IRecordSource
{
}

internal interface IRecordSink
{
}

internal interface IRecordDisposable
{
}

internal interface IReadingSource
{
}

internal interface IQualitySource
{
}

internal interface IBiasSource
{
}

internal interface IRecordSet
{
}
