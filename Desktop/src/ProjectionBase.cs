using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Base of every map projection. GeoTransformMath hands the forward step longitudes measured from
/// the central meridian and latitudes, in radians, and reads x, y back in units of the semi-major
/// axis (the inverse step the other way round). The ellipsoid and origin values are copied from
/// the ResourceHandle2 before the init hook runs; a subclass overrides the hooks it needs.
/// </summary>
internal abstract class ProjectionBase
{
    /// <summary>
    /// Aspect of an azimuthal projection, under the spellings the subclasses use.
    /// </summary>
    internal enum Aspect
    {
        NorthPole,
        SouthPole,
        Equatorial,
        Oblique,
        N_POLE = NorthPole,
        S_POLE = SouthPole,
        EQUIT = Equatorial,
        OBLIQ = Oblique,
        L = NorthPole,
        R = SouthPole
    }

    private string name;
    private string proj4Name;
    private string[] aliases;
    private double semiMajorAxis = 1;
    private double inverseSemiMajorAxis = 1;
    private double eccentricity;
    private double eccentricitySquared;
    private double scaleFactor = 1;
    private double latitudeOfOrigin;
    private double centralMeridian;
    private double falseEasting;
    private double falseNorthing;
    private bool elliptical;

    /// <summary>
    /// Projects xy (longitude, latitude pairs in radians) in place; start and count are in points.
    /// </summary>
    public void Forward(double[] xy, int startIndex, int numPoints)
    {
        double[] result = (double[])xy.Clone();
        OnForward(xy, result, startIndex, numPoints);
        Array.Copy(result, startIndex * 2, xy, startIndex * 2, numPoints * 2);
    }

    /// <summary>
    /// Reverse of the forward step, in place.
    /// </summary>
    public void Inverse(double[] xy, int startIndex, int numPoints)
    {
        double[] result = (double[])xy.Clone();
        OnInverse(xy, result, startIndex, numPoints);
        Array.Copy(result, startIndex * 2, xy, startIndex * 2, numPoints * 2);
    }

    /// <summary>
    /// Takes the ellipsoid, scale factor and origin from the handle, then runs the init hook.
    /// </summary>
    public void Init(ResourceHandle2 info)
    {
        GeoPoint spheroid = info.GetGeographicPart().GetGeodeticDatum().GetReference();
        SetSemiMajorAxis(spheroid.SemiMajorAxis());
        SetInverseSemiMajorAxis(1 / spheroid.SemiMajorAxis());
        SetEccentricitySquared(spheroid.uyo());
        SetEccentricity(Math.Sqrt(spheroid.uyo()));
        UseCoreSolver(spheroid.uyo() != 0);
        AssignScaleFactor(info.GetScaleFactorOrDefault());
        SetLatitudeOfOrigin(info.GetLatitudeOfOriginRadians());
        AssignCentralMeridian(info.GetCentralMeridian());
        SetFalseEasting(info.GetFalseEasting() ?? 0);
        SetFalseNorthing(info.GetFalseNorthing() ?? 0);
        Initialize(info);
    }

    protected virtual void OnForward(double[] lp, double[] xy, int startIndex, int numPoints)
    {
    }

    protected virtual void OnInverse(double[] xy, double[] lp, int startIndex, int numPoints)
    {
    }

    protected virtual void Initialize(ResourceHandle2 info)
    {
    }

    protected virtual void ComputeScaleFactors(double[] lp, ResourceHandle2 info, ProjectionOutput output)
    {
    }

    public string GetName() => name;
    public void SetName(string value) => name = value;
    protected void SetProjectionName(string value) => SetName(value);
    protected void SetFreeParams(string value) => SetName(value);

    public string GetProj4Name() => proj4Name;
    public void SetProj4Name(string value) => proj4Name = value;
    protected void SetDescription(string value) => SetProj4Name(value);
    protected void SetIdentifier(string value) => SetProj4Name(value);
    protected void SetCode(string value) => SetProj4Name(value);
    protected void SetOperationParams(string value) => SetProj4Name(value);

    public string[] GetAliases() => aliases;
    protected void SetAliases(string[] value) => aliases = value;

    public double GetEccentricity() => eccentricity;
    protected double EccentricityValue() => eccentricity;
    protected double Eccentricity() => eccentricity;
    protected void SetEccentricity(double value) => eccentricity = value;

    public double GetEccentricitySquared() => eccentricitySquared;
    protected double EccentricitySquaredValue() => eccentricitySquared;
    protected double EccentricitySquared() => eccentricitySquared;
    protected void SetEccentricitySquared(double value) => eccentricitySquared = value;

    protected double OneMinusEccentricitySquared() => 1 - eccentricitySquared;
    protected double GetOneMinusEccentricitySquared() => OneMinusEccentricitySquared();
    protected double ReciprocalOneMinusEccentricitySquared() => 1 / OneMinusEccentricitySquared();

    public double GetSemiMajorAxis() => semiMajorAxis;
    protected double GetRadius() => semiMajorAxis;
    protected void SetSemiMajorAxis(double value) => semiMajorAxis = value;
    protected void SetInverseSemiMajorAxis(double value) => inverseSemiMajorAxis = value;

    public double GetScaleFactor() => scaleFactor;
    protected double ScaleFactor() => scaleFactor;
    protected double ScaledSemiMajorAxis() => scaleFactor;
    protected void SetScaleFactor(double value) => scaleFactor = value;
    protected void AssignScaleFactor(double value) => SetScaleFactor(value);

    public double GetLatitudeOfOrigin() => latitudeOfOrigin;
    protected double GetOriginLatitude() => latitudeOfOrigin;
    protected double LatitudeOfOrigin() => latitudeOfOrigin;
    protected double OriginLatitude() => latitudeOfOrigin;
    protected double CentralLatitude() => latitudeOfOrigin;
    protected double GetOriginOffset() => latitudeOfOrigin;
    protected void SetLatitudeOfOrigin(double value) => latitudeOfOrigin = value;

    public double CentralMeridian() => centralMeridian;
    protected double GetCentralMeridian() => centralMeridian;
    protected void SetCentralMeridian(double value) => centralMeridian = value;
    protected void AssignCentralMeridian(double value) => SetCentralMeridian(value);

    protected double GetFalseEasting() => falseEasting;
    protected void SetFalseEasting(double value) => falseEasting = value;
    protected double GetFalseNorthing() => falseNorthing;
    protected void SetFalseNorthing(double value) => falseNorthing = value;

    public bool IsElliptical() => elliptical;
    protected bool UsesEllipsoid() => elliptical;
    protected bool IsEllipsoid() => elliptical;
    protected bool IsEllipsoidal() => elliptical;
    protected void UseCoreSolver(bool value) => elliptical = value;

    private static readonly Lazy<Dictionary<string, Type>> registry = new Lazy<Dictionary<string, Type>>(BuildRegistry, true);

    /// <summary>
    /// A new, uninitialised projection registered under the name (its proj4 name, an alias or its
    /// name, ignoring case), or null when no projection class carries it.
    /// </summary>
    public static ProjectionBase Create(string projectionName)
    {
        Type type;
        if (projectionName == null || !registry.Value.TryGetValue(projectionName, out type))
        {
            return null;
        }
        return (ProjectionBase)Activator.CreateInstance(type, true);
    }

    /// <summary>
    /// Every concrete subclass with a parameterless constructor is made once to read the names it
    /// sets. Proj4 names and aliases are registered before plain names, so they win a clash.
    /// </summary>
    private static Dictionary<string, Type> BuildRegistry()
    {
        Dictionary<string, Type> result = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        List<ProjectionBase> projections = typeof(ProjectionBase).Assembly.GetTypes()
            .Where(t => t.IsSubclassOf(typeof(ProjectionBase)) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
            .Select(t => (ProjectionBase)Activator.CreateInstance(t))
            .ToList();
        foreach (ProjectionBase projection in projections)
        {
            foreach (string key in new[] { projection.GetProj4Name() }.Concat(projection.GetAliases() ?? new string[0]))
            {
                if (key != null && !result.ContainsKey(key))
                {
                    result[key] = projection.GetType();
                }
            }
        }
        foreach (ProjectionBase projection in projections)
        {
            if (projection.GetName() != null && !result.ContainsKey(projection.GetName()))
            {
                result[projection.GetName()] = projection.GetType();
            }
        }
        return result;
    }
}

/// <summary>
/// Which of the scale values ComputeScaleFactors filled.
/// </summary>
[Flags]
internal enum ProjectionKind2
{
    None = 0,
    AnalyticScale = 1,
    AnalyticConvergence = 2
}

/// <summary>
/// Local scale factors and meridian convergence at one point.
/// </summary>
internal sealed class ProjectionOutput
{
    public ProjectionKind2 Kind;
    public double MeridianScale;
    public double ParallelScale;
    public double Convergence;
}
