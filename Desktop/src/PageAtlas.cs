/*
 * Packs tile images row by row into one 512-pixel-wide page of at most 16384 rows and records each
 * tile's top-left position. SavePage draws the tiles into a bitmap, adding a one-pixel copy of
 * each tile's edge rows above and below it. It writes the bitmap as BMP, compresses it to BC1 with
 * DdsEncoder and renames the output with the page index.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

public sealed class PageAtlas
{
    /// <summary>
    /// Null until the first TryAddTile call. RowTop is the top padding row of the current row,
    /// Height is the last used y, and CursorX is the last used x.
    /// </summary>
    private PageAtlas.PackingCursor cursor;
    public string OutputPath;
    public List<TileImage> Tiles = new List<TileImage>();
    public List<(int, int)> TilePositions = new List<(int, int)>();

    public PageAtlas()
    {
    }

    public int GetPageWidth()
    {
        return 512;
    }

    public int GetPageHeight()
    {
        int height = cursor.Height + 1;
        // Rounds the used row count up to a multiple of 4, because BC1 encodes 4x4 blocks. For
        // example, Height 9 gives 10 rows, which becomes 12. This needs at least one added tile,
        // since cursor starts as null.
        return 4 * ((height - 1) / 4 + 1);
    }

    public bool TryAddTile(TileImage tile)
    {
        if (cursor == null)
        {
            // For a first tile with height h, the row spans y 0 to h+1: a padding row, h tile rows
            // and a padding row. CursorX is -1, so the tile starts at x 0.
            cursor = new PageAtlas.PackingCursor(0, tile.GetHeight() + 2 - 1, -1);
        }
        // Tiles in the same row sit edge to edge with no horizontal gap. A 100-wide tile after
        // CursorX 99 lands at x 100, and CursorX becomes 199.
        if (cursor.CursorX + 1 + tile.GetWidth() <= 512)
        {
            Tiles.Add(tile);
            TilePositions.Add((cursor.CursorX + 1, cursor.RowTop + 1));
            cursor.CursorX += tile.GetWidth();
            return true;
        }
        // A new row starts below the last used y. The new row needs h+2 rows including padding,
        // and the total height must stay within 16384.
        if (cursor.Height + 1 + tile.GetHeight() + 2 <= 16384)
        {
            Tiles.Add(tile);
            TilePositions.Add((0, cursor.Height + 1 + 1));
            cursor.CursorX = tile.GetWidth() - 1;
            cursor.RowTop = cursor.Height + 1;
            cursor.Height = cursor.Height + tile.GetHeight() + 2;
            return true;
        }
        return false;
    }

    public void SavePage(string basePath, int pageIndex)
    {
        string bitmapPath = basePath + StringResolver.GetString(1490389222);
        using (Bitmap bitmap = new Bitmap(GetPageWidth(), GetPageHeight()))
        {
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                for (int i = 0; i < Tiles.Count; i++)
                {
                    TileImage tile = Tiles[i];
                    (int, int) position = TilePositions[i];
                    using (MemoryStream stream = new MemoryStream(tile.Pixels))
                    using (Image image = Image.FromStream(stream))
                    {
                        Rectangle destination = new Rectangle(position.Item1, position.Item2, tile.GetWidth(), tile.GetHeight());
                        Rectangle source = new Rectangle(tile.Bounds.X, tile.Bounds.Y, tile.GetWidth(), tile.GetHeight());
                        graphics.DrawImage(image, destination, source, GraphicsUnit.Pixel);
                        // These two draws copy the tile's first and last rows into the padding
                        // rows above and below it.
                        destination = new Rectangle(position.Item1, position.Item2 - 1, tile.GetWidth(), 1);
                        source = new Rectangle(tile.Bounds.X, tile.Bounds.Y, tile.GetWidth(), 1);
                        graphics.DrawImage(image, destination, source, GraphicsUnit.Pixel);
                        destination = new Rectangle(position.Item1, position.Item2 + tile.GetHeight(), tile.GetWidth(), 1);
                        source = new Rectangle(tile.Bounds.X, tile.Bounds.Y + tile.GetHeight() - 1, tile.GetWidth(), 1);
                        graphics.DrawImage(image, destination, source, GraphicsUnit.Pixel);
                    }
                }
                bitmap.Save(bitmapPath, ImageFormat.Bmp);
            }
        }
        string compressedPath = basePath + StringResolver.GetString(1490387465);
        try
        {
            // If compression throws, the finally block still deletes the temporary BMP before the
            // exception propagates.
            DdsEncoder.CompressToFile(bitmapPath, compressedPath, CompressionOptions.BC1, 0.05f, 1);
        }
        finally
        {
            try
            {
                File.Delete(bitmapPath);
            }
            catch
            {
            }
        }
        string finalPath = compressedPath + pageIndex.ToString();
        try
        {
            // Any existing file at the final path is deleted first, because File.Move fails when
            // the destination exists. Delete errors are ignored.
            File.Delete(finalPath);
        }
        catch
        {
        }
        File.Move(compressedPath, finalPath);
        OutputPath = finalPath;
    }

    public sealed class PackingCursor
    {
        public int RowTop;
        public int Height;
        public int CursorX;

        public PackingCursor(int rowTop, int height, int cursorX)
        {
            RowTop = rowTop;
            Height = height;
            CursorX = cursorX;
        }
    }
}
