using System.IO;
using System.Reflection;
using static System.Math;

/// <summary>
/// Reads a binary grid header plus a paired companion file into per-section angular samples in
/// radians.
/// </summary>
internal sealed class BinaryTableLoader : GridDataBase
{
    /// <summary>
    /// One arc-second in radians: pi / (180 * 3600).
    /// </summary>
    private const double ArcSecondsToRadians = 4.84813681109536E-06;

    public BinaryTableLoader(string name) : base(name)
    {
        wtg(LoadMode.BinaryGrid);
    }
    public BinaryTableLoader(string name, bool first, bool second) : base(name, first, second)
    {
        wtg(LoadMode.BinaryGrid);
    }
    public override void ReadHeader()
    {
        string resourceName = (wth() ? wtb() : (wtk()));
        wsm(Path.GetFileNameWithoutExtension(resourceName));
        using (Stream stream = wtn())
        {
            if (stream == null)
            {
                return;
            }
            using (BinaryReader reader = new BinaryReader(stream))
            {
                // The fields start after a fixed 64-byte preamble; the two counts and one skipped
                // integer follow.
                reader.BaseStream.Seek(64L, SeekOrigin.Begin);
                wsu(reader.ReadInt32());
                wss(reader.ReadInt32());
                reader.ReadInt32();
                AngularPoint origin = new AngularPoint();
                // Origin and spacing are stored interleaved as degrees, so each pair is split
                // across both points and converted to radians on read.
                origin.yal = reader.ReadSingle() * (PI / 180.0);
                AngularPoint spacing = new AngularPoint();
                spacing.yal = reader.ReadSingle() * (PI / 180.0);
                origin.yam = reader.ReadSingle() * (PI / 180.0);
                wso(origin);
                spacing.yam = reader.ReadSingle() * (PI / 180.0);
                wsq(spacing);
                // Marks header-only state; it is set to true once frames are loaded.
                wta(false);
            }
        }
    }
    public override void ReadFrames()
    {
        using (Stream mainStream = wtn())
        using (Stream companionStream = OpenCompanionStream())
        {
            if (companionStream == null || mainStream == null)
            {
                return;
            }
            using (BinaryReader companionReader = new BinaryReader(companionStream))
            using (BinaryReader mainReader = new BinaryReader(mainStream))
            {
                int sections = wsr();
                int points = wst();
                // Skips the header record, one float per point plus one, before the first section
                // in both files.
                int offset = (wst() + 1) * sizeof(float);
                companionReader.BaseStream.Seek(offset, SeekOrigin.Begin);
                mainReader.BaseStream.Seek(offset, SeekOrigin.Begin);
                var samples = new AngularPoint[sections][];
                for (int section = 0; section < sections; section++)
                {
                    samples[section] = new AngularPoint[points];
                    // Each section begins with one leading float in both files that is not kept.
                    companionReader.ReadSingle();
                    mainReader.ReadSingle();
                    // The companion file supplies yam and the main file yal, both in arc-seconds;
                    // e.g. 3600 arc-seconds gives about 0.01745 radians.
                    samples[section][0].yam = companionReader.ReadSingle() * ArcSecondsToRadians;
                    samples[section][0].yal = mainReader.ReadSingle() * ArcSecondsToRadians;
                    for (int point = 1; point < wst(); point++)
                    {
                        // The arrays are freshly allocated, so += starts from zero and acts as a
                        // plain assignment.
                        samples[section][point].yam += companionReader.ReadSingle() * ArcSecondsToRadians;
                        samples[section][point].yal += mainReader.ReadSingle() * ArcSecondsToRadians;
                    }
                }
                wsy(samples);
                wta(true);
            }
        }
    }

    /// <summary>
    /// The companion name is derived from the main one by a case-insensitive text replacement, from
    /// a file or an embedded resource as the main source is.
    /// </summary>
    private Stream OpenCompanionStream()
    {
        Assembly assembly = Assembly.GetExecutingAssembly();
        if (!wth())
        {
            return File.Open(wtk().ToLower().Replace(StringResolver.GetString(1490290057), StringResolver.GetString(1490290078)), FileMode.Open, FileAccess.Read);
        }
        return assembly.GetManifestResourceStream(wtb().ToLower().Replace(StringResolver.GetString(1490290057), StringResolver.GetString(1490290078)));
    }
}
