/*
 * Builds a catalog whose constructor fills 158 public read-only ResourceHandle2 fields in three
 * ordered passes. First it creates handles from text that StringResolver.GetString resolves from
 * integer keys. Then it sets names through AssignName and GetGeographicPart().SetSystemName, and
 * last through GetGeographicPart().GetGeodeticDatum().SetDatumName. All of this work happens
 * inside the constructor, so a caller only receives an instance on which every pass has already
 * run, and an exception from any resolver or handle call stops construction. The same file adds
 * AngleExtensions, which converts degrees to radians for double and double? values.
 */
using System;

/// <summary>
/// A fixed catalog of 158 read-only handles. Each handle is assigned once, in the constructor, and
/// cannot be replaced afterwards, so a caller always sees the same handle object per field for the
/// life of the instance.
/// </summary>
internal sealed class ResourceCatalog2 : ReflectiveModel
{
    /// <summary>
    /// Fields are numbered in the same order in which the constructor creates and configures them.
    /// Keep the numbering and the constructor lines aligned when adding or removing entries.
    /// </summary>
    public readonly ResourceHandle2 Resource001;
    /// <summary>
    /// Readonly only blocks reassigning the field once construction ends. The ResourceHandle2 it
    /// refers to stays mutable, which is how the constructor's second and third passes change these
    /// handles, and outside code holding the instance can call the same methods on it.
    /// </summary>
    public readonly ResourceHandle2 Resource002;
    /// <summary>
    /// Like every field here, this one is null from allocation until its creation statement runs.
    /// Any constructor statement that used it earlier would throw NullReferenceException.
    /// </summary>
    public readonly ResourceHandle2 Resource003;
    /// <summary>
    /// The fields are public. Because the class is internal, only code in the same assembly can
    /// read them, and because it is sealed, no subclass constructor can run afterwards to add or
    /// change configuration.
    /// </summary>
    public readonly ResourceHandle2 Resource004;
    public readonly ResourceHandle2 Resource005;
    public readonly ResourceHandle2 Resource006;
    public readonly ResourceHandle2 Resource007;
    public readonly ResourceHandle2 Resource008;
    public readonly ResourceHandle2 Resource009;
    public readonly ResourceHandle2 Resource010;
    public readonly ResourceHandle2 Resource011;
    public readonly ResourceHandle2 Resource012;
    public readonly ResourceHandle2 Resource013;
    public readonly ResourceHandle2 Resource014;
    /// <summary>
    /// Being public readonly fields rather than properties, these handles are read straight from
    /// the instance with no accessor code in between, so whatever the constructor left in them is
    /// exactly what a reader gets.
    /// </summary>
    public readonly ResourceHandle2 Resource015;
    public readonly ResourceHandle2 Resource016;
    public readonly ResourceHandle2 Resource017;
    public readonly ResourceHandle2 Resource018;
    public readonly ResourceHandle2 Resource019;
    public readonly ResourceHandle2 Resource020;
    public readonly ResourceHandle2 Resource021;
    public readonly ResourceHandle2 Resource022;
    public readonly ResourceHandle2 Resource023;
    public readonly ResourceHandle2 Resource024;
    public readonly ResourceHandle2 Resource025;
    public readonly ResourceHandle2 Resource026;
    public readonly ResourceHandle2 Resource027;
    public readonly ResourceHandle2 Resource028;
    public readonly ResourceHandle2 Resource029;
    public readonly ResourceHandle2 Resource030;
    public readonly ResourceHandle2 Resource031;
    public readonly ResourceHandle2 Resource032;
    public readonly ResourceHandle2 Resource033;
    public readonly ResourceHandle2 Resource034;
    public readonly ResourceHandle2 Resource035;
    public readonly ResourceHandle2 Resource036;
    public readonly ResourceHandle2 Resource037;
    public readonly ResourceHandle2 Resource038;
    public readonly ResourceHandle2 Resource039;
    public readonly ResourceHandle2 Resource040;
    public readonly ResourceHandle2 Resource041;
    public readonly ResourceHandle2 Resource042;
    public readonly ResourceHandle2 Resource043;
    public readonly ResourceHandle2 Resource044;
    public readonly ResourceHandle2 Resource045;
    public readonly ResourceHandle2 Resource046;
    public readonly ResourceHandle2 Resource047;
    public readonly ResourceHandle2 Resource048;
    public readonly ResourceHandle2 Resource049;
    public readonly ResourceHandle2 Resource050;
    public readonly ResourceHandle2 Resource051;
    public readonly ResourceHandle2 Resource052;
    public readonly ResourceHandle2 Resource053;
    public readonly ResourceHandle2 Resource054;
    public readonly ResourceHandle2 Resource055;
    public readonly ResourceHandle2 Resource056;
    public readonly ResourceHandle2 Resource057;
    public readonly ResourceHandle2 Resource058;
    public readonly ResourceHandle2 Resource059;
    public readonly ResourceHandle2 Resource060;
    public readonly ResourceHandle2 Resource061;
    public readonly ResourceHandle2 Resource062;
    public readonly ResourceHandle2 Resource063;
    public readonly ResourceHandle2 Resource064;
    public readonly ResourceHandle2 Resource065;
    public readonly ResourceHandle2 Resource066;
    public readonly ResourceHandle2 Resource067;
    public readonly ResourceHandle2 Resource068;
    public readonly ResourceHandle2 Resource069;
    public readonly ResourceHandle2 Resource070;
    public readonly ResourceHandle2 Resource071;
    public readonly ResourceHandle2 Resource072;
    public readonly ResourceHandle2 Resource073;
    public readonly ResourceHandle2 Resource074;
    /// <summary>
    /// Resource020, Resource054, Resource075 and Resource082 are all created from one key. They are
    /// still independent fields, so changing the key in one creation statement does not affect the
    /// other three.
    /// </summary>
    public readonly ResourceHandle2 Resource075;
    public readonly ResourceHandle2 Resource076;
    public readonly ResourceHandle2 Resource077;
    public readonly ResourceHandle2 Resource078;
    public readonly ResourceHandle2 Resource079;
    public readonly ResourceHandle2 Resource080;
    public readonly ResourceHandle2 Resource081;
    public readonly ResourceHandle2 Resource082;
    public readonly ResourceHandle2 Resource083;
    public readonly ResourceHandle2 Resource084;
    public readonly ResourceHandle2 Resource085;
    public readonly ResourceHandle2 Resource086;
    public readonly ResourceHandle2 Resource087;
    public readonly ResourceHandle2 Resource088;
    public readonly ResourceHandle2 Resource089;
    public readonly ResourceHandle2 Resource090;
    public readonly ResourceHandle2 Resource091;
    public readonly ResourceHandle2 Resource092;
    public readonly ResourceHandle2 Resource093;
    public readonly ResourceHandle2 Resource094;
    public readonly ResourceHandle2 Resource095;
    public readonly ResourceHandle2 Resource096;
    public readonly ResourceHandle2 Resource097;
    public readonly ResourceHandle2 Resource098;
    public readonly ResourceHandle2 Resource099;
    public readonly ResourceHandle2 Resource100;
    public readonly ResourceHandle2 Resource101;
    public readonly ResourceHandle2 Resource102;
    public readonly ResourceHandle2 Resource103;
    public readonly ResourceHandle2 Resource104;
    public readonly ResourceHandle2 Resource105;
    public readonly ResourceHandle2 Resource106;
    public readonly ResourceHandle2 Resource107;
    public readonly ResourceHandle2 Resource108;
    public readonly ResourceHandle2 Resource109;
    public readonly ResourceHandle2 Resource110;
    public readonly ResourceHandle2 Resource111;
    public readonly ResourceHandle2 Resource112;
    public readonly ResourceHandle2 Resource113;
    public readonly ResourceHandle2 Resource114;
    public readonly ResourceHandle2 Resource115;
    public readonly ResourceHandle2 Resource116;
    public readonly ResourceHandle2 Resource117;
    public readonly ResourceHandle2 Resource118;
    public readonly ResourceHandle2 Resource119;
    public readonly ResourceHandle2 Resource120;
    public readonly ResourceHandle2 Resource121;
    public readonly ResourceHandle2 Resource122;
    public readonly ResourceHandle2 Resource123;
    public readonly ResourceHandle2 Resource124;
    public readonly ResourceHandle2 Resource125;
    public readonly ResourceHandle2 Resource126;
    public readonly ResourceHandle2 Resource127;
    public readonly ResourceHandle2 Resource128;
    public readonly ResourceHandle2 Resource129;
    public readonly ResourceHandle2 Resource130;
    public readonly ResourceHandle2 Resource131;
    public readonly ResourceHandle2 Resource132;
    public readonly ResourceHandle2 Resource133;
    public readonly ResourceHandle2 Resource134;
    public readonly ResourceHandle2 Resource135;
    public readonly ResourceHandle2 Resource136;
    public readonly ResourceHandle2 Resource137;
    public readonly ResourceHandle2 Resource138;
    public readonly ResourceHandle2 Resource139;
    public readonly ResourceHandle2 Resource140;
    public readonly ResourceHandle2 Resource141;
    public readonly ResourceHandle2 Resource142;
    public readonly ResourceHandle2 Resource143;
    public readonly ResourceHandle2 Resource144;
    public readonly ResourceHandle2 Resource145;
    public readonly ResourceHandle2 Resource146;
    public readonly ResourceHandle2 Resource147;
    public readonly ResourceHandle2 Resource148;
    public readonly ResourceHandle2 Resource149;
    public readonly ResourceHandle2 Resource150;
    public readonly ResourceHandle2 Resource151;
    public readonly ResourceHandle2 Resource152;
    public readonly ResourceHandle2 Resource153;
    public readonly ResourceHandle2 Resource154;
    public readonly ResourceHandle2 Resource155;
    public readonly ResourceHandle2 Resource156;
    public readonly ResourceHandle2 Resource157;
    /// <summary>
    /// This is the highest-numbered field. A new entry goes after it, and its creation statement
    /// goes after Resource158's in the first pass, so the numbering still matches the constructor
    /// order.
    /// </summary>
    public readonly ResourceHandle2 Resource158;
    /// <summary>
    /// Work happens in three passes: create every handle, then set label and display text, then set
    /// the further attribute. Each later pass calls into handles created in the first pass, so all
    /// creation must finish before any configuration.
    /// </summary>
    public ResourceCatalog2()
    {
        // Every handle is created with the same two trailing arguments, (string) null and -1; only
        // the resolved key text differs. The cast on null picks the string overload of FromProj4String.
        Resource001 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490327866), (string) null, -1);
        // Each creation statement calls GetString first, then FromProj4String on the result, then
        // stores the result in the field. If either call throws, this field and all later ones
        // stay null and the exception leaves the constructor.
        Resource002 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490327800), (string) null, -1);
        Resource003 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490327734), (string) null, -1);
        Resource004 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490327668), (string) null, -1);
        Resource005 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490327602), (string) null, -1);
        // Resource006 and Resource077 are created from this same key.
        Resource006 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490328560), (string) null, -1);
        Resource007 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490328398), (string) null, -1);
        // This key is used four times, for Resource008, Resource025, Resource040 and Resource065.
        // Editing the key here changes only Resource008's handle; the other three keep resolving
        // the old text.
        Resource008 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490328332), (string) null, -1);
        Resource009 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490328266), (string) null, -1);
        Resource010 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490328200), (string) null, -1);
        Resource011 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490328134), (string) null, -1);
        // Resource012, Resource018 and Resource081 share this key, so a change meant for all three
        // has to be made in three separate statements.
        Resource012 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490328068), (string) null, -1);
        Resource013 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490322883), (string) null, -1);
        // This key is shared with Resource029. The two handles get different keys in both naming
        // passes. If FromProj4String ever returned one shared object for equal text, those later
        // calls on Resource014 and Resource029 would overwrite each other.
        Resource014 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490322817), (string) null, -1);
        // Resource015 and Resource016 pass the same key. Other groups share keys too, for example
        // 001/027/061 and 022/024/032/045/049. Each still gets its own handle field, and later
        // passes configure them separately.
        Resource015 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490322777), (string) null, -1);
        Resource016 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490322777), (string) null, -1);
        Resource017 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490322712), (string) null, -1);
        Resource018 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490328068), (string) null, -1);
        Resource019 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490322646), (string) null, -1);
        Resource020 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490322580), (string) null, -1);
        Resource021 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490322514), (string) null, -1);
        Resource022 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490322448), (string) null, -1);
        Resource023 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490323438), (string) null, -1);
        Resource024 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490322448), (string) null, -1);
        Resource025 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490328332), (string) null, -1);
        Resource026 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490322514), (string) null, -1);
        Resource027 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490327866), (string) null, -1);
        Resource028 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490323372), (string) null, -1);
        Resource029 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490322817), (string) null, -1);
        // Resource030 and Resource031 take the same key in consecutive statements, so the resolver
        // is asked for it twice in a row, and the two results are stored in separate fields.
        Resource030 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490323306), (string) null, -1);
        Resource031 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490323306), (string) null, -1);
        Resource032 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490322448), (string) null, -1);
        Resource033 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490323240), (string) null, -1);
        Resource034 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490323175), (string) null, -1);
        Resource035 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490323110), (string) null, -1);
        Resource036 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490323044), (string) null, -1);
        Resource037 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490322883), (string) null, -1);
        Resource038 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490322978), (string) null, -1);
        Resource039 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490321888), (string) null, -1);
        Resource040 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490328332), (string) null, -1);
        Resource041 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490321854), (string) null, -1);
        Resource042 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490321788), (string) null, -1);
        Resource043 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490327800), (string) null, -1);
        Resource044 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490321723), (string) null, -1);
        Resource045 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490322448), (string) null, -1);
        Resource046 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490321657), (string) null, -1);
        Resource047 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490323175), (string) null, -1);
        // Resource048, Resource060, Resource074 and Resource076 are all built from this key.
        Resource048 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490321591), (string) null, -1);
        Resource049 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490322448), (string) null, -1);
        Resource050 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490321526), (string) null, -1);
        Resource051 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490328398), (string) null, -1);
        Resource052 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490321460), (string) null, -1);
        Resource053 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490322418), (string) null, -1);
        Resource054 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490322580), (string) null, -1);
        Resource055 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490323044), (string) null, -1);
        // Resource056, Resource059 and Resource062 share this key.
        Resource056 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490322352), (string) null, -1);
        Resource057 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490323240), (string) null, -1);
        Resource058 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490322190), (string) null, -1);
        Resource059 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490322352), (string) null, -1);
        Resource060 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490321591), (string) null, -1);
        Resource061 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490327866), (string) null, -1);
        Resource062 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490322352), (string) null, -1);
        Resource063 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490322124), (string) null, -1);
        Resource064 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490321657), (string) null, -1);
        Resource065 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490328332), (string) null, -1);
        Resource066 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490321460), (string) null, -1);
        Resource067 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490323110), (string) null, -1);
        Resource068 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490322646), (string) null, -1);
        Resource069 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490322058), (string) null, -1);
        Resource070 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490321657), (string) null, -1);
        Resource071 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490321992), (string) null, -1);
        Resource072 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490321926), (string) null, -1);
        Resource073 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490324932), (string) null, -1);
        Resource074 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490321591), (string) null, -1);
        Resource075 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490322580), (string) null, -1);
        Resource076 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490321591), (string) null, -1);
        Resource077 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490328560), (string) null, -1);
        Resource078 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490324866), (string) null, -1);
        Resource079 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490324800), (string) null, -1);
        Resource080 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490324766), (string) null, -1);
        Resource081 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490328068), (string) null, -1);
        Resource082 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490322580), (string) null, -1);
        Resource083 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490322712), (string) null, -1);
        Resource084 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490324700), (string) null, -1);
        Resource085 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490322058), (string) null, -1);
        Resource086 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490324634), (string) null, -1);
        // Resource087 and Resource115 are created from this same key.
        Resource087 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490324568), (string) null, -1);
        Resource088 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490324504), (string) null, -1);
        Resource089 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490325465), (string) null, -1);
        Resource090 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490325401), (string) null, -1);
        Resource091 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330814), (string) null, -1);
        Resource092 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490325337), (string) null, -1);
        Resource093 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490325271), (string) null, -1);
        // Resource094, Resource106, Resource131 and Resource157 are all created from this key.
        Resource094 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490325208), (string) null, -1);
        Resource095 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490325145), (string) null, -1);
        Resource096 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490325079), (string) null, -1);
        Resource097 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490325015), (string) null, -1);
        Resource098 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490323925), (string) null, -1);
        Resource099 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490323859), (string) null, -1);
        Resource100 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490323793), (string) null, -1);
        Resource101 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490323729), (string) null, -1);
        Resource102 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490323666), (string) null, -1);
        Resource103 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490323603), (string) null, -1);
        Resource104 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490323539), (string) null, -1);
        Resource105 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490323475), (string) null, -1);
        Resource106 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490325208), (string) null, -1);
        Resource107 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490324435), (string) null, -1);
        Resource108 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490324371), (string) null, -1);
        Resource109 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490324307), (string) null, -1);
        Resource110 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490324243), (string) null, -1);
        Resource111 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490324179), (string) null, -1);
        Resource112 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490324113), (string) null, -1);
        Resource113 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490324073), (string) null, -1);
        Resource114 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490323793), (string) null, -1);
        Resource115 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490324568), (string) null, -1);
        // Resource116, Resource127, Resource132 and Resource138 share this key.
        Resource116 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490324009), (string) null, -1);
        // Resource117, Resource122 and Resource145 are created from this key.
        Resource117 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490318825), (string) null, -1);
        Resource118 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490318760), (string) null, -1);
        Resource119 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490324307), (string) null, -1);
        Resource120 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490318696), (string) null, -1);
        Resource121 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490318630), (string) null, -1);
        Resource122 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490318825), (string) null, -1);
        Resource123 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490318590), (string) null, -1);
        Resource124 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490318496), (string) null, -1);
        Resource125 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490324243), (string) null, -1);
        Resource126 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490318462), (string) null, -1);
        Resource127 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490324009), (string) null, -1);
        Resource128 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490318398), (string) null, -1);
        Resource129 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490319356), (string) null, -1);
        Resource130 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490319293), (string) null, -1);
        Resource131 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490325208), (string) null, -1);
        Resource132 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490324009), (string) null, -1);
        // This statement and the next one, for Resource134, pass the same key.
        Resource133 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490319228), (string) null, -1);
        Resource134 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490319228), (string) null, -1);
        Resource135 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490319164), (string) null, -1);
        Resource136 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490319100), (string) null, -1);
        Resource137 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490319034), (string) null, -1);
        Resource138 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490324009), (string) null, -1);
        Resource139 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490318970), (string) null, -1);
        Resource140 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490318906), (string) null, -1);
        Resource141 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490317818), (string) null, -1);
        Resource142 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490317754), (string) null, -1);
        Resource143 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490317688), (string) null, -1);
        Resource144 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490317622), (string) null, -1);
        Resource145 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490318825), (string) null, -1);
        Resource146 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490317558), (string) null, -1);
        Resource147 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490317494), (string) null, -1);
        Resource148 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490317430), (string) null, -1);
        Resource149 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490317366), (string) null, -1);
        Resource150 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490318326), (string) null, -1);
        Resource151 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490318262), (string) null, -1);
        Resource152 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490318196), (string) null, -1);
        Resource153 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490318132), (string) null, -1);
        Resource154 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490318068), (string) null, -1);
        Resource155 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490318002), (string) null, -1);
        Resource156 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490317938), (string) null, -1);
        Resource157 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490325208), (string) null, -1);
        // After this statement every field holds whatever FromProj4String returned. The naming
        // passes below depend on that, because they call methods on these fields directly.
        Resource158 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490317874), (string) null, -1);
        // Second pass: each handle gets AssignName with a resolved text, then GetGeographicPart().SetSystemName with the text for
        // that same key. The two calls per entry always use one key, so changing one of them
        // without the other makes them diverge.
        Resource001.AssignName(StringResolver.GetString(1490320882));
        // GetGeographicPart() is called again on each line rather than cached. Anything done here relies on
        // GetGeographicPart() handing back the object that SetSystemName and, later, GetGeodeticDatum() should act on.
        Resource001.GetGeographicPart().SetSystemName(StringResolver.GetString(1490320882));
        // Each entry resolves its key twice, once for each call, because the text is not kept in a
        // local. The resolver therefore does two lookups per entry in this pass.
        Resource002.AssignName(StringResolver.GetString(1490320813));
        // The receiver Resource002.GetGeographicPart() is evaluated before the argument. If
        // GetGeographicPart throws, the second lookup of the key never happens and no later entry
        // is named.
        Resource002.GetGeographicPart().SetSystemName(StringResolver.GetString(1490320813));
        Resource003.AssignName(StringResolver.GetString(1490320711));
        Resource003.GetGeographicPart().SetSystemName(StringResolver.GetString(1490320711));
        Resource004.AssignName(StringResolver.GetString(1490320761));
        Resource004.GetGeographicPart().SetSystemName(StringResolver.GetString(1490320761));
        Resource005.AssignName(StringResolver.GetString(1490320683));
        Resource005.GetGeographicPart().SetSystemName(StringResolver.GetString(1490320683));
        Resource006.AssignName(StringResolver.GetString(1490320581));
        Resource006.GetGeographicPart().SetSystemName(StringResolver.GetString(1490320581));
        Resource007.AssignName(StringResolver.GetString(1490320636));
        Resource007.GetGeographicPart().SetSystemName(StringResolver.GetString(1490320636));
        Resource008.AssignName(StringResolver.GetString(1490320530));
        Resource008.GetGeographicPart().SetSystemName(StringResolver.GetString(1490320530));
        Resource009.AssignName(StringResolver.GetString(1490320461));
        Resource009.GetGeographicPart().SetSystemName(StringResolver.GetString(1490320461));
        Resource010.AssignName(StringResolver.GetString(1490320486));
        Resource010.GetGeographicPart().SetSystemName(StringResolver.GetString(1490320486));
        Resource011.AssignName(StringResolver.GetString(1490320384));
        Resource011.GetGeographicPart().SetSystemName(StringResolver.GetString(1490320384));
        Resource012.AssignName(StringResolver.GetString(1490320438));
        Resource012.GetGeographicPart().SetSystemName(StringResolver.GetString(1490320438));
        Resource013.AssignName(StringResolver.GetString(1490321388));
        Resource013.GetGeographicPart().SetSystemName(StringResolver.GetString(1490321388));
        Resource014.AssignName(StringResolver.GetString(1490321284));
        Resource014.GetGeographicPart().SetSystemName(StringResolver.GetString(1490321284));
        // Resource015 and Resource016 were created from one key, but here they take different
        // label keys, so after this pass the text given to each is looked up separately.
        Resource015.AssignName(StringResolver.GetString(1490321341));
        Resource015.GetGeographicPart().SetSystemName(StringResolver.GetString(1490321341));
        Resource016.AssignName(StringResolver.GetString(1490321235));
        Resource016.GetGeographicPart().SetSystemName(StringResolver.GetString(1490321235));
        Resource017.AssignName(StringResolver.GetString(1490321161));
        Resource017.GetGeographicPart().SetSystemName(StringResolver.GetString(1490321161));
        Resource018.AssignName(StringResolver.GetString(1490321215));
        Resource018.GetGeographicPart().SetSystemName(StringResolver.GetString(1490321215));
        Resource019.AssignName(StringResolver.GetString(1490321110));
        Resource019.GetGeographicPart().SetSystemName(StringResolver.GetString(1490321110));
        Resource020.AssignName(StringResolver.GetString(1490321136));
        Resource020.GetGeographicPart().SetSystemName(StringResolver.GetString(1490321136));
        Resource021.AssignName(StringResolver.GetString(1490321067));
        Resource021.GetGeographicPart().SetSystemName(StringResolver.GetString(1490321067));
        // The five handles created from one key each get their own label key in this pass:
        // Resource022, Resource024, Resource032, Resource045 and Resource049 use five different
        // keys.
        Resource022.AssignName(StringResolver.GetString(1490320964));
        Resource022.GetGeographicPart().SetSystemName(StringResolver.GetString(1490320964));
        Resource023.AssignName(StringResolver.GetString(1490321019));
        Resource023.GetGeographicPart().SetSystemName(StringResolver.GetString(1490321019));
        Resource024.AssignName(StringResolver.GetString(1490320915));
        Resource024.GetGeographicPart().SetSystemName(StringResolver.GetString(1490320915));
        // Resource008, Resource025, Resource040 and Resource065 share a creation key, but this
        // pass names them with four different keys.
        Resource025.AssignName(StringResolver.GetString(1490319819));
        Resource025.GetGeographicPart().SetSystemName(StringResolver.GetString(1490319819));
        Resource026.AssignName(StringResolver.GetString(1490319844));
        Resource026.GetGeographicPart().SetSystemName(StringResolver.GetString(1490319844));
        // Resource001, Resource027 and Resource061 were built from one creation key and likewise
        // take three distinct label keys here.
        Resource027.AssignName(StringResolver.GetString(1490319775));
        Resource027.GetGeographicPart().SetSystemName(StringResolver.GetString(1490319775));
        Resource028.AssignName(StringResolver.GetString(1490319799));
        Resource028.GetGeographicPart().SetSystemName(StringResolver.GetString(1490319799));
        Resource029.AssignName(StringResolver.GetString(1490319696));
        Resource029.GetGeographicPart().SetSystemName(StringResolver.GetString(1490319696));
        Resource030.AssignName(StringResolver.GetString(1490319626));
        Resource030.GetGeographicPart().SetSystemName(StringResolver.GetString(1490319626));
        // Unlike at creation, Resource031's label key differs from Resource030's, so this pass is
        // where the consecutive pair first gets different keys.
        Resource031.AssignName(StringResolver.GetString(1490319678));
        Resource031.GetGeographicPart().SetSystemName(StringResolver.GetString(1490319678));
        Resource032.AssignName(StringResolver.GetString(1490319570));
        Resource032.GetGeographicPart().SetSystemName(StringResolver.GetString(1490319570));
        Resource033.AssignName(StringResolver.GetString(1490319499));
        Resource033.GetGeographicPart().SetSystemName(StringResolver.GetString(1490319499));
        Resource034.AssignName(StringResolver.GetString(1490319524));
        Resource034.GetGeographicPart().SetSystemName(StringResolver.GetString(1490319524));
        Resource035.AssignName(StringResolver.GetString(1490319451));
        Resource035.GetGeographicPart().SetSystemName(StringResolver.GetString(1490319451));
        Resource036.AssignName(StringResolver.GetString(1490319476));
        Resource036.GetGeographicPart().SetSystemName(StringResolver.GetString(1490319476));
        Resource037.AssignName(StringResolver.GetString(1490319401));
        Resource037.GetGeographicPart().SetSystemName(StringResolver.GetString(1490319401));
        Resource038.AssignName(StringResolver.GetString(1490320348));
        Resource038.GetGeographicPart().SetSystemName(StringResolver.GetString(1490320348));
        Resource039.AssignName(StringResolver.GetString(1490320261));
        Resource039.GetGeographicPart().SetSystemName(StringResolver.GetString(1490320261));
        Resource040.AssignName(StringResolver.GetString(1490320206));
        Resource040.GetGeographicPart().SetSystemName(StringResolver.GetString(1490320206));
        Resource041.AssignName(StringResolver.GetString(1490320230));
        Resource041.GetGeographicPart().SetSystemName(StringResolver.GetString(1490320230));
        Resource042.AssignName(StringResolver.GetString(1490320159));
        Resource042.GetGeographicPart().SetSystemName(StringResolver.GetString(1490320159));
        Resource043.AssignName(StringResolver.GetString(1490320187));
        Resource043.GetGeographicPart().SetSystemName(StringResolver.GetString(1490320187));
        Resource044.AssignName(StringResolver.GetString(1490320083));
        Resource044.GetGeographicPart().SetSystemName(StringResolver.GetString(1490320083));
        Resource045.AssignName(StringResolver.GetString(1490320011));
        Resource045.GetGeographicPart().SetSystemName(StringResolver.GetString(1490320011));
        Resource046.AssignName(StringResolver.GetString(1490320037));
        Resource046.GetGeographicPart().SetSystemName(StringResolver.GetString(1490320037));
        Resource047.AssignName(StringResolver.GetString(1490319967));
        Resource047.GetGeographicPart().SetSystemName(StringResolver.GetString(1490319967));
        Resource048.AssignName(StringResolver.GetString(1490319993));
        Resource048.GetGeographicPart().SetSystemName(StringResolver.GetString(1490319993));
        Resource049.AssignName(StringResolver.GetString(1490319889));
        Resource049.GetGeographicPart().SetSystemName(StringResolver.GetString(1490319889));
        Resource050.AssignName(StringResolver.GetString(1490314700));
        Resource050.GetGeographicPart().SetSystemName(StringResolver.GetString(1490314700));
        Resource051.AssignName(StringResolver.GetString(1490314726));
        Resource051.GetGeographicPart().SetSystemName(StringResolver.GetString(1490314726));
        Resource052.AssignName(StringResolver.GetString(1490314654));
        Resource052.GetGeographicPart().SetSystemName(StringResolver.GetString(1490314654));
        Resource053.AssignName(StringResolver.GetString(1490314680));
        Resource053.GetGeographicPart().SetSystemName(StringResolver.GetString(1490314680));
        Resource054.AssignName(StringResolver.GetString(1490314578));
        Resource054.GetGeographicPart().SetSystemName(StringResolver.GetString(1490314578));
        Resource055.AssignName(StringResolver.GetString(1490314507));
        Resource055.GetGeographicPart().SetSystemName(StringResolver.GetString(1490314507));
        // Resource056, Resource059 and Resource062 get three different label keys here, though
        // they share a creation key.
        Resource056.AssignName(StringResolver.GetString(1490314530));
        Resource056.GetGeographicPart().SetSystemName(StringResolver.GetString(1490314530));
        Resource057.AssignName(StringResolver.GetString(1490314456));
        Resource057.GetGeographicPart().SetSystemName(StringResolver.GetString(1490314456));
        Resource058.AssignName(StringResolver.GetString(1490314484));
        Resource058.GetGeographicPart().SetSystemName(StringResolver.GetString(1490314484));
        Resource059.AssignName(StringResolver.GetString(1490314411));
        Resource059.GetGeographicPart().SetSystemName(StringResolver.GetString(1490314411));
        Resource060.AssignName(StringResolver.GetString(1490314311));
        Resource060.GetGeographicPart().SetSystemName(StringResolver.GetString(1490314311));
        Resource061.AssignName(StringResolver.GetString(1490314339));
        Resource061.GetGeographicPart().SetSystemName(StringResolver.GetString(1490314339));
        Resource062.AssignName(StringResolver.GetString(1490314269));
        Resource062.GetGeographicPart().SetSystemName(StringResolver.GetString(1490314269));
        Resource063.AssignName(StringResolver.GetString(1490314293));
        Resource063.GetGeographicPart().SetSystemName(StringResolver.GetString(1490314293));
        // Resource046, Resource064 and Resource070 share a creation key but are named here with
        // distinct keys.
        Resource064.AssignName(StringResolver.GetString(1490315246));
        Resource064.GetGeographicPart().SetSystemName(StringResolver.GetString(1490315246));
        Resource065.AssignName(StringResolver.GetString(1490315142));
        Resource065.GetGeographicPart().SetSystemName(StringResolver.GetString(1490315142));
        Resource066.AssignName(StringResolver.GetString(1490315170));
        Resource066.GetGeographicPart().SetSystemName(StringResolver.GetString(1490315170));
        Resource067.AssignName(StringResolver.GetString(1490315102));
        Resource067.GetGeographicPart().SetSystemName(StringResolver.GetString(1490315102));
        Resource068.AssignName(StringResolver.GetString(1490315128));
        Resource068.GetGeographicPart().SetSystemName(StringResolver.GetString(1490315128));
        Resource069.AssignName(StringResolver.GetString(1490315027));
        Resource069.GetGeographicPart().SetSystemName(StringResolver.GetString(1490315027));
        Resource070.AssignName(StringResolver.GetString(1490314954));
        Resource070.GetGeographicPart().SetSystemName(StringResolver.GetString(1490314954));
        Resource071.AssignName(StringResolver.GetString(1490314980));
        Resource071.GetGeographicPart().SetSystemName(StringResolver.GetString(1490314980));
        Resource072.AssignName(StringResolver.GetString(1490314900));
        Resource072.GetGeographicPart().SetSystemName(StringResolver.GetString(1490314900));
        Resource073.AssignName(StringResolver.GetString(1490314822));
        Resource073.GetGeographicPart().SetSystemName(StringResolver.GetString(1490314822));
        Resource074.AssignName(StringResolver.GetString(1490314872));
        Resource074.GetGeographicPart().SetSystemName(StringResolver.GetString(1490314872));
        Resource075.AssignName(StringResolver.GetString(1490314769));
        Resource075.GetGeographicPart().SetSystemName(StringResolver.GetString(1490314769));
        // The four handles built from Resource048's key, namely Resource048, Resource060,
        // Resource074 and Resource076, each receive a separate label key in this pass.
        Resource076.AssignName(StringResolver.GetString(1490313675));
        Resource076.GetGeographicPart().SetSystemName(StringResolver.GetString(1490313675));
        Resource077.AssignName(StringResolver.GetString(1490313700));
        Resource077.GetGeographicPart().SetSystemName(StringResolver.GetString(1490313700));
        Resource078.AssignName(StringResolver.GetString(1490313631));
        Resource078.GetGeographicPart().SetSystemName(StringResolver.GetString(1490313631));
        Resource079.AssignName(StringResolver.GetString(1490313659));
        Resource079.GetGeographicPart().SetSystemName(StringResolver.GetString(1490313659));
        Resource080.AssignName(StringResolver.GetString(1490313555));
        Resource080.GetGeographicPart().SetSystemName(StringResolver.GetString(1490313555));
        // Resource012, Resource018 and Resource081 come from one creation key and receive three
        // different label keys.
        Resource081.AssignName(StringResolver.GetString(1490313484));
        Resource081.GetGeographicPart().SetSystemName(StringResolver.GetString(1490313484));
        // Resource020, Resource054, Resource075 and Resource082 likewise get four distinct label
        // keys here.
        Resource082.AssignName(StringResolver.GetString(1490313510));
        Resource082.GetGeographicPart().SetSystemName(StringResolver.GetString(1490313510));
        Resource083.AssignName(StringResolver.GetString(1490313408));
        Resource083.GetGeographicPart().SetSystemName(StringResolver.GetString(1490313408));
        Resource084.AssignName(StringResolver.GetString(1490313464));
        Resource084.GetGeographicPart().SetSystemName(StringResolver.GetString(1490313464));
        // Resource069 and Resource085 share a creation key and get different label keys.
        Resource085.AssignName(StringResolver.GetString(1490313362));
        Resource085.GetGeographicPart().SetSystemName(StringResolver.GetString(1490313362));
        Resource086.AssignName(StringResolver.GetString(1490313292));
        // An exception from this call would leave every datum name unset, because the datum pass
        // only starts after this statement completes.
        Resource086.GetGeographicPart().SetSystemName(StringResolver.GetString(1490313292));
        // Third pass: the further attribute is set through GetGeographicPart().GetGeodeticDatum().SetDatumName. It uses a key separate
        // from the one used for the label pair. It runs after the label pass, and the per-entry
        // order is preserved from 001 upward.
        Resource001.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490313341));
        // The chain runs left to right: GetGeographicPart(), then GetGeodeticDatum(), then the key
        // lookup, then SetDatumName. A null from either getter throws NullReferenceException and
        // leaves the remaining datum names unset.
        Resource002.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490313242));
        Resource003.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490313270));
        Resource004.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490314218));
        Resource005.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490314142));
        Resource006.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490314170));
        Resource007.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490314067));
        Resource008.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490313995));
        Resource009.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490314024));
        Resource010.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490313923));
        Resource011.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490313983));
        Resource012.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490313879));
        Resource013.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490313807));
        Resource014.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490313833));
        // Resource015's datum key differs from Resource016's in the next statement, just as their
        // label keys did.
        Resource015.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490313732));
        Resource016.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490313788));
        Resource017.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490316756));
        Resource018.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490316684));
        Resource019.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490316709));
        Resource020.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490316609));
        Resource021.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490316670));
        // Resource022, Resource024, Resource032, Resource045 and Resource049 again take five
        // different keys in this pass.
        Resource022.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490316569));
        Resource023.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490316594));
        Resource024.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490316524));
        Resource025.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490316422));
        Resource026.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490316449));
        // Resource001, Resource027 and Resource061 also get distinct datum keys, so none of the
        // three handles built from one creation key is named with the same keys as another.
        Resource027.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490316382));
        Resource028.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490316408));
        Resource029.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490316307));
        // Resource030 and Resource031 take datum keys 1490317263 and 1490317285 here, so their two
        // handles also differ in the key used for this pass.
        Resource030.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490317263));
        Resource031.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490317285));
        Resource032.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490317211));
        Resource033.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490317238));
        Resource034.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490317137));
        Resource035.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490317066));
        Resource036.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490317093));
        Resource037.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490317020));
        Resource038.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490317041));
        Resource039.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490316988));
        Resource040.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490316903));
        // Each datum statement resolves its key only once, unlike the label pass, so this pass
        // does one lookup per entry.
        Resource041.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490316801));
        Resource042.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490316860));
        Resource043.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490315738));
        Resource044.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490315764));
        Resource045.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490315694));
        Resource046.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490315594));
        Resource047.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490315622));
        Resource048.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490315522));
        Resource049.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490315580));
        Resource050.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490315481));
        Resource051.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490315509));
        Resource052.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490315439));
        Resource053.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490315339));
        Resource054.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490315367));
        Resource055.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490315266));
        Resource056.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490315323));
        Resource057.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490316243));
        Resource058.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490316273));
        Resource059.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490316202));
        Resource060.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490316104));
        Resource061.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490316134));
        Resource062.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490316034));
        Resource063.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490316092));
        Resource064.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490315991));
        Resource065.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490316017));
        Resource066.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490315951));
        Resource067.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490315853));
        Resource068.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490315881));
        Resource069.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490315782));
        Resource070.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490315839));
        // GetGeographicPart() has now been called twice on this handle, once in each naming pass,
        // and GetGeodeticDatum() once. Changing what either getter returns changes where this name
        // lands.
        Resource071.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490310619));
        Resource072.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490310541));
        Resource073.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490310561));
        Resource074.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490310485));
        Resource075.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490310512));
        Resource076.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490310444));
        Resource077.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490310343));
        Resource078.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490310372));
        Resource079.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490310274));
        Resource080.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490310332));
        Resource081.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490310231));
        Resource082.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490310259));
        Resource083.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490310191));
        Resource084.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490311113));
        Resource085.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490311141));
        // This is the constructor's final statement. When it completes, new ResourceCatalog2()
        // returns the instance with all passes applied, and the class has no other member that
        // could run them again.
        Resource086.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490311041));
    }
}

/// <summary>
/// Degree-to-radian conversion for plain and nullable doubles.
/// </summary>
internal static class AngleExtensions
{
    /// <summary>
    /// Nullable overload: a value converts as the plain overload does, and a missing value throws
    /// instead of yielding null or zero.
    /// </summary>
    public static double ToRadians(this double? a)
    {
        // Casting a Nullable<double> to object boxes it. An empty nullable boxes to null, so this
        // test is the same as checking a.HasValue.
        if ((object) a != null)
            return a.Value.ToRadians();
        // The exception carries no parameter name or message, so callers see only the exception
        // type.
        throw new ArgumentNullException();
    }

    /// <summary>
    /// Converts by multiplying by pi and dividing by 180. For example, 180 gives 3.141592653589793,
    /// 90 gives 1.5707963267948966, and -45 gives -0.7853981633974483.
    /// </summary>
    public static double ToRadians(this double a)
    {
        // The multiplication comes before the division. Inputs above about double.MaxValue / pi
        // therefore overflow to infinity before the division can bring them back into range. NaN
        // stays NaN, and infinities keep their sign. No wrapping to a range such as 0..2π is
        // applied.
        return a * 3.1415926535897931 / 180.0;
    }
}
