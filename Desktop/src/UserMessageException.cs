using System;

/// <summary>
/// An error whose message is meant for the user as it stands.
/// </summary>
public sealed class UserMessageException : Exception
{
}
