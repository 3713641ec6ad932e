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
	/// Each handle is created by name, then passed through hnn, then given two settings through
	/// hmx(). The handles must exist before the later blocks dereference them.
	/// </summary>
	public ParameterSet2() {
		FalseEasting = ResourceHandle2.hpv(StringResolver.GetString(1490272338));
		FalseNorthing = ResourceHandle2.hpv(StringResolver.GetString(1490273256));
		CentralMeridian = ResourceHandle2.hpv(StringResolver.GetString(1490273106));
		LatitudeOrigin = ResourceHandle2.hpv(StringResolver.GetString(1490272980));
		ScaleFactor = ResourceHandle2.hpv(StringResolver.GetString(1490272869));
		Zone = ResourceHandle2.hpv(StringResolver.GetString(1490275728));
		Hemisphere = ResourceHandle2.hpv(StringResolver.GetString(1490275603));
		Datum = ResourceHandle2.hpv(StringResolver.GetString(1490275404));
		Ellipsoid = ResourceHandle2.hpv(StringResolver.GetString(1490275384));
		ProjectionName = ResourceHandle2.hpv(StringResolver.GetString(1490276273));
		Units = ResourceHandle2.hpv(StringResolver.GetString(1490276150));
		Epoch = ResourceHandle2.hpv(StringResolver.GetString(1490276021));
		Precision = ResourceHandle2.hpv(StringResolver.GetString(1490274753));
		Extent = ResourceHandle2.hpv(StringResolver.GetString(1490274654));
		Tolerance = ResourceHandle2.hpv(StringResolver.GetString(1490274523));
		FalseEasting.hnn(StringResolver.GetString(1490274317));
		FalseNorthing.hnn(StringResolver.GetString(1490274347));
		CentralMeridian.hnn(StringResolver.GetString(1490275271));
		LatitudeOrigin.hnn(StringResolver.GetString(1490275296));
		ScaleFactor.hnn(StringResolver.GetString(1490275224));
		Zone.hnn(StringResolver.GetString(1490275146));
		Hemisphere.hnn(StringResolver.GetString(1490275171));
		Datum.hnn(StringResolver.GetString(1490275098));
		Ellipsoid.hnn(StringResolver.GetString(1490275021));
		ProjectionName.hnn(StringResolver.GetString(1490275062));
		Units.hnn(StringResolver.GetString(1490274974));
		Epoch.hnn(StringResolver.GetString(1490274998));
		Precision.hnn(StringResolver.GetString(1490274916));
		Extent.hnn(StringResolver.GetString(1490274833));
		Tolerance.hnn(StringResolver.GetString(1490269661));

		// FalseEasting through ScaleFactor share one id here. Zone, Hemisphere and ProjectionName
		// through Tolerance share a second. Datum and Ellipsoid share a third. A new parameter
		// should join the matching group.
		FalseEasting.hmx().rqw(StringResolver.GetString(1490305424));
		FalseNorthing.hmx().rqw(StringResolver.GetString(1490305424));
		CentralMeridian.hmx().rqw(StringResolver.GetString(1490305424));
		LatitudeOrigin.hmx().rqw(StringResolver.GetString(1490305424));
		ScaleFactor.hmx().rqw(StringResolver.GetString(1490305424));
		Zone.hmx().rqw(StringResolver.GetString(1490305458));
		Hemisphere.hmx().rqw(StringResolver.GetString(1490305458));
		Datum.hmx().rqw(StringResolver.GetString(1490305523));
		Ellipsoid.hmx().rqw(StringResolver.GetString(1490305523));
		ProjectionName.hmx().rqw(StringResolver.GetString(1490305458));
		Units.hmx().rqw(StringResolver.GetString(1490305458));
		Epoch.hmx().rqw(StringResolver.GetString(1490305458));
		Precision.hmx().rqw(StringResolver.GetString(1490305458));
		Extent.hmx().rqw(StringResolver.GetString(1490305458));
		Tolerance.hmx().rqw(StringResolver.GetString(1490305458));

		// The grouping mirrors the block above. Keep both blocks consistent when adding or moving
		// a parameter.
		FalseEasting.hmx().rqr().vla(StringResolver.GetString(1490337309));
		FalseNorthing.hmx().rqr().vla(StringResolver.GetString(1490337309));
		CentralMeridian.hmx().rqr().vla(StringResolver.GetString(1490337309));
		LatitudeOrigin.hmx().rqr().vla(StringResolver.GetString(1490337309));
		ScaleFactor.hmx().rqr().vla(StringResolver.GetString(1490337309));
		Zone.hmx().rqr().vla(StringResolver.GetString(1490337401));
		Hemisphere.hmx().rqr().vla(StringResolver.GetString(1490337401));
		Datum.hmx().rqr().vla(StringResolver.GetString(1490479878));
		Ellipsoid.hmx().rqr().vla(StringResolver.GetString(1490479878));
		ProjectionName.hmx().rqr().vla(StringResolver.GetString(1490337401));
		Units.hmx().rqr().vla(StringResolver.GetString(1490337401));
		Epoch.hmx().rqr().vla(StringResolver.GetString(1490337401));
		Precision.hmx().rqr().vla(StringResolver.GetString(1490337401));
		Extent.hmx().rqr().vla(StringResolver.GetString(1490337401));
		Tolerance.hmx().rqr().vla(StringResolver.GetString(1490337401));
	}
}
