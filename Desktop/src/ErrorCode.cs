/*
 * Builds a fixed registry during type initialization: every static field that calls a constructor
 * validates its category and appends the new entry to codedEntries (numbered) or namedEntries
 * (name-only), in the order the fields appear. FindById and FindByName then scan those lists from
 * the start, so declaration order decides which entry a lookup returns. Each entry holds an id, an
 * ErrorCategory, a display name from StringResolver and a Latitude angle. Equality and hashing use
 * only category and angle, so lookups and equality answer different questions: two entries can be
 * equal yet carry different ids and names.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

/// <summary>
/// Lets a property grid show an entry as an expandable node instead of a single text value.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
sealed class ErrorCode : System.IEquatable<ErrorCode>
{
    /// <summary>
    /// The entry's angle, typed as Latitude: Latitude.Default for most entries, or the offset
    /// passed to the four-argument constructor. Equals and GetHashCode both read it, so among
    /// entries sharing a category this field alone separates them.
    /// </summary>
    private readonly Latitude unit;
    /// <summary>
    /// Never null once construction succeeds, because Verify throws first; Equals and GetHashCode
    /// call methods on it without checking.
    /// </summary>
    private readonly ErrorCategory category;
    /// <summary>
    /// Display text from StringResolver; FindByName and ToString use it, and it plays no part in
    /// equality or hashing.
    /// </summary>
    private readonly string name;
    /// <summary>
    /// Name-only entries keep this id. They are never added to codedEntries, so FindById never
    /// returns them, even when asked for 32767.
    /// </summary>
    private readonly int id = 32767;
    /// <summary>
    /// Builds a name-only entry that uses the default angle. It is registered in namedEntries,
    /// which FindByName searches first.
    /// </summary>
    public ErrorCode(string name, ErrorCategory category)
    {
        // The fields are assigned before Verify runs so the check sees the category actually
        // passed in.
        this.category = category;
        this.name = name;
        // Every name-only entry gets the same default angle, so two of them compare equal whenever
        // their categories do.
        unit = Latitude.Default;
        // Verify runs before the entry is registered. A null category throws here, so a rejected
        // entry never reaches either lookup list.
        Verify();
        namedEntries.Add(this);
    }
    /// <summary>
    /// Builds a numbered entry that uses the default angle and registers it for lookup by id and by
    /// name.
    /// </summary>
    internal ErrorCode(int id, ErrorCategory category, string name)
    {
        // The instance field initializer has already set id to 32767 before this body runs; this
        // assignment replaces it, so a numbered entry keeps 32767 only if that id is passed in.
        this.id = id;
        this.category = category;
        this.name = name;
        unit = Latitude.Default;
        Verify();
        // Numbered entries go only into codedEntries; FindByName still finds them through its
        // second search.
        codedEntries.Add(this);
    }
    /// <summary>
    /// Builds a numbered entry whose angle is the given offset in place of the default. The same
    /// offset may appear on several entries; for example, 2.337291667 is used by Code6807, Code6810
    /// and others.
    /// </summary>
    internal ErrorCode(int id, ErrorCategory category, double unit, string name)
    {
        this.id = id;
        this.category = category;
        this.name = name;
        // The raw double is wrapped in a new Latitude; offsets may be negative, as Code6805 shows
        // with −17.66666667.
        this.unit = new Latitude(unit);
        Verify();
        // Added only after Verify, as in the other constructors, so codedEntries never holds an
        // entry with a null category.
        codedEntries.Add(this);
    }
    /// <summary>
    /// Both lists must be declared above the entry fields. Static initializers run in textual
    /// order, so if a list were moved below the entries, the constructors would call Add on a null
    /// list during type initialization. The capacities 16 and 512 are only initial sizes; the lists
    /// grow past them.
    /// </summary>
    private static readonly List<ErrorCode> namedEntries = new List<ErrorCode>(16);
    /// <summary>
    /// Holds numbered entries in declaration order. Lookups return the first match, so if an id or
    /// name is duplicated, the earlier field wins.
    /// </summary>
    private static readonly List<ErrorCode> codedEntries = new List<ErrorCode>(512);
    /// <summary>
    /// Each numbered entry takes its id, the category found for the given code, and a display name
    /// read from resources. Ids are not contiguous. Several entries share a category code, for
    /// example 7004, 7012, 7019 and 7022.
    /// </summary>
    public static readonly ErrorCode Code6001 = new ErrorCode(6001, ErrorCategory.FromCode(7001), StringResolver.GetString(1490363376));
    /// <summary>
    /// Code6002 to Code6005 keep the early pattern in which the category code is the id plus 1000.
    /// </summary>
    public static readonly ErrorCode Code6002 = new ErrorCode(6002, ErrorCategory.FromCode(7002), StringResolver.GetString(1490363325));
    public static readonly ErrorCode Code6003 = new ErrorCode(6003, ErrorCategory.FromCode(7003), StringResolver.GetString(1490363233));
    /// <summary>
    /// Code6004 heads the largest default-angle 7004 group; Code6120, Code6124, Code6149, Code6211,
    /// Code6301, Code6613, Code6745 and many more repeat that category and angle, so all of them
    /// compare equal to it, provided FromCode(7004) yields equal categories on each call. The
    /// offset entries with 7004, such as Code6801, are separated from this group by their angle.
    /// </summary>
    public static readonly ErrorCode Code6004 = new ErrorCode(6004, ErrorCategory.FromCode(7004), StringResolver.GetString(1490363173));
    public static readonly ErrorCode Code6005 = new ErrorCode(6005, ErrorCategory.FromCode(7005), StringResolver.GetString(1490363088));
    /// <summary>
    /// Breaks the pattern: id 6006 takes category 7046, the same code Code6293 uses, so the two
    /// compare equal provided FromCode returns equal categories for equal codes.
    /// </summary>
    public static readonly ErrorCode Code6006 = new ErrorCode(6006, ErrorCategory.FromCode(7046), StringResolver.GetString(1490363031));
    public static readonly ErrorCode Code6007 = new ErrorCode(6007, ErrorCategory.FromCode(7007), StringResolver.GetString(1490362975));
    /// <summary>
    /// Code6008 anchors the default-angle 7008 group, later joined by Code6127 to Code6129,
    /// Code6135 to Code6139, Code6216, Code6608, Code6609, Code6717 and others; every member equals
    /// every other, whatever its id.
    /// </summary>
    public static readonly ErrorCode Code6008 = new ErrorCode(6008, ErrorCategory.FromCode(7008), StringResolver.GetString(1490362890));
    public static readonly ErrorCode Code6009 = new ErrorCode(6009, ErrorCategory.FromCode(7009), StringResolver.GetString(1490362933));
    /// <summary>
    /// Code6010 to Code6016 return to the id-plus-1000 pattern.
    /// </summary>
    public static readonly ErrorCode Code6010 = new ErrorCode(6010, ErrorCategory.FromCode(7010), StringResolver.GetString(1490365943));
    /// <summary>
    /// Code6011 and Code6012 start two more large groups; default-angle entries with 7011 or 7012
    /// recur throughout the table and compare equal within their group.
    /// </summary>
    public static readonly ErrorCode Code6011 = new ErrorCode(6011, ErrorCategory.FromCode(7011), StringResolver.GetString(1490365881));
    public static readonly ErrorCode Code6012 = new ErrorCode(6012, ErrorCategory.FromCode(7012), StringResolver.GetString(1490365822));
    public static readonly ErrorCode Code6013 = new ErrorCode(6013, ErrorCategory.FromCode(7013), StringResolver.GetString(1490365731));
    public static readonly ErrorCode Code6014 = new ErrorCode(6014, ErrorCategory.FromCode(7014), StringResolver.GetString(1490365672));
    public static readonly ErrorCode Code6015 = new ErrorCode(6015, ErrorCategory.FromCode(7015), StringResolver.GetString(1490365608));
    public static readonly ErrorCode Code6016 = new ErrorCode(6016, ErrorCategory.FromCode(7016), StringResolver.GetString(1490365536));
    /// <summary>
    /// No entry carries id 6017, so FindById(6017) returns null; the numbering continues at 6018.
    /// </summary>
    public static readonly ErrorCode Code6018 = new ErrorCode(6018, ErrorCategory.FromCode(7018), StringResolver.GetString(1490365496));
    public static readonly ErrorCode Code6019 = new ErrorCode(6019, ErrorCategory.FromCode(7019), StringResolver.GetString(1490366457));
    public static readonly ErrorCode Code6020 = new ErrorCode(6020, ErrorCategory.FromCode(7020), StringResolver.GetString(1490366375));
    public static readonly ErrorCode Code6021 = new ErrorCode(6021, ErrorCategory.FromCode(7021), StringResolver.GetString(1490366289));
    public static readonly ErrorCode Code6022 = new ErrorCode(6022, ErrorCategory.FromCode(7022), StringResolver.GetString(1490366229));
    /// <summary>
    /// Ids 6023 and 6026 are likewise skipped, so lookups for them return null.
    /// </summary>
    public static readonly ErrorCode Code6024 = new ErrorCode(6024, ErrorCategory.FromCode(7024), StringResolver.GetString(1490366169));
    public static readonly ErrorCode Code6025 = new ErrorCode(6025, ErrorCategory.FromCode(7025), StringResolver.GetString(1490366080));
    public static readonly ErrorCode Code6027 = new ErrorCode(6027, ErrorCategory.FromCode(7027), StringResolver.GetString(1490366128));
    public static readonly ErrorCode Code6028 = new ErrorCode(6028, ErrorCategory.FromCode(7028), StringResolver.GetString(1490366074));
    public static readonly ErrorCode Code6029 = new ErrorCode(6029, ErrorCategory.FromCode(7029), StringResolver.GetString(1490365989));
    public static readonly ErrorCode Code6030 = new ErrorCode(6030, ErrorCategory.FromCode(7030), StringResolver.GetString(1490364881));
    public static readonly ErrorCode Code6031 = new ErrorCode(6031, ErrorCategory.FromCode(7031), StringResolver.GetString(1490364801));
    public static readonly ErrorCode Code6032 = new ErrorCode(6032, ErrorCategory.FromCode(7032), StringResolver.GetString(1490364848));
    public static readonly ErrorCode Code6033 = new ErrorCode(6033, ErrorCategory.FromCode(7033), StringResolver.GetString(1490364768));
    public static readonly ErrorCode Code6034 = new ErrorCode(6034, ErrorCategory.FromCode(7034), StringResolver.GetString(1490364688));
    public static readonly ErrorCode Code6035 = new ErrorCode(6035, ErrorCategory.FromCode(7035), StringResolver.GetString(1490364635));
    public static readonly ErrorCode Code6036 = new ErrorCode(6036, ErrorCategory.FromCode(7036), StringResolver.GetString(1490364556));
    /// <summary>
    /// The numbering jumps from 6036 to 6041, and FindById for 6037 through 6040 returns null.
    /// </summary>
    public static readonly ErrorCode Code6041 = new ErrorCode(6041, ErrorCategory.FromCode(7041), StringResolver.GetString(1490364602));
    public static readonly ErrorCode Code6042 = new ErrorCode(6042, ErrorCategory.FromCode(7042), StringResolver.GetString(1490364529));
    public static readonly ErrorCode Code6043 = new ErrorCode(6043, ErrorCategory.FromCode(7043), StringResolver.GetString(1490365390));
    public static readonly ErrorCode Code6044 = new ErrorCode(6044, ErrorCategory.FromCode(7044), StringResolver.GetString(1490365438));
    public static readonly ErrorCode Code6045 = new ErrorCode(6045, ErrorCategory.FromCode(7045), StringResolver.GetString(1490365366));
    /// <summary>
    /// Code6047 takes 7048 rather than 7047, one of several entries whose category code no longer
    /// follows the id.
    /// </summary>
    public static readonly ErrorCode Code6047 = new ErrorCode(6047, ErrorCategory.FromCode(7048), StringResolver.GetString(1490365198));
    public static readonly ErrorCode Code6052 = new ErrorCode(6052, ErrorCategory.FromCode(7052), StringResolver.GetString(1490365238));
    /// <summary>
    /// Code6053 and Code6054 take 7057 and 7058, so the category code cannot be inferred from the
    /// id.
    /// </summary>
    public static readonly ErrorCode Code6053 = new ErrorCode(6053, ErrorCategory.FromCode(7057), StringResolver.GetString(1490365179));
    public static readonly ErrorCode Code6054 = new ErrorCode(6054, ErrorCategory.FromCode(7058), StringResolver.GetString(1490365113));
    /// <summary>
    /// From Code6120 on the category codes repeat freely. Code6120 reuses 7004 with the default
    /// angle, so Code6120.Equals(Code6004) is true when FromCode(7004) yields equal categories,
    /// even though FindById(6120) and FindById(6004) return different objects with different names.
    /// </summary>
    public static readonly ErrorCode Code6120 = new ErrorCode(6120, ErrorCategory.FromCode(7004), StringResolver.GetString(1490365028));
    public static readonly ErrorCode Code6121 = new ErrorCode(6121, ErrorCategory.FromCode(7019), StringResolver.GetString(1490365048));
    public static readonly ErrorCode Code6122 = new ErrorCode(6122, ErrorCategory.FromCode(7041), StringResolver.GetString(1490364973));
    public static readonly ErrorCode Code6123 = new ErrorCode(6123, ErrorCategory.FromCode(7022), StringResolver.GetString(1490359751));
    public static readonly ErrorCode Code6124 = new ErrorCode(6124, ErrorCategory.FromCode(7004), StringResolver.GetString(1490359802));
    public static readonly ErrorCode Code6125 = new ErrorCode(6125, ErrorCategory.FromCode(7004), StringResolver.GetString(1490359704));
    public static readonly ErrorCode Code6126 = new ErrorCode(6126, ErrorCategory.FromCode(7019), StringResolver.GetString(1490359722));
    /// <summary>
    /// Code6127 through Code6129 all use 7008 and the default angle and so fall into one equality
    /// class; added to a HashSet&lt;ErrorCode&gt;, the three leave a single element.
    /// </summary>
    public static readonly ErrorCode Code6127 = new ErrorCode(6127, ErrorCategory.FromCode(7008), StringResolver.GetString(1490359628));
    public static readonly ErrorCode Code6128 = new ErrorCode(6128, ErrorCategory.FromCode(7008), StringResolver.GetString(1490359617));
    public static readonly ErrorCode Code6129 = new ErrorCode(6129, ErrorCategory.FromCode(7008), StringResolver.GetString(1490359633));
    public static readonly ErrorCode Code6130 = new ErrorCode(6130, ErrorCategory.FromCode(7030), StringResolver.GetString(1490359678));
    /// <summary>
    /// Code6131 uses 7015, shared with Code6015, Code6144, Code6239, Code6240, Code6244 and
    /// Code6682; its alias on the next line adds a field that points at this same instance.
    /// </summary>
    public static readonly ErrorCode Code6131 = new ErrorCode(6131, ErrorCategory.FromCode(7015), StringResolver.GetString(1490359560));
    /// <summary>
    /// Alias fields hold a reference to an existing entry. They construct nothing and register
    /// nothing, so the lookup lists hold each entry only once.
    /// </summary>
    public static readonly ErrorCode Code6131Alias = Code6131;
    /// <summary>
    /// Code6132 starts a stretch where 7012 recurs often; every default-angle 7012 entry equals
    /// every other, however far apart their ids.
    /// </summary>
    public static readonly ErrorCode Code6132 = new ErrorCode(6132, ErrorCategory.FromCode(7012), StringResolver.GetString(1490359574));
    public static readonly ErrorCode Code6133 = new ErrorCode(6133, ErrorCategory.FromCode(7019), StringResolver.GetString(1490359615));
    public static readonly ErrorCode Code6134 = new ErrorCode(6134, ErrorCategory.FromCode(7012), StringResolver.GetString(1490359500));
    public static readonly ErrorCode Code6135 = new ErrorCode(6135, ErrorCategory.FromCode(7008), StringResolver.GetString(1490359504));
    public static readonly ErrorCode Code6136 = new ErrorCode(6136, ErrorCategory.FromCode(7008), StringResolver.GetString(1490359549));
    public static readonly ErrorCode Code6137 = new ErrorCode(6137, ErrorCategory.FromCode(7008), StringResolver.GetString(1490359427));
    public static readonly ErrorCode Code6138 = new ErrorCode(6138, ErrorCategory.FromCode(7008), StringResolver.GetString(1490359469));
    public static readonly ErrorCode Code6139 = new ErrorCode(6139, ErrorCategory.FromCode(7008), StringResolver.GetString(1490359477));
    public static readonly ErrorCode Code6140 = new ErrorCode(6140, ErrorCategory.FromCode(7019), StringResolver.GetString(1490359363));
    public static readonly ErrorCode Code6141 = new ErrorCode(6141, ErrorCategory.FromCode(7019), StringResolver.GetString(1490359413));
    public static readonly ErrorCode Code6142 = new ErrorCode(6142, ErrorCategory.FromCode(7012), StringResolver.GetString(1490359304));
    public static readonly ErrorCode Code6143 = new ErrorCode(6143, ErrorCategory.FromCode(7012), StringResolver.GetString(1490359317));
    public static readonly ErrorCode Code6144 = new ErrorCode(6144, ErrorCategory.FromCode(7015), StringResolver.GetString(1490359330));
    /// <summary>
    /// Code6145, Code6146 and Code6147 reuse 7044, 7045 and 7024, pairing each with the earlier
    /// Code6044, Code6045 and Code6024 as equal entries.
    /// </summary>
    public static readonly ErrorCode Code6145 = new ErrorCode(6145, ErrorCategory.FromCode(7044), StringResolver.GetString(1490360269));
    public static readonly ErrorCode Code6146 = new ErrorCode(6146, ErrorCategory.FromCode(7045), StringResolver.GetString(1490360280));
    public static readonly ErrorCode Code6147 = new ErrorCode(6147, ErrorCategory.FromCode(7024), StringResolver.GetString(1490360291));
    public static readonly ErrorCode Code6148 = new ErrorCode(6148, ErrorCategory.FromCode(7030), StringResolver.GetString(1490360306));
    public static readonly ErrorCode Code6149 = new ErrorCode(6149, ErrorCategory.FromCode(7004), StringResolver.GetString(1490360219));
    public static readonly ErrorCode Code6150 = new ErrorCode(6150, ErrorCategory.FromCode(7004), StringResolver.GetString(1490360238));
    public static readonly ErrorCode Code6151 = new ErrorCode(6151, ErrorCategory.FromCode(7019), StringResolver.GetString(1490360224));
    public static readonly ErrorCode Code6152 = new ErrorCode(6152, ErrorCategory.FromCode(7019), StringResolver.GetString(1490360147));
    /// <summary>
    /// Code6153 and Code6154 both use 7022, the most repeated code in the table; any two
    /// default-angle 7022 entries, such as Code6123 and Code6153, compare equal and hash alike.
    /// </summary>
    public static readonly ErrorCode Code6153 = new ErrorCode(6153, ErrorCategory.FromCode(7022), StringResolver.GetString(1490360070));
    public static readonly ErrorCode Code6154 = new ErrorCode(6154, ErrorCategory.FromCode(7022), StringResolver.GetString(1490360085));
    public static readonly ErrorCode Code6155 = new ErrorCode(6155, ErrorCategory.FromCode(7011), StringResolver.GetString(1490360117));
    public static readonly ErrorCode Code6156 = new ErrorCode(6156, ErrorCategory.FromCode(7004), StringResolver.GetString(1490360003));
    public static readonly ErrorCode Code6157 = new ErrorCode(6157, ErrorCategory.FromCode(7007), StringResolver.GetString(1490360051));
    public static readonly ErrorCode Code6158 = new ErrorCode(6158, ErrorCategory.FromCode(7022), StringResolver.GetString(1490359936));
    public static readonly ErrorCode Code6159 = new ErrorCode(6159, ErrorCategory.FromCode(7022), StringResolver.GetString(1490359980));
    public static readonly ErrorCode Code6160 = new ErrorCode(6160, ErrorCategory.FromCode(7022), StringResolver.GetString(1490359883));
    public static readonly ErrorCode Code6161 = new ErrorCode(6161, ErrorCategory.FromCode(7022), StringResolver.GetString(1490359893));
    public static readonly ErrorCode Code6162 = new ErrorCode(6162, ErrorCategory.FromCode(7004), StringResolver.GetString(1490359932));
    public static readonly ErrorCode Code6163 = new ErrorCode(6163, ErrorCategory.FromCode(7030), StringResolver.GetString(1490359812));
    public static readonly ErrorCode Code6164 = new ErrorCode(6164, ErrorCategory.FromCode(7024), StringResolver.GetString(1490359865));
    public static readonly ErrorCode Code6165 = new ErrorCode(6165, ErrorCategory.FromCode(7022), StringResolver.GetString(1490358727));
    public static readonly ErrorCode Code6166 = new ErrorCode(6166, ErrorCategory.FromCode(7030), StringResolver.GetString(1490358746));
    public static readonly ErrorCode Code6167 = new ErrorCode(6167, ErrorCategory.FromCode(7019), StringResolver.GetString(1490358754));
    /// <summary>
    /// Code6168 reuses 7029 from Code6029, and Code6174 joins them, so the three compare equal.
    /// </summary>
    public static readonly ErrorCode Code6168 = new ErrorCode(6168, ErrorCategory.FromCode(7029), StringResolver.GetString(1490358684));
    public static readonly ErrorCode Code6169 = new ErrorCode(6169, ErrorCategory.FromCode(7008), StringResolver.GetString(1490358672));
    public static readonly ErrorCode Code6170 = new ErrorCode(6170, ErrorCategory.FromCode(7019), StringResolver.GetString(1490358710));
    public static readonly ErrorCode Code6171 = new ErrorCode(6171, ErrorCategory.FromCode(7019), StringResolver.GetString(1490358644));
    public static readonly ErrorCode Code6172 = new ErrorCode(6172, ErrorCategory.FromCode(7019), StringResolver.GetString(1490358574));
    public static readonly ErrorCode Code6173 = new ErrorCode(6173, ErrorCategory.FromCode(7019), StringResolver.GetString(1490358471));
    public static readonly ErrorCode Code6174 = new ErrorCode(6174, ErrorCategory.FromCode(7029), StringResolver.GetString(1490358488));
    public static readonly ErrorCode Code6175 = new ErrorCode(6175, ErrorCategory.FromCode(7012), StringResolver.GetString(1490358521));
    public static readonly ErrorCode Code6176 = new ErrorCode(6176, ErrorCategory.FromCode(7019), StringResolver.GetString(1490358401));
    public static readonly ErrorCode Code6178 = new ErrorCode(6178, ErrorCategory.FromCode(7024), StringResolver.GetString(1490358459));
    public static readonly ErrorCode Code6179 = new ErrorCode(6179, ErrorCategory.FromCode(7024), StringResolver.GetString(1490358341));
    public static readonly ErrorCode Code6180 = new ErrorCode(6180, ErrorCategory.FromCode(7019), StringResolver.GetString(1490358383));
    public static readonly ErrorCode Code6181 = new ErrorCode(6181, ErrorCategory.FromCode(7022), StringResolver.GetString(1490358396));
    public static readonly ErrorCode Code6182 = new ErrorCode(6182, ErrorCategory.FromCode(7022), StringResolver.GetString(1490358278));
    /// <summary>
    /// Like Code6131Alias, these alias fields only copy a reference: Code6182Alias is the very
    /// object Code6182 holds, and FindById(6182) returns that same instance.
    /// </summary>
    public static readonly ErrorCode Code6182Alias = Code6182;
    public static readonly ErrorCode Code6183 = new ErrorCode(6183, ErrorCategory.FromCode(7022), StringResolver.GetString(1490358305));
    public static readonly ErrorCode Code6183Alias = Code6183;
    public static readonly ErrorCode Code6184 = new ErrorCode(6184, ErrorCategory.FromCode(7022), StringResolver.GetString(1490359263));
    public static readonly ErrorCode Code6185 = new ErrorCode(6185, ErrorCategory.FromCode(7022), StringResolver.GetString(1490359292));
    /// <summary>
    /// Code6188 reuses 7001, the category of Code6001, so the two are equal under Equals while
    /// keeping distinct ids and names.
    /// </summary>
    public static readonly ErrorCode Code6188 = new ErrorCode(6188, ErrorCategory.FromCode(7001), StringResolver.GetString(1490359177));
    public static readonly ErrorCode Code6189 = new ErrorCode(6189, ErrorCategory.FromCode(7019), StringResolver.GetString(1490359193));
    public static readonly ErrorCode Code6190 = new ErrorCode(6190, ErrorCategory.FromCode(7019), StringResolver.GetString(1490359226));
    public static readonly ErrorCode Code6191 = new ErrorCode(6191, ErrorCategory.FromCode(7024), StringResolver.GetString(1490359150));
    public static readonly ErrorCode Code6192 = new ErrorCode(6192, ErrorCategory.FromCode(7022), StringResolver.GetString(1490359162));
    public static readonly ErrorCode Code6193 = new ErrorCode(6193, ErrorCategory.FromCode(7011), StringResolver.GetString(1490359048));
    public static readonly ErrorCode Code6194 = new ErrorCode(6194, ErrorCategory.FromCode(7022), StringResolver.GetString(1490359062));
    public static readonly ErrorCode Code6195 = new ErrorCode(6195, ErrorCategory.FromCode(7022), StringResolver.GetString(1490359076));
    public static readonly ErrorCode Code6196 = new ErrorCode(6196, ErrorCategory.FromCode(7022), StringResolver.GetString(1490358988));
    public static readonly ErrorCode Code6197 = new ErrorCode(6197, ErrorCategory.FromCode(7012), StringResolver.GetString(1490358998));
    public static readonly ErrorCode Code6198 = new ErrorCode(6198, ErrorCategory.FromCode(7012), StringResolver.GetString(1490359013));
    public static readonly ErrorCode Code6199 = new ErrorCode(6199, ErrorCategory.FromCode(7022), StringResolver.GetString(1490359030));
    public static readonly ErrorCode Code6200 = new ErrorCode(6200, ErrorCategory.FromCode(7024), StringResolver.GetString(1490358917));
    public static readonly ErrorCode Code6201 = new ErrorCode(6201, ErrorCategory.FromCode(7012), StringResolver.GetString(1490358930));
    /// <summary>
    /// Code6202 and Code6203 share 7003 with Code6003 and the default angle, adding two members to
    /// that equality class; Code6708 later makes a fourth.
    /// </summary>
    public static readonly ErrorCode Code6202 = new ErrorCode(6202, ErrorCategory.FromCode(7003), StringResolver.GetString(1490358948));
    public static readonly ErrorCode Code6203 = new ErrorCode(6203, ErrorCategory.FromCode(7003), StringResolver.GetString(1490358879));
    public static readonly ErrorCode Code6204 = new ErrorCode(6204, ErrorCategory.FromCode(7022), StringResolver.GetString(1490358906));
    public static readonly ErrorCode Code6205 = new ErrorCode(6205, ErrorCategory.FromCode(7024), StringResolver.GetString(1490358788));
    public static readonly ErrorCode Code6206 = new ErrorCode(6206, ErrorCategory.FromCode(7011), StringResolver.GetString(1490358806));
    public static readonly ErrorCode Code6207 = new ErrorCode(6207, ErrorCategory.FromCode(7022), StringResolver.GetString(1490358825));
    public static readonly ErrorCode Code6208 = new ErrorCode(6208, ErrorCategory.FromCode(7022), StringResolver.GetString(1490358839));
    /// <summary>
    /// Code6209 repeats 7013 from Code6013, and Code6222 repeats it again.
    /// </summary>
    public static readonly ErrorCode Code6209 = new ErrorCode(6209, ErrorCategory.FromCode(7013), StringResolver.GetString(1490361803));
    public static readonly ErrorCode Code6210 = new ErrorCode(6210, ErrorCategory.FromCode(7012), StringResolver.GetString(1490361820));
    public static readonly ErrorCode Code6211 = new ErrorCode(6211, ErrorCategory.FromCode(7004), StringResolver.GetString(1490361837));
    public static readonly ErrorCode Code6212 = new ErrorCode(6212, ErrorCategory.FromCode(7012), StringResolver.GetString(1490361855));
    public static readonly ErrorCode Code6213 = new ErrorCode(6213, ErrorCategory.FromCode(7011), StringResolver.GetString(1490361739));
    public static readonly ErrorCode Code6214 = new ErrorCode(6214, ErrorCategory.FromCode(7024), StringResolver.GetString(1490361756));
    public static readonly ErrorCode Code6215 = new ErrorCode(6215, ErrorCategory.FromCode(7022), StringResolver.GetString(1490361769));
    public static readonly ErrorCode Code6216 = new ErrorCode(6216, ErrorCategory.FromCode(7008), StringResolver.GetString(1490361672));
    public static readonly ErrorCode Code6218 = new ErrorCode(6218, ErrorCategory.FromCode(7022), StringResolver.GetString(1490361685));
    public static readonly ErrorCode Code6219 = new ErrorCode(6219, ErrorCategory.FromCode(7004), StringResolver.GetString(1490361699));
    public static readonly ErrorCode Code6220 = new ErrorCode(6220, ErrorCategory.FromCode(7012), StringResolver.GetString(1490361712));
    public static readonly ErrorCode Code6221 = new ErrorCode(6221, ErrorCategory.FromCode(7022), StringResolver.GetString(1490361601));
    public static readonly ErrorCode Code6222 = new ErrorCode(6222, ErrorCategory.FromCode(7013), StringResolver.GetString(1490361643));
    public static readonly ErrorCode Code6223 = new ErrorCode(6223, ErrorCategory.FromCode(7011), StringResolver.GetString(1490361632));
    public static readonly ErrorCode Code6224 = new ErrorCode(6224, ErrorCategory.FromCode(7022), StringResolver.GetString(1490361649));
    public static readonly ErrorCode Code6225 = new ErrorCode(6225, ErrorCategory.FromCode(7022), StringResolver.GetString(1490361542));
    public static readonly ErrorCode Code6226 = new ErrorCode(6226, ErrorCategory.FromCode(7011), StringResolver.GetString(1490361553));
    public static readonly ErrorCode Code6227 = new ErrorCode(6227, ErrorCategory.FromCode(7011), StringResolver.GetString(1490361597));
    public static readonly ErrorCode Code6228 = new ErrorCode(6228, ErrorCategory.FromCode(7011), StringResolver.GetString(1490361483));
    public static readonly ErrorCode Code6229 = new ErrorCode(6229, ErrorCategory.FromCode(7020), StringResolver.GetString(1490361502));
    public static readonly ErrorCode Code6230 = new ErrorCode(6230, ErrorCategory.FromCode(7022), StringResolver.GetString(1490361517));
    public static readonly ErrorCode Code6231 = new ErrorCode(6231, ErrorCategory.FromCode(7022), StringResolver.GetString(1490361523));
    public static readonly ErrorCode Code6232 = new ErrorCode(6232, ErrorCategory.FromCode(7012), StringResolver.GetString(1490361433));
    public static readonly ErrorCode Code6233 = new ErrorCode(6233, ErrorCategory.FromCode(7022), StringResolver.GetString(1490361453));
    public static readonly ErrorCode Code6234 = new ErrorCode(6234, ErrorCategory.FromCode(7011), StringResolver.GetString(1490361464));
    public static readonly ErrorCode Code6235 = new ErrorCode(6235, ErrorCategory.FromCode(7022), StringResolver.GetString(1490361351));
    public static readonly ErrorCode Code6236 = new ErrorCode(6236, ErrorCategory.FromCode(7022), StringResolver.GetString(1490361360));
    /// <summary>
    /// Code6237 reuses 7036, as Code6036 and later Code6291 do.
    /// </summary>
    public static readonly ErrorCode Code6237 = new ErrorCode(6237, ErrorCategory.FromCode(7036), StringResolver.GetString(1490361406));
    public static readonly ErrorCode Code6238 = new ErrorCode(6238, ErrorCategory.FromCode(7021), StringResolver.GetString(1490362307));
    public static readonly ErrorCode Code6239 = new ErrorCode(6239, ErrorCategory.FromCode(7015), StringResolver.GetString(1490362343));
    public static readonly ErrorCode Code6240 = new ErrorCode(6240, ErrorCategory.FromCode(7015), StringResolver.GetString(1490362357));
    /// <summary>
    /// Code6241 reuses 7034 from Code6034, and Code6243 reuses 7042 from Code6042.
    /// </summary>
    public static readonly ErrorCode Code6241 = new ErrorCode(6241, ErrorCategory.FromCode(7034), StringResolver.GetString(1490362243));
    public static readonly ErrorCode Code6242 = new ErrorCode(6242, ErrorCategory.FromCode(7008), StringResolver.GetString(1490362256));
    public static readonly ErrorCode Code6243 = new ErrorCode(6243, ErrorCategory.FromCode(7042), StringResolver.GetString(1490362301));
    public static readonly ErrorCode Code6244 = new ErrorCode(6244, ErrorCategory.FromCode(7015), StringResolver.GetString(1490362184));
    public static readonly ErrorCode Code6245 = new ErrorCode(6245, ErrorCategory.FromCode(7018), StringResolver.GetString(1490362200));
    public static readonly ErrorCode Code6246 = new ErrorCode(6246, ErrorCategory.FromCode(7012), StringResolver.GetString(1490362214));
    public static readonly ErrorCode Code6247 = new ErrorCode(6247, ErrorCategory.FromCode(7022), StringResolver.GetString(1490362125));
    public static readonly ErrorCode Code6248 = new ErrorCode(6248, ErrorCategory.FromCode(7022), StringResolver.GetString(1490362142));
    public static readonly ErrorCode Code6249 = new ErrorCode(6249, ErrorCategory.FromCode(7022), StringResolver.GetString(1490362162));
    public static readonly ErrorCode Code6250 = new ErrorCode(6250, ErrorCategory.FromCode(7012), StringResolver.GetString(1490362055));
    public static readonly ErrorCode Code6251 = new ErrorCode(6251, ErrorCategory.FromCode(7012), StringResolver.GetString(1490362074));
    public static readonly ErrorCode Code6252 = new ErrorCode(6252, ErrorCategory.FromCode(7011), StringResolver.GetString(1490362087));
    public static readonly ErrorCode Code6253 = new ErrorCode(6253, ErrorCategory.FromCode(7008), StringResolver.GetString(1490362108));
    public static readonly ErrorCode Code6254 = new ErrorCode(6254, ErrorCategory.FromCode(7022), StringResolver.GetString(1490361995));
    public static readonly ErrorCode Code6254Alias = Code6254;
    public static readonly ErrorCode Code6255 = new ErrorCode(6255, ErrorCategory.FromCode(7022), StringResolver.GetString(1490362005));
    public static readonly ErrorCode Code6256 = new ErrorCode(6256, ErrorCategory.FromCode(7012), StringResolver.GetString(1490362019));
    public static readonly ErrorCode Code6257 = new ErrorCode(6257, ErrorCategory.FromCode(7004), StringResolver.GetString(1490362035));
    public static readonly ErrorCode Code6258 = new ErrorCode(6258, ErrorCategory.FromCode(7019), StringResolver.GetString(1490361924));
    public static readonly ErrorCode Code6259 = new ErrorCode(6259, ErrorCategory.FromCode(7022), StringResolver.GetString(1490361971));
    public static readonly ErrorCode Code6260 = new ErrorCode(6260, ErrorCategory.FromCode(7012), StringResolver.GetString(1490361856));
    public static readonly ErrorCode Code6261 = new ErrorCode(6261, ErrorCategory.FromCode(7011), StringResolver.GetString(1490361875));
    public static readonly ErrorCode Code6262 = new ErrorCode(6262, ErrorCategory.FromCode(7004), StringResolver.GetString(1490361892));
    public static readonly ErrorCode Code6263 = new ErrorCode(6263, ErrorCategory.FromCode(7012), StringResolver.GetString(1490361910));
    public static readonly ErrorCode Code6264 = new ErrorCode(6264, ErrorCategory.FromCode(7022), StringResolver.GetString(1490360778));
    public static readonly ErrorCode Code6265 = new ErrorCode(6265, ErrorCategory.FromCode(7022), StringResolver.GetString(1490360798));
    public static readonly ErrorCode Code6266 = new ErrorCode(6266, ErrorCategory.FromCode(7011), StringResolver.GetString(1490360812));
    public static readonly ErrorCode Code6267 = new ErrorCode(6267, ErrorCategory.FromCode(7008), StringResolver.GetString(1490360827));
    /// <summary>
    /// Code6268 reuses 7009 from Code6009; likewise Code6273, Code6276 and Code6281 pair with
    /// Code6005, Code6025 and Code6010.
    /// </summary>
    public static readonly ErrorCode Code6268 = new ErrorCode(6268, ErrorCategory.FromCode(7009), StringResolver.GetString(1490360731));
    public static readonly ErrorCode Code6269 = new ErrorCode(6269, ErrorCategory.FromCode(7019), StringResolver.GetString(1490360744));
    public static readonly ErrorCode Code6270 = new ErrorCode(6270, ErrorCategory.FromCode(7012), StringResolver.GetString(1490360648));
    public static readonly ErrorCode Code6271 = new ErrorCode(6271, ErrorCategory.FromCode(7022), StringResolver.GetString(1490360661));
    public static readonly ErrorCode Code6272 = new ErrorCode(6272, ErrorCategory.FromCode(7022), StringResolver.GetString(1490360673));
    public static readonly ErrorCode Code6272Alias = Code6272;
    /// <summary>
    /// The alias after Code6272 points at the entry just before it, so the lists still hold
    /// Code6272 once.
    /// </summary>
    public static readonly ErrorCode Code6273 = new ErrorCode(6273, ErrorCategory.FromCode(7005), StringResolver.GetString(1490360603));
    public static readonly ErrorCode Code6274 = new ErrorCode(6274, ErrorCategory.FromCode(7022), StringResolver.GetString(1490360620));
    public static readonly ErrorCode Code6275 = new ErrorCode(6275, ErrorCategory.FromCode(7011), StringResolver.GetString(1490360637));
    public static readonly ErrorCode Code6276 = new ErrorCode(6276, ErrorCategory.FromCode(7025), StringResolver.GetString(1490360534));
    /// <summary>
    /// Code6277, Code6278 and Code6279 all use 7001, so together with Code6001 and Code6188 they
    /// form five equal entries.
    /// </summary>
    public static readonly ErrorCode Code6277 = new ErrorCode(6277, ErrorCategory.FromCode(7001), StringResolver.GetString(1490360550));
    public static readonly ErrorCode Code6277Alias = Code6277;
    public static readonly ErrorCode Code6278 = new ErrorCode(6278, ErrorCategory.FromCode(7001), StringResolver.GetString(1490360566));
    public static readonly ErrorCode Code6279 = new ErrorCode(6279, ErrorCategory.FromCode(7001), StringResolver.GetString(1490360449));
    public static readonly ErrorCode Code6280 = new ErrorCode(6280, ErrorCategory.FromCode(7004), StringResolver.GetString(1490360494));
    public static readonly ErrorCode Code6281 = new ErrorCode(6281, ErrorCategory.FromCode(7010), StringResolver.GetString(1490360508));
    public static readonly ErrorCode Code6282 = new ErrorCode(6282, ErrorCategory.FromCode(7011), StringResolver.GetString(1490360391));
    public static readonly ErrorCode Code6283 = new ErrorCode(6283, ErrorCategory.FromCode(7019), StringResolver.GetString(1490360425));
    public static readonly ErrorCode Code6284 = new ErrorCode(6284, ErrorCategory.FromCode(7024), StringResolver.GetString(1490360320));
    public static readonly ErrorCode Code6285 = new ErrorCode(6285, ErrorCategory.FromCode(7022), StringResolver.GetString(1490360365));
    public static readonly ErrorCode Code6286 = new ErrorCode(6286, ErrorCategory.FromCode(7020), StringResolver.GetString(1490360380));
    public static readonly ErrorCode Code6287 = new ErrorCode(6287, ErrorCategory.FromCode(7022), StringResolver.GetString(1490361291));
    public static readonly ErrorCode Code6288 = new ErrorCode(6288, ErrorCategory.FromCode(7022), StringResolver.GetString(1490361310));
    public static readonly ErrorCode Code6289 = new ErrorCode(6289, ErrorCategory.FromCode(7004), StringResolver.GetString(1490361322));
    public static readonly ErrorCode Code6291 = new ErrorCode(6291, ErrorCategory.FromCode(7036), StringResolver.GetString(1490361337));
    public static readonly ErrorCode Code6292 = new ErrorCode(6292, ErrorCategory.FromCode(7022), StringResolver.GetString(1490361241));
    public static readonly ErrorCode Code6293 = new ErrorCode(6293, ErrorCategory.FromCode(7046), StringResolver.GetString(1490361250));
    public static readonly ErrorCode Code6294 = new ErrorCode(6294, ErrorCategory.FromCode(7004), StringResolver.GetString(1490361265));
    public static readonly ErrorCode Code6295 = new ErrorCode(6295, ErrorCategory.FromCode(7004), StringResolver.GetString(1490361156));
    public static readonly ErrorCode Code6296 = new ErrorCode(6296, ErrorCategory.FromCode(7011), StringResolver.GetString(1490361172));
    public static readonly ErrorCode Code6297 = new ErrorCode(6297, ErrorCategory.FromCode(7022), StringResolver.GetString(1490361192));
    public static readonly ErrorCode Code6298 = new ErrorCode(6298, ErrorCategory.FromCode(7016), StringResolver.GetString(1490361202));
    /// <summary>
    /// Code6299 and Code6300 share 7002 with Code6002; the alias on the next line adds a field, not
    /// an entry.
    /// </summary>
    public static readonly ErrorCode Code6299 = new ErrorCode(6299, ErrorCategory.FromCode(7002), StringResolver.GetString(1490361118));
    public static readonly ErrorCode Code6299Alias = Code6299;
    public static readonly ErrorCode Code6300 = new ErrorCode(6300, ErrorCategory.FromCode(7002), StringResolver.GetString(1490361107));
    public static readonly ErrorCode Code6301 = new ErrorCode(6301, ErrorCategory.FromCode(7004), StringResolver.GetString(1490361142));
    public static readonly ErrorCode Code6302 = new ErrorCode(6302, ErrorCategory.FromCode(7007), StringResolver.GetString(1490361034));
    public static readonly ErrorCode Code6303 = new ErrorCode(6303, ErrorCategory.FromCode(7020), StringResolver.GetString(1490361046));
    public static readonly ErrorCode Code6304 = new ErrorCode(6304, ErrorCategory.FromCode(7011), StringResolver.GetString(1490361085));
    public static readonly ErrorCode Code6306 = new ErrorCode(6306, ErrorCategory.FromCode(7004), StringResolver.GetString(1490360971));
    public static readonly ErrorCode Code6307 = new ErrorCode(6307, ErrorCategory.FromCode(7012), StringResolver.GetString(1490360987));
    public static readonly ErrorCode Code6308 = new ErrorCode(6308, ErrorCategory.FromCode(7004), StringResolver.GetString(1490360996));
    public static readonly ErrorCode Code6309 = new ErrorCode(6309, ErrorCategory.FromCode(7022), StringResolver.GetString(1490360911));
    public static readonly ErrorCode Code6310 = new ErrorCode(6310, ErrorCategory.FromCode(7011), StringResolver.GetString(1490360898));
    public static readonly ErrorCode Code6311 = new ErrorCode(6311, ErrorCategory.FromCode(7022), StringResolver.GetString(1490360919));
    public static readonly ErrorCode Code6312 = new ErrorCode(6312, ErrorCategory.FromCode(7004), StringResolver.GetString(1490360936));
    public static readonly ErrorCode Code6312Alias = Code6312;
    public static readonly ErrorCode Code6313 = new ErrorCode(6313, ErrorCategory.FromCode(7022), StringResolver.GetString(1490360835));
    public static readonly ErrorCode Code6314 = new ErrorCode(6314, ErrorCategory.FromCode(7004), StringResolver.GetString(1490360866));
    public static readonly ErrorCode Code6315 = new ErrorCode(6315, ErrorCategory.FromCode(7011), StringResolver.GetString(1490355648));
    public static readonly ErrorCode Code6316 = new ErrorCode(6316, ErrorCategory.FromCode(7022), StringResolver.GetString(1490355693));
    public static readonly ErrorCode Code6317 = new ErrorCode(6317, ErrorCategory.FromCode(7024), StringResolver.GetString(1490355698));
    public static readonly ErrorCode Code6318 = new ErrorCode(6318, ErrorCategory.FromCode(7030), StringResolver.GetString(1490355607));
    public static readonly ErrorCode Code6319 = new ErrorCode(6319, ErrorCategory.FromCode(7019), StringResolver.GetString(1490355639));
    /// <summary>
    /// Code6322 and Code6324 share 7043 with Code6043 and the later Code6720, so all four
    /// default-angle entries compare equal.
    /// </summary>
    public static readonly ErrorCode Code6322 = new ErrorCode(6322, ErrorCategory.FromCode(7043), StringResolver.GetString(1490355522));
    public static readonly ErrorCode Code6324 = new ErrorCode(6324, ErrorCategory.FromCode(7043), StringResolver.GetString(1490355553));
    public static readonly ErrorCode Code6326 = new ErrorCode(6326, ErrorCategory.FromCode(7030), StringResolver.GetString(1490355480));
    /// <summary>
    /// Code6600 through Code6607 form an unbroken run of 7012 entries, all equal to one another and
    /// to every earlier default-angle 7012 entry.
    /// </summary>
    public static readonly ErrorCode Code6600 = new ErrorCode(6600, ErrorCategory.FromCode(7012), StringResolver.GetString(1490355511));
    public static readonly ErrorCode Code6601 = new ErrorCode(6601, ErrorCategory.FromCode(7012), StringResolver.GetString(1490355395));
    public static readonly ErrorCode Code6602 = new ErrorCode(6602, ErrorCategory.FromCode(7012), StringResolver.GetString(1490355408));
    public static readonly ErrorCode Code6603 = new ErrorCode(6603, ErrorCategory.FromCode(7012), StringResolver.GetString(1490355452));
    public static readonly ErrorCode Code6604 = new ErrorCode(6604, ErrorCategory.FromCode(7012), StringResolver.GetString(1490355337));
    public static readonly ErrorCode Code6605 = new ErrorCode(6605, ErrorCategory.FromCode(7012), StringResolver.GetString(1490355347));
    public static readonly ErrorCode Code6605Alias = Code6605;
    public static readonly ErrorCode Code6606 = new ErrorCode(6606, ErrorCategory.FromCode(7012), StringResolver.GetString(1490355390));
    public static readonly ErrorCode Code6607 = new ErrorCode(6607, ErrorCategory.FromCode(7012), StringResolver.GetString(1490355273));
    public static readonly ErrorCode Code6608 = new ErrorCode(6608, ErrorCategory.FromCode(7008), StringResolver.GetString(1490355282));
    public static readonly ErrorCode Code6609 = new ErrorCode(6609, ErrorCategory.FromCode(7008), StringResolver.GetString(1490355211));
    /// <summary>
    /// Code6610 brings in 7049; Code6618, Code6657, Code6732, Code6740 and Code6751 each add a code
    /// no other entry uses.
    /// </summary>
    public static readonly ErrorCode Code6610 = new ErrorCode(6610, ErrorCategory.FromCode(7049), StringResolver.GetString(1490355235));
    public static readonly ErrorCode Code6611 = new ErrorCode(6611, ErrorCategory.FromCode(7022), StringResolver.GetString(1490355251));
    public static readonly ErrorCode Code6612 = new ErrorCode(6612, ErrorCategory.FromCode(7019), StringResolver.GetString(1490356190));
    public static readonly ErrorCode Code6613 = new ErrorCode(6613, ErrorCategory.FromCode(7004), StringResolver.GetString(1490356219));
    public static readonly ErrorCode Code6614 = new ErrorCode(6614, ErrorCategory.FromCode(7022), StringResolver.GetString(1490356103));
    public static readonly ErrorCode Code6615 = new ErrorCode(6615, ErrorCategory.FromCode(7022), StringResolver.GetString(1490356135));
    public static readonly ErrorCode Code6616 = new ErrorCode(6616, ErrorCategory.FromCode(7022), StringResolver.GetString(1490356144));
    public static readonly ErrorCode Code6618 = new ErrorCode(6618, ErrorCategory.FromCode(7050), StringResolver.GetString(1490356058));
    public static readonly ErrorCode Code6619 = new ErrorCode(6619, ErrorCategory.FromCode(7019), StringResolver.GetString(1490356082));
    public static readonly ErrorCode Code6620 = new ErrorCode(6620, ErrorCategory.FromCode(7012), StringResolver.GetString(1490355971));
    public static readonly ErrorCode Code6621 = new ErrorCode(6621, ErrorCategory.FromCode(7022), StringResolver.GetString(1490355988));
    public static readonly ErrorCode Code6622 = new ErrorCode(6622, ErrorCategory.FromCode(7022), StringResolver.GetString(1490356001));
    public static readonly ErrorCode Code6623 = new ErrorCode(6623, ErrorCategory.FromCode(7022), StringResolver.GetString(1490355915));
    public static readonly ErrorCode Code6624 = new ErrorCode(6624, ErrorCategory.FromCode(7019), StringResolver.GetString(1490355944));
    public static readonly ErrorCode Code6625 = new ErrorCode(6625, ErrorCategory.FromCode(7022), StringResolver.GetString(1490355867));
    public static readonly ErrorCode Code6626 = new ErrorCode(6626, ErrorCategory.FromCode(7022), StringResolver.GetString(1490355877));
    public static readonly ErrorCode Code6627 = new ErrorCode(6627, ErrorCategory.FromCode(7019), StringResolver.GetString(1490355890));
    public static readonly ErrorCode Code6628 = new ErrorCode(6628, ErrorCategory.FromCode(7022), StringResolver.GetString(1490355815));
    public static readonly ErrorCode Code6629 = new ErrorCode(6629, ErrorCategory.FromCode(7022), StringResolver.GetString(1490355831));
    public static readonly ErrorCode Code6630 = new ErrorCode(6630, ErrorCategory.FromCode(7022), StringResolver.GetString(1490355720));
    public static readonly ErrorCode Code6631 = new ErrorCode(6631, ErrorCategory.FromCode(7022), StringResolver.GetString(1490355730));
    public static readonly ErrorCode Code6632 = new ErrorCode(6632, ErrorCategory.FromCode(7022), StringResolver.GetString(1490355748));
    public static readonly ErrorCode Code6633 = new ErrorCode(6633, ErrorCategory.FromCode(7022), StringResolver.GetString(1490355761));
    public static readonly ErrorCode Code6634 = new ErrorCode(6634, ErrorCategory.FromCode(7022), StringResolver.GetString(1490354655));
    /// <summary>
    /// Code6635 and Code6750 read the same resource key, so they end up with identical names.
    /// </summary>
    public static readonly ErrorCode Code6635 = new ErrorCode(6635, ErrorCategory.FromCode(7022), StringResolver.GetString(1490354662));
    public static readonly ErrorCode Code6636 = new ErrorCode(6636, ErrorCategory.FromCode(7022), StringResolver.GetString(1490354677));
    public static readonly ErrorCode Code6637 = new ErrorCode(6637, ErrorCategory.FromCode(7022), StringResolver.GetString(1490354562));
    public static readonly ErrorCode Code6638 = new ErrorCode(6638, ErrorCategory.FromCode(7008), StringResolver.GetString(1490354623));
    public static readonly ErrorCode Code6639 = new ErrorCode(6639, ErrorCategory.FromCode(7022), StringResolver.GetString(1490354523));
    public static readonly ErrorCode Code6640 = new ErrorCode(6640, ErrorCategory.FromCode(7030), StringResolver.GetString(1490354543));
    public static readonly ErrorCode Code6641 = new ErrorCode(6641, ErrorCategory.FromCode(7022), StringResolver.GetString(1490354456));
    public static readonly ErrorCode Code6642 = new ErrorCode(6642, ErrorCategory.FromCode(7022), StringResolver.GetString(1490354471));
    public static readonly ErrorCode Code6643 = new ErrorCode(6643, ErrorCategory.FromCode(7022), StringResolver.GetString(1490354383));
    public static readonly ErrorCode Code6644 = new ErrorCode(6644, ErrorCategory.FromCode(7022), StringResolver.GetString(1490354398));
    public static readonly ErrorCode Code6645 = new ErrorCode(6645, ErrorCategory.FromCode(7022), StringResolver.GetString(1490354411));
    public static readonly ErrorCode Code6646 = new ErrorCode(6646, ErrorCategory.FromCode(7022), StringResolver.GetString(1490354331));
    public static readonly ErrorCode Code6647 = new ErrorCode(6647, ErrorCategory.FromCode(7019), StringResolver.GetString(1490354343));
    /// <summary>
    /// Code6647 through Code6656 form a run of ten default-angle 7019 entries, all mutually equal.
    /// </summary>
    public static readonly ErrorCode Code6648 = new ErrorCode(6648, ErrorCategory.FromCode(7019), StringResolver.GetString(1490354258));
    public static readonly ErrorCode Code6649 = new ErrorCode(6649, ErrorCategory.FromCode(7019), StringResolver.GetString(1490354205));
    public static readonly ErrorCode Code6650 = new ErrorCode(6650, ErrorCategory.FromCode(7019), StringResolver.GetString(1490355144));
    public static readonly ErrorCode Code6651 = new ErrorCode(6651, ErrorCategory.FromCode(7019), StringResolver.GetString(1490355187));
    public static readonly ErrorCode Code6652 = new ErrorCode(6652, ErrorCategory.FromCode(7019), StringResolver.GetString(1490355134));
    public static readonly ErrorCode Code6653 = new ErrorCode(6653, ErrorCategory.FromCode(7019), StringResolver.GetString(1490355049));
    public static readonly ErrorCode Code6654 = new ErrorCode(6654, ErrorCategory.FromCode(7019), StringResolver.GetString(1490354964));
    public static readonly ErrorCode Code6655 = new ErrorCode(6655, ErrorCategory.FromCode(7019), StringResolver.GetString(1490354911));
    public static readonly ErrorCode Code6656 = new ErrorCode(6656, ErrorCategory.FromCode(7019), StringResolver.GetString(1490354826));
    public static readonly ErrorCode Code6657 = new ErrorCode(6657, ErrorCategory.FromCode(7051), StringResolver.GetString(1490354869));
    public static readonly ErrorCode Code6658 = new ErrorCode(6658, ErrorCategory.FromCode(7022), StringResolver.GetString(1490354752));
    public static readonly ErrorCode Code6659 = new ErrorCode(6659, ErrorCategory.FromCode(7019), StringResolver.GetString(1490354797));
    public static readonly ErrorCode Code6660 = new ErrorCode(6660, ErrorCategory.FromCode(7022), StringResolver.GetString(1490354802));
    public static readonly ErrorCode Code6661 = new ErrorCode(6661, ErrorCategory.FromCode(7019), StringResolver.GetString(1490354689));
    public static readonly ErrorCode Code6663 = new ErrorCode(6663, ErrorCategory.FromCode(7022), StringResolver.GetString(1490354735));
    public static readonly ErrorCode Code6664 = new ErrorCode(6664, ErrorCategory.FromCode(7022), StringResolver.GetString(1490354744));
    public static readonly ErrorCode Code6665 = new ErrorCode(6665, ErrorCategory.FromCode(7022), StringResolver.GetString(1490357717));
    public static readonly ErrorCode Code6666 = new ErrorCode(6666, ErrorCategory.FromCode(7004), StringResolver.GetString(1490357747));
    public static readonly ErrorCode Code6667 = new ErrorCode(6667, ErrorCategory.FromCode(7030), StringResolver.GetString(1490357633));
    public static readonly ErrorCode Code6668 = new ErrorCode(6668, ErrorCategory.FromCode(7022), StringResolver.GetString(1490357691));
    public static readonly ErrorCode Code6670 = new ErrorCode(6670, ErrorCategory.FromCode(7030), StringResolver.GetString(1490357569));
    public static readonly ErrorCode Code6671 = new ErrorCode(6671, ErrorCategory.FromCode(7011), StringResolver.GetString(1490357624));
    public static readonly ErrorCode Code6672 = new ErrorCode(6672, ErrorCategory.FromCode(7022), StringResolver.GetString(1490357510));
    public static readonly ErrorCode Code6673 = new ErrorCode(6673, ErrorCategory.FromCode(7022), StringResolver.GetString(1490357541));
    public static readonly ErrorCode Code6674 = new ErrorCode(6674, ErrorCategory.FromCode(7019), StringResolver.GetString(1490357444));
    public static readonly ErrorCode Code6675 = new ErrorCode(6675, ErrorCategory.FromCode(7008), StringResolver.GetString(1490357378));
    public static readonly ErrorCode Code6676 = new ErrorCode(6676, ErrorCategory.FromCode(7024), StringResolver.GetString(1490357394));
    public static readonly ErrorCode Code6677 = new ErrorCode(6677, ErrorCategory.FromCode(7024), StringResolver.GetString(1490357437));
    public static readonly ErrorCode Code6678 = new ErrorCode(6678, ErrorCategory.FromCode(7024), StringResolver.GetString(1490357326));
    public static readonly ErrorCode Code6679 = new ErrorCode(6679, ErrorCategory.FromCode(7012), StringResolver.GetString(1490357328));
    public static readonly ErrorCode Code6680 = new ErrorCode(6680, ErrorCategory.FromCode(7012), StringResolver.GetString(1490357375));
    public static readonly ErrorCode Code6681 = new ErrorCode(6681, ErrorCategory.FromCode(7012), StringResolver.GetString(1490357257));
    public static readonly ErrorCode Code6682 = new ErrorCode(6682, ErrorCategory.FromCode(7015), StringResolver.GetString(1490357283));
    public static readonly ErrorCode Code6683 = new ErrorCode(6683, ErrorCategory.FromCode(7008), StringResolver.GetString(1490357297));
    public static readonly ErrorCode Code6684 = new ErrorCode(6684, ErrorCategory.FromCode(7022), StringResolver.GetString(1490358250));
    public static readonly ErrorCode Code6685 = new ErrorCode(6685, ErrorCategory.FromCode(7022), StringResolver.GetString(1490358267));
    public static readonly ErrorCode Code6686 = new ErrorCode(6686, ErrorCategory.FromCode(7019), StringResolver.GetString(1490358155));
    public static readonly ErrorCode Code6687 = new ErrorCode(6687, ErrorCategory.FromCode(7019), StringResolver.GetString(1490358204));
    public static readonly ErrorCode Code6688 = new ErrorCode(6688, ErrorCategory.FromCode(7022), StringResolver.GetString(1490358122));
    public static readonly ErrorCode Code6689 = new ErrorCode(6689, ErrorCategory.FromCode(7022), StringResolver.GetString(1490358136));
    public static readonly ErrorCode Code6690 = new ErrorCode(6690, ErrorCategory.FromCode(7022), StringResolver.GetString(1490358020));
    public static readonly ErrorCode Code6691 = new ErrorCode(6691, ErrorCategory.FromCode(7022), StringResolver.GetString(1490358036));
    public static readonly ErrorCode Code6692 = new ErrorCode(6692, ErrorCategory.FromCode(7022), StringResolver.GetString(1490358052));
    public static readonly ErrorCode Code6693 = new ErrorCode(6693, ErrorCategory.FromCode(7030), StringResolver.GetString(1490358067));
    public static readonly ErrorCode Code6694 = new ErrorCode(6694, ErrorCategory.FromCode(7019), StringResolver.GetString(1490357982));
    public static readonly ErrorCode Code6695 = new ErrorCode(6695, ErrorCategory.FromCode(7008), StringResolver.GetString(1490358002));
    public static readonly ErrorCode Code6696 = new ErrorCode(6696, ErrorCategory.FromCode(7012), StringResolver.GetString(1490357919));
    public static readonly ErrorCode Code6697 = new ErrorCode(6697, ErrorCategory.FromCode(7012), StringResolver.GetString(1490357934));
    public static readonly ErrorCode Code6698 = new ErrorCode(6698, ErrorCategory.FromCode(7022), StringResolver.GetString(1490357825));
    public static readonly ErrorCode Code6699 = new ErrorCode(6699, ErrorCategory.FromCode(7012), StringResolver.GetString(1490357864));
    public static readonly ErrorCode Code6700 = new ErrorCode(6700, ErrorCategory.FromCode(7012), StringResolver.GetString(1490357876));
    public static readonly ErrorCode Code6701 = new ErrorCode(6701, ErrorCategory.FromCode(7012), StringResolver.GetString(1490357791));
    public static readonly ErrorCode Code6702 = new ErrorCode(6702, ErrorCategory.FromCode(7019), StringResolver.GetString(1490356687));
    public static readonly ErrorCode Code6703 = new ErrorCode(6703, ErrorCategory.FromCode(7012), StringResolver.GetString(1490356697));
    public static readonly ErrorCode Code6704 = new ErrorCode(6704, ErrorCategory.FromCode(7022), StringResolver.GetString(1490356616));
    public static readonly ErrorCode Code6705 = new ErrorCode(6705, ErrorCategory.FromCode(7022), StringResolver.GetString(1490356626));
    /// <summary>
    /// Code6706 reuses 7020, shared with Code6020, Code6229, Code6286 and Code6303.
    /// </summary>
    public static readonly ErrorCode Code6706 = new ErrorCode(6706, ErrorCategory.FromCode(7020), StringResolver.GetString(1490356667));
    public static readonly ErrorCode Code6707 = new ErrorCode(6707, ErrorCategory.FromCode(7022), StringResolver.GetString(1490356569));
    public static readonly ErrorCode Code6708 = new ErrorCode(6708, ErrorCategory.FromCode(7003), StringResolver.GetString(1490356578));
    /// <summary>
    /// A run of alias fields follows, each pointing at the entry declared just before it, so
    /// reading Code6709Alias or Code6711Alias gives the same instance as the entry itself.
    /// </summary>
    public static readonly ErrorCode Code6708Alias = Code6708;
    public static readonly ErrorCode Code6709 = new ErrorCode(6709, ErrorCategory.FromCode(7022), StringResolver.GetString(1490356489));
    public static readonly ErrorCode Code6709Alias = Code6709;
    public static readonly ErrorCode Code6710 = new ErrorCode(6710, ErrorCategory.FromCode(7022), StringResolver.GetString(1490356501));
    public static readonly ErrorCode Code6710Alias = Code6710;
    public static readonly ErrorCode Code6711 = new ErrorCode(6711, ErrorCategory.FromCode(7022), StringResolver.GetString(1490356543));
    public static readonly ErrorCode Code6711Alias = Code6711;
    public static readonly ErrorCode Code6712 = new ErrorCode(6712, ErrorCategory.FromCode(7022), StringResolver.GetString(1490356422));
    public static readonly ErrorCode Code6713 = new ErrorCode(6713, ErrorCategory.FromCode(7012), StringResolver.GetString(1490356458));
    public static readonly ErrorCode Code6714 = new ErrorCode(6714, ErrorCategory.FromCode(7022), StringResolver.GetString(1490356464));
    public static readonly ErrorCode Code6715 = new ErrorCode(6715, ErrorCategory.FromCode(7022), StringResolver.GetString(1490356353));
    public static readonly ErrorCode Code6716 = new ErrorCode(6716, ErrorCategory.FromCode(7022), StringResolver.GetString(1490356395));
    public static readonly ErrorCode Code6716Alias = Code6716;
    public static readonly ErrorCode Code6717 = new ErrorCode(6717, ErrorCategory.FromCode(7008), StringResolver.GetString(1490356400));
    public static readonly ErrorCode Code6718 = new ErrorCode(6718, ErrorCategory.FromCode(7022), StringResolver.GetString(1490356315));
    public static readonly ErrorCode Code6718Alias = Code6718;
    /// <summary>
    /// A second alias of the same entry; it refers to the same instance as Code6718Alias.
    /// </summary>
    public static readonly ErrorCode Code6718Alias2 = Code6718;
    public static readonly ErrorCode Code6719 = new ErrorCode(6719, ErrorCategory.FromCode(7022), StringResolver.GetString(1490356328));
    /// <summary>
    /// Code6720 joins the 7043 group with Code6043, Code6322 and Code6324.
    /// </summary>
    public static readonly ErrorCode Code6720 = new ErrorCode(6720, ErrorCategory.FromCode(7043), StringResolver.GetString(1490356239));
    public static readonly ErrorCode Code6721 = new ErrorCode(6721, ErrorCategory.FromCode(7022), StringResolver.GetString(1490356240));
    public static readonly ErrorCode Code6722 = new ErrorCode(6722, ErrorCategory.FromCode(7022), StringResolver.GetString(1490356256));
    public static readonly ErrorCode Code6722Alias = Code6722;
    public static readonly ErrorCode Code6723 = new ErrorCode(6723, ErrorCategory.FromCode(7008), StringResolver.GetString(1490357191));
    public static readonly ErrorCode Code6724 = new ErrorCode(6724, ErrorCategory.FromCode(7022), StringResolver.GetString(1490357231));
    public static readonly ErrorCode Code6724Alias = Code6724;
    public static readonly ErrorCode Code6725 = new ErrorCode(6725, ErrorCategory.FromCode(7022), StringResolver.GetString(1490357239));
    public static readonly ErrorCode Code6726 = new ErrorCode(6726, ErrorCategory.FromCode(7008), StringResolver.GetString(1490357148));
    public static readonly ErrorCode Code6726Alias = Code6726;
    public static readonly ErrorCode Code6727 = new ErrorCode(6727, ErrorCategory.FromCode(7022), StringResolver.GetString(1490357155));
    public static readonly ErrorCode Code6728 = new ErrorCode(6728, ErrorCategory.FromCode(7022), StringResolver.GetString(1490357169));
    public static readonly ErrorCode Code6729 = new ErrorCode(6729, ErrorCategory.FromCode(7022), StringResolver.GetString(1490357081));
    public static readonly ErrorCode Code6730 = new ErrorCode(6730, ErrorCategory.FromCode(7022), StringResolver.GetString(1490357093));
    public static readonly ErrorCode Code6731 = new ErrorCode(6731, ErrorCategory.FromCode(7012), StringResolver.GetString(1490357108));
    public static readonly ErrorCode Code6732 = new ErrorCode(6732, ErrorCategory.FromCode(7053), StringResolver.GetString(1490357023));
    public static readonly ErrorCode Code6733 = new ErrorCode(6733, ErrorCategory.FromCode(7022), StringResolver.GetString(1490357027));
    public static readonly ErrorCode Code6734 = new ErrorCode(6734, ErrorCategory.FromCode(7022), StringResolver.GetString(1490356940));
    public static readonly ErrorCode Code6735 = new ErrorCode(6735, ErrorCategory.FromCode(7022), StringResolver.GetString(1490356953));
    public static readonly ErrorCode Code6736 = new ErrorCode(6736, ErrorCategory.FromCode(7012), StringResolver.GetString(1490356967));
    public static readonly ErrorCode Code6737 = new ErrorCode(6737, ErrorCategory.FromCode(7019), StringResolver.GetString(1490356976));
    public static readonly ErrorCode Code6738 = new ErrorCode(6738, ErrorCategory.FromCode(7007), StringResolver.GetString(1490356880));
    public static readonly ErrorCode Code6739 = new ErrorCode(6739, ErrorCategory.FromCode(7022), StringResolver.GetString(1490356923));
    public static readonly ErrorCode Code6740 = new ErrorCode(6740, ErrorCategory.FromCode(7054), StringResolver.GetString(1490356802));
    public static readonly ErrorCode Code6741 = new ErrorCode(6741, ErrorCategory.FromCode(7022), StringResolver.GetString(1490356839));
    public static readonly ErrorCode Code6742 = new ErrorCode(6742, ErrorCategory.FromCode(7019), StringResolver.GetString(1490356848));
    public static readonly ErrorCode Code6743 = new ErrorCode(6743, ErrorCategory.FromCode(7012), StringResolver.GetString(1490356778));
    public static readonly ErrorCode Code6744 = new ErrorCode(6744, ErrorCategory.FromCode(7012), StringResolver.GetString(1490351562));
    public static readonly ErrorCode Code6745 = new ErrorCode(6745, ErrorCategory.FromCode(7004), StringResolver.GetString(1490351575));
    public static readonly ErrorCode Code6746 = new ErrorCode(6746, ErrorCategory.FromCode(7004), StringResolver.GetString(1490351614));
    public static readonly ErrorCode Code6747 = new ErrorCode(6747, ErrorCategory.FromCode(7019), StringResolver.GetString(1490351495));
    /// <summary>
    /// Code6748 and Code6752 share 7055 and the default angle, so they compare equal although their
    /// ids are four apart.
    /// </summary>
    public static readonly ErrorCode Code6748 = new ErrorCode(6748, ErrorCategory.FromCode(7055), StringResolver.GetString(1490351506));
    public static readonly ErrorCode Code6749 = new ErrorCode(6749, ErrorCategory.FromCode(7019), StringResolver.GetString(1490351548));
    /// <summary>
    /// Code6635 is declared earlier, so FindByName on this shared name returns Code6635;
    /// FindById(6750) still reaches this entry.
    /// </summary>
    public static readonly ErrorCode Code6750 = new ErrorCode(6750, ErrorCategory.FromCode(7030), StringResolver.GetString(1490354662));
    public static readonly ErrorCode Code6751 = new ErrorCode(6751, ErrorCategory.FromCode(7056), StringResolver.GetString(1490351464));
    public static readonly ErrorCode Code6751Alias = Code6751;
    public static readonly ErrorCode Code6752 = new ErrorCode(6752, ErrorCategory.FromCode(7055), StringResolver.GetString(1490351477));
    public static readonly ErrorCode Code6753 = new ErrorCode(6753, ErrorCategory.FromCode(7022), StringResolver.GetString(1490351360));
    public static readonly ErrorCode Code6754 = new ErrorCode(6754, ErrorCategory.FromCode(7022), StringResolver.GetString(1490351381));
    /// <summary>
    /// Code6755 through Code6758 all use 7030 with the default angle and equal each other and
    /// earlier 7030 entries such as Code6030.
    /// </summary>
    public static readonly ErrorCode Code6755 = new ErrorCode(6755, ErrorCategory.FromCode(7030), StringResolver.GetString(1490351412));
    public static readonly ErrorCode Code6756 = new ErrorCode(6756, ErrorCategory.FromCode(7030), StringResolver.GetString(1490351314));
    public static readonly ErrorCode Code6757 = new ErrorCode(6757, ErrorCategory.FromCode(7030), StringResolver.GetString(1490351359));
    public static readonly ErrorCode Code6758 = new ErrorCode(6758, ErrorCategory.FromCode(7030), StringResolver.GetString(1490351347));
    /// <summary>
    /// From here on, entries carry an explicit angular offset in place of the default.
    /// </summary>
    public static readonly ErrorCode Code6801 = new ErrorCode(6801, ErrorCategory.FromCode(7004), 7.439583333, StringResolver.GetString(1490351232));
    /// <summary>
    /// Code6802 and Code6803 share 7022 but carry different angles, so whether they compare equal
    /// rests on the angle alone.
    /// </summary>
    public static readonly ErrorCode Code6802 = new ErrorCode(6802, ErrorCategory.FromCode(7022), 74.08091667, StringResolver.GetString(1490351276));
    public static readonly ErrorCode Code6803 = new ErrorCode(6803, ErrorCategory.FromCode(7022), -9.131906111, StringResolver.GetString(1490351281));
    public static readonly ErrorCode Code6804 = new ErrorCode(6804, ErrorCategory.FromCode(7004), 106.8077194, StringResolver.GetString(1490351190));
    public static readonly ErrorCode Code6805 = new ErrorCode(6805, ErrorCategory.FromCode(7004), -17.66666667, StringResolver.GetString(1490351229));
    public static readonly ErrorCode Code6806 = new ErrorCode(6806, ErrorCategory.FromCode(7022), 12.45233333, StringResolver.GetString(1490351120));
    /// <summary>
    /// Code6807, Code6811, Code6816 and Code6821 all pair 7011 with 2.337291667, so the four
    /// compare equal; Code6810 and Code6819 use the same angle with other category codes.
    /// </summary>
    public static readonly ErrorCode Code6807 = new ErrorCode(6807, ErrorCategory.FromCode(7011), 2.337291667, StringResolver.GetString(1490351159));
    /// <summary>
    /// Code6808 repeats Code6804's category and angle, and Code6813 and Code6820 do the same,
    /// making four equal entries with distinct ids.
    /// </summary>
    public static readonly ErrorCode Code6808 = new ErrorCode(6808, ErrorCategory.FromCode(7004), 106.8077194, StringResolver.GetString(1490352104));
    public static readonly ErrorCode Code6809 = new ErrorCode(6809, ErrorCategory.FromCode(7022), 4.367975, StringResolver.GetString(1490352012));
    public static readonly ErrorCode Code6810 = new ErrorCode(6810, ErrorCategory.FromCode(7022), 2.337291667, StringResolver.GetString(1490352032));
    public static readonly ErrorCode Code6811 = new ErrorCode(6811, ErrorCategory.FromCode(7011), 2.337291667, StringResolver.GetString(1490351938));
    public static readonly ErrorCode Code6813 = new ErrorCode(6813, ErrorCategory.FromCode(7004), 106.8077194, StringResolver.GetString(1490351976));
    public static readonly ErrorCode Code6814 = new ErrorCode(6814, ErrorCategory.FromCode(7004), 18.05827778, StringResolver.GetString(1490351984));
    public static readonly ErrorCode Code6815 = new ErrorCode(6815, ErrorCategory.FromCode(7004), 23.7163375, StringResolver.GetString(1490351919));
    public static readonly ErrorCode Code6816 = new ErrorCode(6816, ErrorCategory.FromCode(7011), 2.337291667, StringResolver.GetString(1490351930));
    public static readonly ErrorCode Code6817 = new ErrorCode(6817, ErrorCategory.FromCode(7005), 10.72291667, StringResolver.GetString(1490351811));
    /// <summary>
    /// Code6818 repeats Code6805's 7004 and −17.66666667, so the pair compares equal.
    /// </summary>
    public static readonly ErrorCode Code6818 = new ErrorCode(6818, ErrorCategory.FromCode(7004), -17.66666667, StringResolver.GetString(1490351853));
    public static readonly ErrorCode Code6819 = new ErrorCode(6819, ErrorCategory.FromCode(7012), 2.337291667, StringResolver.GetString(1490351864));
    public static readonly ErrorCode Code6820 = new ErrorCode(6820, ErrorCategory.FromCode(7004), 106.8077194, StringResolver.GetString(1490351769));
    public static readonly ErrorCode Code6821 = new ErrorCode(6821, ErrorCategory.FromCode(7011), 2.337291667, StringResolver.GetString(1490351803));
    /// <summary>
    /// Code6896 uses the three-argument constructor among offset entries, so it takes the default
    /// angle and equals default-angle 7019 entries such as Code6019.
    /// </summary>
    public static readonly ErrorCode Code6896 = new ErrorCode(6896, ErrorCategory.FromCode(7019), StringResolver.GetString(1490351681));
    /// <summary>
    /// Code6901 and Code6902 share 7027 and 2.337291667 and compare equal to each other.
    /// </summary>
    public static readonly ErrorCode Code6901 = new ErrorCode(6901, ErrorCategory.FromCode(7027), 2.337291667, StringResolver.GetString(1490351628));
    public static readonly ErrorCode Code6902 = new ErrorCode(6902, ErrorCategory.FromCode(7027), 2.337291667, StringResolver.GetString(1490351677));
    /// <summary>
    /// Code6903 uses 7028 like Code6028 but carries an offset, so its equality with Code6028 rests
    /// on the angles.
    /// </summary>
    public static readonly ErrorCode Code6903 = new ErrorCode(6903, ErrorCategory.FromCode(7028), -3.687938889, StringResolver.GetString(1490350528));
    /// <summary>
    /// Code6904 repeats Code6803's angle −9.131906111 with 7004 instead of 7022, so the two compare
    /// equal only if FromCode(7004) and FromCode(7022) give equal categories.
    /// </summary>
    public static readonly ErrorCode Code6904 = new ErrorCode(6904, ErrorCategory.FromCode(7004), -9.131906111, StringResolver.GetString(1490350565));
    /// <summary>
    /// Name-only entries go into namedEntries and keep the id 32767. Categories here come from
    /// named members instead of codes.
    /// </summary>
    public static readonly ErrorCode TextEntry1 = new ErrorCode(StringResolver.GetString(1490350474), ErrorCategory.Entry1);
    /// <summary>
    /// TextEntry3, TextEntry4 and TextEntry8 share Entry3, and TextEntry5 and TextEntry6 share
    /// Entry4, so each group compares equal.
    /// </summary>
    public static readonly ErrorCode TextEntry2 = new ErrorCode(StringResolver.GetString(1490350501), ErrorCategory.Entry2);
    public static readonly ErrorCode TextEntry3 = new ErrorCode(StringResolver.GetString(1490350413), ErrorCategory.Entry3);
    public static readonly ErrorCode TextEntry4 = new ErrorCode(StringResolver.GetString(1490350402), ErrorCategory.Entry3);
    public static readonly ErrorCode TextEntry5 = new ErrorCode(StringResolver.GetString(1490350442), ErrorCategory.Entry4);
    public static readonly ErrorCode TextEntry6 = new ErrorCode(StringResolver.GetString(1490350458), ErrorCategory.Entry4);
    public static readonly ErrorCode TextEntry7 = new ErrorCode(StringResolver.GetString(1490350347), ErrorCategory.Entry5);
    public static readonly ErrorCode TextEntry8 = new ErrorCode(StringResolver.GetString(1490350362), ErrorCategory.Entry3);
    public static readonly ErrorCode TextEntry9 = new ErrorCode(StringResolver.GetString(1490350376), ErrorCategory.Entry6);
    public static readonly ErrorCode TextEntry10 = new ErrorCode(StringResolver.GetString(1490350287), ErrorCategory.Entry7);
    /// <summary>
    /// TextEntry11 is the last entry constructed, so once it exists namedEntries holds eleven
    /// entries.
    /// </summary>
    public static readonly ErrorCode TextEntry11 = new ErrorCode(StringResolver.GetString(1490350318), ErrorCategory.Entry8);
    /// <summary>
    /// Refers to the numbered entry Code6326, not to a name-only entry.
    /// </summary>
    public static readonly ErrorCode TextEntry11Alias = Code6326;

    /// <summary>
    /// Rejects a null category. GetHashCode and both Equals overloads use the category without a
    /// null check, so every registered entry has to pass this.
    /// </summary>
    private void Verify()
    {
        if (category == null)
        {
            // A throw here escapes a static field initializer, so the runtime raises
            // TypeInitializationException and the whole type becomes unusable, not just one entry.
            throw new System.ArgumentException(StringResolver.GetString(1490350221));
        }
    }

    public string GetName()
    {
        return name;
    }

    /// <summary>
    /// Ids are not unique across kinds: every name-only entry returns 32767.
    /// </summary>
    public int GetId()
    {
        return id;
    }

    /// <summary>
    /// Never null for a constructed entry, since Verify rejects null before registration.
    /// </summary>
    public ErrorCategory GetCategory()
    {
        return category;
    }

    /// <summary>
    /// Returns the angle that Equals and GetHashCode compare: Latitude.Default unless an offset was
    /// given.
    /// </summary>
    public Latitude GetUnit()
    {
        return unit;
    }

    /// <summary>
    /// Returns the name, so string formatting and concatenation show the resource text rather than
    /// the id.
    /// </summary>
    public override string ToString()
    {
        return name;
    }

    public override bool Equals(object a)
    {
        // The type test also rejects null, so Equals((object)null) returns false instead of
        // throwing.
        if (a is ErrorCode)
        {
            return Equals((ErrorCode)a);
        }
        return false;
    }

    /// <summary>
    /// Equal entries must hash alike for Dictionary and HashSet, so every default-angle entry of
    /// one category shares a hash code and a set of all entries keeps one per category and angle.
    /// </summary>
    public override int GetHashCode()
    {
        // Combines category and angle with XOR, matching the fields that Equals compares.
        return category.GetHashCode() ^ unit.GetHashCode();
    }

    /// <summary>
    /// Searches name-only entries first, then numbered ones in declaration order. Matching is exact
    /// and case-sensitive. Returns null when nothing matches.
    /// </summary>
    public static ErrorCode FindByName(string a)
    {
        // Linear scan over the eleven name-only entries; because it runs first, a name held by
        // both a name-only and a numbered entry resolves to the name-only one.
        foreach (ErrorCode s in namedEntries)
        {
            // String == compares by value, so a null argument matches only an entry whose name is
            // null.
            if (s.GetName() == a)
            {
                return s;
            }
        }
        // The Select projection yields each list element unchanged, so this is a first-match
        // search over codedEntries by name.
        return codedEntries.Select((ErrorCode e, int p) => codedEntries[p]).FirstOrDefault((ErrorCode e) => e.GetName() == a);
    }

    /// <summary>
    /// Finds the first numbered entry with the given id, or null if there is none.
    /// </summary>
    public static ErrorCode FindById(int a)
    {
        // Scans codedEntries from the start, so cost grows with the table; FindById(6131) returns
        // the instance Code6131Alias also holds, and FindById(6017) returns null.
        ErrorCode e = codedEntries.FirstOrDefault((ErrorCode p) => p.GetId() == a);
        return e;
    }

    /// <summary>
    /// Two entries are equal when both their category and their angle are equal. Id and name are
    /// not compared. Code6804 and Code6808 share category 7004 and offset 106.8077194, so they
    /// compare equal. Code6127 and Code6128 share 7008 and the default angle, so they also compare
    /// equal.
    /// </summary>
    public bool Equals(ErrorCode a)
    {
        // Compares category first and angle second, each through its own Equals; an entry always
        // equals itself and its alias fields, which hold the same reference.
        return category.Equals(a.GetCategory()) && unit.Equals(a.GetUnit());
    }
}
