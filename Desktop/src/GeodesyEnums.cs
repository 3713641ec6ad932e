/// <summary>
/// Prime meridians MeridianLocation knows by name, code and longitude.
/// </summary>
internal enum Meridian
{
    Greenwich,
    Lisbon,
    Paris,
    Bogota,
    Madrid,
    Rome,
    Bern,
    Jakarta,
    Ferro,
    Brussels,
    Stockholm,
    Athens,
    Oslo
}

/// <summary>
/// How a datum reaches WGS 1984, under the names SectionHeader, GeoTransformMath and
/// ProjectionParameters use: three or seven parameters, grid files, or WGS 1984 itself.
/// </summary>
internal enum ParamKind2
{
    Unspecified,
    Offset,
    Transform,
    Matrix,
    Identity,
    None,
    ThreeParameter = Offset,
    SevenParameter = Transform,
    GridShift = Matrix,
    GridFile = Matrix
}

/// <summary>
/// Variant of the Mercator projection; nothing in a definition text selects Unsupported.
/// </summary>
internal enum ProjectionMode
{
    Default,
    Unsupported
}

/// <summary>
/// Marks the parts of a coordinate system that carry their own text form.
/// </summary>
internal interface ILocatable
{
}
