/// <summary>
/// Which winding numbers Graph.Solve counts as inside the polygon.
/// </summary>
internal enum Options
{
    EvenOdd,
    NonZero,
    Positive,
    Negative,
    AbsGeqTwo
}

/// <summary>
/// How Graph.AddNodes takes a contour's direction: Default keeps it as given.
/// </summary>
internal enum Mode
{
    Default
}

/// <summary>
/// What Graph.Solve puts out besides its polygons: None, nothing else.
/// </summary>
internal enum ExecutionFlags
{
    None
}
