/*
 * List of WxList entries that prints as one entry per line.
 */
using System;
using System.Collections.Generic;

internal sealed class LineList : List<WxList>
{
    public override string ToString()
    {
        return string.Join(Environment.NewLine, this);
    }
}
