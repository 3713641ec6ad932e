/// <summary>
/// Holds one text, fetched once from StringResolver by a numeric id when the class is first
/// initialized.
/// </summary>
internal static class StringTable
{
    public static string Text = StringResolver.GetString(1490173149);
}
