using System;
using System.Collections.Generic;
using System.Linq;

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
