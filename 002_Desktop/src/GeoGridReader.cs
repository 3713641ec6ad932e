/// <summary>
/// Содержит опорную сетку с данными
/// </summary>
internal sealed class GeoGridReader : GridDataBase
{
  public GeoGridReader(string name,bool isEastern,bool isDual)
    : base(name, isEastern, isDual)
  {
    this.wtg(default(LoadMode));
  }

  /// <summary>
  /// Reads the fixed 176-byte header; a missing stream leaves the grid dimensions and origin unset.
  /// </summary>
  public override void LoadHeader()
  {
    byte[] buffer = new byte[176];

    using (System.IO.Stream stream = wtn())
    {
      if (stream == null)
        return;
      using (System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(stream))
        binaryReader.Read(buffer, 0, 176);
    }
    AngularPoint xyOrigin;
    xyOrigin.yam = __ncc418e7c7caa7b820bc3cc7a(buffer, 24);
    // The second axis is negated here and for its far edge, so origin and extent share one sign
    // convention before the counts are taken.
    xyOrigin.yal = -__ncc418e7c7caa7b820bc3cc7a(buffer, 72);
    double x1 = __ncc418e7c7caa7b820bc3cc7a(buffer, 40);
    double x2 = -__ncc418e7c7caa7b820bc3cc7a(buffer, 56);
    AngularPoint xyStep = default(AngularPoint);
    xyStep.yam = __ncc418e7c7caa7b820bc3cc7a(buffer, 88);
    xyStep.yal = __ncc418e7c7caa7b820bc3cc7a(buffer, 104);
    // Node count is span / step rounded to nearest, plus one for the closing edge: span 10 and
    // step 0.5 give 21 nodes.
    this.wsu((int) (System.Math.Abs(x2 - xyOrigin.yal) / xyStep.yal + 0.5) + 1);
    this.wss((int) (System.Math.Abs(x1 - xyOrigin.yam) / xyStep.yam + 0.5) + 1);
    // Converted to radians only after the counts, because the counts use the header's own units.
    xyOrigin.yal *= 0.017453292519943295;
    xyOrigin.yam *= 0.017453292519943295;
    xyStep.yal *= 0.017453292519943295;
    xyStep.yam *= 0.017453292519943295;
    this.wso(xyOrigin);
    this.wsq(xyStep);
  }

  public override void LoadGrid()
  {
    System.IO.Stream stream = this.wtn();
    try
    {
      if (stream == null)
        return;
      using (System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(stream))
      {
        int ydim = this.wsr();
        int xdim = this.wst();
        AngularPoint[][] grid = new AngularPoint[ydim][];
        // Cell data starts right after the 176-byte header.
        stream.Seek(176L, System.IO.SeekOrigin.Begin);
        for (int row = 0; row < ydim; ++row)
        {
          grid[row] = new AngularPoint[xdim];
          // Columns are filled from last to first, so the file's column order is reversed relative
          // to the array.
          for (int index = xdim - 1; index >= 0; --index)
          {
            // Stored values are arc-seconds; degrees-to-radians divided by 3600 gives radians.
            grid[row][index].yam = GridDataBase.wtm(binaryReader) * 0.017453292519943295 / 3600.0;
            grid[row][index].yal = GridDataBase.wtm(binaryReader) * 0.017453292519943295 / 3600.0;
          }
        }
        this.wsy(grid);
        // Marked loaded only after the whole grid is read, so an exception leaves it unloaded.
        this.wta(true);
      }
    }
    finally
    {
      stream?.Dispose();
    }
  }
}
