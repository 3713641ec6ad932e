using System.Collections.Generic;

/// <summary>
/// A capture group as the point-cloud loader reads it: its id and its capture elements.
/// </summary>
public sealed class Document
{
    private readonly int id;

    private readonly List<SourceRecord> records;

    public Document(int id, List<SourceRecord> records)
    {
        this.id = id;
        this.records = records;
    }

    /// <summary>The capture group's id.</summary>
    public int GetId()
    {
        return id;
    }

    /// <summary>The group's capture elements.</summary>
    public List<SourceRecord> GetRecords()
    {
        return records;
    }
}
