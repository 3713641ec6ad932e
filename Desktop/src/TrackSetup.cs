/// <summary>
/// Builds three track handles and gives each the same pair of settings through GetGeographicPart(). The calls run
/// after the field initialisers have created the handles.
/// </summary>
internal sealed class TrackSetup : ReflectiveModel {
	/// <summary>
	/// Each handle is parsed from its own proj4 string with the same null and -1 arguments.
	/// Readonly keeps these references fixed after construction, but the constructor still changes
	/// the handles themselves.
	/// </summary>
	public readonly ResourceHandle2 primaryTrack = ResourceHandle2.FromProj4String(StringResolver.GetString(1490130012), null, -1);
	public readonly ResourceHandle2 secondaryTrack = ResourceHandle2.FromProj4String(StringResolver.GetString(1490129969), null, -1);
	public readonly ResourceHandle2 tertiaryTrack = ResourceHandle2.FromProj4String(StringResolver.GetString(1490130857), null, -1);

	public TrackSetup() {
		// Each handle gets its own name, while the system and datum names set below use one shared
		// string for all three.
		this.primaryTrack.AssignName(StringResolver.GetString(1490130718));
		this.secondaryTrack.AssignName(StringResolver.GetString(1490130738));
		this.tertiaryTrack.AssignName(StringResolver.GetString(1490130668));
		this.primaryTrack.GetGeographicPart().SetSystemName(StringResolver.GetString(1490299435));
		this.secondaryTrack.GetGeographicPart().SetSystemName(StringResolver.GetString(1490299435));
		this.tertiaryTrack.GetGeographicPart().SetSystemName(StringResolver.GetString(1490299435));
		// The datum name goes one level deeper, through the geodetic datum returned by each
		// handle's geographic part.
		this.primaryTrack.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490293786));
		this.secondaryTrack.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490293786));
		this.tertiaryTrack.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490293786));
	}
}
