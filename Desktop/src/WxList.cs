/*
 * A list of LongPoint values whose string form joins every item with a separator from
 * StringResolver.
 */
using System.Collections.Generic;

[Encoding(1)]
[Layout(0)]
internal sealed class WxList : List<LongPoint>
{
    public WxList() { }

    public WxList(int capacity) : base(capacity) { }

    public override string ToString()
    {
        return string.Join(StringResolver.GetString(1490417470), this);
    }
}
