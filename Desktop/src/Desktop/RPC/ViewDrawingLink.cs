/*
 * Records for an aggregation result tied to its property, a paged element list, room index cache
 * paths, and a drawing link with a rectangle, an optional target and text.
 */
using System;
namespace Desktop.RPC {
public class ResponseAggregation {
public LuceneProperty Description;
public ResponseAggregate Aggregate;
}
public class ResponseElements {
[System.Runtime.Serialization.DataMember(IsRequired = false)]
public int? Page;
public int? Count;
public System.Collections.Generic.List<ViewElement> Elements;
}
public class ResponseRoomIndex {
public System.Collections.Generic.List<RoomIndexModel> RoomModels;
}
public class RoomIndexModel {
public string CachePath;
}
public class ViewDrawingLink {
[System.Runtime.Serialization.DataMember(IsRequired = false)]
public DrawingLinkTypeEnum Type;
public double U;
public double V;
public double W;
public double H;
public string LinkExternalID;
[System.Runtime.Serialization.DataMember(IsRequired = false)]
public int DrawingID;
[System.Runtime.Serialization.DataMember(IsRequired = false)]
public int? BuildingID;
[System.Runtime.Serialization.DataMember(IsRequired = false)]
public int? SourceDrawingAreaID;
[System.Runtime.Serialization.DataMember(IsRequired = false)]
public int CustomDrawingLinkId;
[System.Runtime.Serialization.DataMember(IsRequired = false)]
public string LinkText;
}
}
