/// <summary>
/// Содержит опорную сетку с данными
/// </summary>
internal sealed class GeoGridReader : GridDataBase
{
  public GeoGridReader(string name,bool isEastern,bool isDual)
    : base(name, isEastern, isDual)
  {
    this.SetHeader(default(LoadMode));
  }

  public override void Initialize()
  {
    // Reads a fixed 176-byte header in which each needed value is a double at a fixed byte offset;
    // if no stream opens, the method returns with nothing set.
    byte[] buffer = new byte[176];

    using (System.IO.Stream stream = OpenStream())
    {
      if (stream == null)
        return;
      using (System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(stream))
        binaryReader.Read(buffer, 0, 176);
    }
    AngularPoint xyOrigin;
    xyOrigin.Northing = ReadDoubleAt(buffer, 24);
    // Both east bounds are sign-flipped as they are read; since both flip, the span used in the
    // column count below is unchanged.
    xyOrigin.Easting = -ReadDoubleAt(buffer, 72);
    double x1 = ReadDoubleAt(buffer, 40);
    double x2 = -ReadDoubleAt(buffer, 56);
    AngularPoint xyStep = default(AngularPoint);
    xyStep.Northing = ReadDoubleAt(buffer, 88);
    xyStep.Easting = ReadDoubleAt(buffer, 104);
    // Each axis count is span / step rounded to nearest, plus one for the end node: a span of 8
    // with step 0.5 gives 16 + 1 = 17 columns, and the record count does the same along north.
    this.SetDimension((int) (System.Math.Abs(x2 - xyOrigin.Easting) / xyStep.Easting + 0.5) + 1);
    this.SetRecordCount((int) (System.Math.Abs(x1 - xyOrigin.Northing) / xyStep.Northing + 0.5) + 1);
    // Header values are in degrees; multiplying by π/180 stores origin and step in radians.
    xyOrigin.Easting *= 0.017453292519943295;
    xyOrigin.Northing *= 0.017453292519943295;
    xyStep.Easting *= 0.017453292519943295;
    xyStep.Northing *= 0.017453292519943295;
    this.SetRootNode(xyOrigin);
    this.SetCurrentNode(xyStep);
  }

  public override void LoadGrid()
  {
    System.IO.Stream stream = this.OpenStream();
    try
    {
      if (stream == null)
        return;
      using (System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(stream))
      {
        int ydim = this.GetRecordCount();
        int xdim = this.GetDimension();
        AngularPoint[][] grid = new AngularPoint[ydim][];
        // Node data starts right after the 176-byte header, and Initialize must have run first so
        // the row and column counts are set.
        stream.Seek(176L, System.IO.SeekOrigin.Begin);
        for (int row = 0; row < ydim; ++row)
        {
          grid[row] = new AngularPoint[xdim];
          // Columns are filled from the last index down, so the first pair in each file row lands
          // at the highest column.
          for (int index = xdim - 1; index >= 0; --index)
          {
            // Each node is two big-endian doubles, north then east, in arc-seconds; multiplying by
            // π/180 and dividing by 3600 converts them to radians.
            grid[row][index].Northing = GridDataBase.ReadDoubleBigEndian(binaryReader) * 0.017453292519943295 / 3600.0;
            grid[row][index].Easting = GridDataBase.ReadDoubleBigEndian(binaryReader) * 0.017453292519943295 / 3600.0;
          }
        }
        this.SetDataBlocks(grid);
        // Loaded is set only after every row is read; a null stream returns early without setting
        // it, and the finally block still disposes any stream that was opened.
        this.SetLoaded(true);
      }
    }
    finally
    {
      stream?.Dispose();
    }
  }
}
