using System;
using System.Globalization;

/// <summary>
/// Angular unit of a geographic system: a name and its size in radians (a degree by default).
/// </summary>
internal sealed class SectionFooter : RandomizableObject, ILocatable
{
    private string name = "Degree";
    private double radians = Math.PI / 180;

    public string GetName() => name;
    public void SetName(string value) => name = value;

    public double GetConversionFactor() => radians;
    public double GetRadians() => radians;
    public void SetConversionFactor(double value) => radians = value;

    public string Serialize()
    {
        return "Unit[" + name + "," + radians.ToString("R", CultureInfo.InvariantCulture) + "]";
    }

    /// <summary>
    /// Reads the form Serialize writes; other text leaves the unit unchanged.
    /// </summary>
    public void Deserialize(string text)
    {
        int start = text == null ? -1 : text.IndexOf("Unit[", StringComparison.Ordinal);
        int end = start < 0 ? -1 : text.IndexOf(']', start);
        if (end < 0)
        {
            return;
        }
        string[] parts = text.Substring(start + 5, end - start - 5).Split(',');
        name = parts[0];
        radians = double.Parse(parts[1], CultureInfo.InvariantCulture);
    }
}
