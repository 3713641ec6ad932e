/*
 * Plain result and geometry records: 3D and 2D boxes, closest points between two elements, element
 * history flags, a 3D snap result, text alignment, a texture with its placement matrix, UV axes
 * and cut/fill volumes.
 */
using System;
namespace Desktop.Commands {
public class AppAABB {
public Vector3 Min;
public Vector3 Max;
}
public class AppAABS {
public Vector2D Min;
public Vector2D Max;
}
public class ElementDistance {
public Vector3 MinPointA;
public Vector3 MinPointB;
}
public class ElementHistoryEntry {
public int BuildingModelId;
public bool FileExists;
public bool ElementExists;
public bool HasPropertyChange;
public bool HasGeometryChange;
}
/// <summary>
/// Same shape as Snap2DResult, plus the HitInfo of the pick.
/// </summary>
public class Snap3DResult {
public HitInfo Hit;
public bool ValidLine;
public bool ValidPoint;
public Vector3 LineA;
public Vector3 LineB;
public Vector3 Point;
}
public enum TextAlignment : int {
Right = 0,
Left = 1,
Center = 2,
}
public struct TextureView {
public byte[] Texture;
public Matrix4x4 Texture2World;
}
public class UVTransformation {
public Vector3 UVec;
public Vector3 VVec;
public Vector3 Origin;
}
public struct VolumeResult {
public double CutVolume;
public double FillVolume;
}
}
