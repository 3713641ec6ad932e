/// <summary>
/// Holds a fixed catalogue of 91 entries, each built once in the constructor. Group membership is
/// set by lookup keys, not by field order, so the slot numbers are not a category order.
/// </summary>
internal sealed class ResourceRegistry2 : ReflectiveModel
{
	/// <summary>
	/// Every slot is public readonly, so only the constructor assigns it and callers cannot replace
	/// an entry. Slot numbers follow construction order only. For example, Slot091 belongs with
	/// Slot001 to Slot003, not with Slot090.
	/// </summary>
	public readonly ResourceHandle2 Slot001;

	/// <summary>
	/// Slot002 and Slot003 share Slot001's group key 1490306874 and subgroup key 1490295987, which
	/// the constructor's last two passes set. No field from Slot004 to Slot090 uses either key.
	/// </summary>
	public readonly ResourceHandle2 Slot002;

	/// <summary>
	/// None of these fields has an initializer. While the ReflectiveModel base constructor runs,
	/// and until the constructor body below assigns them, every slot still holds its type's default
	/// value. Code that reads the slots that early sees no built entries.
	/// </summary>
	public readonly ResourceHandle2 Slot003;

	/// <summary>
	/// Slot004 to Slot009 are the first run of group 1490305424, with subgroup 1490337309. The rest
	/// of that group is Slot039 to Slot045, so taking slots by one number range collects only six
	/// of its thirteen members.
	/// </summary>
	public readonly ResourceHandle2 Slot004;

	public readonly ResourceHandle2 Slot005;

	public readonly ResourceHandle2 Slot006;

	public readonly ResourceHandle2 Slot007;

	public readonly ResourceHandle2 Slot008;

	public readonly ResourceHandle2 Slot009;

	/// <summary>
	/// Slot010 to Slot024 share group 1490306678 and subgroup 1490419719, and no other slot does.
	/// This is one of three groups whose members form a single unbroken block. The other two are
	/// Slot025 to Slot038 and Slot053 to Slot071.
	/// </summary>
	public readonly ResourceHandle2 Slot010;

	public readonly ResourceHandle2 Slot011;

	public readonly ResourceHandle2 Slot012;

	public readonly ResourceHandle2 Slot013;

	public readonly ResourceHandle2 Slot014;

	public readonly ResourceHandle2 Slot015;

	public readonly ResourceHandle2 Slot016;

	public readonly ResourceHandle2 Slot017;

	public readonly ResourceHandle2 Slot018;

	public readonly ResourceHandle2 Slot019;

	public readonly ResourceHandle2 Slot020;

	public readonly ResourceHandle2 Slot021;

	public readonly ResourceHandle2 Slot022;

	public readonly ResourceHandle2 Slot023;

	public readonly ResourceHandle2 Slot024;

	/// <summary>
	/// Slot025 opens group 1490306589. Five of that group's fourteen members are Slot025, Slot033,
	/// Slot034, Slot037 and Slot038. Each is built from a first-pass key that a member of group
	/// 1490306678 also uses.
	/// </summary>
	public readonly ResourceHandle2 Slot025;

	public readonly ResourceHandle2 Slot026;

	public readonly ResourceHandle2 Slot027;

	public readonly ResourceHandle2 Slot028;

	public readonly ResourceHandle2 Slot029;

	public readonly ResourceHandle2 Slot030;

	public readonly ResourceHandle2 Slot031;

	public readonly ResourceHandle2 Slot032;

	public readonly ResourceHandle2 Slot033;

	public readonly ResourceHandle2 Slot034;

	public readonly ResourceHandle2 Slot035;

	public readonly ResourceHandle2 Slot036;

	public readonly ResourceHandle2 Slot037;

	public readonly ResourceHandle2 Slot038;

	/// <summary>
	/// Slot039 follows the block of group 1490306589, but the constructor puts Slot039 to Slot045
	/// in group 1490305424 with subgroup 1490337309. That is the same pair as Slot004 to Slot009.
	/// </summary>
	public readonly ResourceHandle2 Slot039;

	public readonly ResourceHandle2 Slot040;

	public readonly ResourceHandle2 Slot041;

	public readonly ResourceHandle2 Slot042;

	public readonly ResourceHandle2 Slot043;

	public readonly ResourceHandle2 Slot044;

	public readonly ResourceHandle2 Slot045;

	/// <summary>
	/// Slot046 to Slot052 are the first seven of the twenty-six members of group 1490305458, whose
	/// subgroup key is 1490337401. The other nineteen members are Slot072 to Slot090, with an
	/// unrelated group in between.
	/// </summary>
	public readonly ResourceHandle2 Slot046;

	public readonly ResourceHandle2 Slot047;

	public readonly ResourceHandle2 Slot048;

	public readonly ResourceHandle2 Slot049;

	public readonly ResourceHandle2 Slot050;

	public readonly ResourceHandle2 Slot051;

	public readonly ResourceHandle2 Slot052;

	/// <summary>
	/// Slot053 to Slot071 make up all nineteen members of group 1490305496. They are the only slots
	/// whose subgroup key is 1490420687.
	/// </summary>
	public readonly ResourceHandle2 Slot053;

	public readonly ResourceHandle2 Slot054;

	public readonly ResourceHandle2 Slot055;

	public readonly ResourceHandle2 Slot056;

	public readonly ResourceHandle2 Slot057;

	public readonly ResourceHandle2 Slot058;

	public readonly ResourceHandle2 Slot059;

	public readonly ResourceHandle2 Slot060;

	public readonly ResourceHandle2 Slot061;

	public readonly ResourceHandle2 Slot062;

	public readonly ResourceHandle2 Slot063;

	public readonly ResourceHandle2 Slot064;

	public readonly ResourceHandle2 Slot065;

	public readonly ResourceHandle2 Slot066;

	public readonly ResourceHandle2 Slot067;

	public readonly ResourceHandle2 Slot068;

	public readonly ResourceHandle2 Slot069;

	public readonly ResourceHandle2 Slot070;

	public readonly ResourceHandle2 Slot071;

	/// <summary>
	/// Slot072 sits right after Slot071 but is not in its group. It begins the second run of group
	/// 1490305458, which continues without a break to Slot090.
	/// </summary>
	public readonly ResourceHandle2 Slot072;

	public readonly ResourceHandle2 Slot073;

	public readonly ResourceHandle2 Slot074;

	public readonly ResourceHandle2 Slot075;

	public readonly ResourceHandle2 Slot076;

	public readonly ResourceHandle2 Slot077;

	public readonly ResourceHandle2 Slot078;

	public readonly ResourceHandle2 Slot079;

	public readonly ResourceHandle2 Slot080;

	public readonly ResourceHandle2 Slot081;

	public readonly ResourceHandle2 Slot082;

	public readonly ResourceHandle2 Slot083;

	public readonly ResourceHandle2 Slot084;

	public readonly ResourceHandle2 Slot085;

	public readonly ResourceHandle2 Slot086;

	public readonly ResourceHandle2 Slot087;

	public readonly ResourceHandle2 Slot088;

	public readonly ResourceHandle2 Slot089;

	public readonly ResourceHandle2 Slot090;

	/// <summary>
	/// Slot091 is declared last and built last in every pass, yet its group and subgroup keys are
	/// those of Slot001 to Slot003. A walk over the slots in declaration order meets that group
	/// twice, at the start and at the very end.
	/// </summary>
	public readonly ResourceHandle2 Slot091;

	/// <summary>
	/// Runs four passes over all 91 slots: create each handle, give it a second text, set its
	/// group, then set its subgroup. Every handle is created in the first pass before any later
	/// pass calls a method on it. A later-pass line for a slot moved above that slot's FromProj4String call
	/// would read a null field and throw NullReferenceException. If any lookup or call throws, the
	/// constructor fails and no registry instance is returned. Adding an entry takes a new field
	/// plus one line in each of the four passes.
	/// </summary>
	public ResourceRegistry2()
	{
		// Every FromProj4String call passes null and -1 as its last two arguments. So the only per-entry input
		// in this pass is the looked-up text.
		Slot001 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490435323), null, -1);
		// The only argument that differs from Slot001's line is the key given to
		// StringResolver.GetString. That holds for every line in this pass, so the key alone
		// decides which looked-up text a slot's handle is built from.
		Slot002 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490435168), null, -1);
		Slot003 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490436069), null, -1);
		// No line in this pass reads another slot; each only stores its own FromProj4String
		// result. The slot fields therefore impose no order inside this pass. The order that
		// matters is between this pass and the three that follow.
		Slot004 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490435938), null, -1);
		Slot005 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490435822), null, -1);
		Slot006 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490435679), null, -1);
		Slot007 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490435632), null, -1);
		Slot008 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490434465), null, -1);
		Slot009 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490434322), null, -1);
		Slot010 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490434179), null, -1);
		// Slot010 and Slot025 use the same key, 1490434179, so they get the same first text. The
		// same holds for Slot017 and Slot033, Slot018 and Slot034, Slot020 and Slot037, and
		// Slot021 and Slot038. Each pair is split by the later passes. For example, Slot010 goes
		// to group 1490306678 and Slot025 to group 1490306589. The first text alone does not tell
		// the two apart.
		Slot011 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490434171), null, -1);
		// Slot012 to Slot016 each use a key that appears only once in this pass. Their first texts
		// cannot coincide with another slot's through a shared key.
		Slot012 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490435027), null, -1);
		Slot013 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490434891), null, -1);
		Slot014 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490434851), null, -1);
		Slot015 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490434715), null, -1);
		Slot016 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490434675), null, -1);
		Slot017 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490429419), null, -1);
		Slot018 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490429251), null, -1);
		Slot019 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490429243), null, -1);
		Slot020 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490429073), null, -1);
		Slot021 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490429015), null, -1);
		Slot022 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490428957), null, -1);
		Slot023 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490429891), null, -1);
		Slot024 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490429833), null, -1);
		// Same key as Slot010; see the note at Slot011's neighbour above. This entry differs from
		// Slot010 in its second text, group and subgroup.
		Slot025 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490434179), null, -1);
		// The keys from the Slot026 line to the Slot032 line are all distinct from one another and
		// from every other line in this pass. These seven slots can be told apart by their first
		// text alone.
		Slot026 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490429775), null, -1);
		Slot027 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490429735), null, -1);
		Slot028 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490429569), null, -1);
		Slot029 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490429563), null, -1);
		Slot030 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490428373), null, -1);
		Slot031 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490428239), null, -1);
		Slot032 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490428201), null, -1);
		// Slot033 and Slot034 repeat the keys of Slot017 and Slot018. Slot037 and Slot038 further
		// down repeat those of Slot020 and Slot021. All four copies land in group 1490306589,
		// while the originals sit in group 1490306678.
		Slot033 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490429419), null, -1);
		Slot034 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490429251), null, -1);
		Slot035 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490428035), null, -1);
		Slot036 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490427977), null, -1);
		Slot037 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490429073), null, -1);
		Slot038 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490429015), null, -1);
		// Nothing on this line shows that Slot039 belongs to group 1490305424 rather than to the
		// block just built. That membership comes only from the third and fourth passes, so
		// editing this slot means editing its lines further down as well.
		Slot039 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490427919), null, -1);
		Slot040 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490428924), null, -1);
		Slot041 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490428777), null, -1);
		Slot042 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490428628), null, -1);
		Slot043 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490428511), null, -1);
		Slot044 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490431434), null, -1);
		Slot045 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490431413), null, -1);
		// Slot046 is the first handle built for group 1490305458. Its second text, group and
		// subgroup come from the Slot046 lines of the next three passes.
		Slot046 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490431294), null, -1);
		Slot047 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490431147), null, -1);
		Slot048 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490431005), null, -1);
		Slot049 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490431887), null, -1);
		Slot050 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490431841), null, -1);
		Slot051 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490431699), null, -1);
		Slot052 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490431557), null, -1);
		// Slot053 starts a run of nineteen lines, up to Slot071, whose handles later all take
		// group 1490305496. None of these nineteen first-pass keys is used by any other slot.
		Slot053 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490430408), null, -1);
		Slot054 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490430369), null, -1);
		Slot055 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490430234), null, -1);
		Slot056 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490430195), null, -1);
		Slot057 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490430060), null, -1);
		Slot058 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490430917), null, -1);
		Slot059 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490430910), null, -1);
		Slot060 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490430743), null, -1);
		Slot061 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490430704), null, -1);
		Slot062 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490430569), null, -1);
		Slot063 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490425303), null, -1);
		Slot064 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490425169), null, -1);
		Slot065 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490425112), null, -1);
		Slot066 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490425055), null, -1);
		Slot067 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490424966), null, -1);
		Slot068 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490424909), null, -1);
		Slot069 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490424948), null, -1);
		Slot070 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490424891), null, -1);
		Slot071 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490425826), null, -1);
		// Slot072 to Slot090 are built here in one run of nineteen lines. Together with Slot046 to
		// Slot052, they are the handles the later passes give group 1490305458.
		Slot072 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490425769), null, -1);
		Slot073 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490425623), null, -1);
		Slot074 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490425475), null, -1);
		Slot075 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490425359), null, -1);
		Slot076 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490424317), null, -1);
		Slot077 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490424171), null, -1);
		Slot078 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490424025), null, -1);
		Slot079 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490423879), null, -1);
		// Slot080 to Slot090 continue the run that started at Slot072. None of their first-pass
		// keys repeats anywhere in this pass.
		Slot080 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490423861), null, -1);
		Slot081 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490424739), null, -1);
		Slot082 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490424593), null, -1);
		Slot083 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490424477), null, -1);
		Slot084 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490424329), null, -1);
		Slot085 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490427381), null, -1);
		Slot086 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490427233), null, -1);
		Slot087 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490427117), null, -1);
		Slot088 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490426969), null, -1);
		Slot089 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490427845), null, -1);
		Slot090 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490427825), null, -1);
		// After this line every slot holds a FromProj4String result. The next passes call methods
		// on each field, so a null return from FromProj4String would fail at that slot's
		// AssignName call below, not here.
		Slot091 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490427707), null, -1);
		// Second pass: AssignName gives each entry its second text. Unlike the first pass, all 91 keys
		// here are distinct. This is what separates the pairs that share a first text.
		Slot001.AssignName(StringResolver.GetString(1490427564));
		// Each AssignName call gets nothing but the looked-up text. The key is the only per-slot
		// input this pass supplies.
		Slot002.AssignName(StringResolver.GetString(1490427467));
		Slot003.AssignName(StringResolver.GetString(1490427498));
		Slot004.AssignName(StringResolver.GetString(1490427423));
		Slot005.AssignName(StringResolver.GetString(1490427424));
		Slot006.AssignName(StringResolver.GetString(1490426335));
		Slot007.AssignName(StringResolver.GetString(1490426344));
		Slot008.AssignName(StringResolver.GetString(1490426353));
		Slot009.AssignName(StringResolver.GetString(1490426266));
		// Slot010 receives 1490426275 here, and its twin Slot025 receives 1490426795 further down.
		// Until the group pass runs, these second texts are the only values set so far that differ
		// between the two handles.
		Slot010.AssignName(StringResolver.GetString(1490426275));
		Slot011.AssignName(StringResolver.GetString(1490426177));
		Slot012.AssignName(StringResolver.GetString(1490426208));
		Slot013.AssignName(StringResolver.GetString(1490426143));
		Slot014.AssignName(StringResolver.GetString(1490426174));
		Slot015.AssignName(StringResolver.GetString(1490426077));
		Slot016.AssignName(StringResolver.GetString(1490426108));
		// Slot017 takes 1490426011 and Slot018 takes 1490426042. Their twins Slot033 and Slot034
		// take 1490426515 and 1490426549. Swapping a key within a twin pair here would swap which
		// handle carries which second text, and no error would show.
		Slot017.AssignName(StringResolver.GetString(1490426011));
		Slot018.AssignName(StringResolver.GetString(1490426042));
		Slot019.AssignName(StringResolver.GetString(1490425945));
		// Slot020 and Slot021 take 1490425973 and 1490425875. Their twins Slot037 and Slot038 take
		// 1490426413 and 1490421192.
		Slot020.AssignName(StringResolver.GetString(1490425973));
		Slot021.AssignName(StringResolver.GetString(1490425875));
		Slot022.AssignName(StringResolver.GetString(1490425905));
		Slot023.AssignName(StringResolver.GetString(1490426863));
		Slot024.AssignName(StringResolver.GetString(1490426765));
		Slot025.AssignName(StringResolver.GetString(1490426795));
		Slot026.AssignName(StringResolver.GetString(1490426700));
		Slot027.AssignName(StringResolver.GetString(1490426733));
		Slot028.AssignName(StringResolver.GetString(1490426638));
		Slot029.AssignName(StringResolver.GetString(1490426671));
		Slot030.AssignName(StringResolver.GetString(1490426672));
		Slot031.AssignName(StringResolver.GetString(1490426577));
		Slot032.AssignName(StringResolver.GetString(1490426610));
		Slot033.AssignName(StringResolver.GetString(1490426515));
		Slot034.AssignName(StringResolver.GetString(1490426549));
		Slot035.AssignName(StringResolver.GetString(1490426455));
		Slot036.AssignName(StringResolver.GetString(1490426482));
		Slot037.AssignName(StringResolver.GetString(1490426413));
		// Keys in this pass do not rise or fall with slot number. Slot037 uses 1490426413 and
		// Slot038 uses 1490421192, so a slot's key cannot be worked out from its neighbours' keys.
		Slot038.AssignName(StringResolver.GetString(1490421192));
		Slot039.AssignName(StringResolver.GetString(1490421219));
		Slot040.AssignName(StringResolver.GetString(1490421134));
		Slot041.AssignName(StringResolver.GetString(1490421145));
		Slot042.AssignName(StringResolver.GetString(1490421156));
		Slot043.AssignName(StringResolver.GetString(1490421071));
		Slot044.AssignName(StringResolver.GetString(1490421082));
		Slot045.AssignName(StringResolver.GetString(1490421093));
		Slot046.AssignName(StringResolver.GetString(1490420999));
		Slot047.AssignName(StringResolver.GetString(1490421032));
		Slot048.AssignName(StringResolver.GetString(1490420935));
		Slot049.AssignName(StringResolver.GetString(1490420944));
		Slot050.AssignName(StringResolver.GetString(1490420985));
		Slot051.AssignName(StringResolver.GetString(1490420866));
		Slot052.AssignName(StringResolver.GetString(1490420907));
		Slot053.AssignName(StringResolver.GetString(1490420806));
		Slot054.AssignName(StringResolver.GetString(1490420842));
		Slot055.AssignName(StringResolver.GetString(1490420744));
		Slot056.AssignName(StringResolver.GetString(1490420781));
		Slot057.AssignName(StringResolver.GetString(1490420786));
		Slot058.AssignName(StringResolver.GetString(1490421719));
		Slot059.AssignName(StringResolver.GetString(1490421756));
		Slot060.AssignName(StringResolver.GetString(1490421633));
		Slot061.AssignName(StringResolver.GetString(1490421670));
		Slot062.AssignName(StringResolver.GetString(1490421579));
		Slot063.AssignName(StringResolver.GetString(1490421625));
		Slot064.AssignName(StringResolver.GetString(1490421550));
		Slot065.AssignName(StringResolver.GetString(1490421451));
		Slot066.AssignName(StringResolver.GetString(1490421480));
		Slot067.AssignName(StringResolver.GetString(1490421381));
		Slot068.AssignName(StringResolver.GetString(1490421410));
		Slot069.AssignName(StringResolver.GetString(1490421343));
		Slot070.AssignName(StringResolver.GetString(1490421372));
		Slot071.AssignName(StringResolver.GetString(1490421273));
		Slot072.AssignName(StringResolver.GetString(1490421302));
		Slot073.AssignName(StringResolver.GetString(1490420161));
		Slot074.AssignName(StringResolver.GetString(1490420203));
		Slot075.AssignName(StringResolver.GetString(1490420213));
		Slot076.AssignName(StringResolver.GetString(1490420127));
		Slot077.AssignName(StringResolver.GetString(1490420137));
		Slot078.AssignName(StringResolver.GetString(1490420147));
		Slot079.AssignName(StringResolver.GetString(1490420061));
		Slot080.AssignName(StringResolver.GetString(1490420071));
		Slot081.AssignName(StringResolver.GetString(1490420081));
		Slot082.AssignName(StringResolver.GetString(1490419996));
		Slot083.AssignName(StringResolver.GetString(1490420001));
		Slot084.AssignName(StringResolver.GetString(1490419916));
		Slot085.AssignName(StringResolver.GetString(1490419927));
		Slot086.AssignName(StringResolver.GetString(1490419938));
		Slot087.AssignName(StringResolver.GetString(1490419853));
		Slot088.AssignName(StringResolver.GetString(1490419864));
		Slot089.AssignName(StringResolver.GetString(1490419875));
		Slot090.AssignName(StringResolver.GetString(1490419790));
		// Slot091's AssignName is the last call of this pass. Every remaining line reaches into a
		// handle's geographic part, first to set its group and then its subgroup.
		Slot091.AssignName(StringResolver.GetString(1490419792));
		// Group pass. It uses six group keys, and each one is always followed by the same subgroup
		// key in the next pass:
		Slot001.GetGeographicPart().SetSystemName(StringResolver.GetString(1490306874));
		// 1490306874 pairs with 1490295987 (Slot001 to Slot003, and Slot091: 4 entries).
		Slot002.GetGeographicPart().SetSystemName(StringResolver.GetString(1490306874));
		// Slot003 ends the opening run of group 1490306874. The group's fourth member is Slot091,
		// whose line is the last of this pass.
		Slot003.GetGeographicPart().SetSystemName(StringResolver.GetString(1490306874));
		// 1490305424 pairs with 1490337309 (Slot004 to Slot009, and Slot039 to Slot045: 13
		// entries).
		Slot004.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305424));
		// Slot005 to Slot009 repeat Slot004's key. Each line looks the key up again, so across
		// both runs of this group the pass calls StringResolver.GetString with 1490305424 thirteen
		// times.
		Slot005.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305424));
		Slot006.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305424));
		Slot007.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305424));
		Slot008.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305424));
		Slot009.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305424));
		// 1490306678 pairs with 1490419719 (Slot010 to Slot024: 15 entries).
		Slot010.GetGeographicPart().SetSystemName(StringResolver.GetString(1490306678));
		// Every line calls GetGeographicPart again instead of keeping the part in a local. Each
		// line therefore needs that call to return a part for its slot; a null part would throw
		// NullReferenceException at SetSystemName.
		Slot011.GetGeographicPart().SetSystemName(StringResolver.GetString(1490306678));
		Slot012.GetGeographicPart().SetSystemName(StringResolver.GetString(1490306678));
		Slot013.GetGeographicPart().SetSystemName(StringResolver.GetString(1490306678));
		Slot014.GetGeographicPart().SetSystemName(StringResolver.GetString(1490306678));
		Slot015.GetGeographicPart().SetSystemName(StringResolver.GetString(1490306678));
		Slot016.GetGeographicPart().SetSystemName(StringResolver.GetString(1490306678));
		Slot017.GetGeographicPart().SetSystemName(StringResolver.GetString(1490306678));
		Slot018.GetGeographicPart().SetSystemName(StringResolver.GetString(1490306678));
		Slot019.GetGeographicPart().SetSystemName(StringResolver.GetString(1490306678));
		Slot020.GetGeographicPart().SetSystemName(StringResolver.GetString(1490306678));
		Slot021.GetGeographicPart().SetSystemName(StringResolver.GetString(1490306678));
		Slot022.GetGeographicPart().SetSystemName(StringResolver.GetString(1490306678));
		Slot023.GetGeographicPart().SetSystemName(StringResolver.GetString(1490306678));
		Slot024.GetGeographicPart().SetSystemName(StringResolver.GetString(1490306678));
		// 1490306589 pairs with 1490419728 (Slot025 to Slot038: 14 entries).
		Slot025.GetGeographicPart().SetSystemName(StringResolver.GetString(1490306589));
		// Slot026 to Slot038 keep Slot025's key. If one of the twins Slot033, Slot034, Slot037 or
		// Slot038 were switched to 1490306678 here, it would share first text and group with its
		// twin. Only the second text would still set them apart, and its subgroup line would also
		// need changing.
		Slot026.GetGeographicPart().SetSystemName(StringResolver.GetString(1490306589));
		Slot027.GetGeographicPart().SetSystemName(StringResolver.GetString(1490306589));
		Slot028.GetGeographicPart().SetSystemName(StringResolver.GetString(1490306589));
		Slot029.GetGeographicPart().SetSystemName(StringResolver.GetString(1490306589));
		Slot030.GetGeographicPart().SetSystemName(StringResolver.GetString(1490306589));
		Slot031.GetGeographicPart().SetSystemName(StringResolver.GetString(1490306589));
		Slot032.GetGeographicPart().SetSystemName(StringResolver.GetString(1490306589));
		Slot033.GetGeographicPart().SetSystemName(StringResolver.GetString(1490306589));
		Slot034.GetGeographicPart().SetSystemName(StringResolver.GetString(1490306589));
		Slot035.GetGeographicPart().SetSystemName(StringResolver.GetString(1490306589));
		Slot036.GetGeographicPart().SetSystemName(StringResolver.GetString(1490306589));
		Slot037.GetGeographicPart().SetSystemName(StringResolver.GetString(1490306589));
		// Slot038 ends group 1490306589 at fourteen members. Its twin Slot021 was given 1490306678
		// above, so after this line each twin pair sits in two different groups.
		Slot038.GetGeographicPart().SetSystemName(StringResolver.GetString(1490306589));
		// Slot039 to Slot045 rejoin the group of Slot004 to Slot009, so that group's entries are
		// not contiguous in slot order.
		Slot039.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305424));
		// Slot040 to Slot045 keep the rejoined key. Seven of the thirteen members of group
		// 1490305424 are set in this run and six in the earlier one.
		Slot040.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305424));
		Slot041.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305424));
		Slot042.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305424));
		Slot043.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305424));
		Slot044.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305424));
		Slot045.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305424));
		// 1490305458 pairs with 1490337401 (Slot046 to Slot052, and Slot072 to Slot090: 26
		// entries, the largest group).
		Slot046.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
		// Slot047 to Slot052 keep Slot046's key. This first run holds seven of the group's
		// twenty-six members; the other nineteen are set after the 1490305496 block.
		Slot047.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
		Slot048.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
		Slot049.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
		Slot050.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
		Slot051.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
		Slot052.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
		// 1490305496 pairs with 1490420687 (Slot053 to Slot071: 19 entries). Totals check: 4 + 13
		// + 15 + 14 + 26 + 19 = 91.
		Slot053.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305496));
		// Slot054 to Slot071 keep 1490305496 in one unbroken run. Unlike 1490305424 and
		// 1490305458, this group can be found by slot range alone.
		Slot054.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305496));
		Slot055.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305496));
		Slot056.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305496));
		Slot057.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305496));
		Slot058.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305496));
		Slot059.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305496));
		Slot060.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305496));
		Slot061.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305496));
		Slot062.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305496));
		Slot063.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305496));
		Slot064.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305496));
		Slot065.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305496));
		Slot066.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305496));
		Slot067.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305496));
		Slot068.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305496));
		Slot069.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305496));
		Slot070.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305496));
		// Slot071 closes group 1490305496. No later line uses this key, so the group is complete
		// at nineteen members once this line runs.
		Slot071.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305496));
		// Slot072 to Slot090 return to the group of Slot046 to Slot052. Only the keys tie them
		// together, not adjacency.
		Slot072.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
		// A new slot placed between Slot071 and Slot072 would take whatever group key its line
		// here names. Its two neighbours sit in different groups, so neither settles the choice.
		Slot073.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
		Slot074.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
		Slot075.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
		Slot076.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
		Slot077.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
		Slot078.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
		Slot079.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
		Slot080.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
		Slot081.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
		Slot082.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
		Slot083.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
		Slot084.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
		Slot085.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
		Slot086.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
		Slot087.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
		Slot088.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
		Slot089.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
		// Slot090 is the last member of group 1490305458. The pass still has one line left because
		// Slot091, declared after it, belongs to a different group.
		Slot090.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
		// Slot091 goes back to the first group, with Slot001 to Slot003. Its subgroup line at the
		// end of the next pass must match.
		Slot091.GetGeographicPart().SetSystemName(StringResolver.GetString(1490306874));
		// Subgroup pass. It mirrors the group pass slot for slot, and every slot gets the subgroup
		// key paired with its group key above. When an entry moves between groups, change its line
		// in both passes. Otherwise it carries a subgroup that no other member of its group has.
		Slot001.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490295987));
		// Slot002 and Slot003 repeat Slot001's subgroup key. Each line goes from the handle to its
		// geographic part and then to the geodetic datum. Both calls must return non-null values
		// for every slot, or the line throws NullReferenceException.
		Slot002.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490295987));
		Slot003.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490295987));
		// Slot004 to Slot009 take 1490337309, matching their group key 1490305424.
		Slot004.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337309));
		// Slot005 to Slot009 keep 1490337309. Across the whole pass the six group keys map to six
		// distinct subgroup keys, so a slot's subgroup key is enough to tell which group key it
		// was given.
		Slot005.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337309));
		Slot006.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337309));
		Slot007.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337309));
		Slot008.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337309));
		Slot009.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337309));
		// Slot010 to Slot024 take 1490419719, matching group 1490306678.
		Slot010.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490419719));
		// Slot011 to Slot024 keep 1490419719. The next block uses 1490419728, which differs only
		// in its last two digits. When editing these adjacent runs, check each line against the
		// same slot's group key.
		Slot011.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490419719));
		Slot012.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490419719));
		Slot013.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490419719));
		Slot014.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490419719));
		Slot015.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490419719));
		Slot016.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490419719));
		// Slot017 receives 1490419719 here, while its twin Slot033 receives 1490419728 below. The
		// same split applies to Slot018 and Slot034. After this pass each twin pair differs in
		// second text, group and subgroup.
		Slot017.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490419719));
		Slot018.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490419719));
		Slot019.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490419719));
		Slot020.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490419719));
		Slot021.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490419719));
		Slot022.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490419719));
		Slot023.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490419719));
		// Slot024 closes the fifteen subgroup lines for 1490419719, one for each group line of
		// 1490306678.
		Slot024.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490419719));
		// Slot025 to Slot038 take 1490419728, matching group 1490306589. This includes the five
		// slots whose first text repeats an entry from Slot010 to Slot024.
		Slot025.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490419728));
		// Slot026 to Slot038 keep 1490419728. This is the same span, slot for slot, as the run of
		// group 1490306589 in the previous pass, and both runs hold fourteen lines.
		Slot026.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490419728));
		Slot027.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490419728));
		Slot028.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490419728));
		Slot029.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490419728));
		Slot030.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490419728));
		Slot031.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490419728));
		Slot032.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490419728));
		Slot033.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490419728));
		Slot034.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490419728));
		Slot035.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490419728));
		Slot036.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490419728));
		Slot037.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490419728));
		Slot038.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490419728));
		// Slot039 to Slot045 take 1490337309 again, in step with their return to group 1490305424.
		Slot039.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337309));
		// Slot040 to Slot045 keep 1490337309. With Slot004 to Slot009 that makes thirteen lines
		// using this key, matching the thirteen group lines for 1490305424.
		Slot040.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337309));
		Slot041.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337309));
		Slot042.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337309));
		Slot043.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337309));
		Slot044.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337309));
		Slot045.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337309));
		// Slot046 to Slot052 take 1490337401, matching group 1490305458.
		Slot046.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
		// Slot047 to Slot052 keep 1490337401. These are the first seven of its twenty-six uses in
		// this pass.
		Slot047.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
		Slot048.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
		Slot049.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
		Slot050.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
		Slot051.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
		Slot052.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
		// Slot053 to Slot071 take 1490420687, matching group 1490305496.
		Slot053.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490420687));
		// Slot054 to Slot071 keep 1490420687. This key appears only in this run, nineteen times,
		// matching the nineteen-slot run of 1490305496 in the group pass.
		Slot054.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490420687));
		Slot055.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490420687));
		Slot056.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490420687));
		Slot057.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490420687));
		Slot058.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490420687));
		Slot059.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490420687));
		Slot060.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490420687));
		Slot061.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490420687));
		Slot062.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490420687));
		Slot063.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490420687));
		Slot064.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490420687));
		Slot065.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490420687));
		Slot066.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490420687));
		Slot067.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490420687));
		Slot068.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490420687));
		Slot069.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490420687));
		Slot070.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490420687));
		Slot071.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490420687));
		// Slot072 to Slot090 take 1490337401 again, in step with their return to group 1490305458.
		Slot072.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
		// Slot073 to Slot090 keep 1490337401. With the run at Slot046 that makes twenty-six lines,
		// the same number of group lines that used 1490305458.
		Slot073.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
		Slot074.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
		Slot075.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
		Slot076.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
		Slot077.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
		Slot078.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
		Slot079.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
		Slot080.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
		Slot081.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
		Slot082.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
		Slot083.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
		Slot084.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
		Slot085.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
		Slot086.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
		Slot087.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
		Slot088.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
		Slot089.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
		// With this line, 90 of the 91 slots have their subgroup. Only Slot091 remains, and its
		// key differs from the one just used.
		Slot090.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
		// Slot091 takes 1490295987, the subgroup of Slot001 to Slot003. This matches its group key
		// 1490306874 set in the previous pass.
		Slot091.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490295987));
	}
}
