/// <summary>
/// Builds a descriptor's label from its name, adding a marker when it is required and enclosing it
/// in brackets when it is nullable.
/// </summary>
internal static class TypeNameFormatter
{
    public static string FormatLabel(this ValueDescriptor buf)
    {
        string retInstance = buf.Name + (buf.IsRequired ? "[♂]" : string.Empty);
        if (!buf.IsNullable)
        {
            return retInstance;
        }
        return "[" + retInstance + "]";
    }
}
