// Stand-in for the product's hidden-string table (StringResolver.GetString(id)). The table is not in the
// tree and is not rebuilt: every id resolves to "s" + id (invariant culture), a valid name for XML, files,
// resources and JSON, and no plain text.
using System.Globalization;

public static class StringResolver
{
    public static string GetString(int id)
    {
        return "s" + id.ToString(CultureInfo.InvariantCulture);
    }
}
