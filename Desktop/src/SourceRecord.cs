using Desktop.RPC;

/// <summary>
/// One capture element of a capture group: its kind, the location of its processed data, and the
/// group and element ids the page selects it by.
/// </summary>
public sealed class SourceRecord
{
    private readonly int groupId;

    private readonly ViewCaptureElement element;

    public SourceRecord(int groupId, ViewCaptureElement element)
    {
        this.groupId = groupId;
        this.element = element;
    }

    public CaptureElementTypeEnum GetOptions()
    {
        return element.FileType;
    }

    public string GetTitle()
    {
        return element.CachePath;
    }

    public int GetIndex()
    {
        return groupId;
    }

    public int GetId()
    {
        return element.CaptureElementID;
    }
}
