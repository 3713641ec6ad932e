/*
 * Declares callback, distance-status and error codes, plus plain records for download progress,
 * compare colouring, coloured lines, 2D snap results, spaces and a few RPC responses and enums;
 * none of these types holds behaviour.
 */
using System;
namespace Desktop.Commands {
public enum CallbackType : int {
Error = 0,
Progress = 1,
KeyboardState = 2,
}
public enum DistanceResultStatus : int {
Success = 0,
Timeout = 1,
ElementNotFound = 2,
}
public class DownloadProgress {
public bool Completed;
public bool Interruptable;
public string LoadingMessage;
public string LoadingProgress;
}
public class ElementCompareRenderSettings {
public Vector3 ColorAMin;
public Vector3 ColorAMax;
public Vector3 ColorBMin;
public Vector3 ColorBMax;
public float RangeMin;
public float RangeMax;
}
/// <summary>
/// Each member carries a fixed integer, so anything that stores or exchanges these codes as int
/// relies on those numbers; new codes should take new values rather than shift existing ones.
/// </summary>
public enum ErrorType : int {
Unknown = 0,
DeviceLost = 1,
ContextVersionFail = 2,
EntityMissing = 3,
EntityDeleted = 4,
BuildingOutdated = 5,
ServiceError = 6,
UserError = 7,
RightsFail = 8,
BuildingNotReady = 9,
InvalidInput = 10,
OutOfMemory = 11,
UnsupportedFormat = 12,
ValidationFailed = 13,
Conflict = 14,
NotFound = 15,
LimitExceeded = 16,
}
public class Line {
public Vector3 From;
public Vector3 To;
public Vector4D Color;
}
public class Snap2DResult {
/// <summary>
/// Two separate flags let a snap report a line, a point, both or neither, alongside the fields
/// below.
/// </summary>
public bool ValidLine;
public bool ValidPoint;
public Vector3 LineA;
public Vector3 LineB;
public Vector3 Point;
}
public class Space {
/// <summary>
/// Colour is a packed uint here, whereas SpaceOld stores a Vector4D.
/// </summary>
public uint Color;
public System.Collections.Generic.List<int> Indices;
public System.Collections.Generic.List<Vector2D> Positions;
public double MinElevation;
public double MaxElevation;
}
}
namespace Desktop.RPC {
public enum AggregateOperationEnum : int {
Unknown = 0,
Sum = 1,
Mean = 2,
}
public enum CaptureElementBaseStatusEnum : int {
Invalid = 0,
New = 1,
Completed = 2,
Failed = 3,
}
public enum CaptureElementTypeEnum : int {
Invalid = 0,
Pointcloud = 1,
Image360 = 2,
Image2D = 3,
}
public enum RegionEnum : int {
Invalid = 0,
Default = 1,
UK = 2,
}
public class ResponseElementPropertiesDistinctValues {
public System.Collections.Generic.List<string> Values;
public System.Collections.Generic.List<ViewDistinctValue> ValuesWithCounts;
}
public class ResponseAggregate {
public string Unit;
public double Value;
public int Count;
}
public class ResponseBuildingModelForDrawings {
public ViewBuildingModel Model;
public System.Collections.Generic.List<int> DrawingIDs;
}
}
