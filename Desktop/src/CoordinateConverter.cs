using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Transform coordinate systems.
/// </summary>
internal sealed partial class CoordinateConverter
{
    /// <summary>
    /// True when points go through the settings' start point, end point and rotation; false sends
    /// every call through the record and the projection callback.
    /// </summary>
    public bool IsNative;

    private LayoutSettings settings;

    private MeasurementRecord record;

    private Func<double[], string, string, double[]> projectionCallback;

    /// <summary>
    /// Initializes a new instance of the <see cref="CoordinateConverter"/> class.
    /// </summary>
    public CoordinateConverter(string inFn, Func<double[], string, string, double[]> doSomething, TrackRoute mStreamInfo)
    {
        // IsNative is filled in by LayoutSettings. A record is built only when it is false, so
        // native converters keep a null record.
        settings = new LayoutSettings(inFn, out this.IsNative);
        projectionCallback = doSomething;

        if (!IsNative)
        {
            record = CreateRecord(settings, mStreamInfo);
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CoordinateConverter"/> class.
    /// </summary>
    public CoordinateConverter(LayoutSettings mapX, Func<double[], string, string, double[]> doSomething, TrackRoute mStreamInfo)
    {
        this.projectionCallback = doSomething;

        this.settings = mapX;
        this.IsNative = this.settings.HasNoName();

        if (!IsNative)
        {
            this.record = CreateRecord(settings, mStreamInfo);
        }
    }

    /// <summary>
    /// Settings stays null here, so GetRotation and IsReady must not be called on such an instance,
    /// and GetProjection returns null.
    /// </summary>
    public CoordinateConverter(MeasurementRecord mc, Func<double[], string, string, double[]> doSomething)
    {
        this.record = mc;
        this.projectionCallback = doSomething;
        this.IsNative = false;
    }

    /// <summary>
    /// The same value is the angle, in radians, that ToCartesian rotates by.
    /// </summary>
    public double GetRotation()
    {
        return this.settings.GetOffsetX();
    }

    private MeasurementRecord CreateRecord(LayoutSettings inFn, TrackRoute mStreamInfo)
    {
        long? ll = inFn.GetLimit();

        DynamicType? type = null;

        if (ll.HasValue)
        {
            // A null limit leaves the type unset; otherwise the long is used directly as the
            // DynamicType value.
            type = (DynamicType)ll.Value;
        }

        // The flag argument is true exactly when mStreamInfo is given.
        MeasurementRecord rt = new MeasurementRecord(inFn.GetTag(), string.Empty, string.Empty, inFn.GetName(), default(Vector2D), mStreamInfo, inFn.GetMode(), mStreamInfo != null, null, type);
        rt.ApplySample(inFn);
        return rt;
    }

    public LayoutSettings GetProjection()
    {
        return this.settings;
    }

    public MeasurementRecord GetEngine()
    {
        return this.record;
    }

    public bool IsReady()
    {
        return this.settings.HasValue();
    }

    /// <summary>
    /// Transform from lat/lon to 3D cartesian.
    /// </summary>
    public Vector3 ProjectXY(double lat, double lon)
    {
        return this.Project(new Vector2D(lat, lon));
    }

    /// <summary>
    /// Transform from lat/lon to 3D cartesian.
    /// </summary>
    public List<Vector3> ProjectAll(List<Vector2D> mhs)
    {
        List<Vector3> dss = null;

        if (this.IsNative)
        {
            dss = ProjectNative(mhs, null);
        }
        else
        {
            dss = ProjectWithRecord(mhs, null);
        }
        return dss;
    }

    /// <summary>
    /// Transform from lat/lon to 3D cartesian.
    /// </summary>
    public List<Vector3?> ProjectNullable(List<Vector2D> mhs)
    {
        List<Vector3?> dsss = this.ProjectNullable(mhs, null);
        return dsss;
    }

    /// <summary>
    /// Transform from lat/lon to 3D cartesian.
    /// </summary>
    public List<Vector3?> ProjectNullable(List<Vector2D> mhs, List<double?> altitudes)
    {
        List<Vector3> ddd = null;

        if (this.IsNative)
        {
            ddd = ProjectNative(mhs, altitudes);
        }
        else
        {
            ddd = ProjectWithRecord(mhs, altitudes);
        }

        List<Vector3?> dds = ddd.Select(vv =>
        {
            if (vv.IsInvalid()) return null;
            return (Vector3?)vv;
        }).ToList();

        return dds;
    }

    /// <summary>
    /// Transform from 3D cartesian to lat/lon.
    /// </summary>
    public List<Vector2D> UnprojectAll(List<Vector3> refFromOut)
    {
        List<Vector2D> positions = new List<Vector2D>();

        if (this.IsNative)
        {
            positions = UnprojectNative(refFromOut);
        }
        else
        {
            positions = UnprojectWithRecord(refFromOut);
        }
        return positions;
    }

    /// <summary>
    /// Transform from 3D cartesian to lat/lon.
    /// </summary>
    public List<Vector2D?> UnprojectNullable(List<Vector3> refFromOut)
    {
        List<Vector2D> positions = new List<Vector2D>();

        if (this.IsNative)
        {
            positions = UnprojectNative(refFromOut);
        }
        else
        {
            positions = UnprojectWithRecord(refFromOut);
        }

        return positions.Select(p =>
        {
            // Non-finite positions become null entries, so the result keeps the input's count and
            // order.
            if (p.IsFinite() == false) return null;
            return (Vector2D?)p;
        }).ToList();
    }

    /// <summary>
    /// Transform from lat/lon to 3D cartesian.
    /// </summary>
    private List<Vector3> ProjectNative(List<Vector2D> mhs, List<double?> altitudes)
    {
        List<Vector3> dss = new List<Vector3>();

        for (int i = 0; i < mhs.Count; i++)
        {
            Vector2D mh = this.ToLocalMetres(mhs[i]);

            // A missing or short altitude list, or a null entry, gives altitude 0 for the affected
            // points.
            double dd = (altitudes != null && i < altitudes.Count) ? altitudes[i].GetValueOrDefault() : 0;

            dss.Add(this.ToCartesian(mh, dd));
        }

        return dss;
    }

    /// <summary>
    /// Transform from 3D cartesian to lat/lon.
    /// </summary>
    private List<Vector2D> UnprojectNative(List<Vector3> mObjOutput)
    {
        Vector3 mAlt = default;
        List<Vector2D> positions = new List<Vector2D>();
        foreach (Vector3 ss in mObjOutput)
        {
            mAlt = ss;
            Vector2D mh = this.FromCartesian(mAlt);
            positions.Add(this.FromLocalMetres(mh));
        }

        return positions;
    }

    /// <summary>
    /// Transform from lat/lon to 3D cartesian.
    /// </summary>
    private List<Vector3> ProjectWithRecord(List<Vector2D> mhs, List<double?> altitudes)
    {
        List<Vector3> toRetInstance = GeoTransform.ProjectPoints(record, mhs, this.projectionCallback, altitudes);

        return toRetInstance;
    }

    /// <summary>
    /// Transform from 3D cartesian to lat/lon.
    /// </summary>
    private List<Vector2D> UnprojectWithRecord(List<Vector3> mObjOutput)
    {
        List<Vector2D> toRetInstance = GeoTransform.UnprojectPoints(record, mObjOutput, this.projectionCallback);
        return toRetInstance;
    }

    /// <summary>
    /// Position scaled to metres
    /// </summary>
    private Vector2D ToLocalMetres(Vector2D argLatLon)
    {
        // Subtracting the start point in metres puts it at the local origin before rotation;
        // FromLocalMetres adds it back.
        Vector2D mf = this.ScaleToMetres(this.settings.GetStartPoint()); // in mercator metres

        return this.ScaleToMetres(argLatLon) - mf;
    }

    /// <summary>
    /// Transform from mercator metres to lat/lon
    /// </summary>
    private Vector2D FromLocalMetres(Vector2D a)
    {
        Vector2D mm = a + this.ScaleToMetres(this.settings.GetStartPoint());

        return this.ScaleToLatLon(mm);
    }

    private Vector3 ToCartesian(Vector2D pt, double ddAlt)
    {
        double gps = this.settings.GetOffsetX();

        // Rotates counter-clockwise by the angle, then shifts by the end point. With angle π/2,
        // the point (10, 0) becomes (0, 10) before the shift.
        Vector2D rt = new Vector2D(pt.X * Math.Cos(gps) - pt.Y * Math.Sin(gps), pt.X * Math.Sin(gps) + pt.Y * Math.Cos(gps)) + this.settings.GetEndPoint();

        // Plane X becomes model X and plane Y becomes model Z; altitude goes into model Y.
        return new Vector3(rt.X, ddAlt, rt.Y);
    }

    /// <summary>
    /// Axis mutation
    /// </summary>
    /// <returns>Position without offset on a zero-degree aligned plane.</returns>
    private Vector2D FromCartesian(Vector3 cart)
    {
        // This undoes ToCartesian, so the steps run in reverse order: remove the offset first,
        // then rotate by the negated angle.
        Vector2D pp = cart.XZ - this.settings.GetEndPoint();

        double ang = -this.settings.GetOffsetX();

        return new Vector2D(pp.X * Math.Cos(ang) - pp.Y * Math.Sin(ang), pp.X * Math.Sin(ang) + pp.Y * Math.Cos(ang));
    }

    /// <summary>
    /// Scale to metres. Scaling here depends on the model ref coordinate lat.
    /// </summary>
    private Vector2D ScaleToMetres(Vector2D a)
    {
        // the world circumference varies... in the ref lat circumf is used to scale the data in metres
        double latDeg = this.GetLatitudeScale();

        // Mercator output spans 0..1 per world, so it is multiplied by the circumference shrunk by
        // cos(reference latitude). At a reference latitude of 60°, cos is 0.5 and one unit is
        // about 20,037,508 m.
        return ToMercator(a) * (40075016.68557849 * latDeg);
    }

    /// <summary>
    /// Scales metres back to lat/lon.
    /// </summary>
    private Vector2D ScaleToLatLon(Vector2D a)
    {
        // the world circumference varies... in the ref lat circumf is used to scale the data in metres
        double latDeg = this.GetLatitudeScale();

        Vector2D sc = a * (1 / (40075016.68557849 * latDeg));

        return this.FromMercator(sc);
    }

    /// <summary>
    /// Gets the cosine of the reference latitude.
    /// </summary>
    private double GetLatitudeScale()
    {
        // Start point X is read as latitude in degrees. Near ±90° the scale approaches zero, and
        // ScaleToLatLon divides by it.
        return Math.Cos((this.settings.GetStartPoint().X * System.Math.PI) / 180);
    }

    /// <summary>
    /// Converts from lat/lon to Pseudo/Web Mercator Null island centric cartesian 2d
    /// </summary>
    private static Vector2D ToMercator(Vector2D a)
    {
        // Input X is latitude and Y is longitude; output X comes from longitude and Y from
        // latitude. Longitude 90 gives X 0.75, latitude 0 gives Y 0.5, and Y falls northward.
        // Latitude -90 gives an infinite Y.
        return new Vector2D((0.5 + a.Y / 360.0), 0.5 - System.Math.Log(System.Math.Tan((90 + a.X) * System.Math.PI / 360)) / System.Math.PI * 0.5);
    }

    /// <summary>
    /// Converts Pseudo/Web Mercator Null island centric cartesian 2d to lat/lon
    /// </summary>
    private Vector2D FromMercator(Vector2D a)
    {
        // Inverse of ToMercator, returning (lat, lon) order: Y 0.5 gives latitude 0 and X 0.75
        // gives longitude 90.
        return new Vector2D(((360.0 / System.Math.PI) * System.Math.Atan(System.Math.Exp(-(a.Y - 0.5) * (System.Math.PI / 0.5)))) - 90, (a.X - 0.5) * 360);
    }

    /// <summary>
    /// Reads the point tables stored in a zip archive.
    /// </summary>
    public static TrackRoute LoadArchive(byte[] data)
    {
        TrackRoute mr = new TrackRoute();

        int maxLine = 0;
        int maxPts = 0;

        using (var ms = new System.IO.MemoryStream(data))
        {
            using (System.IO.Compression.ZipArchive zf = new System.IO.Compression.ZipArchive(ms, System.IO.Compression.ZipArchiveMode.Read))
            {
                foreach (System.IO.Compression.ZipArchiveEntry entry in zf.Entries)
                {
                    using (System.IO.Stream openStream = entry.Open())
                    {
                        using (System.IO.StreamReader reader = new System.IO.StreamReader(openStream))
                        {
                            // Only the entry named exactly "locale.en.json" fills Waypoints. Every
                            // other entry is read into Reversed, so the last such entry wins.
                            if (entry.Name == "locale.en.json")
                            {
                                mr.Waypoints = ReadWaypoints(reader, ref maxPts, ref maxLine);
                            }
                            else
                            {
                                mr.Reversed = ReadWaypoints(reader, ref maxPts, ref maxLine);
                            }
                        }
                    }
                }
            }
        }

        // ReadWaypoints resets both counters, so they describe only the last entry in archive
        // order.
        mr.StartIndex = maxPts;
        mr.EndIndex = maxLine;

        return mr;
    }

    private static List<Waypoint> ReadWaypoints(System.IO.StreamReader reader, ref int maxPts, ref int maxLine)
    {
        List<Waypoint> mys = new List<Waypoint>();
        maxPts = 0;
        maxLine = 0;

        // Each non-empty line holds comma-separated groups of four invariant-culture numbers (X,
        // Y, Z, W).
        while (reader.Peek() >= 0)
        {
            string line = reader.ReadLine();

            // Only a truly empty line is skipped; a whitespace-only line fails in the group read
            // below.
            if (line == string.Empty)
            {
                continue;
            }

            string[] data = line.Split(',');

            int len = data.Length;

            // The field count must be a multiple of four. Leftover fields make the indexed read
            // throw IndexOutOfRangeException, and a non-numeric field throws FormatException.
            for (int i = 0; i < len; i += 4)
            {
                Waypoint point = new Waypoint();
                point.X = double.Parse(data[i], System.Globalization.CultureInfo.InvariantCulture);
                point.Y = double.Parse(data[i + 1], System.Globalization.CultureInfo.InvariantCulture);
                point.Z = double.Parse(data[i + 2], System.Globalization.CultureInfo.InvariantCulture);
                point.W = double.Parse(data[i + 3], System.Globalization.CultureInfo.InvariantCulture);

                mys.Add(point);
            }

            // Overwritten on every line, so it holds the group count of the last non-empty line:
            // lines of 8 then 4 fields leave 1. maxLine counts non-empty lines.
            maxPts = len / 4;
            maxLine++;
        }

        return mys;
    }

    public Vector2D SwapAxes(Vector2D argGspPos)
    {
        if (this.record == null)
        {
            return argGspPos;
        }

        DisplayMode mMapSrc = this.record.Zone;

        // LatLon and Utm swap X and Y. Every other mode, and a converter without a record, returns
        // the position unchanged. The order of cases does not matter.
        switch (mMapSrc)
        {
            case DisplayMode.LatLon:
                return new Vector2D(argGspPos.Y, argGspPos.X);
            default:
                return new Vector2D(argGspPos.X, argGspPos.Y);
            case DisplayMode.Mercator:
                return new Vector2D(argGspPos.X, argGspPos.Y);
            case DisplayMode.Utm:
                return new Vector2D(argGspPos.Y, argGspPos.X);
            case DisplayMode.Wgs84:
                return new Vector2D(argGspPos.X, argGspPos.Y);
            case DisplayMode.NotAvailable:
                return new Vector2D(argGspPos.X, argGspPos.Y);
        }
    }

}
