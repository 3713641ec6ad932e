/*
 * A list of DoubleVector values that can join one chosen column of every vector into one string.
 */
using System.Collections.Generic;

public sealed class Line2 : List<DoubleVector>
{
    public Line2() { }

    public Line2(int capacity) : base(capacity) { }

    public string JoinColumn(int column)
    {
        return string.Join(StringResolver.GetString(1490417470), ConvertAll((DoubleVector vector) => vector.Describe(column)));
    }
}
