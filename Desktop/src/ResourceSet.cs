/// <summary>
/// Holds 45 handles that are each set up in four passes in the constructor: create, AssignName, GetGeographicPart().SetSystemName,
/// then GetGeographicPart().GetGeodeticDatum().SetDatumName.
/// </summary>
internal sealed class ResourceSet : ReflectiveModel
{
	/// <summary>
	/// The blank lines split the fields into the same groups that the constructor's passes use, so
	/// a new field belongs in one group in every pass.
	/// </summary>
	public readonly ResourceHandle2 Resource01;
	/// <summary>
	/// Resource02 through Resource12 each share a creation string id with the field twenty places
	/// later, Resource22 through Resource32. Resource01, Resource13, Resource14 and Resource15 have
	/// no such twin anywhere in the set.
	/// </summary>
	public readonly ResourceHandle2 Resource02;
	public readonly ResourceHandle2 Resource03;
	public readonly ResourceHandle2 Resource04;
	public readonly ResourceHandle2 Resource05;
	public readonly ResourceHandle2 Resource06;
	public readonly ResourceHandle2 Resource07;
	public readonly ResourceHandle2 Resource08;
	public readonly ResourceHandle2 Resource09;
	public readonly ResourceHandle2 Resource10;
	public readonly ResourceHandle2 Resource11;
	public readonly ResourceHandle2 Resource12;
	public readonly ResourceHandle2 Resource13;
	public readonly ResourceHandle2 Resource14;
	/// <summary>
	/// Resource01 to Resource15 and Resource16 to Resource21 later receive the same SetSystemName
	/// and SetDatumName ids. The split after this field therefore separates handles that differ
	/// only in their creation and AssignName ids, not in their system or datum ids.
	/// </summary>
	public readonly ResourceHandle2 Resource15;
	
	/// <summary>
	/// These six handles have creation ids that occur nowhere else in the constructor, so none of
	/// them has a twin in any other group.
	/// </summary>
	public readonly ResourceHandle2 Resource16;
	public readonly ResourceHandle2 Resource17;
	public readonly ResourceHandle2 Resource18;
	public readonly ResourceHandle2 Resource19;
	public readonly ResourceHandle2 Resource20;
	public readonly ResourceHandle2 Resource21;
	
	/// <summary>
	/// Resource22 to Resource32 are created from the same string ids as Resource02 to Resource12.
	/// They differ only in their AssignName ids and in the SetSystemName and SetDatumName ids of their group.
	/// </summary>
	public readonly ResourceHandle2 Resource22;
	/// <summary>
	/// Fields pair up by an offset of twenty. For example, Resource27 and Resource07 are both
	/// created from id 1490439846, and Resource32 and Resource12 both from 1490438524.
	/// </summary>
	public readonly ResourceHandle2 Resource23;
	public readonly ResourceHandle2 Resource24;
	public readonly ResourceHandle2 Resource25;
	public readonly ResourceHandle2 Resource26;
	public readonly ResourceHandle2 Resource27;
	public readonly ResourceHandle2 Resource28;
	public readonly ResourceHandle2 Resource29;
	public readonly ResourceHandle2 Resource30;
	public readonly ResourceHandle2 Resource31;
	/// <summary>
	/// Resource32 is the last twin. A handle added to this group takes the group's SetSystemName
	/// and SetDatumName ids, even if its creation id matches a handle from the first group.
	/// </summary>
	public readonly ResourceHandle2 Resource32;
	
	/// <summary>
	/// Resource33 and Resource34 form their own block of fields, although the later passes give
	/// them the same system and datum ids as Resource35 to Resource45.
	/// </summary>
	public readonly ResourceHandle2 Resource33;
	public readonly ResourceHandle2 Resource34;
	
	/// <summary>
	/// Ten handles, Resource35 to Resource44, each with a creation id used by no other field.
	/// </summary>
	public readonly ResourceHandle2 Resource35;
	public readonly ResourceHandle2 Resource36;
	public readonly ResourceHandle2 Resource37;
	public readonly ResourceHandle2 Resource38;
	public readonly ResourceHandle2 Resource39;
	public readonly ResourceHandle2 Resource40;
	public readonly ResourceHandle2 Resource41;
	public readonly ResourceHandle2 Resource42;
	public readonly ResourceHandle2 Resource43;
	public readonly ResourceHandle2 Resource44;
	
	/// <summary>
	/// Resource45 is the only field in its block, and the forty-fifth handle overall.
	/// </summary>
	public readonly ResourceHandle2 Resource45;
	
	/// <summary>
	/// Every handle is created before any AssignName call, and every pass runs over all handles before the
	/// next pass starts. A handle added in one pass needs matching lines in the other three.
	/// </summary>
	public ResourceSet() : base()
	{
		// Every handle is created with a null second argument and -1 as the third. Only the string
		// id varies.
		Resource01 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490439248), null, -1);
		// The creation pass makes 45 FromProj4String calls but uses only 34 distinct string ids,
		// because eleven ids are used twice: once for Resource02 to Resource12 and again for
		// Resource22 to Resource32. If any call throws, the exception leaves the constructor, and
		// the new expression yields no ResourceSet.
		Resource02 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490440144), null, -1);
		Resource03 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490440110), null, -1);
		Resource04 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490440044), null, -1);
		Resource05 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490439978), null, -1);
		Resource06 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490439912), null, -1);
		Resource07 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490439846), null, -1);
		Resource08 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490439780), null, -1);
		Resource09 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490439714), null, -1);
		Resource10 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490438624), null, -1);
		Resource11 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490438590), null, -1);
		Resource12 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490438524), null, -1);
		Resource13 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490438458), null, -1);
		Resource14 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490438317), null, -1);
		// The ids of Resource13 to Resource15 (1490438458, 1490438317 and 1490438144) are not
		// repeated in the Resource22 to Resource32 block. This block is one line shorter than a
		// full copy would be, because its copy stops at Resource12's id.
		Resource15 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490438144), null, -1);
		
		// This group of six repeats none of the creation ids used by Resource01 to Resource15.
		Resource16 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490439155), null, -1);
		Resource17 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490439014), null, -1);
		Resource18 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490438873), null, -1);
		Resource19 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490438732), null, -1);
		Resource20 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490438719), null, -1);
		Resource21 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490433426), null, -1);
		
		// This block must stay in step with the Resource02 to Resource12 lines above. Each line
		// here uses the id of the line twenty fields earlier, so reordering either list without
		// the other breaks the pairing.
		Resource22 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490440144), null, -1);
		Resource23 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490440110), null, -1);
		Resource24 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490440044), null, -1);
		Resource25 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490439978), null, -1);
		Resource26 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490439912), null, -1);
		Resource27 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490439846), null, -1);
		Resource28 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490439780), null, -1);
		Resource29 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490439714), null, -1);
		Resource30 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490438624), null, -1);
		Resource31 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490438590), null, -1);
		Resource32 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490438524), null, -1);
		
		// Resource33 and Resource34 have their own creation ids but share the SetSystemName and SetDatumName ids of
		// the Resource35 to Resource45 group.
		Resource33 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490433306), null, -1);
		// Like Resource33, Resource34 has a creation id found nowhere else.
		Resource34 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490433242), null, -1);
		
		// These ten creation ids are each used exactly once in the constructor.
		Resource35 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490433178), null, -1);
		Resource36 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490433114), null, -1);
		Resource37 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490433050), null, -1);
		Resource38 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490434010), null, -1);
		Resource39 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490433946), null, -1);
		Resource40 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490433882), null, -1);
		Resource41 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490433818), null, -1);
		Resource42 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490433754), null, -1);
		Resource43 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490433690), null, -1);
		Resource44 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490433626), null, -1);
		
		// Resource45 is kept apart from the others, yet each later pass gives it the same ids as
		// Resource33 to Resource44.
		Resource45 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490432452), null, -1);
		
		// Each handle gets a distinct AssignName string id. This is the one per-handle value besides the
		// creation id.
		Resource01.AssignName(StringResolver.GetString(1490432334));
		// This pass needs all 45 fields to be non-null. A field left unassigned in the creation
		// pass would throw NullReferenceException at its AssignName call here. That happens before
		// any system or datum name is set on any handle.
		Resource02.AssignName(StringResolver.GetString(1490432365));
		Resource03.AssignName(StringResolver.GetString(1490432370));
		Resource04.AssignName(StringResolver.GetString(1490432279));
		Resource05.AssignName(StringResolver.GetString(1490432316));
		Resource06.AssignName(StringResolver.GetString(1490432193));
		Resource07.AssignName(StringResolver.GetString(1490432230));
		Resource08.AssignName(StringResolver.GetString(1490432139));
		Resource09.AssignName(StringResolver.GetString(1490432144));
		Resource10.AssignName(StringResolver.GetString(1490432181));
		Resource11.AssignName(StringResolver.GetString(1490432090));
		Resource12.AssignName(StringResolver.GetString(1490432127));
		Resource13.AssignName(StringResolver.GetString(1490432004));
		Resource14.AssignName(StringResolver.GetString(1490432044));
		Resource15.AssignName(StringResolver.GetString(1490432052));
		
		// The Resource16 to Resource21 handles receive names here just as the first fifteen do.
		// The blank line does not change how this pass treats them.
		Resource16.AssignName(StringResolver.GetString(1490432988));
		Resource17.AssignName(StringResolver.GetString(1490432996));
		Resource18.AssignName(StringResolver.GetString(1490432908));
		Resource19.AssignName(StringResolver.GetString(1490432916));
		Resource20.AssignName(StringResolver.GetString(1490432956));
		Resource21.AssignName(StringResolver.GetString(1490432836));
		
		// Twins first diverge in this pass. Resource22 gets name id 1490432877, while Resource02,
		// built from the same creation id, got 1490432365.
		Resource22.AssignName(StringResolver.GetString(1490432877));
		Resource23.AssignName(StringResolver.GetString(1490432882));
		Resource24.AssignName(StringResolver.GetString(1490432791));
		Resource25.AssignName(StringResolver.GetString(1490432828));
		Resource26.AssignName(StringResolver.GetString(1490432705));
		Resource27.AssignName(StringResolver.GetString(1490432742));
		Resource28.AssignName(StringResolver.GetString(1490432651));
		Resource29.AssignName(StringResolver.GetString(1490432656));
		Resource30.AssignName(StringResolver.GetString(1490432693));
		Resource31.AssignName(StringResolver.GetString(1490432602));
		Resource32.AssignName(StringResolver.GetString(1490432639));
		
		// Resource33 and Resource34 get their own name ids, even though every later pass treats
		// them like Resource35 to Resource45.
		Resource33.AssignName(StringResolver.GetString(1490432516));
		Resource34.AssignName(StringResolver.GetString(1490432553));
		
		// This block's name ids are numerically far from the others, but each one is still used
		// only once. Uniqueness is the only rule the shown code bears out.
		Resource35.AssignName(StringResolver.GetString(1490435534));
		Resource36.AssignName(StringResolver.GetString(1490435539));
		Resource37.AssignName(StringResolver.GetString(1490435576));
		Resource38.AssignName(StringResolver.GetString(1490435485));
		Resource39.AssignName(StringResolver.GetString(1490435490));
		Resource40.AssignName(StringResolver.GetString(1490435399));
		Resource41.AssignName(StringResolver.GetString(1490435436));
		Resource42.AssignName(StringResolver.GetString(1490435441));
		Resource43.AssignName(StringResolver.GetString(1490435350));
		Resource44.AssignName(StringResolver.GetString(1490435387));
		
		// After this line all 45 handles are named. No GetGeographicPart call has yet been made on
		// any of them.
		Resource45.AssignName(StringResolver.GetString(1490435284));
		
		// The SetSystemName id is shared within a group: one id for Resource01 to Resource21, another for
		// Resource22 to Resource32, and a third for Resource33 to Resource45.
		Resource01.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329112));
		// The tally is 21 handles with 1490329112, 11 with 1490329150 and 13 with 1490328037, for
		// 45 in total. Each line calls GetGeographicPart() on its own handle and resolves the
		// string id again instead of reusing a local.
		Resource02.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329112));
		Resource03.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329112));
		Resource04.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329112));
		Resource05.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329112));
		Resource06.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329112));
		Resource07.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329112));
		Resource08.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329112));
		Resource09.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329112));
		Resource10.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329112));
		Resource11.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329112));
		Resource12.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329112));
		Resource13.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329112));
		Resource14.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329112));
		Resource15.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329112));
		
		// Resource16 to Resource21 reuse the first block's id 1490329112, so the blank line above
		// leaves their system id unchanged.
		Resource16.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329112));
		Resource17.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329112));
		Resource18.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329112));
		Resource19.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329112));
		Resource20.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329112));
		Resource21.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329112));
		
		// This is the only group whose SetSystemName id differs from both neighbours. Moving a handle in or
		// out of Resource22 to Resource32 changes its SetSystemName and SetDatumName ids together.
		Resource22.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329150));
		// For example, Resource22 gets 1490329150 here while its twin Resource02 got 1490329112.
		// After this pass, twins differ in both name and system id.
		Resource23.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329150));
		Resource24.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329150));
		Resource25.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329150));
		Resource26.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329150));
		Resource27.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329150));
		Resource28.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329150));
		Resource29.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329150));
		Resource30.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329150));
		Resource31.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329150));
		Resource32.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329150));
		
		// Resource33 and Resource34 take 1490328037, the same id as every handle below them.
		Resource33.GetGeographicPart().SetSystemName(StringResolver.GetString(1490328037));
		Resource34.GetGeographicPart().SetSystemName(StringResolver.GetString(1490328037));
		
		// Ten handles share 1490328037 here. With Resource33, Resource34 and Resource45, that
		// makes thirteen handles on this id.
		Resource35.GetGeographicPart().SetSystemName(StringResolver.GetString(1490328037));
		Resource36.GetGeographicPart().SetSystemName(StringResolver.GetString(1490328037));
		Resource37.GetGeographicPart().SetSystemName(StringResolver.GetString(1490328037));
		Resource38.GetGeographicPart().SetSystemName(StringResolver.GetString(1490328037));
		Resource39.GetGeographicPart().SetSystemName(StringResolver.GetString(1490328037));
		Resource40.GetGeographicPart().SetSystemName(StringResolver.GetString(1490328037));
		Resource41.GetGeographicPart().SetSystemName(StringResolver.GetString(1490328037));
		Resource42.GetGeographicPart().SetSystemName(StringResolver.GetString(1490328037));
		Resource43.GetGeographicPart().SetSystemName(StringResolver.GetString(1490328037));
		Resource44.GetGeographicPart().SetSystemName(StringResolver.GetString(1490328037));
		
		// Resource45 is the thirteenth and last handle given 1490328037, and this is the last
		// SetSystemName call before the datum pass begins.
		Resource45.GetGeographicPart().SetSystemName(StringResolver.GetString(1490328037));
		
		// The SetDatumName ids follow the same three groups as SetSystemName. Each call goes through GetGeographicPart().GetGeodeticDatum() on
		// the same handle as the matching SetSystemName line.
		Resource01.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327971));
		// The datum tally follows the system tally exactly: 21 handles with 1490327971, 11 with
		// 1490327883 and 13 with 1490327926. Because this pass runs only after every system name
		// is set, it is the last change made to each handle.
		Resource02.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327971));
		Resource03.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327971));
		Resource04.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327971));
		Resource05.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327971));
		Resource06.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327971));
		Resource07.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327971));
		Resource08.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327971));
		Resource09.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327971));
		Resource10.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327971));
		Resource11.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327971));
		Resource12.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327971));
		Resource13.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327971));
		Resource14.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327971));
		Resource15.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327971));
		
		// Resource16 to Resource21 again share the first block's id, here 1490327971.
		Resource16.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327971));
		Resource17.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327971));
		Resource18.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327971));
		Resource19.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327971));
		Resource20.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327971));
		Resource21.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327971));
		
		// For example, Resource22 gets datum id 1490327883 here while Resource02 got 1490327971.
		// From this point on, twins share only their creation id.
		Resource22.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327883));
		Resource23.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327883));
		Resource24.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327883));
		Resource25.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327883));
		Resource26.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327883));
		Resource27.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327883));
		Resource28.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327883));
		Resource29.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327883));
		Resource30.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327883));
		Resource31.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327883));
		Resource32.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327883));
		
		// Resource33 and Resource34 take 1490327926, matching the datum id of Resource35 to
		// Resource45.
		Resource33.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327926));
		Resource34.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327926));
		
		// Ten handles share datum id 1490327926 here, the same as in the blocks on either side.
		Resource35.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327926));
		Resource36.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327926));
		Resource37.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327926));
		Resource38.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327926));
		Resource39.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327926));
		Resource40.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327926));
		Resource41.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327926));
		Resource42.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327926));
		Resource43.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327926));
		Resource44.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327926));
		
		// This is the constructor's last call. After it, each of the 45 handles has been through
		// all four passes. Because the fields are readonly, later code can change a handle's state
		// but cannot replace the handle a field refers to.
		Resource45.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490327926));
	}
}
