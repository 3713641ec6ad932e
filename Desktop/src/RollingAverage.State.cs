using System;
using System.Collections.Generic;

/// <summary>
/// The buffer RollingAverage averages over: the kept positions with the time each was added, the
/// most it keeps, and the current mean.
/// </summary>
internal sealed partial class RollingAverage
{
    private List<GeoPoint2> _positions;
    private List<DateTime> _timestamps = new List<DateTime>();
    private int _capacity;
    private GeoPoint2 _average;

    /// <summary>
    /// The newest kept position.
    /// </summary>
    public override GeoPoint2 GetPrimary()
    {
        return _positions[_positions.Count - 1];
    }
}
