using System;

/// <summary>
/// Marks a type the compiler-style attributes (LayoutAttribute) declare for themselves; it carries
/// nothing. Written `[Marker]`, which also names the mesh group class Marker.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
internal sealed class MarkerAttribute : Attribute
{
}
