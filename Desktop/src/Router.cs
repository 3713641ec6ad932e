/*
 * Packs up to seven lines into a fixed 112-byte sequential struct, one 16-byte Vector4 slot per
 * line, holding the direction in xyz and the offset in w. Populate fills the slots in list order,
 * optionally through a transform matrix. Create returns a new struct that Populate has filled.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 16, Size = 112)]
public struct Router
{
    public Vector4 Stop1, Stop2, Stop3, Stop4, Stop5, Stop6, Stop7;

    private static Vector4 FromLine(Line3 line) => new Vector4(line.Direction().ToFloatVector(), (float)line.offset);

    private static Vector4 TransformLine(Line3 line, Matrix4x4 transform) => transform.Transform(new Vector4D(line.Direction().X, line.Direction().Y, line.Direction().Z, line.offset)).ToVector4F();

    internal void Populate(List<Line3> lines, Matrix4x4 transform)
    {
        // Goes into every slot that has no line, whether the list is empty or shorter than seven;
        // lines after the seventh are ignored.
        var emptyStop = new Vector4(0f, 1f, 0f, 100000f);
        if (lines.Count == 0)
        {
            this.Stop7 = this.Stop6 = this.Stop5 = this.Stop4 = this.Stop3 = this.Stop2 = this.Stop1 = emptyStop;
            return;
        }
        // A null transform copies direction and offset directly; otherwise all four components are
        // transformed in double precision and narrowed to float.
        var convert = transform == null ? new Func<Line3, Vector4>(FromLine) : line => TransformLine(line, transform);
        this.Stop1 = convert(lines[0]);
        var stop2 = lines.Count > 1 ? convert(lines[1]) : emptyStop;
        this.Stop2 = stop2;
        var stop3 = lines.Count > 2 ? convert(lines[2]) : emptyStop;
        this.Stop3 = stop3;
        var stop4 = lines.Count > 3 ? convert(lines[3]) : emptyStop;
        this.Stop4 = stop4;
        var stop5 = lines.Count > 4 ? convert(lines[4]) : emptyStop;
        this.Stop5 = stop5;
        var stop6 = lines.Count > 5 ? convert(lines[5]) : emptyStop;
        this.Stop6 = stop6;
        var stop7 = lines.Count > 6 ? convert(lines[6]) : emptyStop;
        this.Stop7 = stop7;
    }

    internal static Router Create(List<Line3> lines, Matrix4x4 transform) { var router = new Router(); router.Populate(lines, transform); return router; }
}
