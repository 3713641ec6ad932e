/*
 * Reads a binary grid of angular samples from a file or embedded resource, together with a
 * companion source whose name comes from a text replacement on the main name. Initialize reads
 * only the header: the dimension, the record count, and an origin and spacing in degrees converted
 * to radians; it then marks the grid unloaded. LoadGrid later reads both sources in step, taking
 * northings from the companion and eastings from the main source. It converts arc-seconds to
 * radians and stores one array of points per record before marking the grid loaded.
 */
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using static System.Math;

internal sealed class BinaryTableLoader : GridDataBase
{
    /// <summary>
    /// This equals π / (180 × 3600); for example, 3600 arc-seconds becomes about 0.01745 radians,
    /// which is one degree.
    /// </summary>
    private const double ArcSecondsToRadians = 4.84813681109536E-06;

    public BinaryTableLoader(string name) : base(name)
    {
        SetHeader(LoadMode.BinaryGrid);
    }
    public BinaryTableLoader(string name, bool first, bool second) : base(name, first, second)
    {
        SetHeader(LoadMode.BinaryGrid);
    }
    public override void Initialize()
    {
        // The display name is the source's name stripped of directories and extension.
        string resourceName = (IsResource() ? GetResourceName() : (GetFilePath()));
        SetDisplayName(Path.GetFileNameWithoutExtension(resourceName));
        using (Stream stream = OpenStream())
        {
            // A missing source leaves the header unset and returns without error.
            if (stream == null)
            {
                return;
            }
            using (BinaryReader reader = new BinaryReader(stream))
            {
                // Header fields start at byte 64; the third integer is read and discarded so the
                // following floats line up.
                reader.BaseStream.Seek(64L, SeekOrigin.Begin);
                SetDimension(reader.ReadInt32());
                SetRecordCount(reader.ReadInt32());
                reader.ReadInt32();
                AngularPoint origin = new AngularPoint();
                // The four floats come interleaved as origin easting, spacing easting, origin
                // northing, spacing northing, and each is multiplied by π/180.
                origin.Easting = reader.ReadSingle() * (PI / 180.0);
                AngularPoint spacing = new AngularPoint();
                spacing.Easting = reader.ReadSingle() * (PI / 180.0);
                origin.Northing = reader.ReadSingle() * (PI / 180.0);
                SetRootNode(origin);
                spacing.Northing = reader.ReadSingle() * (PI / 180.0);
                SetCurrentNode(spacing);
                SetLoaded(false);
            }
        }
    }
    public override void LoadGrid()
    {
        using (Stream mainStream = OpenStream())
        using (Stream companionStream = OpenCompanionStream())
        {
            // Both sources are required; if either is missing, nothing is loaded and the loaded
            // flag is left unchanged.
            if (companionStream == null || mainStream == null)
            {
                return;
            }
            using (BinaryReader companionReader = new BinaryReader(companionStream))
            using (BinaryReader mainReader = new BinaryReader(mainStream))
            {
                int sections = GetRecordCount();
                int points = GetDimension();
                // Sample data starts after dimension + 1 floats; for example, a dimension of 10
                // skips 44 bytes in both sources.
                int offset = (GetDimension() + 1) * sizeof(float);
                companionReader.BaseStream.Seek(offset, SeekOrigin.Begin);
                mainReader.BaseStream.Seek(offset, SeekOrigin.Begin);
                var samples = new AngularPoint[sections][];
                for (int section = 0; section < sections; section++)
                {
                    samples[section] = new AngularPoint[points];
                    // Each record begins with one float per source, which is read and discarded.
                    companionReader.ReadSingle();
                    mainReader.ReadSingle();
                    samples[section][0].Northing = companionReader.ReadSingle() * ArcSecondsToRadians;
                    samples[section][0].Easting = mainReader.ReadSingle() * ArcSecondsToRadians;
                    for (int point = 1; point < GetDimension(); point++)
                    {
                        // Points 1 through dimension − 1 follow with one float per source each, so
                        // one record spans dimension + 1 floats.
                        samples[section][point].Northing += companionReader.ReadSingle() * ArcSecondsToRadians;
                        samples[section][point].Easting += mainReader.ReadSingle() * ArcSecondsToRadians;
                    }
                }
                SetDataBlocks(samples);
                SetLoaded(true);
            }
        }
    }

    /// <summary>
    /// The companion name is derived from the main one by a case-insensitive text replacement, from
    /// a file or an embedded resource as the main source is; a resource name keeps its case, since
    /// resources are looked up by exact name.
    /// </summary>
    private Stream OpenCompanionStream()
    {
        Assembly assembly = Assembly.GetExecutingAssembly();
        if (!IsResource())
        {
            return File.Open(GetFilePath().ToLower().Replace(StringResolver.GetString(1490290057), StringResolver.GetString(1490290078)), FileMode.Open, FileAccess.Read);
        }
        return assembly.GetManifestResourceStream(Regex.Replace(GetResourceName(), Regex.Escape(StringResolver.GetString(1490290057)), StringResolver.GetString(1490290078), RegexOptions.IgnoreCase));
    }
}
