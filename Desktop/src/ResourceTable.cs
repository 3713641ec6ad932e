/// <summary>
/// Holds 123 resource entries, each built from a looked-up id string, given a second looked-up
/// string, and then passed through the same two settings. Every entry is public and readonly, so
/// each one is assigned only in the constructor and the set of entries is fixed once construction
/// ends.
/// </summary>
internal sealed class ResourceTable : ReflectiveModel
{
    /// <summary>
    /// The fields are numbered 001 to 123, and that order matches the order of the construction
    /// calls, the AssignName calls and the array below. If an entry is added or removed, all four places
    /// must change together, or an entry will get another entry's text or will miss the shared
    /// settings.
    /// </summary>
    public readonly ResourceHandle2 Entry001;
    /// <summary>
    /// Like Entry001, this field has no initializer, so it holds null from the moment the object is
    /// allocated until the constructor reaches the matching factory call. Any code placed above
    /// that call in the constructor would see null here.
    /// </summary>
    public readonly ResourceHandle2 Entry002;
    /// <summary>
    /// The readonly modifier only stops the reference in this field from being replaced after
    /// construction. The object it points to can still be changed through its own methods, which is
    /// how the constructor later gives each entry its text and its two settings. So readonly does
    /// not make an entry's contents fixed, only which object the field refers to.
    /// </summary>
    public readonly ResourceHandle2 Entry003;
    public readonly ResourceHandle2 Entry004;
    public readonly ResourceHandle2 Entry005;
    public readonly ResourceHandle2 Entry006;
    public readonly ResourceHandle2 Entry007;
    public readonly ResourceHandle2 Entry008;
    public readonly ResourceHandle2 Entry009;
    public readonly ResourceHandle2 Entry010;
    /// <summary>
    /// Inside the constructor, C# allows a readonly field to be assigned more than once. A pasted
    /// second assignment to a field that is already set still compiles, and the later assignment
    /// replaces the earlier one. When editing the blocks below, check that each field name still
    /// appears exactly once per block.
    /// </summary>
    public readonly ResourceHandle2 Entry011;
    public readonly ResourceHandle2 Entry012;
    public readonly ResourceHandle2 Entry013;
    public readonly ResourceHandle2 Entry014;
    public readonly ResourceHandle2 Entry015;
    public readonly ResourceHandle2 Entry016;
    public readonly ResourceHandle2 Entry017;
    public readonly ResourceHandle2 Entry018;
    public readonly ResourceHandle2 Entry019;
    public readonly ResourceHandle2 Entry020;
    public readonly ResourceHandle2 Entry021;
    public readonly ResourceHandle2 Entry022;
    public readonly ResourceHandle2 Entry023;
    public readonly ResourceHandle2 Entry024;
    /// <summary>
    /// The three-digit padding keeps plain text order the same as numeric order, so Entry009 sorts
    /// before Entry010. Unpadded names would put Entry10 before Entry9 when sorted as text.
    /// </summary>
    public readonly ResourceHandle2 Entry025;
    public readonly ResourceHandle2 Entry026;
    public readonly ResourceHandle2 Entry027;
    public readonly ResourceHandle2 Entry028;
    public readonly ResourceHandle2 Entry029;
    public readonly ResourceHandle2 Entry030;
    public readonly ResourceHandle2 Entry031;
    public readonly ResourceHandle2 Entry032;
    public readonly ResourceHandle2 Entry033;
    public readonly ResourceHandle2 Entry034;
    public readonly ResourceHandle2 Entry035;
    public readonly ResourceHandle2 Entry036;
    public readonly ResourceHandle2 Entry037;
    public readonly ResourceHandle2 Entry038;
    public readonly ResourceHandle2 Entry039;
    public readonly ResourceHandle2 Entry040;
    public readonly ResourceHandle2 Entry041;
    public readonly ResourceHandle2 Entry042;
    public readonly ResourceHandle2 Entry043;
    public readonly ResourceHandle2 Entry044;
    /// <summary>
    /// Every field has the same type and the same modifiers, so the compiler cannot tell one entry
    /// from another. Only the number in the name separates Entry045 from Entry046, and passing the
    /// wrong one compiles without complaint.
    /// </summary>
    public readonly ResourceHandle2 Entry045;
    public readonly ResourceHandle2 Entry046;
    public readonly ResourceHandle2 Entry047;
    public readonly ResourceHandle2 Entry048;
    public readonly ResourceHandle2 Entry049;
    public readonly ResourceHandle2 Entry050;
    public readonly ResourceHandle2 Entry051;
    public readonly ResourceHandle2 Entry052;
    public readonly ResourceHandle2 Entry053;
    public readonly ResourceHandle2 Entry054;
    public readonly ResourceHandle2 Entry055;
    public readonly ResourceHandle2 Entry056;
    public readonly ResourceHandle2 Entry057;
    public readonly ResourceHandle2 Entry058;
    public readonly ResourceHandle2 Entry059;
    public readonly ResourceHandle2 Entry060;
    public readonly ResourceHandle2 Entry061;
    public readonly ResourceHandle2 Entry062;
    public readonly ResourceHandle2 Entry063;
    public readonly ResourceHandle2 Entry064;
    public readonly ResourceHandle2 Entry065;
    public readonly ResourceHandle2 Entry066;
    public readonly ResourceHandle2 Entry067;
    public readonly ResourceHandle2 Entry068;
    public readonly ResourceHandle2 Entry069;
    public readonly ResourceHandle2 Entry070;
    public readonly ResourceHandle2 Entry071;
    public readonly ResourceHandle2 Entry072;
    public readonly ResourceHandle2 Entry073;
    public readonly ResourceHandle2 Entry074;
    /// <summary>
    /// All fields are public, so other code picks a particular entry by its field name. Renaming or
    /// renumbering a field changes that name for every reader of it, not just for the code in this
    /// class.
    /// </summary>
    public readonly ResourceHandle2 Entry075;
    public readonly ResourceHandle2 Entry076;
    public readonly ResourceHandle2 Entry077;
    public readonly ResourceHandle2 Entry078;
    public readonly ResourceHandle2 Entry079;
    public readonly ResourceHandle2 Entry080;
    public readonly ResourceHandle2 Entry081;
    public readonly ResourceHandle2 Entry082;
    public readonly ResourceHandle2 Entry083;
    public readonly ResourceHandle2 Entry084;
    public readonly ResourceHandle2 Entry085;
    public readonly ResourceHandle2 Entry086;
    public readonly ResourceHandle2 Entry087;
    public readonly ResourceHandle2 Entry088;
    public readonly ResourceHandle2 Entry089;
    public readonly ResourceHandle2 Entry090;
    public readonly ResourceHandle2 Entry091;
    public readonly ResourceHandle2 Entry092;
    public readonly ResourceHandle2 Entry093;
    public readonly ResourceHandle2 Entry094;
    public readonly ResourceHandle2 Entry095;
    public readonly ResourceHandle2 Entry096;
    public readonly ResourceHandle2 Entry097;
    public readonly ResourceHandle2 Entry098;
    public readonly ResourceHandle2 Entry099;
    public readonly ResourceHandle2 Entry100;
    public readonly ResourceHandle2 Entry101;
    public readonly ResourceHandle2 Entry102;
    public readonly ResourceHandle2 Entry103;
    public readonly ResourceHandle2 Entry104;
    public readonly ResourceHandle2 Entry105;
    public readonly ResourceHandle2 Entry106;
    public readonly ResourceHandle2 Entry107;
    public readonly ResourceHandle2 Entry108;
    public readonly ResourceHandle2 Entry109;
    public readonly ResourceHandle2 Entry110;
    public readonly ResourceHandle2 Entry111;
    public readonly ResourceHandle2 Entry112;
    public readonly ResourceHandle2 Entry113;
    public readonly ResourceHandle2 Entry114;
    public readonly ResourceHandle2 Entry115;
    public readonly ResourceHandle2 Entry116;
    public readonly ResourceHandle2 Entry117;
    public readonly ResourceHandle2 Entry118;
    public readonly ResourceHandle2 Entry119;
    public readonly ResourceHandle2 Entry120;
    public readonly ResourceHandle2 Entry121;
    public readonly ResourceHandle2 Entry122;
    /// <summary>
    /// Entry123 is the last field and also the last element of the constructor's local array. That
    /// array places EntryN at index N minus one, so Entry001 is at index 0 and Entry123 is at index
    /// 122.
    /// </summary>
    public readonly ResourceHandle2 Entry123;

    /// <summary>
    /// Runs in four phases, and each phase must finish before the next one starts: create every
    /// entry, give each entry its text, gather the entries into an array, then apply the two shared
    /// settings. Every step reads through the fields, so a field that has not yet been assigned in
    /// an earlier phase would be null when a later phase reaches it.
    /// </summary>
    public ResourceTable()
    {
        // Every entry is created with the same two trailing arguments, null and -1, so the
        // looked-up string is the only thing that differs between them. Each id is a literal and
        // must stay paired with its field. Swapping two ids here swaps which resource each field
        // refers to, and the compiler will not report it.
        Entry001 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490129276), null, -1);
        // Each assignment evaluates the GetString call first and hands its result straight to
        // FromProj4String. Nothing checks the returned string or the returned handle along the
        // way. If either call throws, the constructor stops at that line, every later field stays
        // null, and the new expression that was creating the table yields no instance to its
        // caller.
        Entry002 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490129048), null, -1);
        // The id literals do not run in ascending order down this block, so they cannot be sorted
        // or regenerated from a range. Each one is tied only to the field on its own line. For
        // example, Entry003 uses 1490128931 while the next line, Entry004, uses the larger
        // 1490129771.
        Entry003 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490128931), null, -1);
        Entry004 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490129771), null, -1);
        Entry005 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490129569), null, -1);
        Entry006 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490132429), null, -1);
        Entry007 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490132313), null, -1);
        Entry008 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490132197), null, -1);
        Entry009 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490132081), null, -1);
        Entry010 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490132893), null, -1);
        Entry011 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490132777), null, -1);
        Entry012 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490132661), null, -1);
        Entry013 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490131393), null, -1);
        Entry014 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490131327), null, -1);
        Entry015 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490131101), null, -1);
        Entry016 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490130982), null, -1);
        Entry017 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490131808), null, -1);
        Entry018 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490131623), null, -1);
        // This block builds entries strictly in field order, one line per field. Nothing in the
        // constructor reads any entry before the block ends, so each handle created here is first
        // used by AssignName in the next block.
        Entry019 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490126319), null, -1);
        Entry020 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490126120), null, -1);
        Entry021 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490125932), null, -1);
        Entry022 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490126720), null, -1);
        Entry023 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490126534), null, -1);
        Entry024 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490126364), null, -1);
        Entry025 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490125175), null, -1);
        Entry026 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490124966), null, -1);
        Entry027 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490125821), null, -1);
        Entry028 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490125620), null, -1);
        Entry029 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490125432), null, -1);
        Entry030 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490128278), null, -1);
        Entry031 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490128180), null, -1);
        Entry032 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490127975), null, -1);
        Entry033 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490128773), null, -1);
        Entry034 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490128675), null, -1);
        Entry035 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490128449), null, -1);
        Entry036 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490127246), null, -1);
        Entry037 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490127147), null, -1);
        Entry038 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490126938), null, -1);
        Entry039 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490127860), null, -1);
        Entry040 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490127651), null, -1);
        Entry041 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490127442), null, -1);
        Entry042 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490122126), null, -1);
        Entry043 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490122026), null, -1);
        Entry044 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490121839), null, -1);
        Entry045 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490122646), null, -1);
        Entry046 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490122448), null, -1);
        Entry047 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490122280), null, -1);
        Entry048 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490121068), null, -1);
        // Each id is resolved at run time rather than written as text, so the string an entry is
        // built from does not appear in this class. To check which resource a field refers to,
        // call GetString with that field's id.
        Entry049 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490120867), null, -1);
        Entry050 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490121723), null, -1);
        Entry051 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490121504), null, -1);
        Entry052 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490121308), null, -1);
        Entry053 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490124171), null, -1);
        Entry054 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490124094), null, -1);
        Entry055 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490123877), null, -1);
        Entry056 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490124716), null, -1);
        Entry057 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490124516), null, -1);
        Entry058 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490124350), null, -1);
        Entry059 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490123107), null, -1);
        Entry060 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490122901), null, -1);
        Entry061 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490123757), null, -1);
        Entry062 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490123542), null, -1);
        Entry063 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490123333), null, -1);
        // Suppose a lookup or factory call fails partway, on this line for Entry063. Entry001 to
        // Entry062 would already be assigned and Entry063 to Entry123 would still be null. The
        // exception would still leave the constructor, so no table is produced at all.
        Entry064 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490118113), null, -1);
        Entry065 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490117917), null, -1);
        Entry066 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490117817), null, -1);
        Entry067 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490118613), null, -1);
        Entry068 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490118424), null, -1);
        Entry069 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490118218), null, -1);
        Entry070 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490117117), null, -1);
        Entry071 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490116898), null, -1);
        Entry072 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490116730), null, -1);
        Entry073 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490117525), null, -1);
        Entry074 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490117424), null, -1);
        Entry075 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490117227), null, -1);
        Entry076 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490120071), null, -1);
        Entry077 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490119990), null, -1);
        Entry078 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490119775), null, -1);
        // Each factory result is stored straight into its readonly field. This is the only
        // assignment any field receives anywhere in the class, so after this block a field's
        // reference stays the same for the life of the object.
        Entry079 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490120701), null, -1);
        Entry080 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490120475), null, -1);
        Entry081 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490120377), null, -1);
        Entry082 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490119127), null, -1);
        Entry083 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490118958), null, -1);
        Entry084 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490118732), null, -1);
        Entry085 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490119666), null, -1);
        Entry086 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490119480), null, -1);
        Entry087 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490119183), null, -1);
        Entry088 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490113972), null, -1);
        Entry089 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490113787), null, -1);
        Entry090 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490113572), null, -1);
        Entry091 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490114430), null, -1);
        Entry092 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490114212), null, -1);
        Entry093 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490113002), null, -1);
        Entry094 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490112813), null, -1);
        Entry095 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490112612), null, -1);
        Entry096 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490113426), null, -1);
        Entry097 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490113230), null, -1);
        Entry098 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490113143), null, -1);
        Entry099 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490116017), null, -1);
        Entry100 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490115722), null, -1);
        Entry101 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490116546), null, -1);
        Entry102 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490116376), null, -1);
        Entry103 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490116195), null, -1);
        Entry104 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490115003), null, -1);
        Entry105 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490114797), null, -1);
        Entry106 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490114599), null, -1);
        Entry107 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490115455), null, -1);
        Entry108 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490115234), null, -1);
        // No id in this block also appears in the AssignName block or in either loop. Moving an id
        // from one block to another would therefore change which lookup feeds the factory and
        // which feeds the name, not just reorder them.
        Entry109 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490109945), null, -1);
        Entry110 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490109756), null, -1);
        Entry111 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490109509), null, -1);
        Entry112 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490110346), null, -1);
        Entry113 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490110146), null, -1);
        Entry114 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490109961), null, -1);
        Entry115 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490108736), null, -1);
        Entry116 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490108640), null, -1);
        Entry117 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490108457), null, -1);
        Entry118 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490109276), null, -1);
        Entry119 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490109078), null, -1);
        Entry120 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490111967), null, -1);
        Entry121 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490111758), null, -1);
        Entry122 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490111677), null, -1);
        // Entry123 is the last entry created. At this point every field has been assigned, but
        // none has been checked for null. The first dereference of each handle happens in the
        // AssignName block that follows.
        Entry123 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490112471), null, -1);

        // The AssignName calls run only after all 123 entries exist, and each call dereferences its
        // field. If any factory call above were removed or returned null, the matching call here
        // would throw a NullReferenceException and the constructor would fail. That failure would
        // stop every entry after it from getting its text and the shared settings.
        Entry001.AssignName(StringResolver.GetString(1490112262));
        // To see both lookups for one entry, take the matching line of each block. Entry002 is
        // built from id 1490129048 in the factory block and named from id 1490112309 here. The two
        // ids on a field's two lines are independent literals, so neither can be worked out from
        // the other.
        Entry002.AssignName(StringResolver.GetString(1490112309));
        // AssignName is called on the handle the factory returned, and its argument is passed on
        // unchecked, whatever GetString produced for this id. Any return value of the call is
        // ignored, so whatever naming changes is kept inside the handle object.
        Entry003.AssignName(StringResolver.GetString(1490112228));
        Entry004.AssignName(StringResolver.GetString(1490112150));
        Entry005.AssignName(StringResolver.GetString(1490112073));
        Entry006.AssignName(StringResolver.GetString(1490112124));
        Entry007.AssignName(StringResolver.GetString(1490112047));
        Entry008.AssignName(StringResolver.GetString(1490110914));
        Entry009.AssignName(StringResolver.GetString(1490110965));
        Entry010.AssignName(StringResolver.GetString(1490110888));
        Entry011.AssignName(StringResolver.GetString(1490110811));
        Entry012.AssignName(StringResolver.GetString(1490110734));
        Entry013.AssignName(StringResolver.GetString(1490110753));
        Entry014.AssignName(StringResolver.GetString(1490110701));
        Entry015.AssignName(StringResolver.GetString(1490110620));
        Entry016.AssignName(StringResolver.GetString(1490110539));
        Entry017.AssignName(StringResolver.GetString(1490110584));
        Entry018.AssignName(StringResolver.GetString(1490110501));
        // Each naming call targets only the field written on its own line, so the calls can be
        // read one at a time. Their order matters only when a call throws: that leaves every later
        // line of this block, and both loops, unexecuted.
        Entry019.AssignName(StringResolver.GetString(1490111444));
        Entry020.AssignName(StringResolver.GetString(1490111362));
        Entry021.AssignName(StringResolver.GetString(1490111311));
        Entry022.AssignName(StringResolver.GetString(1490111357));
        Entry023.AssignName(StringResolver.GetString(1490111276));
        Entry024.AssignName(StringResolver.GetString(1490111194));
        Entry025.AssignName(StringResolver.GetString(1490111111));
        Entry026.AssignName(StringResolver.GetString(1490111154));
        Entry027.AssignName(StringResolver.GetString(1490111103));
        Entry028.AssignName(StringResolver.GetString(1490111020));
        Entry029.AssignName(StringResolver.GetString(1490105820));
        Entry030.AssignName(StringResolver.GetString(1490105743));
        Entry031.AssignName(StringResolver.GetString(1490105790));
        Entry032.AssignName(StringResolver.GetString(1490105708));
        Entry033.AssignName(StringResolver.GetString(1490105627));
        Entry034.AssignName(StringResolver.GetString(1490105546));
        Entry035.AssignName(StringResolver.GetString(1490105593));
        Entry036.AssignName(StringResolver.GetString(1490105488));
        Entry037.AssignName(StringResolver.GetString(1490105438));
        Entry038.AssignName(StringResolver.GetString(1490105359));
        Entry039.AssignName(StringResolver.GetString(1490105376));
        Entry040.AssignName(StringResolver.GetString(1490106350));
        // Names are set in field order, the same order as the factory block. Because all 123
        // handles exist before this block starts, a name is never applied ahead of the handle it
        // belongs to.
        Entry041.AssignName(StringResolver.GetString(1490106268));
        Entry042.AssignName(StringResolver.GetString(1490106187));
        Entry043.AssignName(StringResolver.GetString(1490106234));
        Entry044.AssignName(StringResolver.GetString(1490106155));
        Entry045.AssignName(StringResolver.GetString(1490106076));
        Entry046.AssignName(StringResolver.GetString(1490105995));
        Entry047.AssignName(StringResolver.GetString(1490106042));
        Entry048.AssignName(StringResolver.GetString(1490105959));
        Entry049.AssignName(StringResolver.GetString(1490105876));
        Entry050.AssignName(StringResolver.GetString(1490104768));
        // Suppose a naming call throws on this line for Entry050. Entry001 to Entry049 would
        // already carry their text and Entry050 onward would not. Neither shared setting would
        // reach any entry, because both loops come after this block.
        Entry051.AssignName(StringResolver.GetString(1490104716));
        Entry052.AssignName(StringResolver.GetString(1490104765));
        Entry053.AssignName(StringResolver.GetString(1490104686));
        Entry054.AssignName(StringResolver.GetString(1490104577));
        Entry055.AssignName(StringResolver.GetString(1490104520));
        Entry056.AssignName(StringResolver.GetString(1490104461));
        Entry057.AssignName(StringResolver.GetString(1490104504));
        Entry058.AssignName(StringResolver.GetString(1490104421));
        Entry059.AssignName(StringResolver.GetString(1490104338));
        Entry060.AssignName(StringResolver.GetString(1490105308));
        Entry061.AssignName(StringResolver.GetString(1490105224));
        Entry062.AssignName(StringResolver.GetString(1490105268));
        Entry063.AssignName(StringResolver.GetString(1490105215));
        Entry064.AssignName(StringResolver.GetString(1490105130));
        Entry065.AssignName(StringResolver.GetString(1490105045));
        Entry066.AssignName(StringResolver.GetString(1490104963));
        Entry067.AssignName(StringResolver.GetString(1490105009));
        Entry068.AssignName(StringResolver.GetString(1490104957));
        Entry069.AssignName(StringResolver.GetString(1490104875));
        Entry070.AssignName(StringResolver.GetString(1490107865));
        // Ids in this block also do not rise or fall steadily. Entry071 uses 1490107782, Entry072
        // the larger 1490107827, and then Entry073 drops to 1490107744. Each pairing has to be
        // checked line by line when editing.
        Entry071.AssignName(StringResolver.GetString(1490107782));
        Entry072.AssignName(StringResolver.GetString(1490107827));
        Entry073.AssignName(StringResolver.GetString(1490107744));
        Entry074.AssignName(StringResolver.GetString(1490107664));
        Entry075.AssignName(StringResolver.GetString(1490107584));
        Entry076.AssignName(StringResolver.GetString(1490107534));
        Entry077.AssignName(StringResolver.GetString(1490107583));
        Entry078.AssignName(StringResolver.GetString(1490107496));
        Entry079.AssignName(StringResolver.GetString(1490107412));
        Entry080.AssignName(StringResolver.GetString(1490108352));
        Entry081.AssignName(StringResolver.GetString(1490108299));
        Entry082.AssignName(StringResolver.GetString(1490108345));
        Entry083.AssignName(StringResolver.GetString(1490108256));
        Entry084.AssignName(StringResolver.GetString(1490108206));
        Entry085.AssignName(StringResolver.GetString(1490108123));
        Entry086.AssignName(StringResolver.GetString(1490108036));
        Entry087.AssignName(StringResolver.GetString(1490107981));
        Entry088.AssignName(StringResolver.GetString(1490108030));
        Entry089.AssignName(StringResolver.GetString(1490107951));
        Entry090.AssignName(StringResolver.GetString(1490106844));
        Entry091.AssignName(StringResolver.GetString(1490106761));
        Entry092.AssignName(StringResolver.GetString(1490106808));
        Entry093.AssignName(StringResolver.GetString(1490106727));
        Entry094.AssignName(StringResolver.GetString(1490106640));
        Entry095.AssignName(StringResolver.GetString(1490106585));
        Entry096.AssignName(StringResolver.GetString(1490106505));
        Entry097.AssignName(StringResolver.GetString(1490106552));
        Entry098.AssignName(StringResolver.GetString(1490106495));
        Entry099.AssignName(StringResolver.GetString(1490106406));
        Entry100.AssignName(StringResolver.GetString(1490107375));
        // The loops that follow never read or pass along the names set here. They work only
        // through GetGeographicPart(), so within this constructor the text assigned to each entry
        // feeds nothing else.
        Entry101.AssignName(StringResolver.GetString(1490107288));
        Entry102.AssignName(StringResolver.GetString(1490107210));
        Entry103.AssignName(StringResolver.GetString(1490107256));
        Entry104.AssignName(StringResolver.GetString(1490107168));
        Entry105.AssignName(StringResolver.GetString(1490107088));
        Entry106.AssignName(StringResolver.GetString(1490107032));
        Entry107.AssignName(StringResolver.GetString(1490106952));
        Entry108.AssignName(StringResolver.GetString(1490106999));
        Entry109.AssignName(StringResolver.GetString(1490106920));
        Entry110.AssignName(StringResolver.GetString(1490101721));
        Entry111.AssignName(StringResolver.GetString(1490101645));
        Entry112.AssignName(StringResolver.GetString(1490101690));
        Entry113.AssignName(StringResolver.GetString(1490101607));
        Entry114.AssignName(StringResolver.GetString(1490101522));
        Entry115.AssignName(StringResolver.GetString(1490101469));
        Entry116.AssignName(StringResolver.GetString(1490101381));
        Entry117.AssignName(StringResolver.GetString(1490101325));
        Entry118.AssignName(StringResolver.GetString(1490101367));
        Entry119.AssignName(StringResolver.GetString(1490101283));
        Entry120.AssignName(StringResolver.GetString(1490102255));
        Entry121.AssignName(StringResolver.GetString(1490102166));
        Entry122.AssignName(StringResolver.GetString(1490102085));
        // Entry123 is the last entry named. Once this call returns, every field holds a handle
        // with its own text, and the remaining steps apply values that are the same for every
        // entry instead of per-entry ones.
        Entry123.AssignName(StringResolver.GetString(1490102028));

        // Gathers the fields so the shared settings below are applied in one place and not
        // repeated 123 times. The array has to list exactly the same fields as the declarations
        // above. A field left out of this list would keep its text but would never get the two
        // settings applied in the loops.
        ResourceHandle2[] entries =
        {
            Entry001, Entry002, Entry003, Entry004, Entry005, Entry006, Entry007, Entry008, Entry009, Entry010,
            Entry011, Entry012, Entry013, Entry014, Entry015, Entry016, Entry017, Entry018, Entry019, Entry020,
            Entry021, Entry022, Entry023, Entry024, Entry025, Entry026, Entry027, Entry028, Entry029, Entry030,
            Entry031, Entry032, Entry033, Entry034, Entry035, Entry036, Entry037, Entry038, Entry039, Entry040,
            Entry041, Entry042, Entry043, Entry044, Entry045, Entry046, Entry047, Entry048, Entry049, Entry050,
            Entry051, Entry052, Entry053, Entry054, Entry055, Entry056, Entry057, Entry058, Entry059, Entry060,
            Entry061, Entry062, Entry063, Entry064, Entry065, Entry066, Entry067, Entry068, Entry069, Entry070,
            Entry071, Entry072, Entry073, Entry074, Entry075, Entry076, Entry077, Entry078, Entry079, Entry080,
            Entry081, Entry082, Entry083, Entry084, Entry085, Entry086, Entry087, Entry088, Entry089, Entry090,
            Entry091, Entry092, Entry093, Entry094, Entry095, Entry096, Entry097, Entry098, Entry099, Entry100,
            Entry101, Entry102, Entry103, Entry104, Entry105, Entry106, Entry107, Entry108, Entry109, Entry110,
            Entry111, Entry112, Entry113, Entry114, Entry115, Entry116, Entry117, Entry118, Entry119, Entry120,
            Entry121, Entry122, Entry123
        };

        // Gives every entry the same value, looked up once per entry on each pass. The lookup uses
        // the same id every time, so all 123 entries end up with the same setting.
        foreach (ResourceHandle2 entry in entries)
        {
            // GetGeographicPart() is called again for each entry, both in this loop and in the next one. Nothing
            // here holds on to its result, so each loop works with whatever GetGeographicPart() returns at the
            // moment it is called.
            entry.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305424));
        }

        // Applies the second shared setting through GetGeodeticDatum() on each entry's GetGeographicPart() result. This also
        // uses one fixed id for every entry, so all 123 entries get the same value.
        foreach (ResourceHandle2 entry in entries)
        {
            // The chain GetGeographicPart().GetGeodeticDatum().SetDatumName(...) dereferences each intermediate result. If any link in
            // that chain returned null, this loop would throw partway through. Entries later in
            // the array would then not get this setting, even though the earlier loop already
            // reached all of them.
            entry.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337309));
        }
    }
}
