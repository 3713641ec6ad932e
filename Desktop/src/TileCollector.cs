/*
 * Walks a quadtree of grid cells from the root and builds the list of textured quads to draw for
 * one camera. The static Collect sets per-walk state: the camera position in model space, the
 * combined transform, the limits and the texture lookup. The private recursive Collect decides for
 * each cell whether its on-screen texel size is small enough to stop, and finds which children are
 * visible. It then emits a quad from the cell's own texture or from the matching quarter of its
 * parent's texture, clipped to optional bounds. When a cell or all its visible children lack
 * textures, the cell is drawn, and its children are walked in prefetch mode, which still calls
 * getTexture but emits no quads.
 */
using System;
using System.Collections.Generic;

internal sealed partial class TileCollector {
    /// <summary>
    /// One quad to draw. Transform maps a unit quad onto the cell's grid rectangle, Content is the
    /// texture to sample, and UvRect holds left, top, right, bottom texture coordinates.
    /// </summary>
    internal sealed class CollectedTile {
        public string Name;

        public CameraBuffer Transform;

        public TextureLoader Content;

        public Vector4 UvRect;

        public override string ToString() {
            return Name;
        }
    }

    private Matrix4x4 model;

    /// <summary>
    /// model * view * projection, used to project cell points and child corners.
    /// </summary>
    private Matrix4x4 transform;

    private int tileResolution;

    private int viewportSize;

    private int maxDepth;

    private Func<GridPosition, int, TextureLoader> getTexture;

    private double unitScale;

    private float maxTexelSize;

    /// <summary>
    /// Camera position in model space, found by mapping the origin through the inverse of model *
    /// view.
    /// </summary>
    private Vector3 cameraPosition;

    /// <summary>
    /// Nearest point of the cell's square to point. Z is set to the cell's plane, and X and Y are
    /// clamped to within size/2 of the center. Example: center (0, 0), size 4 and point (5, 1) give
    /// (2, 1).
    /// </summary>
    private Vector3 ClampToCell(Vector3 center, double size, Vector3 point) {
        Vector3 clamped = point;
        Vector3 delta = point - center;
        clamped.Z = center.Z;
        if (Math.Abs(delta.X) > size * 0.5) {
            clamped.X = center.X + Math.Sign(delta.X) * size * 0.5;
        }

        if (Math.Abs(delta.Y) > size * 0.5) {
            clamped.Y = center.Y + Math.Sign(delta.Y) * size * 0.5;
        }

        return clamped;
    }

    public static List<CollectedTile> Collect(Matrix4x4 model, Matrix4x4 view, Matrix4x4 projection, int tileResolution, int maxDepth, int viewportSize, float maxTexelSize, BoundingBox3 bounds, Func<GridPosition, int, TextureLoader> getTexture) {
        TileCollector collector = new TileCollector();
        collector.cameraPosition = Matrix4x4.Inverse(model * view).TransformPoint(Vector3.Zero());
        collector.model = model;
        collector.transform = model * view * projection;
        collector.viewportSize = viewportSize;
        collector.tileResolution = tileResolution;
        collector.getTexture = getTexture;
        collector.maxDepth = maxDepth;
        collector.maxTexelSize = maxTexelSize;
        GridPosition root = new GridPosition {
            X = 0,
            Y = 0,
            Depth = 0
        };
        Vector3 center = root.GetCenter3D();
        collector.unitScale = (model.TransformPoint(center) - model.TransformPoint(center + new Vector3(1.0, 0.0, 0.0))).Length();
        // The walk starts at the root in Normal mode with no parent texture.
        return collector.Collect(root, CollectMode.Normal, null, bounds);
    }

    private List<CollectedTile> Collect(GridPosition cell, CollectMode mode, TextureLoader parentTexture, BoundingBox3 bounds) {
        // Shallower cells get higher priority. Depth 3 gives 13, or -87 in any mode other than
        // Normal, and children are probed at one less.
        int priority = 16 - cell.Depth;
        if (mode != CollectMode.Normal) {
            priority -= 100;
        }

        List<CollectedTile> list = new List<CollectedTile>();
        float cellSize = (float)cell.GetCellSize();
        // The texel test uses the point of the cell closest to the camera.
        Vector3 nearest = ClampToCell(cell.GetCenter3D(), cellSize, cameraPosition);
        Vector3 projected = transform.TransformPoint(nearest);
        // Projects one texel step (cellSize / tileResolution) along X and along Y from that point.
        // The longer projected step times viewportSize is then compared with maxTexelSize.
        Vector3 projectedX = transform.TransformPoint(nearest + new Vector3(cellSize / tileResolution, 0.0, 0.0));
        Vector3 projectedY = transform.TransformPoint(nearest + new Vector3(0.0, cellSize / tileResolution, 0.0));
        double stepX = (projectedX - projected).Length();
        double stepY = (projectedY - projected).Length();
        // Stops at maxDepth, or once the texel is small enough, but that size test never stops the
        // root (depth 0).
        bool isLeaf = (Math.Max(stepX, stepY) * viewportSize < maxTexelSize && cell.Depth > 0) || cell.Depth >= maxDepth;
        TextureLoader texture = getTexture(cell, priority);
        int missingCount = 0;
        List<GridPosition> visibleChildren = new List<GridPosition>();
        if (!isLeaf) {
            foreach (GridPosition child in cell.GetChildren()) {
                Vector4D childCenter = new Vector4D(child.GetCenter3D(), 1.0);
                float halfSize = (float)child.GetCellSize() / 2f;
                List<Vector4> corners = new List<Vector4>();
                for (int i = 0; i < 4; i++) {
                    // i & 2 and (i + 1) & 2 walk the corners in order: i = 0..3 give (-h, -h),
                    // (-h, +h), (+h, +h), (+h, -h), with w = 1 before transforming.
                    Vector4D corner = childCenter + new Vector4D(((i & 2) - 1) * halfSize, ((i + 1 & 2) - 1) * halfSize, 0.0, 0.0);
                    corners.Add(transform.Transform(corner).ToVector4F());
                }

                if (IsVisible(corners, false)) {
                    // Counts visible children whose texture lookup returns null.
                    if (getTexture(child, priority - 1) == null) {
                        missingCount++;
                    }

                    visibleChildren.Add(child);
                }
            }
        }

        // True in Normal mode when this cell has no texture or no visible child has one. With no
        // visible children, missingCount and Count are both 0, so it is true then as well.
        bool prefetchChildren = mode == CollectMode.Normal && (texture == null || missingCount == visibleChildren.Count);
        // Emits a quad for leaves and for cells whose children are only being prefetched. Prefetch
        // mode never emits.
        if ((isLeaf || prefetchChildren) && mode != CollectMode.Prefetch) {
            CollectedTile tile = null;
            float width = 1f;
            float height = 1f;
            if (texture != null) {
                // Own texture: the UVs cover the whole texture, and the quad's size in cell units
                // is the texture size divided by tileResolution.
                width = texture.GetSize().X / tileResolution;
                height = texture.GetSize().Y / tileResolution;
                tile = new CollectedTile();
                tile.Content = texture;
                tile.UvRect = new Vector4(0f, 0f, 1f, 1f);
            }
            else if (parentTexture != null) {
                // Parent fallback: an odd X or Y picks the upper half of the parent on that axis,
                // at offset 0.5 in parent-cell units. Width is the part of this child that the
                // parent texture covers, and the UVs select it. Example: parentWidth 0.75 with odd
                // X gives width 0.5, left 0.667 and right 1. parentWidth 0.5 with odd X gives left
                // 1, so no tile is made.
                float offsetX = (cell.X & 1) * 0.5f;
                float offsetY = (cell.Y & 1) * 0.5f;
                float parentWidth = parentTexture.GetSize().X / tileResolution;
                float parentHeight = parentTexture.GetSize().Y / tileResolution;
                width = Math.Min(1f, (parentWidth - offsetX) * 2f);
                height = Math.Min(1f, (parentHeight - offsetY) * 2f);
                float left = offsetX / parentWidth;
                float right = (offsetX + width / 2f) / parentWidth;
                float top = offsetY / parentHeight;
                float bottom = (offsetY + height / 2f) / parentHeight;
                if (left < 1f && top < 1f) {
                    CollectedTile parentTile = new CollectedTile();
                    parentTile.Content = parentTexture;
                    parentTile.UvRect = new Vector4(left, top, right, bottom);
                    tile = parentTile;
                }
            }

            if (tile != null) {
                tile.Name = cell.ToString();
                double size = cell.GetCellSize();
                Vector2D lower = cell.GetCorner();
                if (bounds != null) {
                    // Rectangle in grid units from the lower corner, with width and height scaled
                    // by the cell size.
                    Vector2D upper = lower + new Vector2D(width, height) * size;
                    if (lower.X > bounds.Max.X || lower.Y > bounds.Max.Y
                        || upper.X < bounds.Min.X || upper.Y < bounds.Min.Y) {
                        // When the tile lies entirely outside the bounds, this returns at once, so
                        // this cell's visible children are not visited either.
                        return list;
                    }

                    if (lower.X < bounds.Min.X) {
                        // Keeps the part right of Min.X and moves the left UV edge so the right
                        // edge stays fixed. Example: lower 0, upper 4 and Min.X 1 give factor
                        // 0.75, and UV X 0 becomes 0.25.
                        float factor = (float)((upper.X - bounds.Min.X) / (upper.X - lower.X));
                        tile.UvRect.X = tile.UvRect.Z - (tile.UvRect.Z - tile.UvRect.X) * factor;
                        width *= factor;
                    }

                    // upper is left unchanged, so raising lower.X here makes the right-edge factor
                    // below a fraction of the span left after the left clip.
                    lower.X = Math.Max(lower.X, bounds.Min.X);
                    if (upper.X > bounds.Max.X) {
                        float factor = (float)((bounds.Max.X - lower.X) / (upper.X - lower.X));
                        tile.UvRect.Z = tile.UvRect.X + (tile.UvRect.Z - tile.UvRect.X) * factor;
                        width *= factor;
                    }

                    // Same clipping along Y, using the top and bottom UV edges.
                    if (lower.Y < bounds.Min.Y) {
                        float factor = (float)((upper.Y - bounds.Min.Y) / (upper.Y - lower.Y));
                        tile.UvRect.Y = tile.UvRect.W - (tile.UvRect.W - tile.UvRect.Y) * factor;
                        height *= factor;
                    }

                    lower.Y = Math.Max(lower.Y, bounds.Min.Y);
                    if (upper.Y > bounds.Max.Y) {
                        float factor = (float)((bounds.Max.Y - lower.Y) / (upper.Y - lower.Y));
                        tile.UvRect.W = tile.UvRect.Y + (tile.UvRect.W - tile.UvRect.Y) * factor;
                        height *= factor;
                    }
                }

                // Clipping can shrink a side to zero, and such quads are dropped. The transform
                // scales a unit quad to the clipped size in grid units and moves it to the lower
                // corner.
                if (height > 0f && width > 0f) {
                    tile.Transform = CameraBuffer.CreateScale(new Vector34(width * (float)size, height * (float)size, 1f)) * CameraBuffer.CreateTranslation(new Vector34((float)lower.X, (float)lower.Y, 0f));
                    list.Add(tile);
                }
            }
        }

        if (!isLeaf) {
            foreach (GridPosition child in visibleChildren) {
                // Children inherit Prefetch when this cell is drawn in their place, and this
                // cell's mode otherwise. Their fallback is this cell's texture, possibly null, so
                // the fallback reaches only one level up.
                list.AddRange(Collect(child, prefetchChildren ? CollectMode.Prefetch : mode, texture, bounds));
            }
        }

        return list;
    }
}
