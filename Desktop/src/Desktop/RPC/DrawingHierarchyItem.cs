/*
 * Enums and records that describe buildings and drawings over RPC: application and construction
 * kinds, building and level states, file and drawing types, and a recursive drawing hierarchy
 * whose items nest through Children.
 */
using System;
namespace Desktop.RPC {
public enum ApplicationTypeEnum : int {
Unknown = 0,
CalbedexQA = 1,
CalbedexBV = 2,
CalbedexFM = 3,
CalbedexBP = 4,
CalbedexFreeBIM = 5,
PureBIM = 666,
}
public enum BuildingConstructionTypeEnum : int {
Building = 0,
Road = 1,
}
public class BuildingIdBuildingModelIdPair {
public int BuildingId;
public int BuildingModelId;
}
public enum BuildingStatusEnum : int {
InvalidValue = 0,
Empty = 1,
ProcessingModels = 2,
ProcessingPreview = 3,
AwaitingAcceptance = 4,
ProcessingFull = 5,
Failed = 6,
Ready = 7,
}
public enum CoordinateModeTypeEnum : int {
Invalid = 0,
InchScaled = 1,
TranslatedToFirstQuadrant = 2,
RawCoordinates = 3,
}
public class DrawingHierarchyItem {
public int BuildingBaseID;
public int DrawingID;
public ViewDrawing Drawing;
public DrawingHierarchyTypeEnum Type;
public string Header;
public string Label;
/// <summary>
/// Each item holds its own child list, so the hierarchy is a tree that is walked recursively; both
/// a null list and an empty one are possible here.
/// </summary>
public System.Collections.Generic.List<DrawingHierarchyItem> Children;
public int? DefaultDrawingID;
public double? Elevation;
public string LevelExternalID;
}
public enum DrawingHierarchyTypeEnum : int {
Building = 0,
Level = 1,
Drawing = 2,
Grouping = 3,
LevelCut = 4,
Infrastructure = 5,
Map = 6,
}
public enum DrawingLinkTypeEnum : int {
Unknown = 0,
CADExplicit = 1,
Dynamic = 2,
Custom = 3,
}
public enum DrawingTypeEnum : int {
Drawing = 0,
FloorPlan = 1,
CeilingPlan = 2,
EngineeringPlan = 3,
AreaPlan = 4,
Elevation = 5,
/// <summary>
/// Values jump from 5 to 20, 21, 30 and 40, so these are codes rather than a dense range that could
/// serve as an array index or loop bound.
/// </summary>
Section = 20,
Detail = 21,
Sheet = 30,
Document = 40,
}
/// <summary>
/// No member is zero, so default(FileTypeEnum), as in an unset field, is 0 and matches no named
/// type.
/// </summary>
public enum FileTypeEnum : int {
Revit = 1,
DWG = 2,
Image = 3,
IFC = 4,
Paper = 5,
ArchiCAD = 6,
Navisworks = 7,
Tekla = 8,
PropertyAddon = 9,
LandXML = 10,
CalbedexBIM = 11,
}
public class LabelGroupDefinition {
public string Descriptor;
public System.Collections.Generic.List<LuceneProperty> Properties;
}
public enum LevelTypeEnum : int {
Invalid = 0,
Unplaced = 1,
FixedHeight = 2,
PolygonHeight = 3,
}
public enum LevelUserTypeEnum : int {
Invalid = 0,
Unknown = 1,
Normal = 2,
InsertedStorey = 3,
TopStorey = 4,
Mezzanin = 5,
CrawlSpace = 6,
Parterre = 7,
}
public enum LogActivityTypeEnum : int {
Invalid = 0,
Other = 1,
Create = 2,
Delete = 3,
Update = 4,
Upload = 5,
Ready = 6,
Frozen = 7,
}
public class LuceneProperty {
public string Group;
public string Name;
}
}
