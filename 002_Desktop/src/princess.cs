using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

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

public sealed class LogAnalyzer
{
	private bool initialized;

	private bool flushRequested;

	private int rapidCount;

	private readonly double minInterval = 0.03333333333333333;

	private DateTime lastFlush = DateTime.Now;

	private readonly int maxLines = 100;

	private readonly int maxRapidCount = 10;

	private List<string> lines = new List<string>();

	/// <summary>
	/// The text after the resolved prefix is read up to the next double quote. The offset of 9
	/// skips that prefix. If the prefix or the closing quote is missing, the result is empty.
	/// </summary>
	private string ExtractId(string line)
	{
		int index = line.IndexOf(StringResolver.GetString(1490399137));
		if (index == -1)
		{
			return string.Empty;
		}
		string text = line.Substring(index + 9);
		int end = text.IndexOf('"');
		if (end == -1)
		{
			return string.Empty;
		}
		return text.Substring(0, end);
	}

	/// <summary>
	/// This checks one buffered batch and then clears it. Each line is counted under the first
	/// category it matches only, so the order of the checks decides which category a line belongs
	/// to.
	/// </summary>
	private List<string> Analyze()
	{
		int lineCount = this.lines.Count;
		int triggerCount = 0;
		int firstKindCount = 0;
		int secondKindCount = 0;
		int thirdKindCount = 0;
		List<string> ids = new List<string>();
		foreach (string current in this.lines)
		{
			if (current.Contains(StringResolver.GetString(1490367797)))
			{
				ids.Add(this.ExtractId(current));
			}
			else if (current.Contains(StringResolver.GetString(1490367684)))
			{
				triggerCount++;
			}
			else if (current.Contains(StringResolver.GetString(1490367704)))
			{
				secondKindCount++;
			}
			else if (current.Contains(StringResolver.GetString(1490367723)))
			{
				firstKindCount++;
			}
			else if (current.Contains(StringResolver.GetString(1490367712)))
			{
				thirdKindCount++;
			}
		}
		int idCount = ids.Count();
		int duplicateIdCount = ids.GroupBy((string id) => id).Where((IGrouping<string, string> g) => g.Count() > 1).Select((IGrouping<string, string> g) => g.Key).ToList()
			.Count();
		List<string> list = new List<string>();
		if (lineCount > this.maxLines)
		{
			list.Add(string.Format(StringResolver.GetString(1490367619), this.maxLines, lineCount));
		}
		// A batch that contains a trigger and arrives within minInterval seconds (1/30 s) of the
		// last flush extends the run. Any other batch resets the run to 0, so the warning needs
		// maxRapidCount consecutive fast batches.
		if (triggerCount > 0 && (DateTime.Now - this.lastFlush).TotalSeconds < this.minInterval)
		{
			this.rapidCount++;
		}
		else
		{
			this.rapidCount = 0;
		}
		if (this.rapidCount >= this.maxRapidCount)
		{
			list.Add(string.Format(StringResolver.GetString(1490367555), this.rapidCount));
		}
		if (firstKindCount > 0 && secondKindCount > 0)
		{
			list.Add(StringResolver.GetString(1490367612));
		}
		if (firstKindCount > 0 && idCount > 0)
		{
			list.Add(StringResolver.GetString(1490367532));
		}
		if (secondKindCount > 0 && idCount > 0)
		{
			list.Add(StringResolver.GetString(1490368473));
		}
		if (firstKindCount > 1)
		{
			list.Add(string.Format(StringResolver.GetString(1490368388), firstKindCount));
		}
		if (secondKindCount > 1)
		{
			list.Add(string.Format(StringResolver.GetString(1490368438), secondKindCount));
		}
		if (duplicateIdCount > 1)
		{
			list.Add(string.Format(StringResolver.GetString(1490368358), idCount));
		}
		if (thirdKindCount > 1)
		{
			list.Add(string.Format(StringResolver.GetString(1490368197), thirdKindCount));
		}
		// The flag is cleared here, so the next flush needs a new flush line.
		this.flushRequested = false;
		this.lines.Clear();
		return list;
	}

	/// <summary>
	/// Matching is done on the lower-cased line, so the resolved keywords must be lower-case to
	/// match. The lower-cased text is also what gets buffered.
	/// </summary>
	public List<string> Process(string line)
	{
		List<string> list = new List<string>();
		string text = line.ToLower();
		if (text.Contains(StringResolver.GetString(1490368133)))
		{
			this.initialized = true;
		}
		if (text.Contains(StringResolver.GetString(1490368144)))
		{
			this.flushRequested = true;
		}
		if (text.Contains(StringResolver.GetString(1490368161)) && !this.initialized)
		{
			list.Add(StringResolver.GetString(1490368176));
		}
		// The line that triggers the flush is analysed along with the buffered lines but is not
		// itself added to the batch.
		if (this.flushRequested)
		{
			list.AddRange(this.Analyze());
			// The timestamp is taken after Analyze, so the next batch's interval is measured from
			// the end of this flush.
			this.lastFlush = DateTime.Now;
		}
		else
		{
			this.lines.Add(text);
		}
		return list;
	}

	public static void Record(double x, double y, DebugOverlay overlay)
	{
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

public sealed class Catalog
{
	private static readonly Dictionary<string, OverlayBatch> batches = new Dictionary<string, OverlayBatch>();

	private static HashSet<string> keys = new HashSet<string>();

	/// <summary>
	/// A new empty list is returned on every call; the static fields are not read.
	/// </summary>
	public static IEnumerable<OverlayBatch> GetItems()
	{
		return new List<OverlayBatch>();
	}

	public struct Quad
	{
		public Vector34 First;

		public Vector34 Second;

		public Vector34 Third;

		public Vector34 Fourth;
	}
}
