/*
 * Parses and builds a comma-separated sentence that carries three header integers followed by
 * groups of four fields, each group becoming one Filter2. Sentences received as text are split by
 * the base class and read by ParseFields. Outgoing sentences are built from values, then reparsed
 * and checksummed. SplitIntoPages spreads a filter list over sentences of at most four groups
 * each.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal sealed class ArrayLine : EventPayload, IRecordSet
{
	private IList<Filter2> items;

	private int major;

	private int minor;

	private int patch;

	public ArrayLine(string sentence)
		: base(sentence)
	{
		ParseFields();
	}

	internal ArrayLine(string talker, string sentenceId, string[] fields, string checksum)
		: base(talker, sentenceId, fields, checksum)
	{
		ParseFields();
	}

	/// <summary>
	/// Builds the text from the values, then runs ParseFields on it so the stored items match
	/// exactly what was written. The checksum is appended last, once the text is final.
	/// </summary>
	public ArrayLine(int major, int minor, int patch, IList<Filter2> items)
	{
		SetMajor(major);
		SetMinor(minor);
		SetPatch(patch);
		SetItems(items);
		StringBuilder builder = new StringBuilder(128);
		builder.Append(StringResolver.GetString(1490343744));
		builder.Append(',');
		builder.Append(GetMajor());
		builder.Append(',');
		builder.Append(GetMinor());
		builder.Append(',');
		builder.Append(GetPatch());
		int index = 0;
		int count = GetItems().Count;
		while (index < count)
		{
			Filter2 item = GetItems()[index];
			builder.Append(',');
			builder.Append(item.zip.ToString(StringResolver.GetString(1490343912), Culture));
			builder.Append(',');
			builder.Append(item.ElevationAngle.ToString(StringResolver.GetString(1490343763), Culture));
			builder.Append(',');
			builder.Append(item.Azimuth.ToString(StringResolver.GetString(1490343786), Culture));
			builder.Append(',');
			builder.Append(item.SignalToNoise.GetValue().ToString(StringResolver.GetString(1490343912), Culture));
			index++;
		}
		SetSentence(builder.ToString());
		ParseFields();
		AppendChecksum();
	}

	/// <summary>
	/// An empty header field keeps the current value. A group with an empty first field is skipped,
	/// and a group that is cut short takes defaults for its missing fields.
	/// </summary>
	private void ParseFields()
	{
		string[] array = GetFields();
		int num = array.Length;
		if (num > 0 && array[0].Length != 0)
		{
			SetMajor(int.Parse(array[0], Culture));
		}
		if (num > 1 && array[1].Length != 0)
		{
			SetMinor(int.Parse(array[1], Culture));
		}
		if (num > 2 && array[2].Length != 0)
		{
			SetPatch(int.Parse(array[2], Culture));
		}
		SetItems(new List<Filter2>());
		for (int i = 0; i < 6; i++)
		{
			// Groups start at fields 3, 7, 11 and so on. With 13 fields the third group starts at
			// 11 and has only fields 11 and 12, so its last value falls back to Range.Minimum.
			int offset = i * 4 + 3;
			if (offset > num - 1)
			{
				break;
			}
			if (array[offset].Length != 0)
			{
				int zip = int.Parse(array[offset], Culture);
				Elevation elevation = ((num <= offset + 1 || array[offset + 1].Length == 0) ? Elevation.Default : Elevation.rsh(array[offset + 1], Culture));
				Altitude2 altitude = ((num <= offset + 2 || array[offset + 2].Length == 0) ? Altitude2.North : Altitude2.jhu(array[offset + 2], Culture));
				Range range = ((num <= offset + 3 || array[offset + 3].Length == 0) ? Range.Minimum : Range.Parse(array[offset + 3], Culture));
				GetItems().Add(new Filter2(zip, altitude, elevation, range, false));
			}
		}
	}

	/// <summary>
	/// Each page's header holds the page count, the 1-based page number and the total filter count.
	/// For example, 10 filters give 3 pages, with the last page holding indices 8 and 9; an empty
	/// list gives no pages.
	/// </summary>
	public static IList<ArrayLine> SplitIntoPages(IList<Filter2> filters)
	{
		int num = (int)Math.Ceiling((double)filters.Count / 4.0);
		IList<ArrayLine> list = new List<ArrayLine>(num);
		for (int i = 1; i <= num; i++)
		{
			List<Filter2> list2 = new List<Filter2>();
			for (int j = 0; j < 4; j++)
			{
				int num2 = (i - 1) * 4 + j;
				if (num2 >= filters.Count)
				{
					break;
				}
				list2.Add(filters[num2]);
			}
			list.Add(new ArrayLine(num, i, filters.Count, list2));
		}
		return list;
	}

	public IList<Filter2> GetItems()
	{
		return items;
	}

	private void SetItems(IList<Filter2> value)
	{
		items = value;
	}

	public int GetMajor()
	{
		return major;
	}

	private void SetMajor(int value)
	{
		major = value;
	}

	public int GetMinor()
	{
		return minor;
	}

	private void SetMinor(int value)
	{
		minor = value;
	}

	public int GetPatch()
	{
		return patch;
	}

	private void SetPatch(int value)
	{
		patch = value;
	}
}
