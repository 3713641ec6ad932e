/// <summary>
/// Holds 144 fixed slots in readonly fields, so every slot must be assigned in the constructor and
/// cannot be replaced later. A new slot needs its field plus one line in each of the four
/// constructor phases; if it is left out of a later phase it stays unlabelled or unconfigured, and
/// nothing here reports that.
/// </summary>
internal sealed class ResourceSlotModel : ReflectiveModel
{
	/// <summary>
	/// The three-digit numbering is what keeps these fields in order and makes the constructor
	/// lines easy to match to them; a new slot should follow the same pattern.
	/// </summary>
	public readonly ResourceHandle2 Slot001;

	/// <summary>
	/// Built from the same resolved string as Slot058. In each later phase its line comes just
	/// before Slot001's, because every pair of calls starts with the even-numbered slot. To find
	/// Slot001's setup in those phases, look one line below Slot002's.
	/// </summary>
	public readonly ResourceHandle2 Slot002;

	public readonly ResourceHandle2 Slot003;

	public readonly ResourceHandle2 Slot004;

	public readonly ResourceHandle2 Slot005;

	public readonly ResourceHandle2 Slot006;

	public readonly ResourceHandle2 Slot007;

	public readonly ResourceHandle2 Slot008;

	public readonly ResourceHandle2 Slot009;

	public readonly ResourceHandle2 Slot010;

	public readonly ResourceHandle2 Slot011;

	public readonly ResourceHandle2 Slot012;

	public readonly ResourceHandle2 Slot013;

	public readonly ResourceHandle2 Slot014;

	/// <summary>
	/// Built from the same creation key as Slot039, Slot089 and Slot141. Across the whole
	/// constructor, the only argument that differs between those four handles is the label key each
	/// gets in the second phase. Apart from which field holds them, that label is the only value
	/// this class sets differently for them.
	/// </summary>
	public readonly ResourceHandle2 Slot015;

	/// <summary>
	/// Wherever Slot015's creation key is reused, the next line reuses this slot's key, so Slot040,
	/// Slot090 and Slot142 are built from it too. The label keys for those four slots are all
	/// different.
	/// </summary>
	public readonly ResourceHandle2 Slot016;

	public readonly ResourceHandle2 Slot017;

	public readonly ResourceHandle2 Slot018;

	public readonly ResourceHandle2 Slot019;

	public readonly ResourceHandle2 Slot020;

	public readonly ResourceHandle2 Slot021;

	public readonly ResourceHandle2 Slot022;

	public readonly ResourceHandle2 Slot023;

	public readonly ResourceHandle2 Slot024;

	public readonly ResourceHandle2 Slot025;

	public readonly ResourceHandle2 Slot026;

	/// <summary>
	/// Slot055 is built from this slot's key and Slot056 from Slot028's. Their label keys in the
	/// second phase differ from those of 027 and 028. The two pairs therefore share creation
	/// strings but carry separate labels.
	/// </summary>
	public readonly ResourceHandle2 Slot027;

	/// <summary>
	/// Slot056 is built from this slot's key. Its label key there, 1490189785, differs from this
	/// slot's 1490188069.
	/// </summary>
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
	/// Second of the four slots built from Slot015's key. It comes straight after the run of new
	/// keys that ends at Slot038.
	/// </summary>
	public readonly ResourceHandle2 Slot039;

	public readonly ResourceHandle2 Slot040;

	public readonly ResourceHandle2 Slot041;

	public readonly ResourceHandle2 Slot042;

	public readonly ResourceHandle2 Slot043;

	public readonly ResourceHandle2 Slot044;

	/// <summary>
	/// Its creation key is written out again, as a separate literal, on Slot065's line. The two
	/// literals are independent. Editing the key here leaves Slot065 built from the old one, and
	/// nothing in this class compares them.
	/// </summary>
	public readonly ResourceHandle2 Slot045;

	/// <summary>
	/// Slot077 is built from this slot's key and Slot078 from Slot047's, so 046/047 and 077/078
	/// form a repeated adjacent pair. Slot045 and Slot048 differ: their keys come back one at a
	/// time, at 065 and 066.
	/// </summary>
	public readonly ResourceHandle2 Slot046;

	public readonly ResourceHandle2 Slot047;

	/// <summary>
	/// Slot066 is built from this slot's key. That literal sits next to Slot065's copy of Slot045's
	/// key.
	/// </summary>
	public readonly ResourceHandle2 Slot048;

	public readonly ResourceHandle2 Slot049;

	public readonly ResourceHandle2 Slot050;

	public readonly ResourceHandle2 Slot051;

	public readonly ResourceHandle2 Slot052;

	public readonly ResourceHandle2 Slot053;

	public readonly ResourceHandle2 Slot054;

	public readonly ResourceHandle2 Slot055;

	public readonly ResourceHandle2 Slot056;

	/// <summary>
	/// Slot057 takes Slot001's key and Slot058 takes Slot002's. Together with 055 and 056 just
	/// above, that makes four repeated creation keys in a row, so slots 055 through 058 introduce
	/// no creation key of their own.
	/// </summary>
	public readonly ResourceHandle2 Slot057;

	public readonly ResourceHandle2 Slot058;

	/// <summary>
	/// The key pair used by Slot059 and Slot060 is written out four times in the creation phase, as
	/// often as the 015/016 pair. Each of the eight slots involved (059, 060, 081, 082, 091, 092,
	/// 103, 104) gets a different label key in the second phase.
	/// </summary>
	public readonly ResourceHandle2 Slot059;

	public readonly ResourceHandle2 Slot060;

	/// <summary>
	/// Slot061's key and Slot062's come back together for 071/072 and again for 117/118. The label
	/// keys for those six slots are all different, so within this constructor only their labels set
	/// them apart.
	/// </summary>
	public readonly ResourceHandle2 Slot061;

	public readonly ResourceHandle2 Slot062;

	public readonly ResourceHandle2 Slot063;

	public readonly ResourceHandle2 Slot064;

	/// <summary>
	/// Built from Slot045's key, while its neighbour Slot066 takes Slot048's. This is the one
	/// repeat in the creation phase where the reused keys were not neighbours when first used.
	/// </summary>
	public readonly ResourceHandle2 Slot065;

	public readonly ResourceHandle2 Slot066;

	public readonly ResourceHandle2 Slot067;

	public readonly ResourceHandle2 Slot068;

	public readonly ResourceHandle2 Slot069;

	public readonly ResourceHandle2 Slot070;

	/// <summary>
	/// Second use of the 061/062 key pair, with Slot072 taking the other half. Its label key
	/// differs from those of Slot061 and Slot117.
	/// </summary>
	public readonly ResourceHandle2 Slot071;

	public readonly ResourceHandle2 Slot072;

	public readonly ResourceHandle2 Slot073;

	public readonly ResourceHandle2 Slot074;

	public readonly ResourceHandle2 Slot075;

	public readonly ResourceHandle2 Slot076;

	public readonly ResourceHandle2 Slot077;

	public readonly ResourceHandle2 Slot078;

	public readonly ResourceHandle2 Slot079;

	public readonly ResourceHandle2 Slot080;

	/// <summary>
	/// Second of the four slots on the 059/060 key pair. Its neighbours 079, 080 and 083 to 088 use
	/// creation keys found nowhere else in the list.
	/// </summary>
	public readonly ResourceHandle2 Slot081;

	public readonly ResourceHandle2 Slot082;

	public readonly ResourceHandle2 Slot083;

	public readonly ResourceHandle2 Slot084;

	public readonly ResourceHandle2 Slot085;

	public readonly ResourceHandle2 Slot086;

	public readonly ResourceHandle2 Slot087;

	public readonly ResourceHandle2 Slot088;

	/// <summary>
	/// Third use of the key shared with Slot015, Slot039 and Slot141. Slot090 beside it takes the
	/// matching key of Slot016.
	/// </summary>
	public readonly ResourceHandle2 Slot089;

	public readonly ResourceHandle2 Slot090;

	/// <summary>
	/// Third of the four slots on the 059/060 key pair. It comes directly after the third use of
	/// the 015/016 pair, so slots 089 to 092 introduce no creation key of their own.
	/// </summary>
	public readonly ResourceHandle2 Slot091;

	public readonly ResourceHandle2 Slot092;

	/// <summary>
	/// Slot093 and Slot095 are built from one key, and Slot094 and Slot096 from another. These four
	/// adjacent slots cover only two creation strings and are told apart by four separate label
	/// keys.
	/// </summary>
	public readonly ResourceHandle2 Slot093;

	public readonly ResourceHandle2 Slot094;

	/// <summary>
	/// Built from the same key as Slot093, two slots above it.
	/// </summary>
	public readonly ResourceHandle2 Slot095;

	public readonly ResourceHandle2 Slot096;

	public readonly ResourceHandle2 Slot097;

	public readonly ResourceHandle2 Slot098;

	public readonly ResourceHandle2 Slot099;

	public readonly ResourceHandle2 Slot100;

	public readonly ResourceHandle2 Slot101;

	public readonly ResourceHandle2 Slot102;

	/// <summary>
	/// Fourth and last slot on the 059/060 key pair.
	/// </summary>
	public readonly ResourceHandle2 Slot103;

	public readonly ResourceHandle2 Slot104;

	public readonly ResourceHandle2 Slot105;

	public readonly ResourceHandle2 Slot106;

	public readonly ResourceHandle2 Slot107;

	public readonly ResourceHandle2 Slot108;

	public readonly ResourceHandle2 Slot109;

	public readonly ResourceHandle2 Slot110;

	public readonly ResourceHandle2 Slot111;

	public readonly ResourceHandle2 Slot112;

	public readonly ResourceHandle2 Slot113;

	public readonly ResourceHandle2 Slot114;

	public readonly ResourceHandle2 Slot115;

	public readonly ResourceHandle2 Slot116;

	/// <summary>
	/// Third use of the 061/062 key pair. The slots around it, 111 to 123, use creation keys found
	/// nowhere else in the list.
	/// </summary>
	public readonly ResourceHandle2 Slot117;

	public readonly ResourceHandle2 Slot118;

	public readonly ResourceHandle2 Slot119;

	public readonly ResourceHandle2 Slot120;

	public readonly ResourceHandle2 Slot121;

	public readonly ResourceHandle2 Slot122;

	public readonly ResourceHandle2 Slot123;

	public readonly ResourceHandle2 Slot124;

	public readonly ResourceHandle2 Slot125;

	public readonly ResourceHandle2 Slot126;

	public readonly ResourceHandle2 Slot127;

	public readonly ResourceHandle2 Slot128;

	public readonly ResourceHandle2 Slot129;

	public readonly ResourceHandle2 Slot130;

	public readonly ResourceHandle2 Slot131;

	public readonly ResourceHandle2 Slot132;

	public readonly ResourceHandle2 Slot133;

	public readonly ResourceHandle2 Slot134;

	public readonly ResourceHandle2 Slot135;

	public readonly ResourceHandle2 Slot136;

	public readonly ResourceHandle2 Slot137;

	public readonly ResourceHandle2 Slot138;

	public readonly ResourceHandle2 Slot139;

	public readonly ResourceHandle2 Slot140;

	/// <summary>
	/// Last use of the 015/016 key pair, which appears at slots 015, 039, 089 and 141. Slot142
	/// beside it takes the second key.
	/// </summary>
	public readonly ResourceHandle2 Slot141;

	public readonly ResourceHandle2 Slot142;

	public readonly ResourceHandle2 Slot143;

	/// <summary>
	/// In every phase after the first, this slot's line is followed by Slot143's. Slot143, not
	/// Slot144, is therefore the last handle each of those phases touches.
	/// </summary>
	public readonly ResourceHandle2 Slot144;

	/// <summary>
	/// Builds the slots in four phases: create every handle, give each one its second label, then
	/// apply the two shared settings. Every phase after the first calls members on the fields, so
	/// the creation phase must finish first. Moving a later line above the line that assigns its
	/// field means it reads a null field and throws NullReferenceException.
	/// </summary>
	public ResourceSlotModel()
	{
		// Every handle is created with the same trailing arguments, null and -1. Only the
		// looked-up key differs from slot to slot. A slot that needs other values has to break
		// this pattern on purpose.
		Slot001 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490214878), null, -1);
		// Arguments are evaluated before the call: the key is resolved, FromProj4String runs, and
		// only then is the field written. If either call throws, this field and every field below
		// stay unassigned and the exception leaves the constructor. The new expression then gives
		// its caller no instance, so this constructor never hands back a half-built model.
		Slot002 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490214773), null, -1);
		Slot003 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490214528), null, -1);
		Slot004 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490213321), null, -1);
		Slot005 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490213222), null, -1);
		Slot006 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490213018), null, -1);
		Slot007 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490212898), null, -1);
		Slot008 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490213745), null, -1);
		Slot009 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490213556), null, -1);
		// Keys do not follow slot order. This one is 1490208223, while the line above uses
		// 1490213556, and later lines climb and fall again. A key cannot be worked out from its
		// slot number and must be copied exactly when a line is moved or duplicated.
		Slot010 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490208223), null, -1);
		Slot011 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490208066), null, -1);
		Slot012 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490207881), null, -1);
		Slot013 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490207779), null, -1);
		Slot014 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490208520), null, -1);
		Slot015 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490208442), null, -1);
		Slot016 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490207185), null, -1);
		Slot017 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490207099), null, -1);
		Slot018 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490206813), null, -1);
		Slot019 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490207635), null, -1);
		Slot020 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490207432), null, -1);
		Slot021 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490207316), null, -1);
		Slot022 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490210230), null, -1);
		Slot023 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490210023), null, -1);
		Slot024 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490210762), null, -1);
		Slot025 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490210561), null, -1);
		Slot026 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490210415), null, -1);
		Slot027 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490209169), null, -1);
		Slot028 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490208985), null, -1);
		Slot029 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490208885), null, -1);
		Slot030 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490209707), null, -1);
		Slot031 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490209589), null, -1);
		Slot032 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490209406), null, -1);
		// The key falls here from Slot032's 1490209406 to 1490204059. The run of new keys through
		// Slot038 stays between 1490203076 and 1490204483.
		Slot033 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490204059), null, -1);
		Slot034 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490203843), null, -1);
		Slot035 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490203775), null, -1);
		Slot036 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490204483), null, -1);
		Slot037 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490204315), null, -1);
		Slot038 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490203076), null, -1);
		// This uses the same key as Slot015, and the line after it uses the same key as Slot016.
		// The same pair comes back for slots 089/090 and 141/142.
		Slot039 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490208442), null, -1);
		Slot040 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490207185), null, -1);
		// New keys resume after the repeated 015/016 pair, in the 1490202xxx to 1490203xxx range.
		Slot041 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490202977), null, -1);
		Slot042 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490202793), null, -1);
		Slot043 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490203589), null, -1);
		Slot044 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490203514), null, -1);
		Slot045 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490203267), null, -1);
		Slot046 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490206162), null, -1);
		Slot047 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490205970), null, -1);
		Slot048 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490205766), null, -1);
		Slot049 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490206601), null, -1);
		Slot050 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490206415), null, -1);
		Slot051 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490206313), null, -1);
		Slot052 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490205097), null, -1);
		Slot053 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490204893), null, -1);
		Slot054 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490204705), null, -1);
		// These two lines repeat the keys of Slot027 and Slot028. The next two repeat those of
		// Slot001 and Slot002.
		Slot055 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490209169), null, -1);
		Slot056 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490208985), null, -1);
		Slot057 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490214878), null, -1);
		Slot058 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490214773), null, -1);
		// Slots 059 and 060 use the same key pair as slots 081/082, 091/092 and 103/104. Changing
		// one pair changes only that pair.
		Slot059 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490205524), null, -1);
		Slot060 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490205340), null, -1);
		// This line and the next start a key pair that is written out again for 071/072 and
		// 117/118. Each repeat is its own pair of literals, so editing the pair here leaves the
		// other two uses on the old keys.
		Slot061 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490205240), null, -1);
		Slot062 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490199915), null, -1);
		Slot063 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490199794), null, -1);
		Slot064 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490199610), null, -1);
		// This line reuses Slot045's key, and the next reuses Slot048's. Slots 077 and 078 later
		// reuse the keys of Slot046 and Slot047.
		Slot065 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490203267), null, -1);
		Slot066 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490205766), null, -1);
		Slot067 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490200406), null, -1);
		Slot068 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490200231), null, -1);
		Slot069 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490199020), null, -1);
		Slot070 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490198828), null, -1);
		// Second use of the 061/062 pair, ten slots later. The next line completes it.
		Slot071 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490205240), null, -1);
		Slot072 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490199915), null, -1);
		Slot073 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490198592), null, -1);
		Slot074 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490199443), null, -1);
		Slot075 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490199257), null, -1);
		Slot076 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490199071), null, -1);
		Slot077 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490206162), null, -1);
		Slot078 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490205970), null, -1);
		Slot079 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490202041), null, -1);
		Slot080 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490201825), null, -1);
		Slot081 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490205524), null, -1);
		Slot082 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490205340), null, -1);
		Slot083 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490201629), null, -1);
		Slot084 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490202495), null, -1);
		Slot085 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490202293), null, -1);
		Slot086 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490201086), null, -1);
		Slot087 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490200859), null, -1);
		Slot088 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490200666), null, -1);
		Slot089 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490208442), null, -1);
		Slot090 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490207185), null, -1);
		Slot091 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490205524), null, -1);
		Slot092 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490205340), null, -1);
		Slot093 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490201486), null, -1);
		Slot094 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490201310), null, -1);
		// This line and the next repeat the keys of the two lines above them, so slots 093/094 and
		// 095/096 are built from the same pair of keys.
		Slot095 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490201486), null, -1);
		Slot096 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490201310), null, -1);
		// This key, 1490201090, differs from Slot086's 1490201086 only in the last two digits.
		// They are separate keys, so mixing them up while editing would build Slot097 from
		// Slot086's string with no error here.
		Slot097 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490201090), null, -1);
		Slot098 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490195786), null, -1);
		Slot099 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490195686), null, -1);
		Slot100 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490195489), null, -1);
		Slot101 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490196304), null, -1);
		Slot102 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490196120), null, -1);
		Slot103 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490205524), null, -1);
		Slot104 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490205340), null, -1);
		// After the fourth use of the 059/060 pair, keys drop to 1490196021 here and then into the
		// 1490194xxx range for Slot106 and Slot107.
		Slot105 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490196021), null, -1);
		Slot106 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490194713), null, -1);
		Slot107 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490194513), null, -1);
		Slot108 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490195353), null, -1);
		Slot109 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490195253), null, -1);
		Slot110 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490195069), null, -1);
		Slot111 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490197913), null, -1);
		Slot112 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490197727), null, -1);
		Slot113 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490197625), null, -1);
		Slot114 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490198363), null, -1);
		Slot115 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490198161), null, -1);
		Slot116 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490196953), null, -1);
		// Third and last use of the 061/062 pair. Slot118 on the next line takes the second key.
		Slot117 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490205240), null, -1);
		Slot118 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490199915), null, -1);
		Slot119 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490196853), null, -1);
		Slot120 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490196670), null, -1);
		Slot121 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490197467), null, -1);
		Slot122 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490197292), null, -1);
		Slot123 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490197073), null, -1);
		// From Slot124 to Slot134 the keys sit between 1490190480 and 1490192280, the lowest
		// creation keys in the list.
		Slot124 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490191769), null, -1);
		Slot125 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490191669), null, -1);
		Slot126 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490191484), null, -1);
		Slot127 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490192280), null, -1);
		Slot128 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490192082), null, -1);
		Slot129 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490191872), null, -1);
		Slot130 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490190702), null, -1);
		Slot131 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490190480), null, -1);
		Slot132 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490191328), null, -1);
		Slot133 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490191140), null, -1);
		Slot134 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490190956), null, -1);
		Slot135 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490193800), null, -1);
		Slot136 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490193614), null, -1);
		Slot137 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490193512), null, -1);
		Slot138 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490194320), null, -1);
		Slot139 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490194124), null, -1);
		Slot140 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490193947), null, -1);
		// Fourth and last use of the 015/016 pair. If the pair's keys change and these slots are
		// to stay built alike, these two lines and their three earlier copies must all be edited.
		Slot141 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490208442), null, -1);
		Slot142 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490207185), null, -1);
		// The last two creation keys belong to Slot143 and Slot144 alone; no other line repeats
		// them. The Slot144 line below is the final field assignment before the phases that only
		// call methods.
		Slot143 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490192734), null, -1);
		Slot144 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490192529), null, -1);
		// Second phase: each slot gets exactly one AssignName call with its own key. The calls go in
		// pairs, the even slot before the odd one (002 then 001, 004 then 003, and so on). Keep
		// that order when adding or moving lines, so this phase still lines up with the two phases
		// after it and with the field list.
		Slot002.AssignName(StringResolver.GetString(1490193369));
		// Slot001 and Slot057 were built from the same string. Their label keys differ: this one
		// is 1490193290, and Slot057's is 1490189669. After this phase the two handles carry
		// different labels despite the same creation input.
		Slot001.AssignName(StringResolver.GetString(1490193290));
		Slot004.AssignName(StringResolver.GetString(1490193341));
		Slot003.AssignName(StringResolver.GetString(1490193260));
		Slot006.AssignName(StringResolver.GetString(1490193181));
		Slot005.AssignName(StringResolver.GetString(1490193101));
		Slot008.AssignName(StringResolver.GetString(1490193151));
		Slot007.AssignName(StringResolver.GetString(1490193069));
		Slot010.AssignName(StringResolver.GetString(1490192989));
		Slot009.AssignName(StringResolver.GetString(1490192910));
		Slot012.AssignName(StringResolver.GetString(1490192929));
		// The label keys jump here from 1490192929 for Slot012 to 1490187728 for Slot011, so even
		// the two keys of one pair can be far apart. Match a label key to its slot by the field
		// name on the line, not by its value.
		Slot011.AssignName(StringResolver.GetString(1490187728));
		Slot014.AssignName(StringResolver.GetString(1490187649));
		Slot013.AssignName(StringResolver.GetString(1490187696));
		Slot016.AssignName(StringResolver.GetString(1490187617));
		// Label key for Slot015. Slot039, Slot089 and Slot141, built from the same creation key,
		// get 1490186394, 1490189066 and 1490185654 instead. The four handles end this phase with
		// four different labels.
		Slot015.AssignName(StringResolver.GetString(1490187536));
		Slot018.AssignName(StringResolver.GetString(1490187457));
		Slot017.AssignName(StringResolver.GetString(1490187407));
		Slot020.AssignName(StringResolver.GetString(1490187455));
		Slot019.AssignName(StringResolver.GetString(1490187344));
		Slot022.AssignName(StringResolver.GetString(1490187267));
		Slot021.AssignName(StringResolver.GetString(1490187313));
		Slot024.AssignName(StringResolver.GetString(1490188257));
		Slot023.AssignName(StringResolver.GetString(1490188207));
		Slot026.AssignName(StringResolver.GetString(1490188127));
		Slot025.AssignName(StringResolver.GetString(1490188145));
		Slot028.AssignName(StringResolver.GetString(1490188069));
		Slot027.AssignName(StringResolver.GetString(1490187990));
		Slot030.AssignName(StringResolver.GetString(1490187913));
		Slot029.AssignName(StringResolver.GetString(1490187963));
		Slot032.AssignName(StringResolver.GetString(1490187887));
		Slot031.AssignName(StringResolver.GetString(1490187806));
		Slot034.AssignName(StringResolver.GetString(1490186703));
		Slot033.AssignName(StringResolver.GetString(1490186721));
		Slot036.AssignName(StringResolver.GetString(1490186645));
		Slot035.AssignName(StringResolver.GetString(1490186562));
		Slot038.AssignName(StringResolver.GetString(1490186609));
		Slot037.AssignName(StringResolver.GetString(1490186559));
		Slot040.AssignName(StringResolver.GetString(1490186479));
		Slot039.AssignName(StringResolver.GetString(1490186394));
		Slot042.AssignName(StringResolver.GetString(1490186311));
		Slot041.AssignName(StringResolver.GetString(1490186359));
		Slot044.AssignName(StringResolver.GetString(1490186281));
		Slot043.AssignName(StringResolver.GetString(1490187226));
		Slot046.AssignName(StringResolver.GetString(1490187149));
		Slot045.AssignName(StringResolver.GetString(1490187198));
		Slot048.AssignName(StringResolver.GetString(1490187089));
		Slot047.AssignName(StringResolver.GetString(1490187038));
		Slot050.AssignName(StringResolver.GetString(1490186957));
		Slot049.AssignName(StringResolver.GetString(1490187007));
		Slot052.AssignName(StringResolver.GetString(1490186899));
		Slot051.AssignName(StringResolver.GetString(1490186821));
		Slot054.AssignName(StringResolver.GetString(1490186873));
		Slot053.AssignName(StringResolver.GetString(1490186792));
		Slot056.AssignName(StringResolver.GetString(1490189785));
		Slot055.AssignName(StringResolver.GetString(1490189702));
		Slot058.AssignName(StringResolver.GetString(1490189749));
		Slot057.AssignName(StringResolver.GetString(1490189669));
		Slot060.AssignName(StringResolver.GetString(1490189591));
		// Slot059's label key is 1490189510. Slot081, Slot091 and Slot103, which share its
		// creation key, are labelled from 1490188424, 1490189032 and 1490183321. If one label key
		// were reused for two of them, both would get the same label and nothing here would
		// object.
		Slot059.AssignName(StringResolver.GetString(1490189510));
		Slot062.AssignName(StringResolver.GetString(1490189559));
		// Slot061 is labelled from 1490189477. Slot071 and Slot117, built from the same creation
		// key, use 1490189978 and 1490183722.
		Slot061.AssignName(StringResolver.GetString(1490189477));
		Slot064.AssignName(StringResolver.GetString(1490189397));
		Slot063.AssignName(StringResolver.GetString(1490189315));
		Slot066.AssignName(StringResolver.GetString(1490189363));
		// Slot065 gets label key 1490190304, not the 1490187198 that Slot045 receives. These two
		// handles also end up apart by label despite sharing their creation key.
		Slot065.AssignName(StringResolver.GetString(1490190304));
		Slot068.AssignName(StringResolver.GetString(1490190255));
		Slot067.AssignName(StringResolver.GetString(1490190173));
		Slot070.AssignName(StringResolver.GetString(1490190093));
		Slot069.AssignName(StringResolver.GetString(1490190140));
		Slot072.AssignName(StringResolver.GetString(1490190061));
		Slot071.AssignName(StringResolver.GetString(1490189978));
		Slot074.AssignName(StringResolver.GetString(1490189897));
		Slot073.AssignName(StringResolver.GetString(1490189943));
		Slot076.AssignName(StringResolver.GetString(1490189863));
		Slot075.AssignName(StringResolver.GetString(1490188756));
		// Slot078 and Slot077 get label keys 1490188675 and 1490188720. Slot046 and Slot047, whose
		// creation keys they share, get 1490187149 and 1490187038.
		Slot078.AssignName(StringResolver.GetString(1490188675));
		Slot077.AssignName(StringResolver.GetString(1490188720));
		Slot080.AssignName(StringResolver.GetString(1490188671));
		Slot079.AssignName(StringResolver.GetString(1490188588));
		Slot082.AssignName(StringResolver.GetString(1490188507));
		Slot081.AssignName(StringResolver.GetString(1490188424));
		Slot084.AssignName(StringResolver.GetString(1490188471));
		Slot083.AssignName(StringResolver.GetString(1490188391));
		Slot086.AssignName(StringResolver.GetString(1490188313));
		Slot085.AssignName(StringResolver.GetString(1490189257));
		Slot088.AssignName(StringResolver.GetString(1490189307));
		Slot087.AssignName(StringResolver.GetString(1490189227));
		// Slot090 and Slot089 are labelled from 1490189149 and 1490189066, the third pair of
		// labels on the 015/016 creation keys.
		Slot090.AssignName(StringResolver.GetString(1490189149));
		Slot089.AssignName(StringResolver.GetString(1490189066));
		Slot092.AssignName(StringResolver.GetString(1490189113));
		Slot091.AssignName(StringResolver.GetString(1490189032));
		Slot094.AssignName(StringResolver.GetString(1490188953));
		Slot093.AssignName(StringResolver.GetString(1490188874));
		Slot096.AssignName(StringResolver.GetString(1490188925));
		// Slot095 and Slot096 are labelled from 1490188845 and 1490188925. Slot093 and Slot094
		// just above get 1490188874 and 1490188953. The values are close, so these four lines need
		// care when edited.
		Slot095.AssignName(StringResolver.GetString(1490188845));
		Slot098.AssignName(StringResolver.GetString(1490183647));
		Slot097.AssignName(StringResolver.GetString(1490183665));
		Slot100.AssignName(StringResolver.GetString(1490183589));
		Slot099.AssignName(StringResolver.GetString(1490183508));
		Slot102.AssignName(StringResolver.GetString(1490183429));
		Slot101.AssignName(StringResolver.GetString(1490183478));
		// Slot104 is labelled from 1490183401 and Slot103 from 1490183321, the last of the four
		// label pairs on the 059/060 creation keys.
		Slot104.AssignName(StringResolver.GetString(1490183401));
		Slot103.AssignName(StringResolver.GetString(1490183321));
		Slot106.AssignName(StringResolver.GetString(1490183243));
		Slot105.AssignName(StringResolver.GetString(1490183289));
		Slot108.AssignName(StringResolver.GetString(1490183209));
		Slot107.AssignName(StringResolver.GetString(1490184155));
		Slot110.AssignName(StringResolver.GetString(1490184079));
		Slot109.AssignName(StringResolver.GetString(1490184097));
		Slot112.AssignName(StringResolver.GetString(1490184021));
		Slot111.AssignName(StringResolver.GetString(1490183943));
		Slot114.AssignName(StringResolver.GetString(1490183995));
		Slot113.AssignName(StringResolver.GetString(1490183915));
		Slot116.AssignName(StringResolver.GetString(1490183837));
		Slot115.AssignName(StringResolver.GetString(1490183756));
		// Slot118 and Slot117 take label keys 1490183805 and 1490183722, the third pair of labels
		// on the 061/062 creation keys.
		Slot118.AssignName(StringResolver.GetString(1490183805));
		Slot117.AssignName(StringResolver.GetString(1490183722));
		Slot120.AssignName(StringResolver.GetString(1490182617));
		Slot119.AssignName(StringResolver.GetString(1490182535));
		Slot122.AssignName(StringResolver.GetString(1490182583));
		Slot121.AssignName(StringResolver.GetString(1490182503));
		Slot124.AssignName(StringResolver.GetString(1490182425));
		Slot123.AssignName(StringResolver.GetString(1490182340));
		Slot126.AssignName(StringResolver.GetString(1490182385));
		Slot125.AssignName(StringResolver.GetString(1490182305));
		Slot128.AssignName(StringResolver.GetString(1490182227));
		Slot127.AssignName(StringResolver.GetString(1490182148));
		Slot130.AssignName(StringResolver.GetString(1490182199));
		Slot129.AssignName(StringResolver.GetString(1490183141));
		Slot132.AssignName(StringResolver.GetString(1490183061));
		Slot131.AssignName(StringResolver.GetString(1490182979));
		Slot134.AssignName(StringResolver.GetString(1490183027));
		Slot133.AssignName(StringResolver.GetString(1490182975));
		Slot136.AssignName(StringResolver.GetString(1490182893));
		Slot135.AssignName(StringResolver.GetString(1490182811));
		Slot138.AssignName(StringResolver.GetString(1490182731));
		Slot137.AssignName(StringResolver.GetString(1490182778));
		Slot140.AssignName(StringResolver.GetString(1490182699));
		// Label keys drift downward through most of this phase, from 1490193369 for Slot002 to as
		// low as 1490182148 for Slot127. They then rise again, here to 1490185689 for Slot139, so
		// numeric order is no guide to which slot a label key belongs to.
		Slot139.AssignName(StringResolver.GetString(1490185689));
		// Slot142 and Slot141 get 1490185609 and 1490185654, the fourth pair of labels on the
		// 015/016 creation keys.
		Slot142.AssignName(StringResolver.GetString(1490185609));
		Slot141.AssignName(StringResolver.GetString(1490185654));
		// Last pair of the phase. A slot appended after Slot144 keeps the even-first pairing only
		// if it comes with a partner, for example Slot146 placed before Slot145.
		Slot144.AssignName(StringResolver.GetString(1490185573));
		Slot143.AssignName(StringResolver.GetString(1490185495));
		// Third phase: the same key is read and passed to GetGeographicPart().SetSystemName for every slot, so all 144
		// slots get the same value. The lookup runs again on each line, and the slots use the same
		// even-before-odd order as the phase above.
		Slot002.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot001.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot004.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot003.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot006.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot005.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot008.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot007.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot010.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot009.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot012.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot011.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot014.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot013.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot016.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot015.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot018.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot017.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot020.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot019.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot022.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot021.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot024.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot023.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot026.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot025.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot028.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot027.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot030.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot029.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot032.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot031.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot034.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot033.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot036.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot035.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot038.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot037.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot040.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		// Slot039 receives this call through its own field, even though it was built from the same
		// string as Slot015. Because every slot is passed the same key, both end up with the same
		// system name whether or not they are separate objects.
		Slot039.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot042.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot041.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot044.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot043.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot046.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot045.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot048.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot047.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot050.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot049.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot052.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot051.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot054.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot053.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot056.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot055.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot058.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot057.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot060.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot059.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot062.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot061.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot064.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot063.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot066.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot065.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot068.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot067.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot070.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot069.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot072.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot071.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot074.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot073.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot076.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot075.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot078.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot077.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot080.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot079.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot082.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot081.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		// The slot order here matches the second phase line for line, and each line differs from
		// its neighbours only in the field name. Lining the two phases up shows a dropped or
		// doubled slot; the compiler does not catch either.
		Slot084.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot083.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot086.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot085.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot088.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot087.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot090.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot089.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot092.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot091.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot094.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot093.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot096.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot095.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot098.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot097.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot100.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot099.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot102.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot101.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot104.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot103.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot106.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot105.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot108.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot107.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot110.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot109.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot112.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot111.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot114.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot113.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot116.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot115.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot118.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot117.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot120.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot119.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot122.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot121.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot124.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot123.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot126.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot125.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot128.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot127.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot130.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot129.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot132.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot131.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot134.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot133.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot136.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot135.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot138.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot137.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot140.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot139.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot142.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		Slot141.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		// Key 1490305523 is written out on all 144 lines of this phase instead of being resolved
		// once into a local. Changing it means editing every line, and one line left on an old key
		// would give that single slot a different value without any report.
		Slot144.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		// Last line of the phase. At this point each of the 144 slots has had exactly one
		// SetSystemName call.
		Slot143.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305523));
		// Fourth phase: it reaches one level deeper, through GetGeographicPart().GetGeodeticDatum(), and again passes one
		// shared key to every slot. It runs after the third phase for each slot. Keep it after
		// that phase, because a reordering would change what the chain reaches when it runs.
		Slot002.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		// Every line here makes four calls: GetGeographicPart, GetGeodeticDatum, the key lookup
		// and SetDatumName. Across 144 slots that is 576 calls. The third phase makes three calls
		// per line, 432 in all.
		Slot001.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot004.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot003.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot006.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot005.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot008.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot007.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot010.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot009.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot012.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot011.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot014.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot013.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot016.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot015.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot018.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot017.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot020.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot019.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot022.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot021.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot024.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot023.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot026.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot025.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot028.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot027.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot030.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot029.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot032.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot031.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot034.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot033.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot036.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot035.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot038.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot037.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot040.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot039.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot042.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot041.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot044.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot043.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot046.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot045.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot048.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot047.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot050.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot049.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot052.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot051.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot054.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot053.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot056.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		// Slot055 and Slot027 share a creation string but reach this call through separate fields.
		// With one shared key for every slot, both receive the same datum name either way.
		Slot055.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot058.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot057.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot060.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot059.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot062.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot061.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot064.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot063.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot066.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot065.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot068.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot067.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot070.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot069.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot072.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot071.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot074.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot073.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot076.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot075.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot078.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot077.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot080.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot079.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot082.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot081.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot084.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot083.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot086.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot085.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot088.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot087.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot090.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot089.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot092.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot091.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot094.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot093.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot096.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot095.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot098.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot097.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot100.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot099.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot102.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot101.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot104.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot103.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot106.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot105.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot108.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot107.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot110.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot109.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot112.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot111.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot114.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot113.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot116.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot115.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot118.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot117.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot120.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot119.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot122.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot121.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot124.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot123.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot126.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot125.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot128.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot127.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot130.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot129.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot132.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot131.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot134.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot133.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot136.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot135.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot138.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot137.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot140.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot139.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot142.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		Slot141.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		// Like the third phase, this phase resolves its key once per line, 144 times in all, and
		// every slot is given the string from the same key.
		Slot144.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
		// Last statement of the constructor. One construction makes 576 StringResolver.GetString
		// calls, four per slot: the creation key, the label key, the shared system key and the
		// shared datum key. It also makes 288 GetGeographicPart calls, two per slot, and 144 calls
		// each to FromProj4String, AssignName, GetGeodeticDatum, SetSystemName and SetDatumName.
		Slot143.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490479878));
	}
}
