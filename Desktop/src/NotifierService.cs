/// <summary>
/// Holds sixteen fixed entries, all built in the constructor. The fields are readonly, so they
/// cannot be replaced afterwards.
/// </summary>
internal sealed class NotifierService : ReflectiveModel
{
/// <summary>
/// Cell01 to Cell16 are assigned in order by the constructor, one block each. A field's number
/// matches the block that fills it, and the format string it starts from depends on its position in
/// that order.
/// </summary>
public readonly ResourceHandle2 Cell01;

public readonly ResourceHandle2 Cell02;

public readonly ResourceHandle2 Cell03;

public readonly ResourceHandle2 Cell04;

public readonly ResourceHandle2 Cell05;

public readonly ResourceHandle2 Cell06;

public readonly ResourceHandle2 Cell07;

public readonly ResourceHandle2 Cell08;

public readonly ResourceHandle2 Cell09;

public readonly ResourceHandle2 Cell10;

public readonly ResourceHandle2 Cell11;

public readonly ResourceHandle2 Cell12;

public readonly ResourceHandle2 Cell13;

public readonly ResourceHandle2 Cell14;

public readonly ResourceHandle2 Cell15;

/// <summary>
/// Last entry, and the only one built from the fourth format string.
/// </summary>
public readonly ResourceHandle2 Cell16;

/// <summary>
/// Every entry follows the same four steps. Resolve a format string and create the handle from it
/// with null and -1. Pass one string to both AssignName and the SetSystemName of GetGeographicPart. Pass a second string to SetDatumName
/// through GetGeodeticDatum. When changing an entry, keep the two calls that share one id in step.
/// </summary>
public NotifierService()
{
// format is reassigned before each entry even where the value repeats. Each block therefore stands
// alone and can be moved or copied without relying on the block above it.
string format;
// Entries 1 to 11 all resolve the same format id, so these eleven handles differ only in the names
// and datum names applied after creation.
format = StringResolver.GetString(1490330814);
// Every handle is created with null and -1 as the second and third arguments. Only the format
// string varies between entries.
this.Cell01 = ResourceHandle2.FromProj4String(format, null, -1);
// The next line resolves the same id again, so the handle name and the geographic system name both
// come from one id.
this.Cell01.AssignName(StringResolver.GetString(1490293262));
this.Cell01.GetGeographicPart().SetSystemName(StringResolver.GetString(1490293262));
// The datum name uses its own id, distinct from the naming id, and is set after both names are in
// place. The chain reaches the datum through the geographic part of the same handle.
this.Cell01.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490296537));
format = StringResolver.GetString(1490330814);
// Cell02 follows the same pattern as Cell01; only the naming id and the datum id change.
this.Cell02 = ResourceHandle2.FromProj4String(format, null, -1);
this.Cell02.AssignName(StringResolver.GetString(1490295168));
this.Cell02.GetGeographicPart().SetSystemName(StringResolver.GetString(1490295168));
this.Cell02.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490295212));
format = StringResolver.GetString(1490330814);
// To add an entry, declare a new readonly field and append a block here, since readonly fields
// accept assignment only in a constructor or initializer.
this.Cell03 = ResourceHandle2.FromProj4String(format, null, -1);
this.Cell03.AssignName(StringResolver.GetString(1490295226));
this.Cell03.GetGeographicPart().SetSystemName(StringResolver.GetString(1490295226));
this.Cell03.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490295110));
format = StringResolver.GetString(1490330814);
this.Cell04 = ResourceHandle2.FromProj4String(format, null, -1);
this.Cell04.AssignName(StringResolver.GetString(1490295124));
this.Cell04.GetGeographicPart().SetSystemName(StringResolver.GetString(1490295124));
this.Cell04.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490295136));
format = StringResolver.GetString(1490330814);
this.Cell05 = ResourceHandle2.FromProj4String(format, null, -1);
this.Cell05.AssignName(StringResolver.GetString(1490295054));
this.Cell05.GetGeographicPart().SetSystemName(StringResolver.GetString(1490295054));
this.Cell05.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490295066));
format = StringResolver.GetString(1490330814);
this.Cell06 = ResourceHandle2.FromProj4String(format, null, -1);
this.Cell06.AssignName(StringResolver.GetString(1490295080));
this.Cell06.GetGeographicPart().SetSystemName(StringResolver.GetString(1490295080));
this.Cell06.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490295092));
format = StringResolver.GetString(1490330814);
this.Cell07 = ResourceHandle2.FromProj4String(format, null, -1);
this.Cell07.AssignName(StringResolver.GetString(1490294978));
this.Cell07.GetGeographicPart().SetSystemName(StringResolver.GetString(1490294978));
this.Cell07.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490295022));
format = StringResolver.GetString(1490330814);
this.Cell08 = ResourceHandle2.FromProj4String(format, null, -1);
this.Cell08.AssignName(StringResolver.GetString(1490295036));
this.Cell08.GetGeographicPart().SetSystemName(StringResolver.GetString(1490295036));
this.Cell08.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490294920));
format = StringResolver.GetString(1490330814);
this.Cell09 = ResourceHandle2.FromProj4String(format, null, -1);
this.Cell09.AssignName(StringResolver.GetString(1490294934));
this.Cell09.GetGeographicPart().SetSystemName(StringResolver.GetString(1490294934));
this.Cell09.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490294946));
format = StringResolver.GetString(1490330814);
this.Cell10 = ResourceHandle2.FromProj4String(format, null, -1);
this.Cell10.AssignName(StringResolver.GetString(1490294960));
this.Cell10.GetGeographicPart().SetSystemName(StringResolver.GetString(1490294960));
this.Cell10.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490294876));
format = StringResolver.GetString(1490330814);
this.Cell11 = ResourceHandle2.FromProj4String(format, null, -1);
this.Cell11.AssignName(StringResolver.GetString(1490294890));
this.Cell11.GetGeographicPart().SetSystemName(StringResolver.GetString(1490294890));
this.Cell11.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490294902));
// Entries 12 and 13 switch to a second format string. Entries 14 and 15 share a third, and entry
// 16 has its own.
format = StringResolver.GetString(1490293040);
// Cell12 is the first handle built from the second format string. Apart from that, its four steps
// match the earlier entries.
this.Cell12 = ResourceHandle2.FromProj4String(format, null, -1);
this.Cell12.AssignName(StringResolver.GetString(1490294788));
this.Cell12.GetGeographicPart().SetSystemName(StringResolver.GetString(1490294788));
this.Cell12.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490294800));
// Cell13 reuses the second format string with a naming id and a datum id of its own.
format = StringResolver.GetString(1490293040);
this.Cell13 = ResourceHandle2.FromProj4String(format, null, -1);
this.Cell13.AssignName(StringResolver.GetString(1490296008));
this.Cell13.GetGeographicPart().SetSystemName(StringResolver.GetString(1490296008));
this.Cell13.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490294846));
format = StringResolver.GetString(1490295757);
this.Cell14 = ResourceHandle2.FromProj4String(format, null, -1);
this.Cell14.AssignName(StringResolver.GetString(1490295778));
this.Cell14.GetGeographicPart().SetSystemName(StringResolver.GetString(1490295778));
this.Cell14.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490295695));
format = StringResolver.GetString(1490295757);
this.Cell15 = ResourceHandle2.FromProj4String(format, null, -1);
this.Cell15.AssignName(StringResolver.GetString(1490295710));
this.Cell15.GetGeographicPart().SetSystemName(StringResolver.GetString(1490295710));
this.Cell15.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490295720));
format = StringResolver.GetString(1490295732);
// No other entry uses Cell16's format id, so changing it affects only this handle.
this.Cell16 = ResourceHandle2.FromProj4String(format, null, -1);
this.Cell16.AssignName(StringResolver.GetString(1490295676));
this.Cell16.GetGeographicPart().SetSystemName(StringResolver.GetString(1490295676));
// Cell16's datum id also differs from every earlier datum id, and this is the last assignment the
// constructor makes.
this.Cell16.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337368));
}
}
