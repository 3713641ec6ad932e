/*
 * Models a cell of a quadtree over the unit square. At Depth d the square is cut into 2^d × 2^d
 * cells, and X and Y index one of them. The methods map cells to unit coordinates, walk to the
 * parent and children, and spell out the path as a digit string.
 */
using System;

public sealed class GridPosition
{
    public int X;
    public int Y;
    public int Depth;

    /// <summary>
    /// For example, x 0.3 at depth 2 gives scale 4 and X = floor(1.2) = 1.
    /// </summary>
    public static GridPosition FromScaled(double x, double y, int depth)
    {
        GridPosition position = new GridPosition();
        position.Depth = depth;
        double scale = 1 << depth;
        position.X = (int)Math.Floor(x * scale);
        position.Y = (int)Math.Floor(y * scale);
        return position;
    }

    public double GetCellSize()
    {
        return 1d / (1 << Depth);
    }

    public Vector2D GetCenter2D()
    {
        return new Vector2D((X + 0.5) / (1 << Depth), (Y + 0.5) / (1 << Depth));
    }

    public Vector3 GetCenter3D()
    {
        return new Vector3((X + 0.5) / (1 << Depth), (Y + 0.5) / (1 << Depth), 0d);
    }

    public Vector2D GetCorner()
    {
        return new Vector2D((double)X / (1 << Depth), (double)Y / (1 << Depth));
    }

    public Vector2D GetFarCorner()
    {
        return new Vector2D((double)(X + 1) / (1 << Depth), (double)(Y + 1) / (1 << Depth));
    }

    public override string ToString()
    {
        // Writes one digit per level, most significant first, where each digit is the x bit plus 2
        // times the y bit. X 1, Y 2 at Depth 2 gives "21", and Depth 0 gives an empty string.
        char[] digits = new char[Depth];
        int x = X;
        int y = Y;
        for (int i = Depth - 1; i >= 0; i--)
        {
            digits[i] = (char)((x & 1) + (y & 1) * 2 + '0');
            x >>= 1;
            y >>= 1;
        }
        return new string(digits);
    }

    public GridPosition GetParent()
    {
        GridPosition parent = new GridPosition();
        parent.X = X / 2;
        parent.Y = Y / 2;
        parent.Depth = Depth - 1;
        return parent;
    }

    public GridPosition GetChild(int index)
    {
        GridPosition child = new GridPosition();
        // Bit 0 of index picks the x half and index / 2 picks the y half, matching the ToString
        // digit. Index 3 gives (2X+1, 2Y+1).
        child.X = X * 2 + (index & 1);
        child.Y = Y * 2 + index / 2;
        child.Depth = Depth + 1;
        return child;
    }

    public GridPosition[] GetChildren()
    {
        GridPosition[] children = new GridPosition[4];
        children[0] = GetChild(0);
        children[1] = GetChild(1);
        children[2] = GetChild(2);
        children[3] = GetChild(3);
        return children;
    }

    public GridPosition Shift(int levels, int offsetX, int offsetY)
    {
        GridPosition shifted = new GridPosition();
        // Descends several levels at once; for example X 1 with levels 2 and offsetX 3 gives 7.
        shifted.X = (X << levels) + offsetX;
        shifted.Y = (Y << levels) + offsetY;
        shifted.Depth = Depth + levels;
        return shifted;
    }
}
