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
		double x = this.GetOffsetX();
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

