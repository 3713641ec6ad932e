using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

internal sealed class LayoutSettings
{
	private double startX;

	private double startY;

	private double endX;

	private double endY;

	private double offsetX;

	private double offsetY;

	private double angle;

	private double radius;

	private bool isVisible;

	private double opacity;

	private string name;

	private string tag;

	private DisplayMode mode;

	private long? limit;

	public double GetStartX()
	{
		return startX;
	}

	public void SetStartX(double value)
	{
		startX = value;
	}

	public double GetStartY()
	{
		return startY;
	}

	public void SetStartY(double value)
	{
		startY = value;
	}

	public double GetEndX()
	{
		return endX;
	}

	public void SetEndX(double value)
	{
		endX = value;
	}

	public double GetEndY()
	{
		return endY;
	}

	public void SetEndY(double value)
	{
		endY = value;
	}

	public double GetOffsetX()
	{
		return offsetX;
	}

	public void SetOffsetX(double value)
	{
		offsetX = value;
	}

	public double GetOffsetY()
	{
		return offsetY;
	}

	public void SetOffsetY(double value)
	{
		offsetY = value;
	}

	public double GetAngle()
	{
		return angle;
	}

	public void SetAngle(double value)
	{
		angle = value;
	}

	public double GetRadius()
	{
		return radius;
	}

	public void SetRadius(double value)
	{
		radius = value;
	}

	public bool GetIsVisible()
	{
		return isVisible;
	}

	public void SetIsVisible(bool value)
	{
		isVisible = value;
	}

	public double GetOpacity()
	{
		return opacity;
	}

	public void SetOpacity(double value)
	{
		opacity = value;
	}

	public string GetName()
	{
		return name;
	}

	public void SetName(string value)
	{
		name = value;
	}

	public string GetTag()
	{
		return tag;
	}

	public void SetTag(string value)
	{
		tag = value;
	}

	public DisplayMode GetMode()
	{
		return mode;
	}

	public void SetMode(DisplayMode value)
	{
		mode = value;
	}

	public long? GetLimit()
	{
		return limit;
	}

	public void SetLimit(long? value)
	{
		limit = value;
	}

	public LayoutSettings(string name, string tag)
	{
		SetName(name);
		SetTag(tag);
	}

	public LayoutSettings(string xml, out bool isInvalid)
	{
		// Only the exact empty string is caught here; malformed or null XML throws from Parse.
		if (xml == string.Empty)
		{
			isInvalid = true;
			return;
		}
		System.Xml.Linq.XElement xelement = System.Xml.Linq.XElement.Parse(xml).Element(StringResolver.GetString(1490408010));
		if (xelement == null)
		{
			isInvalid = true;
			return;
		}
		// A missing version attribute throws here rather than marking the input invalid. A version
		// below 2 reads no fields, so name stays null and the result is flagged invalid.
		int version = int.Parse(xelement.Attribute(StringResolver.GetString(1490408025)).Value);
		// Fields are filled by cumulative version steps: a version 3 document runs the version 2
		// block and then the version 3 block, so later blocks override the defaults set earlier.
		if (version >= 2)
		{
			this.SetStartX(ParseDouble((xelement.Attribute(StringResolver.GetString(1490408040)) == null) ? null : xelement.Attribute(StringResolver.GetString(1490408040)).Value));
			this.SetStartY(ParseDouble((xelement.Attribute(StringResolver.GetString(1490408062)) == null) ? null : xelement.Attribute(StringResolver.GetString(1490408062)).Value));
			this.SetEndX(ParseDouble((xelement.Attribute(StringResolver.GetString(1490408051)) == null) ? null : xelement.Attribute(StringResolver.GetString(1490408051)).Value));
			this.SetEndY(ParseDouble((xelement.Attribute(StringResolver.GetString(1490407942)) == null) ? null : xelement.Attribute(StringResolver.GetString(1490407942)).Value));
			this.SetOffsetX(ParseDouble((xelement.Attribute(StringResolver.GetString(1490407961)) == null) ? null : xelement.Attribute(StringResolver.GetString(1490407961)).Value));
			this.SetAngle(ParseDouble((xelement.Attribute(StringResolver.GetString(1490407981)) == null) ? null : xelement.Attribute(StringResolver.GetString(1490407981)).Value));
			this.SetOffsetY(ParseDouble((xelement.Attribute(StringResolver.GetString(1490407999)) == null) ? null : xelement.Attribute(StringResolver.GetString(1490407999)).Value));
			this.SetTag((xelement.Attribute(StringResolver.GetString(1490407985)) == null) ? null : xelement.Attribute(StringResolver.GetString(1490407985)).Value);
			this.SetName((xelement.Attribute(StringResolver.GetString(1490410968)) == null) ? null : xelement.Attribute(StringResolver.GetString(1490410968)).Value);
			// These defaults stand for the fields that only version 3 and later carry; a version 2
			// document keeps radius 1.0, hidden, zero opacity and the default mode.
			this.SetRadius(1.0);
			this.SetIsVisible(false);
			this.SetOpacity(0.0);
			this.SetMode(default(DisplayMode));
		}
		if (version >= 3)
		{
			this.SetRadius(ParseDouble((xelement.Attribute(StringResolver.GetString(1490412606)) == null) ? null : xelement.Attribute(StringResolver.GetString(1490412606)).Value));
			this.SetIsVisible(ParseBool((xelement.Attribute(StringResolver.GetString(1490411005)) == null) ? null : xelement.Attribute(StringResolver.GetString(1490411005)).Value));
			this.SetOpacity(ParseDouble((xelement.Attribute(StringResolver.GetString(1490410892)) == null) ? null : xelement.Attribute(StringResolver.GetString(1490410892)).Value));
			this.SetMode((DisplayMode)ParseInt((xelement.Attribute(StringResolver.GetString(1490410909)) == null) ? null : xelement.Attribute(StringResolver.GetString(1490410909)).Value));
		}
		if (version >= 4)
		{
			this.SetLimit(ParseLong((xelement.Attribute(StringResolver.GetString(1490410925)) == null) ? null : xelement.Attribute(StringResolver.GetString(1490410925)).Value));
		}
		// The resolved marker string means "no value" in the XML, so tag and name are normalised
		// to null after parsing.
		if (this.GetTag() == StringResolver.GetString(1490410928))
		{
			this.SetTag(null);
		}
		if (this.GetName() == StringResolver.GetString(1490410928))
		{
			this.SetName(null);
		}
		// Only a missing name makes the settings invalid; every other field falls back to zero,
		// false or null.
		isInvalid = (this.GetName() == null);
	}

	public Vector2D GetStartPoint()
	{
		double x = this.GetStartX();
		return new Vector2D(x, this.GetStartY());
	}

	public Vector2D GetEndPoint()
	{
		double x = this.GetEndX();
		return new Vector2D(x, this.GetEndY());
	}

	public Vector2D GetOffsetPoint()
	{
		double x = this.GetAngle();
		return new Vector2D(x, this.GetOffsetY());
	}

	/// <summary>
	/// A non-null tag alone counts as a value; otherwise EndX, EndY and StartX must all be
	/// non-zero.
	/// </summary>
	public bool HasValue()
	{
		if (this.GetTag() != null)
		{
			return true;
		}
		if (this.GetEndX() == 0.0)
		{
			return false;
		}
		if (this.GetEndY() == 0.0)
		{
			return false;
		}
		return this.GetStartX() != 0.0;
	}

	public bool HasNoName()
	{
		return string.IsNullOrEmpty(this.GetName());
	}

	/// <summary>
	/// Missing, empty or marker values map to 0, so an absent mode attribute becomes the first
	/// DisplayMode value.
	/// </summary>
	private static int ParseInt(string value)
	{
		if (string.IsNullOrEmpty(value) || value == StringResolver.GetString(1490410928))
		{
			return 0;
		}
		return int.Parse(value);
	}

	/// <summary>
	/// Invariant culture is used so that "1.5" parses the same whatever the machine's regional
	/// settings are.
	/// </summary>
	private static double ParseDouble(string value)
	{
		if (string.IsNullOrEmpty(value) || value == StringResolver.GetString(1490410928))
		{
			return 0.0;
		}
		return double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
	}

	private static bool ParseBool(string value)
	{
		if (string.IsNullOrEmpty(value) || value == StringResolver.GetString(1490410928))
		{
			return false;
		}
		return bool.Parse(value);
	}

	/// <summary>
	/// Unlike the other parsers, an absent value stays null here, so "no limit" can be told apart
	/// from a limit of 0.
	/// </summary>
	private static long? ParseLong(string value)
	{
		if (string.IsNullOrEmpty(value) || value == StringResolver.GetString(1490410928))
		{
			return null;
		}
		return new long?(long.Parse(value));
	}
}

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

internal partial class TreeNode : TreeNode2
{
	private WxList payload;

	public WxList GetPayload()
	{
		return this.payload;
	}

	private void SetPayload(WxList value)
	{
		this.payload = value;
	}

	/// <summary>
	/// Each call creates a new child that holds the given list and returns it, so the caller can go
	/// on building beneath the child.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public override TreeNode2 Visit(WxList list)
	{
		TreeNode2 node = new TreeNode(this);
		(node as TreeNode).SetPayload(list);
		this.children.Add(node);
		return node;
	}

	/// <summary>
	/// The index must lie in [0, Count). Out-of-range values throw InvalidOperationException, not
	/// ArgumentOutOfRangeException.
	/// </summary>
	public new TreeNode this[int index]
	{
		get
		{
			if (index < 0 || index >= this.children.Count)
			{
				throw new InvalidOperationException();
			}
			return (TreeNode)this.children[index];
		}
	}

	public TreeNode GetAt(int index)
	{
		if (index < 0 || index >= this.children.Count)
		{
			throw new InvalidOperationException();
		}
		return (TreeNode)this.children[index];
	}

	/// <summary>
	/// The sum is recursive over the whole subtree. A node with no payload adds 0, and the
	/// recursion depth follows the tree depth.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public double SumValues()
	{
		double sum = (this.GetPayload() == null) ? 0.0 : Metrics.GetValue(this.GetPayload());
		foreach (TreeNode child in this.children)
		{
			sum += child.SumValues();
		}
		return sum;
	}
}

