/*
 * Holds the root tileset shared by TilesetLoader, the time it was loaded and the path segment
 * taken from it.
 */
using System;
using Desktop.GoogleTiles;

public sealed class TilesetSession
{
    public bool IsLoaded;
    public string basePath;
    public Tileset Tileset;

    DateTime updateTimestamp;
    public TilesetSession()
    {
        IsLoaded = false;
    }
    public bool IsExpired()
    {
        DateTime currentTime = DateTime.Now;
        return currentTime - updateTimestamp < TimeSpan.FromMinutes(170);
    }
    /// <summary>
    /// basePath is the text after the first /t/ in the first grandchild's content URI, e.g.
    /// /x/t/abc gives abc.
    /// </summary>
    public void Load(Tileset t, DateTime updateTimestamp)
    {
        this.updateTimestamp = updateTimestamp;
        Tileset = t;
        string tilePath = t.root.children[0].children[0].content.uri;

        string folder = "/t/";
        int folderIndex = tilePath.IndexOf(folder) + folder.Length;

        basePath = tilePath.Substring(folderIndex, tilePath.Length - folderIndex);
        IsLoaded = true;
    }
}
