/*
 * Holds a selection of ids with colours, and two sloped-mesh shapes made of SlopedMeshVertex
 * lists, integer index lists and slope angles.
 */
namespace Desktop.Commands {
public struct Selected {
public int[] SelectedIds;
public uint[] Colors;
public bool ShowCollisionBoxes;
}
public class SlopedMesh {
public System.Collections.Generic.List<SlopedMeshVertex> Vertices;
public System.Collections.Generic.List<int> Indices;
public double CutAngle;
public double FillAngle;
}
public class SlopedMesh2 {
public System.Collections.Generic.List<SlopedMeshVertex> Vertices;
public System.Collections.Generic.List<int> Indices;
/// <summary>
/// Unlike SlopedMesh, each angle is split by sign and nullable, so any of the four may be absent.
/// </summary>
public double? PositiveCutAngle;
public double? NegativeCutAngle;
public double? PositiveFillAngle;
public double? NegativeFillAngle;
}
}
namespace Desktop.RPC {
public class ViewElementFilter {
public int ID;
public int? BaseBuildingID;
public string Name;
public string Descriptor;
public byte[] Icon;
[System.Runtime.Serialization.DataMember(IsRequired = false)]
public int Revision;
}
}
