/// <summary>
/// Creates fifteen read-only ResourceHandle2 fields, one per named parameter, and sets all of them
/// up in the constructor, since readonly fields can be assigned only there. Each handle goes
/// through three passes in field order: creation from a resolved string, naming, then setting a
/// system name and a datum name on its geographic part. The last two passes split the handles into
/// three groups that share resolver ids. That split must match between the two passes.
/// </summary>
internal sealed class ParameterSet2 : ReflectiveModel {
	public readonly ResourceHandle2 FalseEasting ;
	public readonly ResourceHandle2 FalseNorthing ;
	public readonly ResourceHandle2 CentralMeridian ;
	public readonly ResourceHandle2 LatitudeOrigin ;
	public readonly ResourceHandle2 ScaleFactor ;
	public readonly ResourceHandle2 Zone ;
	public readonly ResourceHandle2 Hemisphere ;
	public readonly ResourceHandle2 Datum ;
	public readonly ResourceHandle2 Ellipsoid ;
	public readonly ResourceHandle2 ProjectionName ;
	public readonly ResourceHandle2 Units ;
	public readonly ResourceHandle2 Epoch ;
	public readonly ResourceHandle2 Precision ;
	public readonly ResourceHandle2 Extent ;
	public readonly ResourceHandle2 Tolerance ;

	/// <summary>
	/// Each handle is created by name, then passed through AssignName, then given two settings through
	/// GetGeographicPart(). The handles must exist before the later blocks dereference them.
	/// </summary>
	public ParameterSet2() {
		// Every creation call here uses its own resolver id. No two handles start from the same
		// id, unlike the system-name and datum-name passes further down.
		FalseEasting = ResourceHandle2.FromProj4String(StringResolver.GetString(1490272338));
		FalseNorthing = ResourceHandle2.FromProj4String(StringResolver.GetString(1490273256));
		CentralMeridian = ResourceHandle2.FromProj4String(StringResolver.GetString(1490273106));
		LatitudeOrigin = ResourceHandle2.FromProj4String(StringResolver.GetString(1490272980));
		ScaleFactor = ResourceHandle2.FromProj4String(StringResolver.GetString(1490272869));
		Zone = ResourceHandle2.FromProj4String(StringResolver.GetString(1490275728));
		Hemisphere = ResourceHandle2.FromProj4String(StringResolver.GetString(1490275603));
		Datum = ResourceHandle2.FromProj4String(StringResolver.GetString(1490275404));
		Ellipsoid = ResourceHandle2.FromProj4String(StringResolver.GetString(1490275384));
		ProjectionName = ResourceHandle2.FromProj4String(StringResolver.GetString(1490276273));
		Units = ResourceHandle2.FromProj4String(StringResolver.GetString(1490276150));
		Epoch = ResourceHandle2.FromProj4String(StringResolver.GetString(1490276021));
		Precision = ResourceHandle2.FromProj4String(StringResolver.GetString(1490274753));
		Extent = ResourceHandle2.FromProj4String(StringResolver.GetString(1490274654));
		Tolerance = ResourceHandle2.FromProj4String(StringResolver.GetString(1490274523));
		// Naming follows the same field order as creation. Each handle again uses a resolver id of
		// its own, so this pass has no grouping.
		FalseEasting.AssignName(StringResolver.GetString(1490274317));
		FalseNorthing.AssignName(StringResolver.GetString(1490274347));
		CentralMeridian.AssignName(StringResolver.GetString(1490275271));
		LatitudeOrigin.AssignName(StringResolver.GetString(1490275296));
		ScaleFactor.AssignName(StringResolver.GetString(1490275224));
		Zone.AssignName(StringResolver.GetString(1490275146));
		Hemisphere.AssignName(StringResolver.GetString(1490275171));
		Datum.AssignName(StringResolver.GetString(1490275098));
		Ellipsoid.AssignName(StringResolver.GetString(1490275021));
		ProjectionName.AssignName(StringResolver.GetString(1490275062));
		Units.AssignName(StringResolver.GetString(1490274974));
		Epoch.AssignName(StringResolver.GetString(1490274998));
		Precision.AssignName(StringResolver.GetString(1490274916));
		Extent.AssignName(StringResolver.GetString(1490274833));
		Tolerance.AssignName(StringResolver.GetString(1490269661));

		// FalseEasting through ScaleFactor share one id here. Zone, Hemisphere and ProjectionName
		// through Tolerance share a second. Datum and Ellipsoid share a third. A new parameter
		// should join the matching group.
		FalseEasting.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305424));
		FalseNorthing.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305424));
		CentralMeridian.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305424));
		LatitudeOrigin.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305424));
		ScaleFactor.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305424));
		Zone.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
		Hemisphere.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
		// Datum and Ellipsoid sit between members of the second group in field order, so that
		// group is not contiguous. ProjectionName goes back to the second group's id after them.
		Datum.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Ellipsoid.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		ProjectionName.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
		Units.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
		Epoch.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
		Precision.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
		Extent.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
		Tolerance.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));

		// The grouping mirrors the block above. Keep both blocks consistent when adding or moving
		// a parameter.
		FalseEasting.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337309));
		FalseNorthing.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337309));
		CentralMeridian.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337309));
		LatitudeOrigin.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337309));
		ScaleFactor.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337309));
		Zone.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
		Hemisphere.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
		// Datum and Ellipsoid again share one id, separate from the other two, just as they share
		// one system-name id above. Moving either of them means changing both lines.
		Datum.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Ellipsoid.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		ProjectionName.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
		Units.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
		Epoch.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
		Precision.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
		Extent.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
		Tolerance.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
	}
}
