/*
 * Starts from a zeroed PathBuilder, passes Router.Populate each shape instance's GetShape() result
 * in list order with the one transform, then passes the same instances to Scheduler.FillSlots and
 * returns the filled copy.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 16, Size = 224)]
public struct PathBuilder
{
    public Router Router;
    public BoundingSlots Scheduler;

    public static PathBuilder BuildRoute(List<ShapeInstance> shapes, Matrix4x4 transform)
    {
        var c = default(PathBuilder);
        var shapeList = shapes;

        var lines = shapeList.Select((s) => s.GetShape()).ToList();

        c.Router.Populate(lines, transform);
        c.Scheduler.FillSlots(shapes);

        return c;
    }
}
