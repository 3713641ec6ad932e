/// <summary>
/// How a fix was obtained (EventPayload.ParseQualityLevel); SurveyRecord names the second and third
/// codes Fix2D and Fix3D.
/// </summary>
internal enum Phase
{
    Unknown,
    Null,
    Gps,
    OmniStar,
    Fix2D = Gps,
    Fix3D = OmniStar,
}
