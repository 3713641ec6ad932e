/*
 * Builds a process-wide catalog of parsed definitions, filled once from an embedded resource on
 * first access through a thread-safe Lazy instance. Loading and the public Add methods all pass
 * through Register, which needs a key containing a colon, parses the definition, and files the
 * handle by key and, when a name is given, also by name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

/// <summary>
/// 埋め込みリソースから読み込んだ定義をキーと名前で引けるようにします。
/// </summary>
internal sealed class SettingsCatalog
{
    private readonly IDictionary<string, ResourceHandle2> byKey = new Dictionary<string, ResourceHandle2>();
    private readonly IDictionary<string, ResourceHandle2> byName = new Dictionary<string, ResourceHandle2>();

    private SettingsCatalog()
    {
        this.Load();
    }

    private static readonly Lazy<SettingsCatalog> instance = new Lazy<SettingsCatalog>(() => new SettingsCatalog(), true);

    public static SettingsCatalog GetInstance()
    {
        return instance.Value;
    }

    public ResourceHandle2 this[string key]
    {
        get
        {
            ResourceHandle2 handle;
            // Keys are tried before names, so a name equal to some key is shadowed; unknown
            // strings return null.
            if (this.byKey.TryGetValue(key, out handle))
            {
                return handle;
            }

            if (this.byName.TryGetValue(key, out handle))
            {
                return handle;
            }

            return null;
        }
    }

    public void AddFromParts(string authority, int code, string definition, bool replace)
    {
        // An empty name means the entry can be found only by its key.
        this.AddFormatted(authority, code, string.Empty, definition, replace);
    }

    public void AddFormatted(string authority, int code, string name, string definition, bool replace)
    {
        string key = string.Format(StringResolver.GetString(1490337667), authority, code);
        this.Register(key, name, definition, replace);
    }

    private void Load()
    {
        using (Stream stream = ResourceLoader.OpenStream(StringResolver.GetString(1490337685)))
        {
            this.Read(stream, StringResolver.GetString(1490337601));
        }
    }

    private void Read(Stream stream, string authority)
    {
        using (StreamReader reader = new StreamReader(stream))
        {
            while (!reader.EndOfStream)
            {
                string line = reader.ReadLine();
                if (string.IsNullOrWhiteSpace(line))
                {
                    continue;
                }

                // Blank lines and lines with the excluded prefix are skipped; the rest must start
                // and end with the given markers.
                if (!line.StartsWith(StringResolver.GetString(1490370509), StringComparison.Ordinal) && line.StartsWith(StringResolver.GetString(1490404577)) && line.EndsWith(StringResolver.GetString(1490337622)))
                {
                    // The code lies between the first character and the first '>' after it; the
                    // definition runs from after '>' up to the last two characters, trimmed. For a
                    // 20-character line with '>' at index 5, the code is characters 1 to 4 and the
                    // definition characters 6 to 17.
                    int close = line.IndexOf('>', 1);
                    string code = line.Substring(1, close - 1);
                    string definition = line.Substring(close + 1, line.Length - 2 - (close + 1)).Trim();
                    this.Register(string.Format(StringResolver.GetString(1490337667), authority, code), string.Empty, definition, false);
                }
            }
        }
    }

    private void Register(string key, string name, string definition, bool replace)
    {
        int colon = key.IndexOf(':');
        // The text before the first colon becomes the authority, and the text after it must parse
        // as an integer code.
        if (colon == -1)
        {
            throw new ArgumentOutOfRangeException(StringResolver.GetString(1490337645), StringResolver.GetString(1490337634));
        }

        // With replace false a repeated key throws; with replace true the entry is overwritten.
        if (!replace && this.byKey.ContainsKey(key))
        {
            throw new ArgumentOutOfRangeException(StringResolver.GetString(1490337542), StringResolver.GetString(1490337563));
        }

        ResourceHandle2 handle;
        try
        {
            handle = ResourceHandle2.Parse(definition, null, -1);
        }
        catch (ProjectionException)
        {
            // A parse failure is ignored when the definition contains a certain marker, leaving
            // that entry out of the catalog; other failures propagate.
            if (definition.Contains(StringResolver.GetString(1490337590)))
            {
                return;
            }

            throw;
        }

        handle.SetAuthority(key.Substring(0, colon));
        handle.SetCode(int.Parse(key.Substring(colon + 1), CultureInfo.InvariantCulture));
        handle.SetName(string.IsNullOrEmpty(name) ? key : name);
        // The key entry is stored before the name check, so when a duplicate name throws below,
        // the new key stays registered.
        this.byKey[key] = handle;

        if (string.IsNullOrEmpty(name))
        {
            return;
        }

        if (!replace && this.byName.ContainsKey(name))
        {
            throw new ArgumentOutOfRangeException(StringResolver.GetString(1490337474), StringResolver.GetString(1490337563));
        }

        this.byName[name] = handle;
    }
}
