using System;

/// <summary>
/// A failure of a model build or of the clash data behind it whose message is shown to the user
/// (RenderLayoutForm reports it as a user error).
/// </summary>
public class BuildException : Exception
{
    public BuildException(string message) : base(message) { }
}
