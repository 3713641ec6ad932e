/// <summary>
/// Builds three track handles and gives each the same pair of settings through hmx(). The calls run
/// after the field initialisers have created the handles.
/// </summary>
internal sealed class TrackSetup : ReflectiveModel {
	public readonly ResourceHandle2 primaryTrack = ResourceHandle2.hpv(StringResolver.GetString(1490130012), null, -1);
	public readonly ResourceHandle2 secondaryTrack = ResourceHandle2.hpv(StringResolver.GetString(1490129969), null, -1);
	public readonly ResourceHandle2 tertiaryTrack = ResourceHandle2.hpv(StringResolver.GetString(1490130857), null, -1);

	public TrackSetup() {
		this.primaryTrack.hnn(StringResolver.GetString(1490130718));
		this.secondaryTrack.hnn(StringResolver.GetString(1490130738));
		this.tertiaryTrack.hnn(StringResolver.GetString(1490130668));
		this.primaryTrack.hmx().rqw(StringResolver.GetString(1490299435));
		this.secondaryTrack.hmx().rqw(StringResolver.GetString(1490299435));
		this.tertiaryTrack.hmx().rqw(StringResolver.GetString(1490299435));
		this.primaryTrack.hmx().rqr().vla(StringResolver.GetString(1490293786));
		this.secondaryTrack.hmx().rqr().vla(StringResolver.GetString(1490293786));
		this.tertiaryTrack.hmx().rqr().vla(StringResolver.GetString(1490293786));
	}
}
