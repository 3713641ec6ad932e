/*
 * Describes the geometry of a tiled raster pyramid over a rectangular extent and keeps the set of
 * tile keys already loaded. The resolution at a zoom level is BaseResolution / 2^zoom, and tile
 * counts and point offsets are derived from it. Subclasses supply projection to and from tile
 * space, pixel offsets and key building; ClonePoint and CopyPointOffset are overridable hooks
 * applied on the way into and out of ComputeTileOffset.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public abstract class RasterSourceBase {
    public double Padding;
    private bool needsRefresh;
    public bool InvertedAxis;
    public abstract Vector2D ProjectToLevel(Vector2D point, int zoom);
    public abstract Vector2D UnprojectFromTile(Vector3 position);
    public abstract Vector2D GetPixelOffset(Vector2D origin, Vector2D offset, int zoom);
    public abstract string BuildTileKey(int x, int y, int zoom);
    protected Vector2D MinCorner = new Vector2D(-1d, -1d);
    protected Vector2D MaxCorner = new Vector2D(1d, 1d);
    public int TileSize = 256;
    public double BaseResolution = 1d;
    public double MaxZoom = 12d;
    public double MinZoom = 6d;
    public double ZoomFactor = 1d;
    public HashSet<string> LoadedTiles = new HashSet<string>();
    public int DefaultZoom = 12;
    /// <summary>
    /// MinZoom is set to five levels below maxZoom, overriding its field initializer; the integer
    /// padding is stored as a double.
    /// </summary>
    public RasterSourceBase(int tileSize, Vector2D minCorner, Vector2D maxCorner, double baseResolution, int maxZoom, int padding = 0) {
        TileSize = tileSize;
        MinCorner = minCorner;
        MaxCorner = maxCorner;
        BaseResolution = baseResolution;
        MaxZoom = maxZoom;
        Padding = padding;
        MinZoom = MaxZoom - 5d;
    }
    public bool GetNeedsRefresh() {
        return needsRefresh;
    }
    public void SetNeedsRefresh(bool value) {
        needsRefresh = value;
    }
    /// <summary>
    /// Both corner getters return a new Vector2D, not the stored corner.
    /// </summary>
    public Vector2D GetMinPoint() {
        return new Vector2D(MinCorner.X, MinCorner.Y);
    }
    public Vector2D GetMaxPoint() {
        return new Vector2D(MaxCorner.X, MaxCorner.Y);
    }
    public Vector2D GetCenter() {
        return (MinCorner + MaxCorner) * 0.5;
    }
    public BoundingBox3 GetBounds() {
        BoundingBox3 bounds = new BoundingBox3();
        bounds.Min = GetMinPoint();
        bounds.Max = GetMaxPoint();
        return bounds;
    }
    public int CountLoadedTiles() {
        return LoadedTiles.Count();
    }
    public void ClearLoadedTiles() {
        // Replaces the set instead of clearing it, so a reference to the old set taken earlier
        // keeps its keys.
        LoadedTiles = new HashSet<string>();
    }
    public Vector2D ComputeTileOffset(Vector2D origin, Vector2D offset, int zoom) {
        Vector2D start = ClonePoint(origin);
        // Example: BaseResolution 1 at zoom 3 gives 0.125 units per pixel, so a pixel offset of
        // (8, 4) moves the origin by (1, 0.5).
        double resolution = BaseResolution / Math.Pow(2d, zoom);
        Vector2D shifted = start + new Vector2D(offset.X * resolution, offset.Y * resolution);
        return CopyPointOffset(shifted);
    }
    public Vector2D GetTileCount(int zoom) {
        double resolution = BaseResolution / Math.Pow(2d, zoom);
        // Ceiling counts a partial edge tile as whole. Example: width 1000, BaseResolution 1, zoom
        // 2, TileSize 256 gives tiles 64 units wide, 1000/64 = 15.6, so 16 columns.
        int columns = (int)Math.Ceiling((MaxCorner.X - MinCorner.X) / (resolution * TileSize));
        int rows = (int)Math.Ceiling((MaxCorner.Y - MinCorner.Y) / (resolution * TileSize));
        return new Vector2D(columns, rows);
    }
    public bool IsTileLoaded(string key) {
        return LoadedTiles.Contains(key);
    }
    /// <summary>
    /// Both results use Min.X; InvertedAxis selects the minimum Y edge, otherwise the maximum Y
    /// edge.
    /// </summary>
    public virtual Vector2D GetCornerPoint(BoundingBox3 bounds) {
        if (InvertedAxis) {
            return new Vector2D(bounds.Min.X, bounds.Min.Y);
        }
        return new Vector2D(bounds.Min.X, bounds.Max.Y);
    }
    // TileMap's names for the extent, resolution, level count, axis direction and point hooks.
    protected Vector2D Min => MinCorner;
    protected Vector2D Max => MaxCorner;
    protected double Resolution => BaseResolution;
    public double LevelCount => MaxZoom;
    protected bool FlipY => InvertedAxis;
    /// <summary>
    /// Both hooks return a plain copy unless a subclass overrides ClonePoint or CopyPointOffset.
    /// </summary>
    protected Vector2D WorldToPixel(Vector2D point) => ClonePoint(point);
    protected Vector2D PixelToWorld(Vector2D point) => CopyPointOffset(point);
    protected virtual Vector2D ClonePoint(Vector2D point) {
        return new Vector2D(point.X, point.Y);
    }
    protected virtual Vector2D CopyPointOffset(Vector2D point) {
        return new Vector2D(point.X, point.Y);
    }
}
