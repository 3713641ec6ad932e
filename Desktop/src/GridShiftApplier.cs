using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Applies datum-shift grids to geographic radians. A grid's origin (GetRootNode) and cell size
/// (GetCurrentNode) are longitude/latitude pairs in Easting/Northing; its data blocks hold one
/// shift per node, rows by latitude (GetRecordCount of them) and columns by longitude
/// (GetDimension). Finer child grids are searched before their parent.
/// </summary>
internal static class GridShiftApplier
{
    private static readonly Dictionary<string, GridDataBase> grids = new Dictionary<string, GridDataBase>(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Each point is shifted by the first listed grid that covers it and left alone when none
    /// does. A name starting with @ is optional, and the grid named null shifts nothing; a required
    /// grid that can't be read throws ProjectionException(38). The inverse finds the point whose
    /// shift lands on the given one.
    /// </summary>
    public static void ApplyShifts(string[] names, bool inverse, double[] xy, int startIndex, int endIndex)
    {
        List<GridDataBase> loaded = new List<GridDataBase>();
        foreach (string entry in names ?? new string[0])
        {
            bool optional = entry.StartsWith("@", StringComparison.Ordinal);
            string name = optional ? entry.Substring(1) : entry;
            if (string.Equals(name, "null", StringComparison.OrdinalIgnoreCase))
            {
                continue;
            }
            GridDataBase grid = Open(name);
            if (grid != null)
            {
                loaded.Add(grid);
            }
            else if (!optional)
            {
                throw new ProjectionException(38);
            }
        }
        for (int i = startIndex; i < endIndex; i++)
        {
            double lambda = xy[2 * i];
            double phi = xy[2 * i + 1];
            if (double.IsNaN(lambda) || double.IsInfinity(lambda))
            {
                continue;
            }
            foreach (GridDataBase grid in loaded)
            {
                AngularPoint shift;
                if (!TryShift(grid, lambda, phi, out shift))
                {
                    continue;
                }
                if (inverse)
                {
                    double guessLambda = lambda - shift.Easting;
                    double guessPhi = phi - shift.Northing;
                    for (int iteration = 0; iteration < 9 && TryShift(grid, guessLambda, guessPhi, out shift); iteration++)
                    {
                        guessLambda = lambda - shift.Easting;
                        guessPhi = phi - shift.Northing;
                    }
                    xy[2 * i] = guessLambda;
                    xy[2 * i + 1] = guessPhi;
                }
                else
                {
                    xy[2 * i] = lambda + shift.Easting;
                    xy[2 * i + 1] = phi + shift.Northing;
                }
                break;
            }
        }
    }

    /// <summary>
    /// A file path is read from disk, any other name from the embedded resources; the header is read
    /// first and the nodes after it. A reader that finds no data gives null.
    /// </summary>
    private static GridDataBase Open(string name)
    {
        lock (grids)
        {
            GridDataBase grid;
            if (!grids.TryGetValue(name, out grid))
            {
                grid = GridDataBase.CreateReader(name, !File.Exists(name), false);
                if (grid != null && !grid.IsLoaded())
                {
                    grid.LoadGrid();
                }
                grids[name] = grid;
            }
            return grid == null || grid.GetDataBlocks() == null && grid.GetChildren().Count == 0 ? null : grid;
        }
    }

    /// <summary>
    /// Bilinear interpolation between the four nodes around the point.
    /// </summary>
    private static bool TryShift(GridDataBase grid, double lambda, double phi, out AngularPoint shift)
    {
        foreach (GridDataBase child in grid.GetChildren())
        {
            if (TryShift(child, lambda, phi, out shift))
            {
                return true;
            }
        }
        shift = default(AngularPoint);
        AngularPoint[][] data = grid.GetDataBlocks();
        if (data == null)
        {
            return false;
        }
        double column = (lambda - grid.GetRootNode().Easting) / grid.GetCurrentNode().Easting;
        double row = (phi - grid.GetRootNode().Northing) / grid.GetCurrentNode().Northing;
        int columns = grid.GetDimension();
        int rows = grid.GetRecordCount();
        if (column < 0 || row < 0 || column > columns - 1 || row > rows - 1)
        {
            return false;
        }
        int c = Math.Min((int)column, columns - 2);
        int r = Math.Min((int)row, rows - 2);
        double fc = column - c;
        double fr = row - r;
        shift.Easting = (1 - fr) * ((1 - fc) * data[r][c].Easting + fc * data[r][c + 1].Easting) + fr * ((1 - fc) * data[r + 1][c].Easting + fc * data[r + 1][c + 1].Easting);
        shift.Northing = (1 - fr) * ((1 - fc) * data[r][c].Northing + fc * data[r][c + 1].Northing) + fr * ((1 - fc) * data[r + 1][c].Northing + fc * data[r + 1][c + 1].Northing);
        return true;
    }
}
