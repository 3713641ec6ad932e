using System;

/// <summary>
/// A build of derived data (clashes, collisions, navigation maps) failed; its message is shown to the user.
/// </summary>
public sealed class BuildException : Exception
{
    public BuildException(string message) : base(message)
    {
    }
}
