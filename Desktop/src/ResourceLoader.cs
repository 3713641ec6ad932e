using System.IO;
using System.Reflection;

/// <summary>
/// Opens a resource embedded in the program under the given name.
/// </summary>
internal static class ResourceLoader
{
    /// <summary>
    /// The caller disposes the stream; a name nothing is embedded under gives null.
    /// </summary>
    public static Stream OpenStream(string name)
    {
        return Assembly.GetExecutingAssembly().GetManifestResourceStream(name);
    }
}
