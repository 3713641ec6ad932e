/*
 * Holds a shape's model-space bounding box, placement transform and native handle, and decides
 * whether drawing it can be skipped. UpdateBounds must run with the current view matrix before
 * IsVisibleIn or IsVisible, because both read the screen box, center and radius it caches.
 * UpdateClip sets the flag that IsVisible checks first.
 */
using System;
using System.Globalization;
using System.Xml.Linq;

/// <summary>
/// 範囲と視錐台による判定を持つ描画図形の基底クラスです。
/// </summary>
public abstract class ClippedShape : IDisposable
{
    public float width;
    public BoundingBox3 bounds;
    private BoundingBox2 screenBounds;
    private Vector3 center;
    private double radius;
    public ResourceHandle handle;
    public bool isClipped;

    public abstract void ReleaseResources();

    public Matrix4x4 transform = Matrix4x4.Identity();

    internal ClippedShape(XElement element, bool readWidth = true)
    {
        // Both attribute points grow the box, so their order in the element does not matter; the
        // transform then moves the shape to the box's minimum corner.
        this.bounds = new BoundingBox3();
        this.bounds.Expand(Vector2D.Parse(element.Attribute(StringResolver.GetString(1490412566)).Value));
        this.bounds.Expand(Vector2D.Parse(element.Attribute(StringResolver.GetString(1490412586)).Value));
        if (readWidth)
        {
            this.width = float.Parse(element.Attribute(StringResolver.GetString(1490412606)).Value, CultureInfo.InvariantCulture);
        }

        this.transform = Matrix4x4.Translation(new Vector3(this.bounds.Min.X, this.bounds.Min.Y, 0d));
    }

    internal ClippedShape(Vector2D origin, double width)
    {
        this.transform = Matrix4x4.Translation(new Vector3(origin.X, origin.Y, 0d));
        this.width = (float)width;
    }

    public void Dispose()
    {
        // The handle is nulled after disposal so a later Dispose skips it; subclass cleanup runs
        // last.
        this.handle?.Dispose();
        this.handle = null;
        this.ReleaseResources();
    }

    public void UpdateBounds(Matrix4x4 matrix)
    {
        this.screenBounds = new BoundingBox2();
        // All four corners are transformed because under rotation the two diagonal corners alone
        // would not bound the result.
        Vector3 minCorner = matrix.TransformPoint(new Vector3(this.bounds.Min.X, this.bounds.Min.Y, 0d));
        Vector3 maxCorner = matrix.TransformPoint(new Vector3(this.bounds.Max.X, this.bounds.Max.Y, 0d));
        Vector3 upperLeft = matrix.TransformPoint(new Vector3(this.bounds.Min.X, this.bounds.Max.Y, 0d));
        Vector3 lowerRight = matrix.TransformPoint(new Vector3(this.bounds.Max.X, this.bounds.Min.Y, 0d));
        this.screenBounds.Extend(minCorner);
        this.screenBounds.Extend(maxCorner);
        this.screenBounds.Extend(upperLeft);
        this.screenBounds.Extend(lowerRight);
        // For a 2 by 2 box at the origin and an identity matrix, center is (1,1) and radius is
        // half the 2.83 diagonal, about 1.41.
        this.center = (minCorner + maxCorner) * 0.5;
        this.radius = Math.Max((minCorner - maxCorner).Length(), (upperLeft - lowerRight).Length()) * 0.5;
    }

    public bool IsVisibleIn(Frustum frustum)
    {
        // When the sphere misses the frustum this returns true without testing the box; otherwise
        // it returns the negation of the frustum's box test.
        if (!frustum.IntersectsSphere(this.center, this.radius))
        {
            return true;
        }

        return !frustum.IsVisible(this.screenBounds);
    }

    public void UpdateClip(BoundingBox3 clip)
    {
        // Compares the model-space bounds, not the transformed screen box.
        this.isClipped = !this.bounds.Overlaps(clip);
    }

    public bool IsVisible(Frustum frustum)
    {
        if (this.isClipped)
        {
            return true;
        }

        return this.IsVisibleIn(frustum);
    }
}
