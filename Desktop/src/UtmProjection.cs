/// <summary>
/// Sets up a UTM-style projection with false easting 500000, scale 0.9996, latitude of origin 0 and
/// a central meridian at the middle of a 6° zone, then hands on to the base Initialize.
/// </summary>
internal sealed class UtmProjection : ComponentBase {
	public UtmProjection() {
		SetProjectionName(StringResolver.GetString(1490171613));
	}
	protected override void Initialize(ResourceHandle2 pcs) {
		// Sets a false northing of 10000000 m when IsSouth() is true (the southern-hemisphere UTM
		// convention), otherwise 0. False easting is 500000 m.
		SetFalseNorthing(pcs.IsSouth()==true ? 10000000 : 0);
		pcs.SetFalseNorthing(GetFalseNorthing());
		SetFalseEasting(500000);
		pcs.SetFalseEasting(GetFalseEasting());
		int? zoneNo = pcs.GetZone();
		int zone;
		if (zoneNo.HasValue) {
			zoneNo = pcs.GetZone();
			zone = zoneNo.Value;
			if (zone <= 0 || zone > 60)
				throw new ProjectionException(35);
			zone--;
		} else {
			// Without a zone, the wrapped central meridian picks one: 9° (0.157 rad) gives
			// floor(31.5) = 31, clamped to the range 0 to 59.
			zone = (int) System.Math.Floor((MathUtil.WrapAngle(GetCentralMeridian())+System.Math.PI)*30.000000/System.Math.PI);
			if (zone < 0)
				zone = 0;
			if (zone >= 60)
				zone = 59;
		}
		// 0-based zone 31 gives 31.5·6° − 180° = 9°; an explicit zone 32 becomes 31 above.
		AssignCentralMeridian((zone + 0.5) * System.Math.PI / 30.000000 - System.Math.PI);
		pcs.SetCentralMeridianRadians(GetCentralMeridian());
		AssignScaleFactor(0.9996);
		SetLatitudeOfOrigin(0.000000);
		base.Initialize(pcs);
	}
}
