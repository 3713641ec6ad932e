/*
 * Value type pairing a path with an integer index, set through the constructor or the setters;
 * ToString prints the index as a line number, followed by only the file-name part of the path.
 */
using System.IO;

internal struct GlyphSource
    {
        private string path;
        private int index;

    public GlyphSource(int index, string path) : this()
        {
            SetPath(path);
            SetIndex(index);
        }

    public string GetPath()
        {
            return path;
        }

    public void SetPath(string value) => path = value;

    public int GetIndex()
        {
            return index;
        }

    public void SetIndex(int value) => index = value;

    /// <inheritdoc />
    public override string ToString()
        {
            return string.Format("Line: {0} in the file {1}", GetIndex(), Path.GetFileName(GetPath()));
        }
}
