/*
 * Models a raster tile pyramid over a world extent, converting between world points, fractional
 * tile coordinates at a level, and pixel offsets, and building cache keys for tiles. Projection
 * goes through the base WorldToPixel and PixelToWorld, then scales by a resolution that halves at
 * each level. FlipY chooses whether Y counts up from Min.Y or down from Max.Y. The factory methods
 * build an instance from server XML, parsed XML or a descriptor, and set CacheTag, which ends
 * every tile key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

using BimServer.Rendering.DCCommon;
using Desktop;

using Desktop.RPC;

public sealed class TileMap : RasterSourceBase
{
    private string name;
    private Vector2D imageSize;
    public string CacheTag = StringResolver.GetString(1490170078);
    /// <summary>
    /// Number of consecutive linear tile indices grouped into one page in BuildTileKey.
    /// </summary>
    private int pageSize = 256;
    public TileMap(string name, int tileSize, Vector2D min, Vector2D max, double resolution, int levels, Vector2D imageSize)
        : base(tileSize, min, max, resolution, levels, 0)
    {
        this.imageSize = imageSize;
        this.name = name;
    }
    public override Vector2D GetPixelOffset(Vector2D pWld, Vector2D pLoc, int lod)
    {
        // Both points are projected at the same level, so their difference is in tile units; times
        // TileSize gives pixels, e.g. a 0.5 tile gap at TileSize 256 is 128.
        var w0 = ProjectToLevel(pWld, lod);
        var l0 = ProjectToLevel(pLoc, lod);
        return (l0 - w0) * (double)TileSize;
    }
    public override Vector2D ProjectToLevel(Vector2D p, int lod)
    {
        var pix = WorldToPixel(p);
        // Despite the name, this is units per tile at this level, e.g. Resolution 1, lod 2,
        // TileSize 256 gives 1 / 4 * 256 = 64.
        var metersPerPixel = Resolution / Math.Pow(2, lod) * TileSize;
        double x = (pix.X - Min.X) / metersPerPixel;
        double y = FlipY ? (pix.Y - Min.Y) / metersPerPixel : (Max.Y - pix.Y) / metersPerPixel;
        return new Vector2D(x, y);
    }
    public override Vector2D UnprojectFromTile(Vector3 p)
    {
        // Inverse of ProjectToLevel with Z as the level, using the same per-tile scale.
        var metersPerPixel = Resolution / Math.Pow(2, p.Z);

        Vector2D pix;
        if(FlipY)
            pix = new Vector2D(metersPerPixel * TileSize * p.X + Min.X,
                               p.Y * metersPerPixel * TileSize + Min.Y);
        else
            pix = new Vector2D(metersPerPixel * TileSize * p.X + Min.X,
                               Max.Y - p.Y * metersPerPixel * TileSize);

        return PixelToWorld(pix);
    }
    public override string BuildTileKey(int x, int y, int z)
    {
        // The image size is halved, rounding up, once for each level from LevelCount down to z.
        int bulldozerWidth = (int)imageSize.X;
        int bulldozerHeight = (int)imageSize.Y;
        int layer = (int)LevelCount;

        while (layer > z)
        {
            bulldozerWidth = (bulldozerWidth + 1) / 2;
            bulldozerHeight = (bulldozerHeight + 1) / 2;
            layer--;
        }

        // Row-major index inside level z, with ceil(width / TileSize) tiles per row, e.g. width
        // 600 and TileSize 256 give 3 per row, so tile (1, 2) is 7.
        int prefix = x + ((bulldozerWidth - 1) / TileSize + 1) * y;
        // Adds the tile count of each level below z, halving the size again each step, so level
        // z's indices come after those of coarser levels.
        for (int i = z; i > 0; i--)
        {
            bulldozerWidth = (bulldozerWidth + 1) / 2;
            bulldozerHeight = (bulldozerHeight + 1) / 2;
            prefix += ((bulldozerWidth - 1) / TileSize + 1) * ((bulldozerHeight - 1) / TileSize + 1);
        }

        // Integer division groups indices into pages, e.g. index 700 falls on page 2.
        int page = prefix / pageSize;
        return string.Format(StringResolver.GetString(1490170068), name, page, z, x, y, CacheTag);
    }
    public static TileMap LoadFromServer(string path)
    {
        // Both XML documents are fetched under the same path, and the cache is disposed once they
        // are parsed.
        using (var wc = new StringDownloadCache(10000))
        {
            var i = XElement.Parse(wc.Fetch(path + StringResolver.GetString(1490169997)));
            var n = XElement.Parse(wc.Fetch(path + StringResolver.GetString(1490170004)));
            return CreateFromXml(path, i, n);
        }
    }
    public static TileMap CreateFromDescriptor(string name, TileMatrix desc)
    {
        var m = new TileMap(name, desc.Rows, desc.Extent.Bounds.Min, desc.Extent.Bounds.Max, desc.Extent.Resolution, desc.ZoomLevel, new Vector2D(desc.MatrixWidth, desc.TileWidth));
        m.CacheTag = desc.Format;
        return m;
    }
    public static TileMap CreateFromXml(string pathBase, XElement desc, XElement desc2)
    {
        // A missing attribute makes Attribute return null, so reading Value throws.
        var cultureInfo = InvariantFormats.InvariantCulture2;

        var minX = double.Parse(desc.Attribute(StringResolver.GetString(1490408641)).Value, cultureInfo);
        var minY = double.Parse(desc.Attribute(StringResolver.GetString(1490408661)).Value, cultureInfo);
        var maxX = double.Parse(desc.Attribute(StringResolver.GetString(1490408681)).Value, cultureInfo);
        var maxY = double.Parse(desc.Attribute(StringResolver.GetString(1490408701)).Value, cultureInfo);
        var minZ = int.Parse(desc.Attribute(StringResolver.GetString(1490408576)).Value, cultureInfo);
        var maxZ = int.Parse(desc.Attribute(StringResolver.GetString(1490408689)).Value, cultureInfo);
        var chunkSize = int.Parse(desc.Attribute(StringResolver.GetString(1490170041)).Value, cultureInfo);
        var chunkHeight = int.Parse(desc2.Attribute(StringResolver.GetString(1490409421)).Value, cultureInfo);
        string crs = desc2.Attribute(StringResolver.GetString(1490409438)).Value;

        var p = new Vector2D(minX, minY);
        var pMax = new Vector2D(maxX, maxY);
        // E.g. width 1000, maxZ 4 and minZ 2 give 1000 / 4 * 4 = 1000.
        double resolution = (pMax.X - p.X) / maxZ * Math.Pow(2, minZ);

        return new TileMap(pathBase, chunkHeight, p, pMax, resolution, minZ, new Vector2D(maxZ, chunkSize)){CacheTag = crs};
    }
}
