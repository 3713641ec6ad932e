/*
 * Records a ping payload, a polygon response with its site transform, and building, building-model
 * and building-status data, plus a lighter model record and a model status enum; all of them are
 * plain fields without logic.
 */
using System;
namespace Desktop.RPC {
public class PingData {
public string MetaDataXML;
public int FragmentID;
public long? BinaryStorePayloadID;
public string DrawingExternalID;
public int? DrawingID;
}
public class ResponsePolygon {
public System.Collections.Generic.List<ViewPolygon> Polygons;
public ViewUVTransformation Poly2Site;
}
public class ViewBuilding {
public int ID;
public int BaseID;
public string Name;
public int Revision;
/// <summary>
/// Nullable, so a building with no publish date holds null rather than a sentinel date.
/// </summary>
public DateTime? PublishedDate;
public string CachePath;
public BuildingConstructionTypeEnum ConstructionType;
public string GISPolygon;
[System.Runtime.Serialization.DataMember(IsRequired = false)]
public double AutoDrawingsRotation;
public int BuildingTransformID;
public bool Contains3D;
public ViewBuildingStatusInfo Status;
}
public class ViewBuildingModel {
public int ID;
public int BaseID;
public string ExternalID;
public string Name;
public FileTypeEnum Type;
public int Revision;
public string FileName;
public string UploadedByUserEMail;
public DateTime? UploadedDate;
public string Parameters;
public System.Collections.Generic.List<ViewFragment> Fragments;
public int NumRooms;
public ViewBuildingModelStatusEnum ProcessingStatus;
[System.Runtime.Serialization.DataMember(IsRequired = false)]
public CoordinateModeTypeEnum CoordinateMode;
public string SourceFileReferenceId;
public string StatusDetail;
}
/// <summary>
/// Repeats the identity, type, revision and upload fields of ViewBuildingModel, without fragments,
/// parameters or status.
/// </summary>
public class ViewBuildingModelLight {
public int ID;
public int BaseID;
public FileTypeEnum Type;
public int Revision;
public string FileName;
public string UploadedByUserEMail;
public DateTime? UploadedDate;
}
public enum ViewBuildingModelStatusEnum : int {
/// <summary>
/// Numbering starts at 1, so the zero default of an unset field is not a named status.
/// </summary>
Empty = 1,
Waiting = 2,
Processing = 3,
Failed = 4,
Ready = 5,
}
public class ViewBuildingStatusInfo {
public bool Modified;
public bool CacheComplete;
public DateTime? AutoPublishDate;
public BuildingStatusEnum BuildingStatus;
public DateTime? ProcessingETA;
public string StatusDetail;
}
public class ViewBuildingTransform {
public int ID;
public string Name;
public string GISTransform;
}
}
