/*
 * Plain data holders for clash checks: two filter ids with a tolerance, the found collision ids
 * with their total, an optional id pair with element flags, and a data-encoding enum.
 */
using System;
namespace Desktop.Commands {
public struct ClashTaskDescription {
public int FilterA;
public int FilterB;
public float Tolerance;
}
public struct CollisionInfo {
public int[] Collisions;
public int TotalCount;
}
public class ComparePair {
public int? PrimaryId;
public int? SecondaryId;
public ElementSnapshot.ElementFlags Kind;
}
}
namespace BimServer.Rendering.DCCommon {
public enum DataEncoding : int {
None = 0,
Int8 = 1,
Int16 = 2,
Int32 = 3,
Int8x4 = 4,
Int8x8 = 5,
Int16x2 = 6,
Int16x3 = 7,
Int16x4 = 8,
Int32x2 = 9,
Float32x2 = 10,
Float32x3 = 11,
Float32 = 12,
}
}
