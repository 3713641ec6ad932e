/// <summary>
/// Whether a receiver picks its fix mode itself (EventPayload.ParseModeCode).
/// </summary>
internal enum AccessMode
{
    None,
    Automatic,
    Manual,
}
