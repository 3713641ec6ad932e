namespace Desktop.Commands {
public class CylinderIntersection {
public int ID;
public Vector3 Point;
public Vector3 P0;
public Vector3 P1;
/// <summary>
/// Radius is a double while the points are Vector3, so convert explicitly when mixing them.
/// </summary>
public double Radius;
}
}
