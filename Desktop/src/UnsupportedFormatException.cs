using System;

/// <summary>
/// Input in a format the program does not read.
/// </summary>
public sealed class UnsupportedFormatException : Exception
{
}
