/*
 * Reprojects batches of points from one coordinate system handle to another, editing the arrays in
 * place over the point range [startIndex, endIndex). Each point is stored as an x,y pair in one
 * array, with an optional height in a second array. Transform drives the pipeline: it brings
 * source values to geographic radians (ToGeographic, or an earth-centred conversion), adds the
 * source prime meridian and shifts datums, either through ShiftDatum or a supplied object. It then
 * removes the target prime meridian and finishes with FromGeographic or an earth-centred
 * conversion. ShiftDatum uses ApplyDatumParameters and RemoveDatumParameters on earth-centred
 * values, and TransformGeoTransform reuses the whole pipeline to move a six-value affine raster
 * transform by carrying three corners through it.
 */
using System;

internal static class GeoTransformMath
{
    /// <summary>
    /// The six values map a column and row to x = gt[0] + col*gt[1] + row*gt[2] and y = gt[3] +
    /// col*gt[4] + row*gt[5]; the three corners built below are the origin, the point `columns`
    /// along, and the point `rows` down.
    /// </summary>
    public static double[] TransformGeoTransform(double[] geoTransform, double rows, double columns, ResourceHandle2 source, ResourceHandle2 target)
    {
        // Non-positive sizes become 1 so the divisions at the end never divide by zero; with a
        // size of 1 the rebuilt coefficients are just the corner differences.
        if (rows <= 0)
        {
            rows = 1D;
        }
        if (columns <= 0)
        {
            columns = 1D;
        }
        double[] array = new double[6]
        {
            geoTransform[0],
            geoTransform[3],
            geoTransform[0] + geoTransform[1] * columns,
            geoTransform[3] + geoTransform[4] * columns,
            geoTransform[0] + geoTransform[2] * rows,
            geoTransform[3] + geoTransform[5] * rows
        };
        // Three zero heights, one per corner, so an earth-centred source or target does not throw
        // for a null z.
        double[] array2 = new double[3];
        Transform(array, array2, source, target, 0, 3);
        // Rebuilds the transform from the moved corners, each coefficient being a corner
        // difference over the size. Example: columns 100 with moved x values 500000 and 503000
        // gives a step of 30.
        return new double[6]
        {
            array[0],
            (array[2] - array[0]) / columns,
            (array[4] - array[0]) / rows,
            array[1],
            (array[3] - array[1]) / columns,
            (array[5] - array[1]) / rows
        };
    }

    /// <summary>
    /// Shorthand with both z factors at 1 and no datum shift object, so differing datums go through
    /// ShiftDatum.
    /// </summary>
    public static void Transform(double[] xy, double[] z, ResourceHandle2 source, ResourceHandle2 target, int startIndex, int endIndex)
    {
        Transform(xy, z, source, 1D, target, 1D, null, startIndex, endIndex);
    }

    /// <summary>
    /// Between the first and last conversions the values are geographic radians, and the prime
    /// meridian add and subtract sit on either side of the datum step. The meridian and target unit
    /// loops skip points marked +infinity.
    /// </summary>
    public static void Transform(
                          double[] xy,
                          double[] z,
                          ResourceHandle2 source,
                          double sourceZFactor,
                          ResourceHandle2 target,
                          double targetZFactor,
                          SerializableBase datumShift,
                          int startIndex,
                          int endIndex)
    {
        double sourceUnit = source.GetUnit().GetMetersPerUnit();
        // For an earth-centred source, x,y are scaled by the source unit. They are then converted
        // with z into geodetic values on the source datum's reference, in place of ToGeographic.
        if (source.IsGeocentric())
        {
            // Earth-centred conversion works on full three-dimensional points, so z is required
            // here and again for an earth-centred target.
            if (z == null)
            {
                throw new ProjectionException(45);
            }
            // Only x and y are scaled by the metres-per-unit value; z is passed on as it stands.
            for (int i = startIndex; i < endIndex; i++)
            {
                if (sourceUnit != 1D)
                {
                    xy[i * 2] *= sourceUnit;
                    xy[i * 2 + 1] *= sourceUnit;
                }
            }
            GeodeticConverter fromEcef = new GeodeticConverter(source.GetGeographicPart().GetGeodeticDatum().GetReference());
            fromEcef.EcefToGeodeticArray(xy, z, startIndex, endIndex);
        }
        else
        {
            ToGeographic(source, xy, z, sourceZFactor, startIndex, endIndex);
        }
        // Prime meridian value times the angle unit's radian factor; adding it moves each
        // longitude by the source prime meridian offset.
        double meridianShift = source.GetGeographicPart().GetPrimeMeridian().LongitudeDegrees() * source.GetGeographicPart().GetAngleUnit().GetRadians();
        if (meridianShift != 0D)
        {
            for (int i = startIndex; i < endIndex; i++)
            {
                if (xy[2 * i] != double.PositiveInfinity)
                {
                    xy[2 * i] += meridianShift;
                }
            }
        }
        // A supplied datumShift replaces the built-in step entirely, and runs even when the two
        // datums match.
        if (datumShift == null)
        {
            if (!source.GetGeographicPart().GetGeodeticDatum().IsSameAs(target.GetGeographicPart().GetGeodeticDatum()))
            {
                ShiftDatum(source, target, xy, z, startIndex, endIndex);
            }
        }
        else
        {
            datumShift.Interpolate(source, target, xy, z, startIndex, endIndex);
        }
        // Subtracting the target offset reverses the source step, so with equal prime meridians
        // of, say, 0.1 the two cancel.
        meridianShift = target.GetGeographicPart().GetPrimeMeridian().LongitudeDegrees() * target.GetGeographicPart().GetAngleUnit().GetRadians();
        if (meridianShift != 0D)
        {
            for (int i = startIndex; i < endIndex; i++)
            {
                if (xy[i * 2] != double.PositiveInfinity)
                {
                    xy[i * 2] -= meridianShift;
                }
            }
        }
        if (target.IsGeocentric())
        {
            if (z == null)
            {
                throw new ProjectionException(45);
            }
            GeodeticConverter toEcef = new GeodeticConverter(target.GetGeographicPart().GetGeodeticDatum().GetReference());
            toEcef.GeodeticToEcefArray(xy, z, startIndex, endIndex);
            // The converter yields metres; dividing by the target unit gives target units, while
            // +infinity points stay marked.
            double inverseUnit = 1D / target.GetUnit().GetMetersPerUnit();
            if (inverseUnit != 1D)
            {
                for (int i = startIndex; i < endIndex; i++)
                {
                    if (xy[i * 2] != double.PositiveInfinity)
                    {
                        xy[i * 2] *= inverseUnit;
                        xy[i * 2 + 1] *= inverseUnit;
                    }
                }
            }
        }
        else
        {
            FromGeographic(target, xy, z, targetZFactor, startIndex, endIndex);
        }
    }

    /// <summary>
    /// Turns geographic radians into target units: it checks and adjusts latitude, subtracts the
    /// central meridian and runs the projection forward. It then multiplies by the semi-major axis,
    /// adds the false offsets and divides by the unit.
    /// </summary>
    private static void FromGeographic(
                           ResourceHandle2 target,
                           double[] xy,
                           double[] z,
                           double zFactor,
                           int startIndex,
                           int endIndex)
    {
        double inverseUnit = 1D / target.GetUnit().GetMetersPerUnit();
        double inverseZFactor = 1D / zFactor;
        bool adjustLatitude = target.UsesGeocentricLatitude();
        double centralMeridian = target.GetCentralMeridian();
        // Reciprocal of the factor ToGeographic uses, so tan(latitude) is scaled by 1/(1 - uyo())
        // here and by 1 - uyo() there, each adjustment undoing the other.
        double latitudeFactor = 1D / (1D - target.GetGeographicPart().GetGeodeticDatum().GetReference().uyo());
        bool over = target.SkipsLongitudeWrap();
        double falseEasting = 0D;
        double falseNorthing = 0D;
        if (target.GetFalseEasting().HasValue)
        {
            falseEasting = target.GetFalseEasting().Value;
        }
        if (target.GetFalseNorthing().HasValue)
        {
            falseNorthing = target.GetFalseNorthing().Value;
        }
        double semiMajorAxis = target.GetGeographicPart().GetGeodeticDatum().GetReference().SemiMajorAxis();
        for (int i = startIndex; i < endIndex; i++)
        {
            double longitude = xy[2 * i];
            double latitude = xy[2 * i + 1];
            double excess = Math.Abs(latitude) - Math.PI / 2;
            // Points more than 1e-12 past a pole, or with a longitude beyond 10 radians in size,
            // get +infinity in both values and no further adjustment. Example: latitude 1.58 is
            // about 0.0092 past π/2, so the point is marked.
            if (excess > 1e-12 || Math.Abs(longitude) > 10D)
            {
                xy[2 * i] = double.PositiveInfinity;
                xy[2 * i + 1] = double.PositiveInfinity;
            }
            else
            {
                // Within 1e-12 of a pole the latitude is snapped to exactly ±π/2 and the
                // tangent-based adjustment is skipped, since tan is huge there.
                if (Math.Abs(excess) <= 1e-12)
                {
                    xy[2 * i + 1] = latitude < 0D ? -Math.PI / 2 : Math.PI / 2;
                }
                else if (adjustLatitude)
                {
                    xy[2 * i + 1] = Math.Atan(latitudeFactor * Math.Tan(latitude));
                }
                xy[2 * i] -= centralMeridian;
                if (!over)
                {
                    xy[2 * i] = NormalizeLongitude(xy[2 * i]);
                }
            }
        }
        // The projection step receives every point in range, marked ones included.
        target.GetProjection().Forward(xy, startIndex, endIndex);
        // With a z factor of 1, z is never read, so it may be null on this path; otherwise z must
        // be present and each height is divided by zFactor.
        if (zFactor == 1D)
        {
            for (int i = startIndex; i < endIndex; i++)
            {
                // Values from the projection step are in units of the semi-major axis. Example:
                // 0.01 with an axis of 6378137, no offset and a unit of 1 gives 63781.37. A
                // +infinity mark survives this step while SemiMajorAxis() and GetMetersPerUnit() are positive.
                xy[2 * i] = inverseUnit * (semiMajorAxis * xy[2 * i] + falseEasting);
                xy[2 * i + 1] = inverseUnit * (semiMajorAxis * xy[2 * i + 1] + falseNorthing);
            }
            return;
        }
        for (int i = startIndex; i < endIndex; i++)
        {
            xy[2 * i] = inverseUnit * (semiMajorAxis * xy[2 * i] + falseEasting);
            xy[2 * i + 1] = inverseUnit * (semiMajorAxis * xy[2 * i + 1] + falseNorthing);
            z[i] *= inverseZFactor;
        }
    }

    /// <summary>
    /// Moves geographic radians from the source datum to the target datum. It returns early when
    /// either kind is None, the datums match, or they share a kind and an ellipsoid (equal
    /// semi-major axis and uyo() within 5e-11). Otherwise it applies any source grid shift, then
    /// makes an earth-centred round trip when the ellipsoids differ or a parameter datum is
    /// involved, and ends with any target grid shift.
    /// </summary>
    private static void ShiftDatum(ResourceHandle2 source, ResourceHandle2 target, double[] xy, double[] z, int startIndex, int endIndex)
    {
        GeoPoint wgs84 = new GeoPoint(Ellipsoids.WGS_1984);
        SectionHeader sourceDatum = source.GetGeographicPart().GetGeodeticDatum();
        SectionHeader targetDatum = target.GetGeographicPart().GetGeodeticDatum();
        if (sourceDatum.GetKind() == ParamKind2.None || targetDatum.GetKind() == ParamKind2.None)
        {
            return;
        }
        if (sourceDatum.IsSameAs(targetDatum))
        {
            return;
        }
        if (sourceDatum.GetKind() == targetDatum.GetKind()
            && sourceDatum.GetReference().SemiMajorAxis() == targetDatum.GetReference().SemiMajorAxis()
            && Math.Abs(sourceDatum.GetReference().uyo() - targetDatum.GetReference().uyo()) < 5e-11)
        {
            return;
        }
        double sourceSemiMajor = sourceDatum.GetReference().SemiMajorAxis();
        double sourceEccentricity = sourceDatum.GetReference().uyo();
        double targetSemiMajor = targetDatum.GetReference().SemiMajorAxis();
        double targetEccentricity = targetDatum.GetReference().uyo();
        // A missing z becomes a local array of zero heights, one per point; the caller's z stays
        // null, so heights computed here are not returned.
        if (z == null)
        {
            z = new double[xy.Length / 2];
        }
        // A grid-shift source is shifted first, with the false flag, and is then handled on the
        // WGS 1984 ellipsoid. A grid-shift target likewise uses that ellipsoid and gets its shift,
        // with the true flag, only after the round trip.
        if (sourceDatum.GetKind() == ParamKind2.GridShift)
        {
            GridShiftApplier.ApplyShifts(source.GetGeographicPart().GetGeodeticDatum().GetNames(), false, xy, startIndex, endIndex);
            sourceSemiMajor = wgs84.SemiMajorAxis();
            sourceEccentricity = wgs84.uyo();
        }
        if (targetDatum.GetKind() == ParamKind2.GridShift)
        {
            targetSemiMajor = wgs84.SemiMajorAxis();
            targetEccentricity = wgs84.uyo();
        }
        // Example: two grid-shift datums with different references both end up with WGS 1984
        // values, so no round trip runs and only the two grid shifts apply.
        if (sourceEccentricity != targetEccentricity
            || sourceSemiMajor != targetSemiMajor
            || sourceDatum.GetKind() == ParamKind2.ThreeParameter
            || sourceDatum.GetKind() == ParamKind2.SevenParameter
            || targetDatum.GetKind() == ParamKind2.ThreeParameter
            || targetDatum.GetKind() == ParamKind2.SevenParameter)
        {
            GeodeticConverter toEcef = new GeodeticConverter(sourceDatum.GetKind() == ParamKind2.GridShift ? wgs84 : sourceDatum.GetReference());
            toEcef.GeodeticToEcefArray(xy, z, startIndex, endIndex);
            // Source parameters are applied before target ones are removed; both act on
            // earth-centred x, y, z.
            if (sourceDatum.GetKind() == ParamKind2.ThreeParameter || sourceDatum.GetKind() == ParamKind2.SevenParameter)
            {
                ApplyDatumParameters(source, xy, z, startIndex, endIndex);
            }
            if (targetDatum.GetKind() == ParamKind2.ThreeParameter || targetDatum.GetKind() == ParamKind2.SevenParameter)
            {
                RemoveDatumParameters(target, xy, z, startIndex, endIndex);
            }
            GeodeticConverter fromEcef = new GeodeticConverter(targetDatum.GetKind() == ParamKind2.GridShift ? wgs84 : targetDatum.GetReference());
            fromEcef.EcefToGeodeticArray(xy, z, startIndex, endIndex);
        }
        if (targetDatum.GetKind() == ParamKind2.GridShift)
        {
            GridShiftApplier.ApplyShifts(target.GetGeographicPart().GetGeodeticDatum().GetNames(), true, xy, startIndex, endIndex);
        }
    }

    /// <summary>
    /// Converts source values to geographic radians. It removes the false offsets, divides by the
    /// semi-major axis, runs the GetProjection() step and adds the central meridian.
    /// </summary>
    private static void ToGeographic(ResourceHandle2 source, double[] xy, double[] z, double zFactor, int startIndex, int endIndex)
    {
        // Here a null GetUnit() means a unit of 1.
        double unit = 1D;
        if (source.GetUnit() != null)
        {
            unit = source.GetUnit().GetMetersPerUnit();
        }
        double latitudeFactor = 1D - source.GetGeographicPart().GetGeodeticDatum().GetReference().uyo();
        double inverseSemiMajor = 1D / source.GetGeographicPart().GetGeodeticDatum().GetReference().SemiMajorAxis();
        double falseEasting = 0D;
        if (source.GetFalseEasting().HasValue)
        {
            falseEasting = source.GetFalseEasting().Value;
        }
        double falseNorthing = 0D;
        if (source.GetFalseNorthing().HasValue)
        {
            falseNorthing = source.GetFalseNorthing().Value;
        }
        // Points with +infinity in x or y are left as they are. Example: x 563781.37 with false
        // easting 500000, unit 1 and axis 6378137 gives 0.01. When zFactor is not 1, z must be
        // present and each kept height is multiplied by it.
        if (zFactor == 1D)
        {
            for (int i = startIndex; i < endIndex; i++)
            {
                if (xy[i * 2] != double.PositiveInfinity && xy[i * 2 + 1] != double.PositiveInfinity)
                {
                    xy[i * 2] = (xy[i * 2] * unit - falseEasting) * inverseSemiMajor;
                    xy[i * 2 + 1] = (xy[i * 2 + 1] * unit - falseNorthing) * inverseSemiMajor;
                }
            }
        }
        else
        {
            for (int i = startIndex; i < endIndex; i++)
            {
                if (xy[i * 2] != double.PositiveInfinity && xy[i * 2 + 1] != double.PositiveInfinity)
                {
                    xy[i * 2] = (xy[i * 2] * unit - falseEasting) * inverseSemiMajor;
                    xy[i * 2 + 1] = (xy[i * 2 + 1] * unit - falseNorthing) * inverseSemiMajor;
                    z[i] *= zFactor;
                }
            }
        }
        // A null projection leaves the scaled values as they are before the central meridian is
        // added.
        if (source.GetProjection() != null)
        {
            source.GetProjection().Inverse(xy, startIndex, endIndex);
        }
        for (int i = startIndex; i < endIndex; i++)
        {
            double centralMeridian = source.GetCentralMeridian();
            xy[i * 2] += centralMeridian;
            if (!source.SkipsLongitudeWrap())
            {
                xy[i * 2] = NormalizeLongitude(xy[i * 2]);
            }
            // Latitudes within 1e-12 of a pole are left out of the adjustment, since tan grows
            // without bound there.
            if (source.UsesGeocentricLatitude() && Math.Abs(Math.Abs(xy[i * 2 + 1]) - Math.PI / 2) > 1e-12)
            {
                xy[i * 2 + 1] = Math.Atan(latitudeFactor * Math.Tan(xy[i * 2 + 1]));
            }
        }
    }

    /// <summary>
    /// Values no larger in size than the threshold are returned unchanged, so longitudes slightly
    /// past ±π are kept; larger ones are wrapped into [-π, π). Example: 4.0 plus π is about 7.1416,
    /// less 2π once is about 0.8584, and less π is about -2.2832.
    /// </summary>
    private static double NormalizeLongitude(double longitude)
    {
        if (Math.Abs(longitude) <= 3.1852258848896513)
        {
            return longitude;
        }
        longitude += Math.PI;
        longitude -= 2 * Math.PI * Math.Floor(longitude / (2 * Math.PI));
        longitude -= Math.PI;
        return longitude;
    }

    /// <summary>
    /// Applies the datum's parameters to earth-centred points, skipping any with NaN in x or y.
    /// Three-parameter datums add parameters[0..2] to x, y and z, so x 1000 with parameters[0] 10
    /// becomes 1010. Seven-parameter datums multiply (x, y, z) by a matrix with ones on its
    /// diagonal and parameters[3..5] off it, scale the result by parameters[6], then add
    /// parameters[0..2].
    /// </summary>
    private static void ApplyDatumParameters(ResourceHandle2 handle, double[] xy, double[] z, int startIndex, int endIndex)
    {
        double[] parameters = handle.GetGeographicPart().GetGeodeticDatum().GetParameters();
        if (handle.GetGeographicPart().GetGeodeticDatum().GetKind() == ParamKind2.ThreeParameter)
        {
            for (int i = startIndex; i < endIndex; i++)
            {
                if (!double.IsNaN(xy[2 * i]) && !double.IsNaN(xy[2 * i + 1]))
                {
                    xy[2 * i] = xy[2 * i] + parameters[0];
                    xy[2 * i + 1] = xy[2 * i + 1] + parameters[1];
                    z[i] = z[i] + parameters[2];
                }
            }
            return;
        }
        for (int i = startIndex; i < endIndex; i++)
        {
            if (!double.IsNaN(xy[2 * i]) && !double.IsNaN(xy[2 * i + 1]))
            {
                // Copies are taken first so each new value is computed from the original x, y and
                // height rather than from values already overwritten.
                double x = xy[2 * i];
                double y = xy[2 * i + 1];
                double height = z[i];
                xy[2 * i] = parameters[6] * (x - parameters[5] * y + parameters[4] * height) + parameters[0];
                xy[2 * i + 1] = parameters[6] * (parameters[5] * x + y - parameters[3] * height) + parameters[1];
                z[i] = parameters[6] * (-parameters[4] * x + parameters[3] * y + height) + parameters[2];
            }
        }
    }

    /// <summary>
    /// Reverses ApplyDatumParameters in the opposite order: it subtracts parameters[0..2], divides
    /// by parameters[6] (which must not be zero), then multiplies by the transposed matrix, whose
    /// off-diagonal signs are flipped. Only points with NaN in x or y are skipped.
    /// </summary>
    private static void RemoveDatumParameters(ResourceHandle2 handle, double[] xy, double[] z, int startIndex, int endIndex)
    {
        double[] parameters = handle.GetGeographicPart().GetGeodeticDatum().GetParameters();
        if (handle.GetGeographicPart().GetGeodeticDatum().GetKind() == ParamKind2.ThreeParameter)
        {
            for (int i = startIndex; i < endIndex; i++)
            {
                if (!double.IsNaN(xy[2 * i]) && !double.IsNaN(xy[2 * i + 1]))
                {
                    xy[2 * i] = xy[2 * i] - parameters[0];
                    xy[2 * i + 1] = xy[2 * i + 1] - parameters[1];
                    z[i] = z[i] - parameters[2];
                }
            }
            return;
        }
        for (int i = startIndex; i < endIndex; i++)
        {
            if (!double.IsNaN(xy[2 * i]) && !double.IsNaN(xy[2 * i + 1]))
            {
                double x = (xy[2 * i] - parameters[0]) / parameters[6];
                double y = (xy[2 * i + 1] - parameters[1]) / parameters[6];
                double height = (z[i] - parameters[2]) / parameters[6];
                xy[2 * i] = x + parameters[5] * y - parameters[4] * height;
                xy[2 * i + 1] = -parameters[5] * x + y + parameters[3] * height;
                z[i] = parameters[4] * x - parameters[3] * y + height;
            }
        }
    }
}
