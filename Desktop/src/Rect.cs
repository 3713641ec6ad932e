using System;

internal struct Rect
{
	public double Left;
	public double Top;
	public double Right;
	public double Bottom;

	public Rect(double left, double top, double right, double bottom)
	{
		Left = left;
		Top = top;
		Right = right;
		Bottom = bottom;
	}

	public Rect(Rect other)
	{
		Left = other.Left;
		Top = other.Top;
		Right = other.Right;
		Bottom = other.Bottom;
	}

	/// <summary>
	/// With zero set to false, the rectangle is inverted, with Left and Top at MaxValue. Any
	/// min/max union with a real rectangle then replaces every edge, and IsEmpty reports true until
	/// that happens.
	/// </summary>
	public Rect(bool zero)
	{
		if (zero)
		{
			Left = 0.0;
			Top = 0.0;
			Right = 0.0;
			Bottom = 0.0;
			return;
		}
		Left = double.MaxValue;
		Top = double.MaxValue;
		Right = double.MinValue;
		Bottom = double.MinValue;
	}

	public readonly double Width()
	{
		return Right - Left;
	}

	public void SetWidth(double value)
	{
		Right = Left + value;
	}

	public readonly double Height()
	{
		return Bottom - Top;
	}

	public void SetHeight(double value)
	{
		Bottom = Top + value;
	}

	public readonly bool IsEmpty()
	{
		if (Bottom <= Top)
		{
			return true;
		}
		return Right <= Left;
	}

	public readonly DoubleVector Center()
	{
		double x = (Left + Right) / 2.0;
		return new DoubleVector(x, (Top + Bottom) / 2.0);
	}

	/// <summary>
	/// The bounds are strict, so points on an edge are outside. NaN coordinates also fail every
	/// comparison and return false.
	/// </summary>
	public readonly bool ContainsPoint(DoubleVector point)
	{
		if (!(point.X > Left))
		{
			return false;
		}
		if (!(point.X < Right))
		{
			return false;
		}
		if (point.Y > Top)
		{
			return point.Y < Bottom;
		}
		return false;
	}

	/// <summary>
	/// The bounds are inclusive, so a rectangle contains itself.
	/// </summary>
	public readonly bool ContainsRect(Rect other)
	{
		if (!(other.Left >= Left))
		{
			return false;
		}
		if (!(other.Right <= Right))
		{
			return false;
		}
		if (other.Top >= Top)
		{
			return other.Bottom <= Bottom;
		}
		return false;
	}

	/// <summary>
	/// Rectangles that only touch, for example one with Right 5 and another with Left 5, do not
	/// intersect because the comparison is strict.
	/// </summary>
	public readonly bool Intersects(Rect other)
	{
		double left = Math.Max(Left, other.Left);
		if (!(left < Math.Min(Right, other.Right)))
		{
			return false;
		}
		return Math.Max(Top, other.Top) < Math.Min(Bottom, other.Bottom);
	}

	/// <summary>
	/// Corners are added clockwise in screen coordinates, starting at the top-left.
	/// </summary>
	public readonly Line2 ToPolygon()
	{
		Line2 polygon = new Line2(4);
		polygon.Add(new DoubleVector(Left, Top));
		polygon.Add(new DoubleVector(Right, Top));
		polygon.Add(new DoubleVector(Right, Bottom));
		polygon.Add(new DoubleVector(Left, Bottom));
		return polygon;
	}
}
