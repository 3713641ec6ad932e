/*
 * Converts 2D points into local 3D points and back. ProjectPoints sends the points through the
 * caller's convert function and adds a grid correction taken from the record's Segments route plus
 * the Stats offsets. It then scales, rotates, optionally swaps axes and multiplies by Meters, and
 * emits Vector3 values with the height in Y and the negated second axis in Z. UnprojectPoints runs
 * the inverse steps in reverse order, then calls convert with the two code strings in the opposite
 * order. The grid correction finds the point by binary search over the route's waypoint grid,
 * walks to the enclosing cell and blends its four corner values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class GeoTransform
{
    /// <summary>
    /// Code string handed to convert: ProjectPoints passes it before record.Units and
    /// UnprojectPoints after it.
    /// </summary>
    public static readonly string ConversionKey = StringResolver.GetString(1490410821);

    /// <summary>
    /// Returns an empty list for null or empty points. heights may be null or shorter than points,
    /// and any missing or null entry counts as zero.
    /// </summary>
    public static List<Vector3> ProjectPoints(MeasurementRecord record, List<Vector2D> points, Func<double[], string, string, double[]> convert, List<double?> heights)
    {
        if (points is null || !CollectionHelpers.HasElements(points))
        {
            return new List<Vector3>();
        }

        // 收集全部 (Y, X) 展平后编码
        double[] flattened = points.SelectMany(point => new double[] { point.Y, point.X }).ToArray();
        // Each point is flattened as (Y, X), so three points give six inputs. The output is cut
        // into groups of converted.Length / points.Count values, keyed by index / groupSize. For
        // example, six outputs for three points give groupSize 2 and the groups {0,1}, {2,3},
        // {4,5}. If convert returns fewer values than there are points, groupSize is zero and the
        // grouping throws DivideByZeroException.
        double[] converted = convert(flattened, GeoTransform.ConversionKey, record.Units);

        // 以分组數為等分切分
        int groupSize = converted.Length / points.Count;

        // 构建 (val, index) 对
        KeyPair<double, int>[] pairs = converted.Select((double v, int i) => new KeyPair<double, int>(v, i)).ToArray();

        // 按 groupSize 整数分组
        IList<Vector2D> projected = pairs.GroupBy(pair => pair.Second() / groupSize)
            .Select(box => {
                // Only the first two values of a group are read, in index order, as X and Y. A
                // group holding one value gets Y = 0, and any extra values are ignored.
                double px = (box.ElementAtOrDefault(0)?.First()) ?? 0.0;
                double py = (box.ElementAtOrDefault(1)?.First()) ?? 0.0;
                return new Vector2D(px, py);
            })
            .ToList();

        List<Vector3> result = new List<Vector3>();
        for (int index = 0; index < projected.Count; index++)
        {
            Vector2D offset = projected[index];
            // The correction is looked up at the unconverted input point with its components in
            // (Y, X) order, matching the flattening, and uses the Reversed waypoint list.
            Vector2D correction = ApplyGridCorrection(record.Segments, new Vector2D(points[index].Y, points[index].X), true);
            // Correction and offset are added first, then the sum is scaled by Scale. Example:
            // offset (10, 0), correction (0.5, 0), OffsetX 1 and Scale 2 give (23, 0).
            Vector2D shifted = (offset + correction + new Vector2D(record.Stats?.OffsetX ?? 0.0, record.Stats?.OffsetY ?? 0.0)) * (record.Stats?.Scale ?? 1.0);
            // After the shift, the order is rotate, swap axes, then scale by Meters.
            // UnprojectPoints undoes these in exactly the reverse order, so a change on one side
            // needs the matching change on the other.
            Vector2D rotated = RotateForward(record, shifted);
            Vector2D scaled = ApplyAxisOrder(record, rotated) * record.Meters;
            double height = (heights != null && index < heights.Count) ? (heights[index] ?? 0.0) : 0.0;
            // The height fills Y and the second planar axis is negated into Z, so scaled (3, 4)
            // with height 7 becomes (3, 7, -4).
            result.Add(new Vector3(scaled.X, height, -scaled.Y));
        }
        return result;
    }

    /// <summary>
    /// The Vector3 Y (height) is dropped. A zero Meters or Scale yields Infinity or NaN rather than
    /// an exception.
    /// </summary>
    public static List<Vector2D> UnprojectPoints(MeasurementRecord record, List<Vector3> points, Func<double[], string, string, double[]> convert)
    {
        if (points is null || !CollectionHelpers.HasElements(points))
        {
            return new List<Vector2D>();
        }

        List<Vector2D> local = new List<Vector2D>();
        for (int index = 0; index < points.Count; index++)
        {
            // Z is negated back and the pair is divided by Meters, so (3, 7, -4) with Meters 2
            // gives (1.5, 2).
            Vector2D scaled = new Vector2D(points[index].X, -points[index].Z) * (1.0 / record.Meters);
            Vector2D rotated = ApplyAxisOrder(record, scaled);
            // This divides by Scale before subtracting the offset, reversing the forward
            // add-then-scale. Ignoring rotation, the forward example (23, 0) with Scale 2 and
            // OffsetX 1 gives 10.5 here. Subtracting a correction of 0.5 then restores the offset
            // of 10.
            Vector2D shifted = RotateBackward(record, rotated) * (1.0 / (record.Stats?.Scale ?? 1.0)) - new Vector2D(record.Stats?.OffsetX ?? 0.0, record.Stats?.OffsetY ?? 0.0);
            // Here the correction is sampled at the already shifted local point and from the
            // Waypoints list instead of Reversed.
            Vector2D correction = ApplyGridCorrection(record.Segments, shifted, false);
            Vector2D corrected = shifted - correction;
            local.Add(corrected);
        }

        // Points are flattened as (X, Y) here, and the code strings go to convert in the opposite
        // order from ProjectPoints.
        double[] flattened = local.SelectMany(point => new double[] { point.X, point.Y }).ToArray();
        double[] converted = convert(flattened, record.Units, GeoTransform.ConversionKey);
        // Each adjacent pair of the converted values is exchanged in place before grouping.
        SwapPairs(converted);

        // Grouping works as in ProjectPoints: equal groups of converted.Length / local.Count, the
        // first two values become X and Y, missing values become zero, and a zero groupSize
        // throws.
        int groupSize = converted.Length / local.Count;
        var pairs = converted.Select((double v, int i) => new KeyPair<double, int>(v, i)).ToArray();
        return pairs.GroupBy(pair => pair.Second() / groupSize)
            .Select(group => {
                var first = group.ElementAtOrDefault(0);
                var second = group.ElementAtOrDefault(1);
                double px = (first != null) ? first.First() : 0.0;
                double py = (second != null) ? second.First() : 0.0;
                return new Vector2D(px, py);
            })
            .ToList();
    }

    // 相邻交换 (0..n-1) -> (1,0,3,2,5,4,...)
    private static void SwapPairs(double[] values)
    {
        double next = 0.0;
        // The loop stops before Length - 1, so an odd trailing value stays in place and an empty
        // array is left untouched. For example, [a, b, c] becomes [b, a, c].
        for (int i = 0; i < values.Length - 1; i += 2)
        {
            ref double current = ref values[i];
            ref double following = ref values[i + 1];
            double nextValue = values[i + 1];
            double previous = values[i];
            next = nextValue;
            current = next;
            following = previous;
        }
    }

    /// <summary>
    /// Rotation is in radians. RotateBackward by the same angle undoes this, so both must read the same
    /// value.
    /// </summary>
    private static Vector2D RotateForward(MeasurementRecord record, Vector2D point)
    {
        double angle = record.Stats?.Rotation ?? 0.0;
        // This turns the point by minus the angle. With Rotation π/2, (1, 0) becomes (0, -1), and
        // RotateBackward maps that back to (1, 0).
        double x = point.X * Math.Cos(angle) + point.Y * Math.Sin(angle);
        double y = point.Y * Math.Cos(angle) - point.X * Math.Sin(angle);
        return new Vector2D(x, y);
    }

    private static Vector2D RotateBackward(MeasurementRecord record, Vector2D point)
    {
        double angle = record.Stats?.Rotation ?? 0.0;
        double x = point.X * Math.Cos(angle) - point.Y * Math.Sin(angle);
        double y = point.X * Math.Sin(angle) + point.Y * Math.Cos(angle);
        return new Vector2D(x, y);
    }

    /// <summary>
    /// Swaps only when SwapAxes is exactly true. A null Stats or a null or false flag leaves the point
    /// unchanged.
    /// </summary>
    private static Vector2D ApplyAxisOrder(MeasurementRecord record, Vector2D point)
    {
        if (record.Stats?.SwapAxes != true)
        {
            return point;
        }
        return point.Swapped;
    }

    // 本地网格的非线性插值

    private static Vector2D ApplyGridCorrection(TrackRoute route, Vector2D point, bool reversed)
    {
        // A null route gives a zero correction.
        if (route == null) return new Vector2D(0, 0);

        // 四角坐标
        GridCell first = GetCell(route, 0, 0, reversed);
        // The last cell is row StartIndex - 1, column EndIndex - 1. StartIndex serves as the row
        // count and EndIndex as the column count, matching GetCell's indexing.
        GridCell last = GetCell(route, route.StartIndex - 1, route.EndIndex - 1, reversed);

        // 探测点在网格外于是返回零
        double left   = Math.Max(first.Position.X, last.Position.X);
        double right  = Math.Min(first.Position.X, last.Position.X);
        double bottom = Math.Max(first.Position.Y, last.Position.Y);
        double top    = Math.Min(first.Position.Y, last.Position.Y);

        // The correction is zero unless the point is strictly inside the X and Y range spanned by
        // cell (0, 0) and the last cell. Corners at X 0 and 10 accept only X in the open range (0,
        // 10).
        if (left <= point.X || right >= point.X || bottom <= point.Y || top >= point.Y)
        {
            return new Vector2D(0, 0);
        }

        // 引用网格二分法包围点
        CellBounds bounds = FindCell(route, point.X, point.Y, reversed);
        GridCell upperUpper = GetCell(route, bounds.UpperRow, bounds.UpperColumn, reversed);
        GridCell lowerUpper = GetCell(route, bounds.LowerRow, bounds.UpperColumn, reversed);
        GridCell upperLower = GetCell(route, bounds.UpperRow, bounds.LowerColumn, reversed);
        GridCell lowerLower = GetCell(route, bounds.LowerRow, bounds.LowerColumn, reversed);
        // 引用包围点级双线性插值
        return Interpolate(point.X, point.Y, upperUpper, lowerUpper, upperLower, lowerLower);
    }

    private static Vector2D Interpolate(double x, double y, GridCell upperUpper, GridCell lowerUpper, GridCell upperLower, GridCell lowerLower)
    {
        // First interpolates along Y within each column: upperX and upperY from the two
        // UpperColumn cells, lowerX and lowerY from the two LowerColumn cells. Each value is
        // weighted by the point's distance to the opposite cell.
        double upperX = (upperUpper.Position.Y - y) / (upperUpper.Position.Y - lowerUpper.Position.Y) * lowerUpper.Value.X + (y - lowerUpper.Position.Y) / (upperUpper.Position.Y - lowerUpper.Position.Y) * upperUpper.Value.X;
        double upperY = (upperUpper.Position.Y - y) / (upperUpper.Position.Y - lowerUpper.Position.Y) * lowerUpper.Value.Y + (y - lowerUpper.Position.Y) / (upperUpper.Position.Y - lowerUpper.Position.Y) * upperUpper.Value.Y;
        double lowerX = (upperLower.Position.Y - y) / (upperLower.Position.Y - lowerLower.Position.Y) * lowerLower.Value.X + (y - lowerLower.Position.Y) / (upperLower.Position.Y - lowerLower.Position.Y) * upperLower.Value.X;
        double lowerY = (upperLower.Position.Y - y) / (upperLower.Position.Y - lowerLower.Position.Y) * lowerLower.Value.Y + (y - lowerLower.Position.Y) / (upperLower.Position.Y - lowerLower.Position.Y) * upperLower.Value.Y;
        // Then blends the two columns along X, using the mean of the X weights measured on the
        // lower row and on the upper row. With UpperColumn at X 0, LowerColumn at X 10 and x = 2.5
        // on both rows, upperX gets weight 0.75 and lowerX gets 0.25.
        double resultX = ((lowerLower.Position.X - x) / (lowerLower.Position.X - lowerUpper.Position.X) + (upperLower.Position.X - x) / (upperLower.Position.X - upperUpper.Position.X)) / 2.0 * upperX
                       + ((x - lowerUpper.Position.X) / (lowerLower.Position.X - lowerUpper.Position.X) + (x - upperUpper.Position.X) / (upperLower.Position.X - upperUpper.Position.X)) / 2.0 * lowerX;
        double resultY = ((lowerLower.Position.X - x) / (lowerLower.Position.X - lowerUpper.Position.X) + (upperLower.Position.X - x) / (upperLower.Position.X - upperUpper.Position.X)) / 2.0 * upperY
                       + ((x - lowerUpper.Position.X) / (lowerLower.Position.X - lowerUpper.Position.X) + (x - upperUpper.Position.X) / (upperLower.Position.X - upperUpper.Position.X)) / 2.0 * lowerY;
        return new Vector2D(resultX, resultY);
    }

    // -------------------------------------------------------------
    // 二分法确定包围点的网格单元
    // -------------------------------------------------------------
    private static CellBounds FindCell(TrackRoute route, double x, double y, bool reversed)
    {
        // Search limits are rows 0 to StartIndex - 1 and columns 0 to EndIndex - 1. They are held
        // as doubles so the midpoint can be floored.
        double columnLow = 0.0;
        double columnHigh = route.EndIndex - 1.0;
        double rowLow = 0.0;
        double rowHigh = route.StartIndex - 1.0;

        // 先按 Y 定行，再按 X 定列
        int row  = 0;
        int column = 0;
        GridCell cell = default;
        GridCell neighbour = default;

        // The row search reads column 0 only and moves to higher rows while the cell's Y is above
        // y, so rows are treated as ordered by falling Y.
        while (rowLow < rowHigh)
        {
            row = (int)Math.Floor((rowLow + rowHigh) / 2.0);
            cell = GetCell(route, row, column, reversed);
            if (cell.Position.Y > y) rowLow = row + 1;
            else rowHigh = row - 1;
        }
        row = (int)Math.Floor((rowLow + rowHigh) / 2.0);

        // The column search runs along the found row and moves to higher columns while the cell's
        // X is above x, so columns are treated as ordered by falling X.
        while (columnLow < columnHigh)
        {
            column = (int)Math.Floor((columnLow + columnHigh) / 2.0);
            cell = GetCell(route, row, column, reversed);
            if (cell.Position.X > x) columnLow = column + 1;
            else columnHigh = column - 1;
        }
        column = (int)Math.Floor((columnLow + columnHigh) / 2.0);

        CellBounds bounds = default;
        cell = GetCell(route, row, column, reversed);

        // The searches only land near the point, so the neighbours on each side are tested for
        // bracketing the coordinate in either direction. A later match overwrites an earlier one,
        // and with no match the bounds keep their default of zero.
        if (column > 0)
        {
            neighbour = GetCell(route, row, column - 1, reversed);
            if (cell.Position.X >= x && x >= neighbour.Position.X || cell.Position.X <= x && x <= neighbour.Position.X)
            {
                bounds.LowerColumn = column - 1;
                bounds.UpperColumn = column;
            }
        }
        if (column < route.EndIndex - 1)
        {
            neighbour = GetCell(route, row, column + 1, reversed);
            if (cell.Position.X >= x && x >= neighbour.Position.X || cell.Position.X <= x && x <= neighbour.Position.X)
            {
                bounds.LowerColumn = column;
                bounds.UpperColumn = column + 1;
            }
        }
        if (row > 0)
        {
            neighbour = GetCell(route, row - 1, column, reversed);
            if (cell.Position.Y >= y && y >= neighbour.Position.Y || cell.Position.Y <= y && y <= neighbour.Position.Y)
            {
                bounds.LowerRow = row - 1;
                bounds.UpperRow = row;
            }
        }
        if (row < route.StartIndex - 1)
        {
            neighbour = GetCell(route, row + 1, column, reversed);
            if (cell.Position.Y >= y && y >= neighbour.Position.Y || cell.Position.Y <= y && y <= neighbour.Position.Y)
            {
                bounds.LowerRow = row;
                bounds.UpperRow = row + 1;
            }
        }

        Vector2D target = new Vector2D(x, y);
        // Shifts the window one cell at a time. A negative EdgeSide means the point lies beyond
        // that edge, so the window steps toward it. The loop ends once no edge test is negative.
        while (true)
        {
            GridCell upperUpper = GetCell(route, bounds.UpperRow, bounds.UpperColumn, reversed);
            GridCell lowerUpper = GetCell(route, bounds.LowerRow, bounds.UpperColumn, reversed);
            GridCell upperLower = GetCell(route, bounds.UpperRow, bounds.LowerColumn, reversed);
            GridCell lowerLower = GetCell(route, bounds.LowerRow, bounds.LowerColumn, reversed);

            if (EdgeSide(lowerUpper, lowerLower, target) < 0)
            {
                bounds.LowerRow--; bounds.UpperRow--;
            }
            else if (EdgeSide(lowerLower, upperLower, target) < 0)
            {
                bounds.LowerColumn--; bounds.UpperColumn--;
            }
            else if (EdgeSide(upperLower, upperUpper, target) < 0)
            {
                bounds.LowerRow++; bounds.UpperRow++;
            }
            else if (EdgeSide(upperUpper, lowerUpper, target) < 0)
            {
                bounds.LowerColumn++; bounds.UpperColumn++;
            }
            else
            {
                break;
            }
        }
        return bounds;
    }

    private static double EdgeSide(GridCell start, GridCell origin, Vector2D point)
    {
        // Returns Vector2D.Cross of the edge from origin to start and the vector from origin to
        // the point. FindCell reads a negative result as the point being beyond that edge.
        Vector2D edge = start.Position - origin.Position;
        Vector2D toPoint = point - origin.Position;
        return Vector2D.Cross(edge, toPoint);
    }

    private static GridCell GetCell(TrackRoute route, int row, int column, bool reversed)
    {
        // Waypoints are stored column by column with StartIndex entries per column, so row 2,
        // column 1 with StartIndex 5 reads index 7. When reversed is true, the Reversed list is
        // read instead of Waypoints.
        Waypoint box = reversed ? route.Reversed[route.StartIndex * column + row] : route.Waypoints[route.StartIndex * column + row];
        var result = new GridCell();
        // A waypoint's X and Y give the cell position, and its Z and W give the correction value.
        result.Value = new Vector2D(box.Z, box.W);
        result.Position = new Vector2D(box.X, box.Y);
        return result;
    }

    /// <summary>
    /// A grid corner: Position is compared with the query point, and Value is what Interpolate
    /// blends.
    /// </summary>
    private struct GridCell
    {
        public Vector2D Value;
        public Vector2D Position;
    }

    /// <summary>
    /// Row and column index pairs of the enclosing cell. Lower and Upper mean the smaller and
    /// larger index, not a direction in space.
    /// </summary>
    private struct CellBounds
    {
        public int LowerRow;
        public int LowerColumn;
        public int UpperRow;
        public int UpperColumn;
    }
}
