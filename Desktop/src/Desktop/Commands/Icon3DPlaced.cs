/*
 * Plain records for a placed 3D icon, overlay depth modes, a rotated cut box, sloped-mesh vertices
 * that carry a distance, the older space shape, and element data with named parameters as sent
 * over RPC.
 */
using System;
namespace Desktop.Commands {
public class Icon3DPlaced {
public string IconSourcePath;
public Matrix4x4 ModelTransform;
public Vector4D Color;
}
public enum OverlayDepthMode : int {
Ignore = 0,
Greater = 1,
Less = 2,
}
public struct ReverseCutBox {
public Vector3 Center;
public Vector3 Extent;
public double Rotation;
}
public struct SlopedMeshVertex {
public Vector3 Position;
public double Distance;
}
public class SpaceOld {
public Vector4D Color;
public System.Collections.Generic.List<int> Indices;
public System.Collections.Generic.List<Vector2D> Positions;
public double MinElevation;
public double MaxElevation;
}
}
namespace Desktop.RPC {
public class ViewElementParameter {
public string Name;
public string Value;
public string Unit;
public string Type;
public string DisplayUnitType;
/// <summary>
/// Flagged optional with DataMember(IsRequired = false), unlike the fields above, for serializers
/// that honour that attribute.
/// </summary>
[System.Runtime.Serialization.DataMember(IsRequired = false)]
public string Group;
}
public class ViewElement {
public string Name;
public string CategoryName;
/// <summary>
/// Bounds are split into a float Y range, a double-precision centre in X and Z, float sizes in X
/// and Z, and one float rotation.
/// </summary>
public float MinY;
public float MaxY;
public double CenterX;
public double CenterZ;
public float SizeX;
public float SizeZ;
public float Rotation;
public int RenderColor;
public string ExternalID;
public string UniqueID;
public string Tag;
[System.Runtime.Serialization.DataMember(IsRequired = false)]
public string Cylinder;
public int ElementID;
public string FileName;
public System.DateTime FileUploaded;
public string BimID;
public System.Collections.Generic.List<ViewElementParameter> ElementProperties;
public System.Collections.Generic.List<ViewElementViewElementReference> References;
}
}
