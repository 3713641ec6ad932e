/*
 * Initialize opens the base class's stream and seeks to the data offset. It takes the byte order
 * from the overview record, then reads each sub-grid's header and nodes in turn into a new
 * GridDataBase. Every value goes through Field, which reverses bytes when the order differs from
 * the machine's. The byName dictionary is shared across the loop: it links each grid to a parent
 * read earlier, so a child must follow its parent in the file or it is attached at the top level.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// Reads an NTv2 grid file: an overview header of 11 sixteen-byte records, then each sub-grid's
/// 11-record header and its nodes, four floats each (latitude shift, longitude shift and their
/// accuracies) in arc-seconds. Longitudes are positive west, and nodes run from the south-east
/// corner westward, row by row northward. Sub-grids become children of their parent, the top ones
/// of this reader; values are turned into east-positive radians.
/// </summary>
internal sealed class TerrainTileLoader : GridDataBase
{
    /// <summary>
    /// Arc-seconds to radians: 3600 seconds make one degree, so 3600 * SecondsToRadians equals
    /// π/180.
    /// </summary>
    private const double SecondsToRadians = Math.PI / 180.0 / 3600.0;

    public TerrainTileLoader(string source, long offset, bool fromResource, bool packed)
        : base(source, offset, fromResource, packed)
    {
    }

    public override void Initialize()
    {
        using (Stream stream = OpenStream())
        {
            // On this path SetLoaded(true) is never reached, so the reader is not marked loaded.
            if (stream == null)
            {
                return;
            }
            using (BinaryReader reader = new BinaryReader(stream))
            {
                reader.BaseStream.Seek(GetDataOffset(), SeekOrigin.Begin);
                // 176 bytes are 11 records of 16 bytes: an 8-byte label, then an 8-byte value.
                byte[] overview = reader.ReadBytes(176);
                // NUM_OREC is 11; read the other way round, the file is big-endian.
                bool swap = BitConverter.ToInt32(overview, 8) != 11;
                // Offset 40 is the value part of the third record (2 * 16 + 8).
                int subGrids = ReadInt(overview, 40, swap);
                Dictionary<string, GridDataBase> byName = new Dictionary<string, GridDataBase>();
                for (int g = 0; g < subGrids; g++)
                {
                    byte[] header = reader.ReadBytes(176);
                    // Offsets 72 to 152 are the value parts of header records 5 to 10; east and
                    // west are still in the file's positive-west form here.
                    double south = ReadDouble(header, 72, swap);
                    double north = ReadDouble(header, 88, swap);
                    double east = ReadDouble(header, 104, swap);
                    double west = ReadDouble(header, 120, swap);
                    double latStep = ReadDouble(header, 136, swap);
                    double lonStep = ReadDouble(header, 152, swap);
                    // Rows = intervals + 1; for example, south 0, north 3600 and step 900 give 4 +
                    // 1 = 5 rows, and Math.Round absorbs floating error in the division.
                    int rows = (int)Math.Round((north - south) / latStep) + 1;
                    // The span is west - east because west is the larger value in positive-west
                    // form; for example, east 0, west 1800 and step 600 give 4 columns.
                    int columns = (int)Math.Round((west - east) / lonStep) + 1;
                    GridDataBase grid = new GridDataBase();
                    // The grid's name is the 8 ASCII characters of the first record's value part,
                    // with padding trimmed.
                    grid.SetDisplayName(Encoding.ASCII.GetString(header, 8, 8).Trim());
                    // The root is the south-west corner: west is negated into an east-positive
                    // easting.
                    grid.SetRootNode(new AngularPoint { Easting = -west * SecondsToRadians, Northing = south * SecondsToRadians });
                    // The current node holds the step sizes in radians rather than a position.
                    grid.SetCurrentNode(new AngularPoint { Easting = lonStep * SecondsToRadians, Northing = latStep * SecondsToRadians });
                    grid.SetRecordCount(rows);
                    grid.SetDimension(columns);
                    AngularPoint[][] data = new AngularPoint[rows][];
                    for (int r = 0; r < rows; r++)
                    {
                        data[r] = new AngularPoint[columns];
                        for (int k = 0; k < columns; k++)
                        {
                            byte[] node = reader.ReadBytes(16);
                            // The file runs east to west within a row, so the node read at k is
                            // stored at columns - 1 - k; with 4 columns the first node read goes
                            // to index 3, and index 0 is the western end, matching the root.
                            data[r][columns - 1 - k].Northing = ReadFloat(node, 0, swap) * SecondsToRadians;
                            // The longitude shift is negated to east-positive; bytes 8 to 15, the
                            // accuracies, are read but not stored.
                            data[r][columns - 1 - k].Easting = -ReadFloat(node, 4, swap) * SecondsToRadians;
                        }
                    }
                    grid.SetDataBlocks(data);
                    grid.SetLoaded(true);
                    GridDataBase parent;
                    // The parent name is the second record's value part; a name not yet in byName
                    // makes the grid a top-level child of this reader.
                    if (byName.TryGetValue(Encoding.ASCII.GetString(header, 24, 8).Trim(), out parent))
                    {
                        parent.GetChildren().Add(grid);
                    }
                    else
                    {
                        GetChildren().Add(grid);
                    }
                    // A repeated name replaces the earlier entry, so later children attach to the
                    // most recent grid with that name.
                    byName[grid.GetDisplayName()] = grid;
                }
                SetLoaded(true);
            }
        }
    }

    /// <summary>
    /// BitConverter decodes in machine byte order, so reversing the copied bytes reads a value
    /// stored in the other order.
    /// </summary>
    private static byte[] Field(byte[] data, int offset, int length, bool swap)
    {
        byte[] field = new byte[length];
        Array.Copy(data, offset, field, 0, length);
        if (swap)
        {
            Array.Reverse(field);
        }
        return field;
    }

    private static int ReadInt(byte[] data, int offset, bool swap) => BitConverter.ToInt32(Field(data, offset, 4, swap), 0);

    private static double ReadDouble(byte[] data, int offset, bool swap) => BitConverter.ToDouble(Field(data, offset, 8, swap), 0);

    private static float ReadFloat(byte[] data, int offset, bool swap) => BitConverter.ToSingle(Field(data, offset, 4, swap), 0);
}
