using System.Globalization;

/// <summary>
/// The culture the vector and box types format and parse their numbers with, so text written on one
/// machine reads back the same on any other.
/// </summary>
internal static class InvariantFormats
{
    public static readonly CultureInfo InvariantCulture2 = CultureInfo.InvariantCulture;
}
