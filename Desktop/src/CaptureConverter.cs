using System.Linq;
using Desktop.RPC;

/// <summary>
/// Turns the capture groups the server sends into the documents the point-cloud loader reads.
/// </summary>
internal static class CaptureConverter
{
    public static Document[] ToLayers(ViewCaptureGroup[] groups)
    {
        return groups.Select(group => new Document(group.ID, group.CaptureElements.Select(element => new SourceRecord(group.ID, element)).ToList())).ToArray();
    }
}
