/*
 * Sweeps a path along a sequence of offset points to build quadrilaterals. Each offset produces a
 * copy of the path, with every point added to or subtracted from the offset. Each pair of
 * consecutive copies is then stitched into one quad per path edge. Each quad is made clockwise
 * before the set is passed to Metrics.Clean. The Line2 overloads scale coordinates by
 * 10^precision, build, then unscale by the inverse factor.
 */
using System;

[Layout(0)]
[Encoding(1)]
internal static class QuadMeshBuilder
{
    private static LineList BuildQuadsCore(WxList path, WxList offsets, bool add, bool closed)
    {
        // An open sweep skips the first copy because it has no previous copy to pair with. A
        // closed sweep pairs the first copy with the last.
        int skip = !closed ? 1 : 0;
        int pathCount = path.Count;
        int offsetCount = offsets.Count;

        LineList rows = new LineList(offsetCount);

        foreach (LongPoint offset in offsets)
        {
            WxList row = new WxList(pathCount);

            if (add)
            {
                foreach (LongPoint point in path)
                {
                    row.Add(offset + point);
                }
            }
            else
            {
                foreach (LongPoint point in path)
                {
                    row.Add(offset - point);
                }
            }

            rows.Add(row);
        }

        // With 3 offsets and 4 path points, an open sweep has room for 2·4 = 8 quads and a closed
        // sweep for 3·4 = 12.
        LineList quads = new LineList((offsetCount - skip) * pathCount);

        // k is the previous copy's index: the last copy when closed, otherwise copy 0 paired with
        // copy 1.
        int k = closed ? offsetCount - 1 : 0;
        // Starting at the last path point makes the first quad in each row span the edge from the
        // last point back to the first. The inner loop ends with previous equal to pathCount − 1
        // again.
        int previous = pathCount - 1;

        for (int i = skip; i < offsetCount; i++)
        {
            for (int j = 0; j < pathCount; j++)
            {
                WxList corners = new WxList(4);

                // The corners follow the previous copy's edge, then the current copy's edge in the
                // opposite direction, forming one quad.
                corners.Add(rows[k][previous]);
                corners.Add(rows[i][previous]);
                corners.Add(rows[i][j]);
                corners.Add(rows[k][j]);

                WxList quad = corners;
                // Orientation depends on the direction of the path and the offsets, so
                // counterclockwise quads are reversed to keep one winding.
                if (!Metrics.IsClockwise(quad))
                {
                    quads.Add(Metrics.Reverse(quad));
                }
                else
                {
                    quads.Add(quad);
                }

                previous = j;
            }

            k = i;
        }

        return quads;
    }

    public static LineList BuildQuads(WxList path, WxList offsets, bool closed)
    {
        return Metrics.Clean(BuildQuadsCore(path, offsets, true, closed), OperationType.Clipper);
    }

    public static TextLineList BuildQuads(Line2 path, Line2 offsets, bool closed, int precision)
    {
        // A precision of 2 gives a scale of 100 on the way in and 0.01 on the way out.
        double scale = Math.Pow(10.0, precision);
        return Metrics.Unscale(Metrics.Clean(BuildQuadsCore(Metrics.Scale(path, scale), Metrics.Scale(offsets, scale), true, closed), OperationType.Clipper), 1d / scale);
    }

    public static LineList BuildOpenQuads(WxList path, WxList offsets, bool closed)
    {
        return Metrics.Clean(BuildQuadsCore(path, offsets, false, closed), OperationType.Clipper);
    }

    public static TextLineList BuildOpenQuads(Line2 path, Line2 offsets, bool closed, int precision)
    {
        double scale = Math.Pow(10.0, precision);
        return Metrics.Unscale(Metrics.Clean(BuildQuadsCore(Metrics.Scale(path, scale), Metrics.Scale(offsets, scale), false, closed), OperationType.Clipper), 1d / scale);
    }
}
