/// <summary>
/// Lists geodetic datums with fixed integer values, then declares the tileset root tile, an extras
/// comment string, and the building view record with scale, crop box, label groups and drawing
/// geometry.
/// </summary>
internal enum GeodeticDatum : int {
WGS84 = 0,
GGRS87 = 1,
NAD83 = 2,
NAD27 = 3,
Potsdam = 4,
Carthage = 5,
Hermannskogel = 6,
Ire65 = 7,
Nzgd49 = 8,
OSGB36 = 9,
}
namespace Desktop.GoogleTiles {
public class Extras {
public string comment;
}
public class Tileset {
public Tile root;
}
}
namespace Desktop.RPC {
public class ViewBimView {
public int ID;
public int BaseID;
public int LevelID;
public bool RoomNames;
public double Scale;
public string Name;
public string ShapesDescriptor;
public AppAABS Crop;
public System.Collections.Generic.List<LabelGroupDefinition> LabelsGroups;
public ViewDrawingGeoInfo Geometry;
}
}
