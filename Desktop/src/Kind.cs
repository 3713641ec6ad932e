/// <summary>
/// A sentence's status letter (EventPayload.ParseStatusCode); SurveyRecord reads and writes the
/// active letter as Automatic.
/// </summary>
internal enum Kind
{
    Unknown,
    Active,
    Inactive,
    Automatic = Active,
}
