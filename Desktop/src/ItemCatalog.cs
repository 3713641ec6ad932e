/*
 * Loads named records from an XML list and keys them by Name for lookup. A file beside the running
 * assembly is preferred over an embedded stream. LoadItems must run before lookups return
 * anything.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

internal sealed class ItemCatalog
{
    private Dictionary<string, ParameterRecord> items;

    public void LoadItems()
    {
        // Stays null when the assembly has no location; File.Exists(null) is false, so the
        // embedded stream is used.
        string execPath = null;
        Assembly assembly = Assembly.GetExecutingAssembly();
        string filePath = assembly.Location;

        if (!string.IsNullOrEmpty(filePath))
        {
            execPath = Path.Combine(Path.GetDirectoryName(filePath), StringResolver.GetString(1490336397));
        }

        using (Stream stream = File.Exists(execPath) ? File.OpenRead(execPath) : ResourceLoader.OpenStream(StringResolver.GetString(1490336412)))
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(DatumList));
            DatumList datumList = (DatumList)xmlSerializer.Deserialize(stream);
            // ToDictionary throws on a duplicate or null Name, and each call replaces the previous
            // dictionary.
            items = datumList.Datums.ToDictionary(t => t.Name, t => t);
        }
    }

    public ParameterRecord this[string key]
    {
        get
        {
            if (items == null)
            {
                return null;
            }

            return items.TryGetValue(key, out ParameterRecord result) ? result : null;
        }
    }

    /// <summary>
    /// Gets the number of loaded items.
    /// </summary>  
    /// <returns>The count.</returns>
    public int CountItems()
    {
        return items?.Count ?? 0;
    }
}
