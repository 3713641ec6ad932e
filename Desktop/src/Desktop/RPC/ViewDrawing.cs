/*
 * Data carriers for drawing replies: 3D and 2D axis-aligned extents, a hit-test result with its
 * world point, and drawing records whose geometry holds a cache path and a ViewUVTransformation.
 */
using System;
namespace Desktop.RPC {
public class AppAABB {
public double XMin;
public double XMax;
public double YMin;
public double YMax;
public double ZMin;
public double ZMax;
}
public class AppAABS {
public double XMin;
public double XMax;
public double YMin;
public double YMax;
}
public class ResponseIntersectElement {
public bool Intersects;
public double WorldX;
public double WorldY;
public double WorldZ;
}
public class ViewDrawing {
public int ID;
public string ExternalID;
public string Name;
public string Number;
public string LevelExternalID;
public DrawingTypeEnum Type;
public bool Hidden;
public string Discipline;
public string SubDiscipline;
public int FragmentID;
public ViewDrawingGeoInfo Geometry;
/// <summary>
/// Nullable, so a drawing without a scale reads as null, not 0.
/// </summary>
public double? Scale;
/// <summary>
/// PageCount may be absent from a reply and then stays null.
/// </summary>
[System.Runtime.Serialization.DataMember(IsRequired = false)]
public int? PageCount;
}
public class ViewDrawingGeoInfo {
public string CachePath;
public ViewUVTransformation Drawing2Site;
}
}
