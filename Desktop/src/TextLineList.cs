/*
 * A list of Line2 rows joined by newlines, with each row rendered by JoinColumn(Format).
 */
using System;

public sealed class TextLineList : System.Collections.Generic.List<Line2>
{
    public string JoinLines(int Format)
    {
        return string.Join(Environment.NewLine, ConvertAll(Line => Line.JoinColumn(Format)));
    }
}
