/// <summary>
/// Builds sixteen handles, each parsed from a proj4 string looked up by resource id, and labels
/// them from three parallel id tables. The constructor first creates every handle. It then gathers
/// them into a local array in field order, so that index i lines up with LabelIds[i], KindIds[i]
/// and FormatIds[i]. Three separate passes then set the handle name, the geographic part's system
/// name and the datum name. The fields are readonly, so this is the only place they can be
/// assigned.
/// </summary>
internal sealed class ControlChannelSet : ReflectiveModel
{
	public readonly ResourceHandle2 Channel01;
	public readonly ResourceHandle2 Channel02;
	public readonly ResourceHandle2 Channel03;
	public readonly ResourceHandle2 Channel04;
	public readonly ResourceHandle2 Channel05;
	public readonly ResourceHandle2 Channel06;
	public readonly ResourceHandle2 Channel07;
	public readonly ResourceHandle2 Channel08;
	public readonly ResourceHandle2 Channel09;
	public readonly ResourceHandle2 Channel10;
	public readonly ResourceHandle2 Channel11;
	public readonly ResourceHandle2 Channel12;
	public readonly ResourceHandle2 Channel13;
	public readonly ResourceHandle2 Channel14;
	public readonly ResourceHandle2 Channel15;
	public readonly ResourceHandle2 Channel16;

	/// <summary>
	/// One label id per channel in Channel01..Channel16 order; each of the three tables needs at
	/// least sixteen entries, or the passes below index past the end.
	/// </summary>
	private static readonly int[] LabelIds =
	{
		1490274223, 1490437611, 1490274129, 1490274161,
		1490274104, 1490274043, 1490273953, 1490273898,
		1490273811, 1490272729, 1490272648, 1490272695,
		1490272614, 1490272533, 1490272452, 1490272497
	};

	/// <summary>
	/// Repeated ids give several channels the same geographic system name.
	/// </summary>
	private static readonly int[] KindIds =
	{
		1490306930, 1490305523, 1490305523, 1490306618,
		1490306618, 1490306618, 1490306618, 1490306618,
		1490306618, 1490305364, 1490305364, 1490305364,
		1490305364, 1490305364, 1490305405, 1490305405
	};

	/// <summary>
	/// Datum name ids follow the same alignment, and equal ids again share one resolved name.
	/// </summary>
	private static readonly int[] FormatIds =
	{
		1490307275, 1490479878, 1490479878, 1490272434,
		1490272434, 1490272434, 1490272434, 1490272434,
		1490272434, 1490302014, 1490302014, 1490302014,
		1490302014, 1490302014, 1490302813, 1490302813
	};

	public ControlChannelSet()
	{
		// Each handle comes from a proj4 string resolved by id, with the remaining two arguments
		// fixed at null and -1.
		Channel01 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490477024), null, -1);
		Channel02 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490454158), null, -1);
		Channel03 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490279590), null, -1);
		Channel04 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490279527), null, -1);
		Channel05 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490280374), null, -1);
		Channel06 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490280149), null, -1);
		Channel07 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490279944), null, -1);
		Channel08 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490278745), null, -1);
		Channel09 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490278549), null, -1);
		Channel10 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490278452), null, -1);
		Channel11 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490279260), null, -1);
		Channel12 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490279160), null, -1);
		Channel13 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490278914), null, -1);
		Channel14 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490273706), null, -1);
		Channel15 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490273478), null, -1);
		Channel16 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490273377), null, -1);

		// Built only after every field is set, so it holds the created handles rather than nulls.
		ResourceHandle2[] channels =
		{
			Channel01, Channel02, Channel03, Channel04,
			Channel05, Channel06, Channel07, Channel08,
			Channel09, Channel10, Channel11, Channel12,
			Channel13, Channel14, Channel15, Channel16
		};

		for (int i = 0; i < channels.Length; i++)
		{
			channels[i].AssignName(StringResolver.GetString(LabelIds[i]));
		}

		for (int i = 0; i < channels.Length; i++)
		{
			// GetGeographicPart() is called again on each pass instead of being cached.
			channels[i].GetGeographicPart().SetSystemName(StringResolver.GetString(KindIds[i]));
		}

		for (int i = 0; i < channels.Length; i++)
		{
			// This pass reaches the datum through the geographic part, so a null part or datum on
			// any handle would throw here.
			channels[i].GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(FormatIds[i]));
		}
	}
}
