/*
 * Holds a tileset bounding box as a flat number list, then RPC records for processing task kinds,
 * rooms with their site transform, searchable property descriptions, and capture elements grouped
 * into capture groups, with distinct-value counts.
 */
using System;
namespace Desktop.GoogleTiles {
public class BoundingVolume {
/// <summary>
/// No length is enforced here; an empty or short list is accepted as it is.
/// </summary>
public System.Collections.Generic.List<double> box;
}
}
namespace Desktop.RPC {
public enum ProcessingTaskTypeEnum : int {
Invalid = 0,
Clashes = 1,
QuantityTakeoff = 2,
}
public class ResponseRoom {
public System.Collections.Generic.List<ViewRoom> Rooms;
public ViewUVTransformation Room2Site;
}
public class SearchableProperty {
public string Name;
public System.Collections.Generic.List<string> Values;
/// <summary>
/// Several members below are marked optional with DataMember(IsRequired = false), so serializers
/// honouring that attribute accept a description carrying only Name and Values.
/// </summary>
[System.Runtime.Serialization.DataMember(IsRequired = false)]
public bool IsNumeric;
[System.Runtime.Serialization.DataMember(IsRequired = false)]
public float NumericCoverage;
[System.Runtime.Serialization.DataMember(IsRequired = false)]
public string Group;
[System.Runtime.Serialization.DataMember(IsRequired = false)]
public bool CanAggregate;
[System.Runtime.Serialization.DataMember(IsRequired = false)]
public string DisplayUnitType;
}
public class ViewCaptureElement {
public int CaptureElementID;
public long BinaryStoreID;
[System.Runtime.Serialization.DataMember(IsRequired = false)]
public int? GroupID;
public string CachePath;
public CaptureElementTypeEnum FileType;
public DateTime RecordingTime;
public CaptureElementBaseStatusEnum ProcessingStatus;
public string ErrorMessage;
public AppAABB AABB;
[System.Runtime.Serialization.DataMember(IsRequired = false)]
public string FileName;
public int BuildingTransformID;
public string Title;
}
public class ViewCaptureGroup {
public int ID;
public string Name;
public int BuildingTransformID;
public System.Collections.Generic.List<ViewCaptureElement> CaptureElements;
}
public class ViewDistinctValue {
public string Value;
public int Count;
}
}
