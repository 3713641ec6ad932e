using System.Collections.Generic;

/// <summary>
/// Single-point forms of ProjectAll and UnprojectAll.
/// </summary>
internal sealed partial class CoordinateConverter
{
    /// <summary>
    /// Transform from lat/lon (X latitude, Y longitude) to 3D cartesian.
    /// </summary>
    public Vector3 Project(Vector2D latLon)
    {
        return ProjectAll(new List<Vector2D> { latLon })[0];
    }

    /// <summary>
    /// Transform from 3D cartesian to lat/lon.
    /// </summary>
    public Vector2D Unproject(Vector3 position)
    {
        return UnprojectAll(new List<Vector3> { position })[0];
    }
}
