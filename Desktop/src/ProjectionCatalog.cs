/// <summary>
/// Holds 69 ResourceHandle2 values in public readonly fields and fills them all in the constructor,
/// using texts fetched by numeric id from StringResolver. The constructor works in three passes
/// that must stay in this order. First every field is created with ResourceHandle2.FromDefinition.
/// Then each handle and its geographic info are given a name. Last, the datum reached through that
/// geographic info is named. Because the fields are readonly, the handles cannot be swapped after
/// construction, but the later passes still call SetName on them.
/// </summary>
internal sealed class ProjectionCatalog : ReflectiveModel
{
	/// <summary>
	/// Field numbers are labels only. The constructor creates 09 after 15, 12 after 09, 16 after
	/// 17, and 58 after 59 and 60, and the two naming passes keep that same order.
	/// </summary>
	public readonly ResourceHandle2 ProjectionEntry01;

	public readonly ResourceHandle2 ProjectionEntry02;

	public readonly ResourceHandle2 ProjectionEntry03;

	public readonly ResourceHandle2 ProjectionEntry04;

	public readonly ResourceHandle2 ProjectionEntry05;

	public readonly ResourceHandle2 ProjectionEntry06;

	public readonly ResourceHandle2 ProjectionEntry07;

	public readonly ResourceHandle2 ProjectionEntry08;

	public readonly ResourceHandle2 ProjectionEntry09;

	public readonly ResourceHandle2 ProjectionEntry10;

	public readonly ResourceHandle2 ProjectionEntry11;

	public readonly ResourceHandle2 ProjectionEntry12;

	public readonly ResourceHandle2 ProjectionEntry13;

	public readonly ResourceHandle2 ProjectionEntry14;

	public readonly ResourceHandle2 ProjectionEntry15;

	public readonly ResourceHandle2 ProjectionEntry16;

	public readonly ResourceHandle2 ProjectionEntry17;

	public readonly ResourceHandle2 ProjectionEntry18;

	public readonly ResourceHandle2 ProjectionEntry19;

	public readonly ResourceHandle2 ProjectionEntry20;

	public readonly ResourceHandle2 ProjectionEntry21;

	public readonly ResourceHandle2 ProjectionEntry22;

	public readonly ResourceHandle2 ProjectionEntry23;

	public readonly ResourceHandle2 ProjectionEntry24;

	public readonly ResourceHandle2 ProjectionEntry25;

	public readonly ResourceHandle2 ProjectionEntry26;

	public readonly ResourceHandle2 ProjectionEntry27;

	public readonly ResourceHandle2 ProjectionEntry28;

	public readonly ResourceHandle2 ProjectionEntry29;

	public readonly ResourceHandle2 ProjectionEntry30;

	public readonly ResourceHandle2 ProjectionEntry31;

	public readonly ResourceHandle2 ProjectionEntry32;

	public readonly ResourceHandle2 ProjectionEntry33;

	public readonly ResourceHandle2 ProjectionEntry34;

	public readonly ResourceHandle2 ProjectionEntry35;

	public readonly ResourceHandle2 ProjectionEntry36;

	public readonly ResourceHandle2 ProjectionEntry37;

	public readonly ResourceHandle2 ProjectionEntry38;

	public readonly ResourceHandle2 ProjectionEntry39;

	public readonly ResourceHandle2 ProjectionEntry40;

	public readonly ResourceHandle2 ProjectionEntry41;

	public readonly ResourceHandle2 ProjectionEntry42;

	public readonly ResourceHandle2 ProjectionEntry43;

	public readonly ResourceHandle2 ProjectionEntry44;

	public readonly ResourceHandle2 ProjectionEntry45;

	public readonly ResourceHandle2 ProjectionEntry46;

	public readonly ResourceHandle2 ProjectionEntry47;

	public readonly ResourceHandle2 ProjectionEntry48;

	public readonly ResourceHandle2 ProjectionEntry49;

	public readonly ResourceHandle2 ProjectionEntry50;

	public readonly ResourceHandle2 ProjectionEntry51;

	public readonly ResourceHandle2 ProjectionEntry52;

	public readonly ResourceHandle2 ProjectionEntry53;

	public readonly ResourceHandle2 ProjectionEntry54;

	public readonly ResourceHandle2 ProjectionEntry55;

	public readonly ResourceHandle2 ProjectionEntry56;

	public readonly ResourceHandle2 ProjectionEntry57;

	public readonly ResourceHandle2 ProjectionEntry58;

	public readonly ResourceHandle2 ProjectionEntry59;

	public readonly ResourceHandle2 ProjectionEntry60;

	public readonly ResourceHandle2 ProjectionEntry61;

	public readonly ResourceHandle2 ProjectionEntry62;

	public readonly ResourceHandle2 ProjectionEntry63;

	public readonly ResourceHandle2 ProjectionEntry64;

	public readonly ResourceHandle2 ProjectionEntry65;

	public readonly ResourceHandle2 ProjectionEntry66;

	public readonly ResourceHandle2 ProjectionEntry67;

	public readonly ResourceHandle2 ProjectionEntry68;

	public readonly ResourceHandle2 ProjectionEntry69;

	public ProjectionCatalog()
	{
		// First pass. Every call passes null and -1 as the last two arguments, so only the
		// definition text differs between entries. Definition ids repeat. The id used here,
		// 1490331032, also builds 07, 08, 18, 22, 23, 24, 25, 35, 51, 58, 59 and 61, thirteen
		// entries in all.
		ProjectionEntry01 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490331032), null, -1);
		// Id 1490330631 builds ten entries: 02, 05, 19, 42, 47, 53, 62, 63, 64 and 67.
		ProjectionEntry02 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490330631), null, -1);
		// Id 1490332306 is shared by 03, 20, 48 and 54.
		ProjectionEntry03 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490332306), null, -1);
		// Id 1490336291 is shared by 04, 21, 56 and 57.
		ProjectionEntry04 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490336291), null, -1);
		ProjectionEntry05 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490330631), null, -1);
		// Id 1490331096 is used only by 06.
		ProjectionEntry06 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490331096), null, -1);
		ProjectionEntry07 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490331032), null, -1);
		ProjectionEntry08 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490331032), null, -1);
		// Entry 09 is skipped at this point and created after 15. Id 1490332240 builds 10, 28, 29,
		// 30, 37 and 40.
		ProjectionEntry10 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490332240), null, -1);
		// Id 1490332207 builds 11, 13 and 38. Entry 12 is skipped here and created after 09.
		ProjectionEntry11 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490332207), null, -1);
		ProjectionEntry13 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490332207), null, -1);
		// Id 1490327021 is shared by 14 and 66.
		ProjectionEntry14 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490327021), null, -1);
		// Id 1490326912 is shared by 15 and 39.
		ProjectionEntry15 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490326912), null, -1);
		// Entries 09 and 12 are filled here, after 15. The id for 09, 1490326878, is reused for
		// 36, while the id for 12, 1490326814, appears nowhere else.
		ProjectionEntry09 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490326878), null, -1);
		ProjectionEntry12 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490326814), null, -1);
		// Entry 17 is created before 16. Both use id 1490336333, as do 44, 49 and 52.
		ProjectionEntry17 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490336333), null, -1);
		ProjectionEntry16 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490336333), null, -1);
		ProjectionEntry18 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490331032), null, -1);
		ProjectionEntry19 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490330631), null, -1);
		ProjectionEntry20 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490332306), null, -1);
		ProjectionEntry21 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490336291), null, -1);
		ProjectionEntry22 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490331032), null, -1);
		ProjectionEntry23 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490331032), null, -1);
		ProjectionEntry24 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490331032), null, -1);
		ProjectionEntry25 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490331032), null, -1);
		// Id 1490330761 is shared by 26, 27, 43 and 50.
		ProjectionEntry26 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490330761), null, -1);
		ProjectionEntry27 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490330761), null, -1);
		ProjectionEntry28 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490332240), null, -1);
		ProjectionEntry29 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490332240), null, -1);
		ProjectionEntry30 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490332240), null, -1);
		// Id 1490326748 is used only by 31.
		ProjectionEntry31 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490326748), null, -1);
		// Id 1490330814 builds 32, 33, 34 and 45.
		ProjectionEntry32 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490330814), null, -1);
		ProjectionEntry33 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490330814), null, -1);
		ProjectionEntry34 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490330814), null, -1);
		ProjectionEntry35 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490331032), null, -1);
		ProjectionEntry36 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490326878), null, -1);
		ProjectionEntry37 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490332240), null, -1);
		ProjectionEntry38 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490332207), null, -1);
		ProjectionEntry39 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490326912), null, -1);
		ProjectionEntry40 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490332240), null, -1);
		// Entries 41, 46, 55, 65 and 69 each use a definition id that no other entry shares.
		ProjectionEntry41 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490326687), null, -1);
		ProjectionEntry42 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490330631), null, -1);
		ProjectionEntry43 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490330761), null, -1);
		ProjectionEntry44 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490336333), null, -1);
		ProjectionEntry45 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490330814), null, -1);
		ProjectionEntry46 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490330707), null, -1);
		ProjectionEntry47 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490330631), null, -1);
		ProjectionEntry48 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490332306), null, -1);
		ProjectionEntry49 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490336333), null, -1);
		ProjectionEntry50 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490330761), null, -1);
		ProjectionEntry51 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490331032), null, -1);
		ProjectionEntry52 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490336333), null, -1);
		ProjectionEntry53 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490330631), null, -1);
		ProjectionEntry54 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490332306), null, -1);
		ProjectionEntry55 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490331641), null, -1);
		ProjectionEntry56 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490336291), null, -1);
		ProjectionEntry57 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490336291), null, -1);
		// Entries 59 and 60 are created before 58. Entry 60 shares id 1490330838 with 68.
		ProjectionEntry59 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490331032), null, -1);
		ProjectionEntry60 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490330838), null, -1);
		ProjectionEntry58 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490331032), null, -1);
		ProjectionEntry61 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490331032), null, -1);
		ProjectionEntry62 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490330631), null, -1);
		ProjectionEntry63 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490330631), null, -1);
		ProjectionEntry64 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490330631), null, -1);
		ProjectionEntry65 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490326621), null, -1);
		ProjectionEntry66 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490327021), null, -1);
		ProjectionEntry67 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490330631), null, -1);
		ProjectionEntry68 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490330838), null, -1);
		// All 69 fields are assigned by the end of this pass. The passes below call methods on
		// these handles, so moving any of those calls above this point would call SetName through
		// a field that is still null and throw.
		ProjectionEntry69 = ResourceHandle2.FromDefinition(StringResolver.GetString(1490326543), null, -1);
		// Second pass. Each handle and its geographic info receive the same text, fetched by two
		// GetString calls on one id. Each of the 69 entries has its own name id, so entries built
		// from one shared definition, such as the thirteen from 1490331032, end up with different
		// names.
		ProjectionEntry01.SetName(StringResolver.GetString(1490331278));
		ProjectionEntry01.GetGeographicInfo().SetName(StringResolver.GetString(1490331278));
		ProjectionEntry02.SetName(StringResolver.GetString(1490326577));
		ProjectionEntry02.GetGeographicInfo().SetName(StringResolver.GetString(1490326577));
		ProjectionEntry03.SetName(StringResolver.GetString(1490327519));
		ProjectionEntry03.GetGeographicInfo().SetName(StringResolver.GetString(1490327519));
		ProjectionEntry04.SetName(StringResolver.GetString(1490327525));
		ProjectionEntry04.GetGeographicInfo().SetName(StringResolver.GetString(1490327525));
		ProjectionEntry05.SetName(StringResolver.GetString(1490327438));
		ProjectionEntry05.GetGeographicInfo().SetName(StringResolver.GetString(1490327438));
		ProjectionEntry06.SetName(StringResolver.GetString(1490327447));
		ProjectionEntry06.GetGeographicInfo().SetName(StringResolver.GetString(1490327447));
		ProjectionEntry07.SetName(StringResolver.GetString(1490327457));
		ProjectionEntry07.GetGeographicInfo().SetName(StringResolver.GetString(1490327457));
		ProjectionEntry08.SetName(StringResolver.GetString(1490329982));
		ProjectionEntry08.GetGeographicInfo().SetName(StringResolver.GetString(1490329982));
		ProjectionEntry10.SetName(StringResolver.GetString(1490327364));
		ProjectionEntry10.GetGeographicInfo().SetName(StringResolver.GetString(1490327364));
		ProjectionEntry11.SetName(StringResolver.GetString(1490327399));
		ProjectionEntry11.GetGeographicInfo().SetName(StringResolver.GetString(1490327399));
		ProjectionEntry13.SetName(StringResolver.GetString(1490327305));
		ProjectionEntry13.GetGeographicInfo().SetName(StringResolver.GetString(1490327305));
		ProjectionEntry14.SetName(StringResolver.GetString(1490327342));
		ProjectionEntry14.GetGeographicInfo().SetName(StringResolver.GetString(1490327342));
		ProjectionEntry15.SetName(StringResolver.GetString(1490327347));
		ProjectionEntry15.GetGeographicInfo().SetName(StringResolver.GetString(1490327347));
		ProjectionEntry09.SetName(StringResolver.GetString(1490327256));
		ProjectionEntry09.GetGeographicInfo().SetName(StringResolver.GetString(1490327256));
		ProjectionEntry12.SetName(StringResolver.GetString(1490327265));
		ProjectionEntry12.GetGeographicInfo().SetName(StringResolver.GetString(1490327265));
		ProjectionEntry17.SetName(StringResolver.GetString(1490327174));
		ProjectionEntry17.GetGeographicInfo().SetName(StringResolver.GetString(1490327174));
		ProjectionEntry16.SetName(StringResolver.GetString(1490327190));
		ProjectionEntry16.GetGeographicInfo().SetName(StringResolver.GetString(1490327190));
		ProjectionEntry18.SetName(StringResolver.GetString(1490327204));
		ProjectionEntry18.GetGeographicInfo().SetName(StringResolver.GetString(1490327204));
		ProjectionEntry19.SetName(StringResolver.GetString(1490327115));
		ProjectionEntry19.GetGeographicInfo().SetName(StringResolver.GetString(1490327115));
		ProjectionEntry20.SetName(StringResolver.GetString(1490327123));
		ProjectionEntry20.GetGeographicInfo().SetName(StringResolver.GetString(1490327123));
		ProjectionEntry21.SetName(StringResolver.GetString(1490327155));
		ProjectionEntry21.GetGeographicInfo().SetName(StringResolver.GetString(1490327155));
		ProjectionEntry22.SetName(StringResolver.GetString(1490327070));
		ProjectionEntry22.GetGeographicInfo().SetName(StringResolver.GetString(1490327070));
		ProjectionEntry23.SetName(StringResolver.GetString(1490327080));
		ProjectionEntry23.GetGeographicInfo().SetName(StringResolver.GetString(1490327080));
		ProjectionEntry24.SetName(StringResolver.GetString(1490325967));
		ProjectionEntry24.GetGeographicInfo().SetName(StringResolver.GetString(1490325967));
		ProjectionEntry25.SetName(StringResolver.GetString(1490325974));
		ProjectionEntry25.GetGeographicInfo().SetName(StringResolver.GetString(1490325974));
		ProjectionEntry26.SetName(StringResolver.GetString(1490325984));
		ProjectionEntry26.GetGeographicInfo().SetName(StringResolver.GetString(1490325984));
		ProjectionEntry27.SetName(StringResolver.GetString(1490325901));
		ProjectionEntry27.GetGeographicInfo().SetName(StringResolver.GetString(1490325901));
		ProjectionEntry28.SetName(StringResolver.GetString(1490325913));
		ProjectionEntry28.GetGeographicInfo().SetName(StringResolver.GetString(1490325913));
		ProjectionEntry29.SetName(StringResolver.GetString(1490325923));
		ProjectionEntry29.GetGeographicInfo().SetName(StringResolver.GetString(1490325923));
		ProjectionEntry30.SetName(StringResolver.GetString(1490325837));
		ProjectionEntry30.GetGeographicInfo().SetName(StringResolver.GetString(1490325837));
		ProjectionEntry31.SetName(StringResolver.GetString(1490325847));
		ProjectionEntry31.GetGeographicInfo().SetName(StringResolver.GetString(1490325847));
		ProjectionEntry32.SetName(StringResolver.GetString(1490325885));
		ProjectionEntry32.GetGeographicInfo().SetName(StringResolver.GetString(1490325885));
		ProjectionEntry33.SetName(StringResolver.GetString(1490325772));
		ProjectionEntry33.GetGeographicInfo().SetName(StringResolver.GetString(1490325772));
		ProjectionEntry34.SetName(StringResolver.GetString(1490325785));
		ProjectionEntry34.GetGeographicInfo().SetName(StringResolver.GetString(1490325785));
		ProjectionEntry35.SetName(StringResolver.GetString(1490325798));
		ProjectionEntry35.GetGeographicInfo().SetName(StringResolver.GetString(1490325798));
		ProjectionEntry36.SetName(StringResolver.GetString(1490325813));
		ProjectionEntry36.GetGeographicInfo().SetName(StringResolver.GetString(1490325813));
		ProjectionEntry37.SetName(StringResolver.GetString(1490325724));
		ProjectionEntry37.GetGeographicInfo().SetName(StringResolver.GetString(1490325724));
		ProjectionEntry38.SetName(StringResolver.GetString(1490325731));
		ProjectionEntry38.GetGeographicInfo().SetName(StringResolver.GetString(1490325731));
		ProjectionEntry39.SetName(StringResolver.GetString(1490325642));
		ProjectionEntry39.GetGeographicInfo().SetName(StringResolver.GetString(1490325642));
		ProjectionEntry40.SetName(StringResolver.GetString(1490325649));
		ProjectionEntry40.GetGeographicInfo().SetName(StringResolver.GetString(1490325649));
		ProjectionEntry41.SetName(StringResolver.GetString(1490325693));
		ProjectionEntry41.GetGeographicInfo().SetName(StringResolver.GetString(1490325693));
		ProjectionEntry42.SetName(StringResolver.GetString(1490325580));
		ProjectionEntry42.GetGeographicInfo().SetName(StringResolver.GetString(1490325580));
		ProjectionEntry43.SetName(StringResolver.GetString(1490325584));
		ProjectionEntry43.GetGeographicInfo().SetName(StringResolver.GetString(1490325584));
		ProjectionEntry44.SetName(StringResolver.GetString(1490329855));
		ProjectionEntry44.GetGeographicInfo().SetName(StringResolver.GetString(1490329855));
		ProjectionEntry45.SetName(StringResolver.GetString(1490329730));
		ProjectionEntry45.GetGeographicInfo().SetName(StringResolver.GetString(1490329730));
		ProjectionEntry46.SetName(StringResolver.GetString(1490325620));
		ProjectionEntry46.GetGeographicInfo().SetName(StringResolver.GetString(1490325620));
		ProjectionEntry47.SetName(StringResolver.GetString(1490325535));
		ProjectionEntry47.GetGeographicInfo().SetName(StringResolver.GetString(1490325535));
		ProjectionEntry48.SetName(StringResolver.GetString(1490325548));
		ProjectionEntry48.GetGeographicInfo().SetName(StringResolver.GetString(1490325548));
		ProjectionEntry49.SetName(StringResolver.GetString(1490330436));
		ProjectionEntry49.GetGeographicInfo().SetName(StringResolver.GetString(1490330436));
		ProjectionEntry50.SetName(StringResolver.GetString(1490330477));
		ProjectionEntry50.GetGeographicInfo().SetName(StringResolver.GetString(1490330477));
		ProjectionEntry51.SetName(StringResolver.GetString(1490325553));
		ProjectionEntry51.GetGeographicInfo().SetName(StringResolver.GetString(1490325553));
		ProjectionEntry52.SetName(StringResolver.GetString(1490330316));
		ProjectionEntry52.GetGeographicInfo().SetName(StringResolver.GetString(1490330316));
		ProjectionEntry53.SetName(StringResolver.GetString(1490326503));
		ProjectionEntry53.GetGeographicInfo().SetName(StringResolver.GetString(1490326503));
		ProjectionEntry54.SetName(StringResolver.GetString(1490326513));
		ProjectionEntry54.GetGeographicInfo().SetName(StringResolver.GetString(1490326513));
		ProjectionEntry55.SetName(StringResolver.GetString(1490330333));
		ProjectionEntry55.GetGeographicInfo().SetName(StringResolver.GetString(1490330333));
		ProjectionEntry56.SetName(StringResolver.GetString(1490326419));
		ProjectionEntry56.GetGeographicInfo().SetName(StringResolver.GetString(1490326419));
		ProjectionEntry57.SetName(StringResolver.GetString(1490326460));
		ProjectionEntry57.GetGeographicInfo().SetName(StringResolver.GetString(1490326460));
		ProjectionEntry59.SetName(StringResolver.GetString(1490330279));
		ProjectionEntry59.GetGeographicInfo().SetName(StringResolver.GetString(1490330279));
		ProjectionEntry60.SetName(StringResolver.GetString(1490330295));
		ProjectionEntry60.GetGeographicInfo().SetName(StringResolver.GetString(1490330295));
		ProjectionEntry58.SetName(StringResolver.GetString(1490326341));
		ProjectionEntry58.GetGeographicInfo().SetName(StringResolver.GetString(1490326341));
		ProjectionEntry61.SetName(StringResolver.GetString(1490326354));
		ProjectionEntry61.GetGeographicInfo().SetName(StringResolver.GetString(1490326354));
		ProjectionEntry62.SetName(StringResolver.GetString(1490326397));
		ProjectionEntry62.GetGeographicInfo().SetName(StringResolver.GetString(1490326397));
		ProjectionEntry63.SetName(StringResolver.GetString(1490326283));
		ProjectionEntry63.GetGeographicInfo().SetName(StringResolver.GetString(1490326283));
		ProjectionEntry64.SetName(StringResolver.GetString(1490326298));
		ProjectionEntry64.GetGeographicInfo().SetName(StringResolver.GetString(1490326298));
		ProjectionEntry65.SetName(StringResolver.GetString(1490326310));
		ProjectionEntry65.GetGeographicInfo().SetName(StringResolver.GetString(1490326310));
		ProjectionEntry66.SetName(StringResolver.GetString(1490326215));
		ProjectionEntry66.GetGeographicInfo().SetName(StringResolver.GetString(1490326215));
		ProjectionEntry67.SetName(StringResolver.GetString(1490326255));
		ProjectionEntry67.GetGeographicInfo().SetName(StringResolver.GetString(1490326255));
		ProjectionEntry68.SetName(StringResolver.GetString(1490333098));
		ProjectionEntry68.GetGeographicInfo().SetName(StringResolver.GetString(1490333098));
		ProjectionEntry69.SetName(StringResolver.GetString(1490326271));
		ProjectionEntry69.GetGeographicInfo().SetName(StringResolver.GetString(1490326271));
		// Third pass. The datum under each entry's geographic info is named from a separate id.
		// Four datum ids are shared: 02 and 03 use 1490326155, 19 and 20 use 1490328925, 47 and 48
		// use 1490329412, and 53 and 54 use 1490329355. Every other datum id occurs once.
		ProjectionEntry01.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490332768));
		ProjectionEntry02.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490326155));
		ProjectionEntry03.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490326155));
		ProjectionEntry04.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490326171));
		ProjectionEntry05.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490326182));
		ProjectionEntry06.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490326193));
		ProjectionEntry07.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490326109));
		ProjectionEntry08.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490333443));
		ProjectionEntry10.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490326114));
		ProjectionEntry11.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490326023));
		ProjectionEntry13.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490326059));
		ProjectionEntry14.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490326066));
		ProjectionEntry15.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490329049));
		ProjectionEntry09.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490329056));
		ProjectionEntry12.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490328971));
		ProjectionEntry17.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490328978));
		ProjectionEntry16.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490328996));
		ProjectionEntry18.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490329012));
		ProjectionEntry19.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490328925));
		ProjectionEntry20.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490328925));
		ProjectionEntry21.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490328935));
		ProjectionEntry22.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490328948));
		ProjectionEntry23.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490328832));
		ProjectionEntry24.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490328873));
		ProjectionEntry25.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490328882));
		ProjectionEntry26.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490328798));
		ProjectionEntry27.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490328813));
		ProjectionEntry28.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490328715));
		ProjectionEntry29.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490328727));
		ProjectionEntry30.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490328739));
		ProjectionEntry31.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490328655));
		ProjectionEntry32.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490328663));
		// Entry 34 has no call in this pass, so its datum is not renamed by this constructor.
		ProjectionEntry33.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490328680));
		ProjectionEntry35.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490328695));
		ProjectionEntry36.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490328584));
		ProjectionEntry37.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490328593));
		ProjectionEntry38.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490328634));
		ProjectionEntry39.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490329539));
		ProjectionEntry40.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490329580));
		ProjectionEntry41.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490329594));
		ProjectionEntry42.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490329483));
		ProjectionEntry43.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490329489));
		ProjectionEntry44.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490333428));
		ProjectionEntry45.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490333337));
		ProjectionEntry46.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490329527));
		ProjectionEntry47.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490329412));
		ProjectionEntry48.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490329412));
		ProjectionEntry49.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490332075));
		ProjectionEntry50.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490332086));
		ProjectionEntry51.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490329427));
		ProjectionEntry52.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490332028));
		ProjectionEntry53.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490329355));
		ProjectionEntry54.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490329355));
		ProjectionEntry55.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490331919));
		ProjectionEntry56.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490329367));
		ProjectionEntry57.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490329378));
		ProjectionEntry59.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490331841));
		ProjectionEntry60.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490331859));
		ProjectionEntry58.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490329293));
		ProjectionEntry61.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490329308));
		ProjectionEntry62.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490329321));
		ProjectionEntry63.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490329337));
		ProjectionEntry64.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490329226));
		ProjectionEntry65.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490329240));
		ProjectionEntry66.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490329275));
		ProjectionEntry67.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490329157));
		ProjectionEntry68.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490331672));
		ProjectionEntry69.GetGeographicInfo().GetDatum().SetName(StringResolver.GetString(1490329175));
	}
}
