using System;
using System.Collections.Generic;
using System.IO;

internal sealed class CsvLineWriter : CharBuffer, IDisposable
{
    private readonly TextWriter writer;
    private string quote;
    private string escapedQuote;
    private string quotedFormat;

    public CsvLineWriter(TextWriter writer)
    {
        this.writer = writer;
    }

    public CsvLineWriter(string path)
    {
        writer = new StreamWriter(path);
    }

    public void WriteFields(IEnumerable<string> fields)
    {
        if (fields == null)
        {
            throw new ArgumentNullException(StringResolver.GetString(1490408236));
        }

        // The quote-derived strings are rebuilt only when the quote character from ReadSecond
        // changes.
        if (quote == null || quote[0] != ReadSecond())
        {
            quote = string.Format(StringResolver.GetString(1490417600), ReadSecond());
            escapedQuote = string.Format(StringResolver.GetString(1490408225), ReadSecond());
            quotedFormat = string.Format(StringResolver.GetString(1490408244), ReadSecond());
        }

        bool first = true;
        foreach (string field in fields)
        {
            if (!first)
            {
                writer.Write(ReadFirst());
            }

            first = false;
            // Fields that contain none of the special characters are written as they are. All
            // others are wrapped using quotedFormat, with embedded quotes escaped. A null field
            // throws.
            if (field.IndexOfAny(Chars) == -1)
            {
                writer.Write(field);
            }
            else
            {
                writer.Write(quotedFormat, field.Replace(quote, escapedQuote));
            }
        }

        writer.WriteLine();
    }

    public void Dispose()
    {
        writer.Dispose();
    }
}
