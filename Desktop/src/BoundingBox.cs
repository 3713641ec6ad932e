using System;

internal struct BoundingBox
{
    public long minX;
    public long minY;
    public long maxX;
    public long maxY;

    public BoundingBox(long minX, long minY, long maxX, long maxY)
    {
        this.minX = minX;
        this.minY = minY;
        this.maxX = maxX;
        this.maxY = maxY;
    }

    /// <summary>
    /// Passing false builds an inverted box (min at MaxValue, max at MinValue) so that the first
    /// coordinates merged in become the bounds; IsValid reports false until minX changes.
    /// </summary>
    public BoundingBox(bool setToZero)
    {
        if (setToZero)
        {
            this.minX = 0;
            this.minY = 0;
            this.maxX = 0;
            this.maxY = 0;
        }
        else
        {
            this.minX = long.MaxValue;
            this.minY = long.MaxValue;
            this.maxX = long.MinValue;
            this.maxY = long.MinValue;
        }
    }

    public BoundingBox(BoundingBox rect)
    {
        this.minX = rect.minX;
        this.minY = rect.minY;
        this.maxX = rect.maxX;
        this.maxY = rect.maxY;
    }

    /// <summary>
    /// The horizontal span of the rectangle.
    /// </summary>
    [Diagnostic]
    public long Width()
    {
        return maxX - minX;
    }

    public void SetWidth(long width)
    {
        maxX = minX + width;
    }

    /// <summary>
    /// The vertical span of the rectangle.
    /// </summary>
    [Diagnostic]
    public long Height()
    {
        return maxY - minY;
    }

    public void SetHeight(long height)
    {
        maxY = minY + height;
    }

    /// <summary>
    /// Whether the rectangle has no area.
    /// </summary>
    [Diagnostic]
    public bool IsEmpty()
    {
        // Zero or negative span on either axis counts as empty, including the inverted starting
        // box.
        if (maxY <= minY)
            return true;
        return maxX <= minX;
    }

    /// <summary>
    /// Whether the rectangle has been given coordinates.
    /// </summary>
    [Diagnostic]
    public bool IsValid()
    {
        // Only minX is checked; the inverted box is the one case expected to leave it at MaxValue.
        return minX < long.MaxValue;
    }

    /// <summary>
    /// Gets the center of the rectangle.
    /// </summary>
    [Diagnostic]
    public LongPoint Center()
    {
        // Integer division truncates toward zero, so a box from -3 to 0 centres at -1, not -2.
        var rect = new LongPoint(
            (minX + maxX) / 2,
            (minY + maxY) / 2);
        return rect;
    }

    /// <summary>
    /// Checks whether a point is within this rectangle.
    /// </summary>
    [Diagnostic]
    public bool Contains(LongPoint point)
    {
        // Edges are exclusive here: a point lying on the border is not contained.
        if (point.X > minX)
            if (point.X < maxX)
                if (point.Y > minY)
                    return point.Y < maxY;
        return false;
    }

    /// <summary>
    /// Checks whether a rectangle's area fits within this rectangle.
    /// </summary>
    [Diagnostic]
    public bool Contains(BoundingBox rect)
    {
        // Unlike the point test, edges are inclusive, so a box contains itself.
        if (rect.minX >= minX)
            if (rect.maxX <= maxX)
                if (rect.minY >= minY)
                    return rect.maxY <= maxY;
        return false;
    }

    /// <summary>
    /// Checks whether rectangles intersect.
    /// </summary>
    [Diagnostic]
    public bool Intersects(BoundingBox rect)
    {
        //does this rectangle intersect another rectangle
        if (Math.Max(minX, rect.minX) <= Math.Min(maxX, rect.maxX))
            return Math.Max(minY, rect.minY) <= Math.Min(maxY, rect.maxY);

        // Touching edges count as intersecting because the comparisons use less-or-equal.
        return false;
    }

    /// <summary>
    /// Gets the corners of the rectangle.
    /// </summary>
    [Diagnostic]
    public WxList ToPoints()
    {
        // Corners are listed in order: min-min, max-min, max-max, min-max.
        var cr = new WxList(4);
        cr.Add(new LongPoint(minX, minY));
        cr.Add(new LongPoint(maxX, minY));
        cr.Add(new LongPoint(maxX, maxY));
        cr.Add(new LongPoint(minX, maxY));
        return cr;
    }
}
