using System;
using System.Linq;
using Desktop.Commands;

/// <summary>
/// Per cell the surface height minus the design (or surface A minus surface B): positive is
/// cut, negative fill, NaN where nothing is measured.
/// </summary>
public sealed class VolumeGrid
{
    public readonly double[] Difference;
    public readonly int Width;
    public readonly int Height;
    public readonly BoundingBox2 Area;

    public VolumeGrid(BoundingBox2 area, int width, int height)
    {
        Area = area;
        Width = width;
        Height = height;
        Difference = Enumerable.Repeat(double.NaN, width * height).ToArray();
    }

    public double CellArea => (Area.Max.X - Area.Min.X) / Width * ((Area.Max.Z - Area.Min.Z) / Height);

    /// <summary>The centre of cell (column, row) on the ground plane.</summary>
    public (double, double) CellCenter(int column, int row)
    {
        return (Area.Min.X + (column + 0.5) * (Area.Max.X - Area.Min.X) / Width, Area.Min.Z + (row + 0.5) * (Area.Max.Z - Area.Min.Z) / Height);
    }

    public VolumeResult GetResult()
    {
        double cellArea = CellArea;
        return new VolumeResult
        {
            CutVolume = Difference.Where(d => d > 0).Sum() * cellArea,
            FillVolume = -Difference.Where(d => d < 0).Sum() * cellArea,
        };
    }

    /// <summary>
    /// RGBA per cell, row 0 first: cut in red, fill in blue, brighter the deeper (against the
    /// deepest cell), transparent where nothing is measured. Texture2World takes (u, v) in
    /// 0..1 to the ground plane at the top of the area.
    /// </summary>
    public TextureView GetTextureView()
    {
        double deepest = Difference.Where(d => !double.IsNaN(d)).Select(Math.Abs).DefaultIfEmpty(0).Max();
        byte[] pixels = new byte[Difference.Length * 4];
        for (int i = 0; i < Difference.Length; i++)
        {
            double d = Difference[i];
            if (double.IsNaN(d))
                continue;
            byte level = (byte)(deepest > 0 ? 55 + 200 * Math.Abs(d) / deepest : 55);
            pixels[i * 4] = d > 0 ? level : (byte)0;
            pixels[i * 4 + 2] = d < 0 ? level : (byte)0;
            pixels[i * 4 + 3] = 255;
        }
        return new TextureView
        {
            Texture = pixels,
            Texture2World = new Matrix4x4(
                Area.Max.X - Area.Min.X, 0, 0, 0,
                0, 0, Area.Max.Z - Area.Min.Z, 0,
                0, 1, 0, 0,
                Area.Min.X, Area.Max.Y, Area.Min.Z, 1),
        };
    }
}
