/*
 * Reads delimited text records from a TextReader into a caller-supplied list of strings, one
 * ReadRecord call per record. ReadRecord handles empty lines according to ReadMode, then parses
 * each field as quoted or unquoted. Both field readers advance the shared line and position
 * cursor. A quoted field may pull further lines from the reader, joined with Environment.NewLine.
 * Dispose closes the reader.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class CsvReader : CharBuffer, IDisposable
{
	private TextReader reader;
	private string line;
	private int position;
	private ReadMode mode;

	public CsvReader(TextReader reader, ReadMode mode = ReadMode.AllowEmptyLineAsNoField)
	{
		this.reader = reader;
		this.mode = mode;
	}

	public CsvReader(string path, ReadMode mode = ReadMode.AllowEmptyLineAsNoField)
	{
		this.reader = new StreamReader(path);
		this.mode = mode;
	}

	/// <summary>
	/// The caller's list is reused: entries are overwritten in place and surplus ones trimmed, so
	/// after true it holds exactly this record; false means input ended, or an empty line was met
	/// under StopAtEmptyLine.
	/// </summary>
	public bool ReadRecord(List<string> fields)
	{
		if (fields == null)
		{
			throw new ArgumentNullException(StringResolver.GetString(1490408215));
		}

		while (true)
		{
			this.line = this.reader.ReadLine();
			this.position = 0;
			if (this.line == null)
			{
				return false;
			}

			if (this.line.Length != 0)
			{
				break;
			}

			// Only empty lines reach here; AllowEmptyLineAsNoField reports them as a record with
			// zero fields.
			switch (this.mode)
			{
				case ReadMode.AllowEmptyLineAsNoField:
					fields.Clear();
					return true;
				case ReadMode.IgnoreEmptyLines:
					continue;
				case ReadMode.StopAtEmptyLine:
					return false;
			}

			break;
		}

		int count = 0;
		string item;
		while (true)
		{
			if (this.position < this.line.Length && this.line[this.position] == this.ReadSecond())
			{
				item = ReadQuotedField();
			}
			else
			{
				item = ReadNonQuotedField();
			}

			if (count < fields.Count)
			{
				fields[count] = item;
			}
			else
			{
				fields.Add(item);
			}

			count++;
			// A null line means a quoted field ran to end of input; otherwise position rests on a
			// field end character that is stepped over, so a line ending in that character yields
			// a final empty field.
			if (this.line == null || this.position == this.line.Length)
			{
				break;
			}

			this.position++;
		}

		if (count < fields.Count)
		{
			fields.RemoveRange(count, fields.Count - count);
		}

		return true;
	}

	private string ReadQuotedField()
	{
		this.position++;
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		while (true)
		{
			// The line ended inside quotes, so the field continues on the next line; at end of
			// input the text gathered so far is returned.
			if (this.position == this.line.Length)
			{
				this.line = this.reader.ReadLine();
				this.position = 0;
				if (this.line == null)
				{
					return stringBuilder.ToString();
				}

				stringBuilder.Append(Environment.NewLine);
				continue;
			}

			// A doubled ReadSecond character adds one literal copy, while a single one closes the
			// quoted part.
			if (this.line[this.position] == this.ReadSecond())
			{
				int next = this.position + 1;
				if (next >= this.line.Length || this.line[next] != this.ReadSecond())
				{
					break;
				}

				this.position++;
			}

			stringBuilder.Append(this.line[this.position++]);
		}

		// Skips the closing character and appends any text up to the next field end to this field.
		if (this.position < this.line.Length)
		{
			this.position++;
			stringBuilder.Append(ReadNonQuotedField());
		}

		return stringBuilder.ToString();
	}

	private string ReadNonQuotedField()
	{
		int start = this.position;
		// Without a ReadFirst character the field runs to the line end.
		this.position = this.line.IndexOf(this.ReadFirst(), this.position);
		if (this.position == -1)
		{
			this.position = this.line.Length;
		}

		if (this.position > start)
		{
			return this.line.Substring(start, this.position - start);
		}

		return string.Empty;
	}

	public void Dispose()
	{
		this.reader.Dispose();
	}
}
