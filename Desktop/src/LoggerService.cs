/// <summary>
/// A fixed catalogue of predefined coordinate systems. Every entry is built in the constructor and
/// exposed as a readonly field.
/// </summary>
internal sealed class LoggerService : ReflectiveModel
{
    /// <summary>
    /// The number in a field name does not match the order in which the constructor builds the
    /// fields.
    /// </summary>
    public readonly ResourceHandle2 CatalogSystem01;

    /// <summary>
    /// CatalogSystem02 is built second, and CatalogSystem16 is built from the same construction id.
    /// The naming and key passes never reference either of these two fields.
    /// </summary>
    public readonly ResourceHandle2 CatalogSystem02;

    /// <summary>
    /// CatalogSystem03 is the first entry built. CatalogSystem14, 56, 57, 58, 59 and 69 use the
    /// same construction id, seven entries in all, and each of the seven has its own name id and
    /// key id.
    /// </summary>
    public readonly ResourceHandle2 CatalogSystem03;

    /// <summary>
    /// CatalogSystem04 is the only entry built from its construction id. CatalogSystem65 takes the
    /// same datum key id but differs from it in both construction id and name id.
    /// </summary>
    public readonly ResourceHandle2 CatalogSystem04;

    /// <summary>
    /// CatalogSystem05 belongs to the largest group that shares a construction id: sixteen entries,
    /// 05, 10, 12, 13, 23, 24, 25, 30, 34, 37, 41, 45, 60, 65, 66 and 68.
    /// </summary>
    public readonly ResourceHandle2 CatalogSystem05;

    /// <summary>
    /// CatalogSystem06 belongs to the thirteen-entry group built from one construction id: 06, 08,
    /// 09, 11, 15, 20, 26, 29, 38, 44, 62, 63 and 70. Its key-sharing partner CatalogSystem07 is
    /// built from an id that no other entry uses.
    /// </summary>
    public readonly ResourceHandle2 CatalogSystem06;

    public readonly ResourceHandle2 CatalogSystem07;

    /// <summary>
    /// CatalogSystem08, 09 and 11 come from CatalogSystem06's construction id and each gets a key
    /// id of its own, whereas 06 shares its key with 07.
    /// </summary>
    public readonly ResourceHandle2 CatalogSystem08;

    public readonly ResourceHandle2 CatalogSystem09;

    public readonly ResourceHandle2 CatalogSystem10;

    public readonly ResourceHandle2 CatalogSystem11;

    /// <summary>
    /// CatalogSystem10, 12 and 13 come from CatalogSystem05's construction id, while 11 between
    /// them comes from CatalogSystem06's. Neighbouring field numbers therefore say nothing about
    /// how an entry is built.
    /// </summary>
    public readonly ResourceHandle2 CatalogSystem12;

    public readonly ResourceHandle2 CatalogSystem13;

    public readonly ResourceHandle2 CatalogSystem14;

    public readonly ResourceHandle2 CatalogSystem15;

    /// <summary>
    /// CatalogSystem16 is the last entry the first pass builds in field order. After it the pass
    /// goes on with 20, 21 and 22, and only then 17, 18 and 19.
    /// </summary>
    public readonly ResourceHandle2 CatalogSystem16;

    /// <summary>
    /// CatalogSystem17 is one of four entries whose construction, name and key ids are each used by
    /// no other entry; the other three are CatalogSystem31, 43 and 67.
    /// </summary>
    public readonly ResourceHandle2 CatalogSystem17;

    /// <summary>
    /// CatalogSystem18 and 19 share both a construction id and a key id and differ only in name id.
    /// Every other key-sharing pair except 05 and 66 is built from two different construction ids.
    /// </summary>
    public readonly ResourceHandle2 CatalogSystem18;

    public readonly ResourceHandle2 CatalogSystem19;

    public readonly ResourceHandle2 CatalogSystem20;

    /// <summary>
    /// CatalogSystem21 belongs to a twelve-entry group built from one construction id: 18, 19, 21,
    /// 22, 28, 32, 33, 35, 36, 61, 71 and 72.
    /// </summary>
    public readonly ResourceHandle2 CatalogSystem21;

    public readonly ResourceHandle2 CatalogSystem22;

    public readonly ResourceHandle2 CatalogSystem23;

    public readonly ResourceHandle2 CatalogSystem24;

    public readonly ResourceHandle2 CatalogSystem25;

    /// <summary>
    /// CatalogSystem26 and 27 share a key id. 26 comes from the thirteen-entry group of
    /// CatalogSystem06, while 27 is the only entry built from its construction id.
    /// </summary>
    public readonly ResourceHandle2 CatalogSystem26;

    public readonly ResourceHandle2 CatalogSystem27;

    /// <summary>
    /// CatalogSystem28, 32 and 33 come from CatalogSystem21's construction group, 29 from
    /// CatalogSystem06's, and 30 and 34 from CatalogSystem05's.
    /// </summary>
    public readonly ResourceHandle2 CatalogSystem28;

    public readonly ResourceHandle2 CatalogSystem29;

    public readonly ResourceHandle2 CatalogSystem30;

    public readonly ResourceHandle2 CatalogSystem31;

    public readonly ResourceHandle2 CatalogSystem32;

    public readonly ResourceHandle2 CatalogSystem33;

    public readonly ResourceHandle2 CatalogSystem34;

    /// <summary>
    /// CatalogSystem35 and 36 are declared before 37 to 40 but built after them. All three passes
    /// handle this stretch in the order 34, 37, 40, 38, 39, 35, 36, 41.
    /// </summary>
    public readonly ResourceHandle2 CatalogSystem35;

    public readonly ResourceHandle2 CatalogSystem36;

    /// <summary>
    /// The key-sharing pairs are 37 with 40 and 38 with 39. In each pair, one member comes from a
    /// shared construction id and the other, 40 or 39, from an id used by that entry alone.
    /// </summary>
    public readonly ResourceHandle2 CatalogSystem37;

    public readonly ResourceHandle2 CatalogSystem38;

    public readonly ResourceHandle2 CatalogSystem39;

    public readonly ResourceHandle2 CatalogSystem40;

    public readonly ResourceHandle2 CatalogSystem41;

    /// <summary>
    /// CatalogSystem42 is built after 43 and shares its key id with 44. 42 has a construction id of
    /// its own, whereas 44 comes from the thirteen-entry group of CatalogSystem06.
    /// </summary>
    public readonly ResourceHandle2 CatalogSystem42;

    public readonly ResourceHandle2 CatalogSystem43;

    public readonly ResourceHandle2 CatalogSystem44;

    /// <summary>
    /// CatalogSystem45 and 46 share a key id, as do 47 and 48. 45 comes from the sixteen-entry
    /// group of CatalogSystem05, and 46, 47 and 48 each have a construction id used by no other
    /// entry.
    /// </summary>
    public readonly ResourceHandle2 CatalogSystem45;

    public readonly ResourceHandle2 CatalogSystem46;

    public readonly ResourceHandle2 CatalogSystem47;

    public readonly ResourceHandle2 CatalogSystem48;

    /// <summary>
    /// CatalogSystem49 is built after 50 and 51 and shares its key id with 51. Both 49 and 51 have
    /// construction ids used by no other entry.
    /// </summary>
    public readonly ResourceHandle2 CatalogSystem49;

    /// <summary>
    /// CatalogSystem01 and 50 start from one construction id but receive different name ids and
    /// different key ids.
    /// </summary>
    public readonly ResourceHandle2 CatalogSystem50;

    public readonly ResourceHandle2 CatalogSystem51;

    /// <summary>
    /// CatalogSystem52, 53, 54 and 55 are the only entries built from their shared construction id.
    /// </summary>
    public readonly ResourceHandle2 CatalogSystem52;

    public readonly ResourceHandle2 CatalogSystem53;

    public readonly ResourceHandle2 CatalogSystem54;

    public readonly ResourceHandle2 CatalogSystem55;

    /// <summary>
    /// CatalogSystem56 to 59 are built one after another from CatalogSystem03's construction id,
    /// and each gets its own name id and key id.
    /// </summary>
    public readonly ResourceHandle2 CatalogSystem56;

    public readonly ResourceHandle2 CatalogSystem57;

    public readonly ResourceHandle2 CatalogSystem58;

    public readonly ResourceHandle2 CatalogSystem59;

    public readonly ResourceHandle2 CatalogSystem60;

    /// <summary>
    /// CatalogSystem61 to 68 are not built in field order. Every pass handles them as 60, 65, 66,
    /// 67, 61, 68, 62, 63, 64.
    /// </summary>
    public readonly ResourceHandle2 CatalogSystem61;

    public readonly ResourceHandle2 CatalogSystem62;

    public readonly ResourceHandle2 CatalogSystem63;

    public readonly ResourceHandle2 CatalogSystem64;

    public readonly ResourceHandle2 CatalogSystem65;

    public readonly ResourceHandle2 CatalogSystem66;

    public readonly ResourceHandle2 CatalogSystem67;

    public readonly ResourceHandle2 CatalogSystem68;

    /// <summary>
    /// CatalogSystem69 to 74 close each pass in field order. 69 is the last member of
    /// CatalogSystem03's construction group.
    /// </summary>
    public readonly ResourceHandle2 CatalogSystem69;

    public readonly ResourceHandle2 CatalogSystem70;

    public readonly ResourceHandle2 CatalogSystem71;

    /// <summary>
    /// CatalogSystem71 and 72 are the last members of CatalogSystem21's construction group.
    /// </summary>
    public readonly ResourceHandle2 CatalogSystem72;

    public readonly ResourceHandle2 CatalogSystem73;

    /// <summary>
    /// CatalogSystem74 is the last field set in every pass.
    /// </summary>
    public readonly ResourceHandle2 CatalogSystem74;

    /// <summary>
    /// The constructor makes three passes: create every handle, name it through AssignName and GetGeographicPart().SetSystemName,
    /// then set its key through GetGeographicPart().GetGeodeticDatum(). The later passes dereference the fields, so every
    /// field they touch must be assigned in the first pass. Otherwise they throw
    /// NullReferenceException.
    /// </summary>
    public LoggerService()
    {
        // Every handle comes from FromProj4String with a resolved string, null and -1. Many entries share a
        // string id, such as 1490330631, 1490331032, 1490330814, 1490336291 and 1490310142.
        // Entries built from the same id differ only in what the later passes set.
        CatalogSystem03 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490336291), null, -1);
        // The implicit base ReflectiveModel constructor runs before any statement here, so at that
        // point every CatalogSystem field is still null. A readonly field can only be assigned in
        // a constructor or an initializer, so these assignments cannot move to another method.
        CatalogSystem02 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490311092), null, -1);
        // CatalogSystem01 is built third, from id 1490310857. Its name id 1490309884 is applied
        // twice in the naming pass and its key id 1490311380 once in the key pass, so changing
        // this entry means editing three places.
        CatalogSystem01 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490310857), null, -1);
        // No statement is guarded. If StringResolver.GetString or FromProj4String throws for any
        // entry, the exception leaves the constructor and no LoggerService is produced.
        CatalogSystem04 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490310805), null, -1);
        CatalogSystem05 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331032), null, -1);
        CatalogSystem06 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330631), null, -1);
        CatalogSystem07 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490310750), null, -1);
        CatalogSystem08 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330631), null, -1);
        CatalogSystem09 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330631), null, -1);
        // The first pass makes 74 FromProj4String calls. With 72 entries later named twice and
        // keyed once, one construction calls StringResolver.GetString 74 + 144 + 72 = 290 times.
        // Nothing here is static, so every new LoggerService repeats all of it.
        CatalogSystem10 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331032), null, -1);
        CatalogSystem11 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330631), null, -1);
        CatalogSystem12 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331032), null, -1);
        CatalogSystem13 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331032), null, -1);
        CatalogSystem14 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490336291), null, -1);
        CatalogSystem15 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330631), null, -1);
        CatalogSystem16 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490311092), null, -1);
        // These lines are not in field order. A readonly field may be assigned more than once
        // inside a constructor, so if a field were assigned twice, the later assignment would
        // replace the earlier one without any error. Each field should be assigned exactly once.
        CatalogSystem20 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330631), null, -1);
        CatalogSystem21 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330814), null, -1);
        CatalogSystem22 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330814), null, -1);
        // CatalogSystem17 is built after 20, 21 and 22, and the naming and key passes give it the
        // same position. An entry keeps one place across all three passes.
        CatalogSystem17 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330761), null, -1);
        CatalogSystem18 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330814), null, -1);
        CatalogSystem19 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330814), null, -1);
        CatalogSystem23 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331032), null, -1);
        CatalogSystem24 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331032), null, -1);
        CatalogSystem25 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331032), null, -1);
        CatalogSystem26 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330631), null, -1);
        CatalogSystem27 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490310684), null, -1);
        CatalogSystem28 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330814), null, -1);
        CatalogSystem29 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330631), null, -1);
        CatalogSystem30 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331032), null, -1);
        CatalogSystem31 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490309569), null, -1);
        CatalogSystem32 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330814), null, -1);
        CatalogSystem33 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330814), null, -1);
        CatalogSystem34 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331032), null, -1);
        CatalogSystem37 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331032), null, -1);
        CatalogSystem40 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490309622), null, -1);
        CatalogSystem38 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330631), null, -1);
        CatalogSystem39 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490309557), null, -1);
        CatalogSystem35 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330814), null, -1);
        CatalogSystem36 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330814), null, -1);
        CatalogSystem41 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331032), null, -1);
        CatalogSystem43 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490309490), null, -1);
        CatalogSystem42 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490309339), null, -1);
        CatalogSystem44 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330631), null, -1);
        CatalogSystem45 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331032), null, -1);
        CatalogSystem46 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490309272), null, -1);
        CatalogSystem47 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490309208), null, -1);
        CatalogSystem48 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490309142), null, -1);
        // CatalogSystem50 is created from the same string id as CatalogSystem01.
        CatalogSystem50 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490310857), null, -1);
        // CatalogSystem51 and 49 are built in that order after 50, so the stretch from 48 to 51
        // runs 48, 50, 51, 49 in every pass.
        CatalogSystem51 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331096), null, -1);
        CatalogSystem49 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330892), null, -1);
        // CatalogSystem55 comes first among 52 to 55, giving the order 55, 52, 53, 54 here and in
        // both later passes.
        CatalogSystem55 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490310142), null, -1);
        CatalogSystem52 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490310142), null, -1);
        CatalogSystem53 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490310142), null, -1);
        CatalogSystem54 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490310142), null, -1);
        CatalogSystem56 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490336291), null, -1);
        CatalogSystem57 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490336291), null, -1);
        CatalogSystem58 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490336291), null, -1);
        CatalogSystem59 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490336291), null, -1);
        CatalogSystem60 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331032), null, -1);
        CatalogSystem65 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331032), null, -1);
        CatalogSystem66 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331032), null, -1);
        CatalogSystem67 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490310036), null, -1);
        CatalogSystem61 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330814), null, -1);
        CatalogSystem68 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331032), null, -1);
        CatalogSystem62 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330631), null, -1);
        CatalogSystem63 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330631), null, -1);
        // CatalogSystem64 is built from an id of its own, unlike 63, which comes from the
        // thirteen-entry group; the key pass later gives the two one key id.
        CatalogSystem64 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490309976), null, -1);
        CatalogSystem69 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490336291), null, -1);
        CatalogSystem70 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330631), null, -1);
        CatalogSystem71 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330814), null, -1);
        // Adding an entry takes a readonly field and one line in this pass. To be named and keyed
        // like the others, it also needs two lines in the naming pass and one in the key pass, at
        // the same position in each.
        CatalogSystem72 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330814), null, -1);
        // CatalogSystem73 and CatalogSystem74 are created from the same string id.
        CatalogSystem73 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490309910), null, -1);
        // After this line no field is assigned again; the later passes only call methods on the
        // handles already stored.
        CatalogSystem74 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490309910), null, -1);
        // AssignName and GetGeographicPart().SetSystemName receive the same resolved string for each entry. Keep the two calls in
        // step when an entry's string changes.
        CatalogSystem03.AssignName(StringResolver.GetString(1490309844));
        // The name id is resolved a second time here instead of reusing the string passed to
        // AssignName one line above.
        CatalogSystem03.GetGeographicPart().SetSystemName(StringResolver.GetString(1490309844));
        // This pass and the key pass visit the entries in the same order as the first pass,
        // leaving out CatalogSystem02 and 16. Each handle is changed in place: readonly fixes only
        // which object a field refers to, not that object's state.
        CatalogSystem01.AssignName(StringResolver.GetString(1490309884));
        // GetGeographicPart() is called again for each statement, here and in the key pass; its
        // result is never stored in a local or a field.
        CatalogSystem01.GetGeographicPart().SetSystemName(StringResolver.GetString(1490309884));
        CatalogSystem04.AssignName(StringResolver.GetString(1490309768));
        CatalogSystem04.GetGeographicPart().SetSystemName(StringResolver.GetString(1490309768));
        CatalogSystem05.AssignName(StringResolver.GetString(1490309802));
        CatalogSystem05.GetGeographicPart().SetSystemName(StringResolver.GetString(1490309802));
        CatalogSystem06.AssignName(StringResolver.GetString(1490309813));
        CatalogSystem06.GetGeographicPart().SetSystemName(StringResolver.GetString(1490309813));
        CatalogSystem07.AssignName(StringResolver.GetString(1490309697));
        CatalogSystem07.GetGeographicPart().SetSystemName(StringResolver.GetString(1490309697));
        CatalogSystem08.AssignName(StringResolver.GetString(1490309736));
        CatalogSystem08.GetGeographicPart().SetSystemName(StringResolver.GetString(1490309736));
        CatalogSystem09.AssignName(StringResolver.GetString(1490309748));
        CatalogSystem09.GetGeographicPart().SetSystemName(StringResolver.GetString(1490309748));
        CatalogSystem10.AssignName(StringResolver.GetString(1490309635));
        CatalogSystem10.GetGeographicPart().SetSystemName(StringResolver.GetString(1490309635));
        CatalogSystem11.AssignName(StringResolver.GetString(1490309648));
        CatalogSystem11.GetGeographicPart().SetSystemName(StringResolver.GetString(1490309648));
        CatalogSystem12.AssignName(StringResolver.GetString(1490309682));
        CatalogSystem12.GetGeographicPart().SetSystemName(StringResolver.GetString(1490309682));
        CatalogSystem13.AssignName(StringResolver.GetString(1490312659));
        CatalogSystem13.GetGeographicPart().SetSystemName(StringResolver.GetString(1490312659));
        CatalogSystem14.AssignName(StringResolver.GetString(1490312692));
        CatalogSystem14.GetGeographicPart().SetSystemName(StringResolver.GetString(1490312692));
        CatalogSystem15.AssignName(StringResolver.GetString(1490312597));
        CatalogSystem15.GetGeographicPart().SetSystemName(StringResolver.GetString(1490312597));
        CatalogSystem20.AssignName(StringResolver.GetString(1490312527));
        CatalogSystem20.GetGeographicPart().SetSystemName(StringResolver.GetString(1490312527));
        CatalogSystem21.AssignName(StringResolver.GetString(1490312536));
        CatalogSystem21.GetGeographicPart().SetSystemName(StringResolver.GetString(1490312536));
        CatalogSystem22.AssignName(StringResolver.GetString(1490312545));
        CatalogSystem22.GetGeographicPart().SetSystemName(StringResolver.GetString(1490312545));
        CatalogSystem17.AssignName(StringResolver.GetString(1490312458));
        CatalogSystem17.GetGeographicPart().SetSystemName(StringResolver.GetString(1490312458));
        CatalogSystem18.AssignName(StringResolver.GetString(1490312470));
        CatalogSystem18.GetGeographicPart().SetSystemName(StringResolver.GetString(1490312470));
        CatalogSystem19.AssignName(StringResolver.GetString(1490312482));
        CatalogSystem19.GetGeographicPart().SetSystemName(StringResolver.GetString(1490312482));
        // CatalogSystem23, 24 and 25 come from one construction id and get three different name
        // ids here and three different key ids in the key pass.
        CatalogSystem23.AssignName(StringResolver.GetString(1490312398));
        CatalogSystem23.GetGeographicPart().SetSystemName(StringResolver.GetString(1490312398));
        CatalogSystem24.AssignName(StringResolver.GetString(1490329982));
        CatalogSystem24.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329982));
        CatalogSystem25.AssignName(StringResolver.GetString(1490312406));
        CatalogSystem25.GetGeographicPart().SetSystemName(StringResolver.GetString(1490312406));
        CatalogSystem26.AssignName(StringResolver.GetString(1490312446));
        CatalogSystem26.GetGeographicPart().SetSystemName(StringResolver.GetString(1490312446));
        CatalogSystem27.AssignName(StringResolver.GetString(1490312334));
        CatalogSystem27.GetGeographicPart().SetSystemName(StringResolver.GetString(1490312334));
        CatalogSystem28.AssignName(StringResolver.GetString(1490312343));
        CatalogSystem28.GetGeographicPart().SetSystemName(StringResolver.GetString(1490312343));
        CatalogSystem29.AssignName(StringResolver.GetString(1490312355));
        CatalogSystem29.GetGeographicPart().SetSystemName(StringResolver.GetString(1490312355));
        CatalogSystem30.AssignName(StringResolver.GetString(1490312267));
        CatalogSystem30.GetGeographicPart().SetSystemName(StringResolver.GetString(1490312267));
        CatalogSystem31.AssignName(StringResolver.GetString(1490312276));
        CatalogSystem31.GetGeographicPart().SetSystemName(StringResolver.GetString(1490312276));
        CatalogSystem32.AssignName(StringResolver.GetString(1490312315));
        CatalogSystem32.GetGeographicPart().SetSystemName(StringResolver.GetString(1490312315));
        CatalogSystem33.AssignName(StringResolver.GetString(1490312200));
        CatalogSystem33.GetGeographicPart().SetSystemName(StringResolver.GetString(1490312200));
        CatalogSystem34.AssignName(StringResolver.GetString(1490312213));
        CatalogSystem34.GetGeographicPart().SetSystemName(StringResolver.GetString(1490312213));
        CatalogSystem37.AssignName(StringResolver.GetString(1490312231));
        CatalogSystem37.GetGeographicPart().SetSystemName(StringResolver.GetString(1490312231));
        CatalogSystem40.AssignName(StringResolver.GetString(1490312246));
        CatalogSystem40.GetGeographicPart().SetSystemName(StringResolver.GetString(1490312246));
        CatalogSystem38.AssignName(StringResolver.GetString(1490313182));
        CatalogSystem38.GetGeographicPart().SetSystemName(StringResolver.GetString(1490313182));
        CatalogSystem39.AssignName(StringResolver.GetString(1490313192));
        CatalogSystem39.GetGeographicPart().SetSystemName(StringResolver.GetString(1490313192));
        CatalogSystem35.AssignName(StringResolver.GetString(1490313099));
        CatalogSystem35.GetGeographicPart().SetSystemName(StringResolver.GetString(1490313099));
        CatalogSystem36.AssignName(StringResolver.GetString(1490313112));
        CatalogSystem36.GetGeographicPart().SetSystemName(StringResolver.GetString(1490313112));
        CatalogSystem41.AssignName(StringResolver.GetString(1490313125));
        CatalogSystem41.GetGeographicPart().SetSystemName(StringResolver.GetString(1490313125));
        CatalogSystem43.AssignName(StringResolver.GetString(1490313035));
        CatalogSystem43.GetGeographicPart().SetSystemName(StringResolver.GetString(1490313035));
        CatalogSystem42.AssignName(StringResolver.GetString(1490313070));
        CatalogSystem42.GetGeographicPart().SetSystemName(StringResolver.GetString(1490313070));
        CatalogSystem44.AssignName(StringResolver.GetString(1490313082));
        CatalogSystem44.GetGeographicPart().SetSystemName(StringResolver.GetString(1490313082));
        CatalogSystem45.AssignName(StringResolver.GetString(1490312972));
        CatalogSystem45.GetGeographicPart().SetSystemName(StringResolver.GetString(1490312972));
        CatalogSystem46.AssignName(StringResolver.GetString(1490312982));
        CatalogSystem46.GetGeographicPart().SetSystemName(StringResolver.GetString(1490312982));
        CatalogSystem47.AssignName(StringResolver.GetString(1490313019));
        CatalogSystem47.GetGeographicPart().SetSystemName(StringResolver.GetString(1490313019));
        CatalogSystem48.AssignName(StringResolver.GetString(1490312904));
        CatalogSystem48.GetGeographicPart().SetSystemName(StringResolver.GetString(1490312904));
        CatalogSystem50.AssignName(StringResolver.GetString(1490312912));
        CatalogSystem50.GetGeographicPart().SetSystemName(StringResolver.GetString(1490312912));
        CatalogSystem51.AssignName(StringResolver.GetString(1490312945));
        CatalogSystem51.GetGeographicPart().SetSystemName(StringResolver.GetString(1490312945));
        CatalogSystem49.AssignName(StringResolver.GetString(1490312835));
        CatalogSystem49.GetGeographicPart().SetSystemName(StringResolver.GetString(1490312835));
        CatalogSystem55.AssignName(StringResolver.GetString(1490312879));
        CatalogSystem55.GetGeographicPart().SetSystemName(StringResolver.GetString(1490312879));
        CatalogSystem52.AssignName(StringResolver.GetString(1490312890));
        CatalogSystem52.GetGeographicPart().SetSystemName(StringResolver.GetString(1490312890));
        CatalogSystem53.AssignName(StringResolver.GetString(1490312774));
        CatalogSystem53.GetGeographicPart().SetSystemName(StringResolver.GetString(1490312774));
        CatalogSystem54.AssignName(StringResolver.GetString(1490312815));
        CatalogSystem54.GetGeographicPart().SetSystemName(StringResolver.GetString(1490312815));
        CatalogSystem56.AssignName(StringResolver.GetString(1490326419));
        CatalogSystem56.GetGeographicPart().SetSystemName(StringResolver.GetString(1490326419));
        CatalogSystem57.AssignName(StringResolver.GetString(1490312827));
        CatalogSystem57.GetGeographicPart().SetSystemName(StringResolver.GetString(1490312827));
        CatalogSystem58.AssignName(StringResolver.GetString(1490312731));
        CatalogSystem58.GetGeographicPart().SetSystemName(StringResolver.GetString(1490312731));
        CatalogSystem59.AssignName(StringResolver.GetString(1490326460));
        CatalogSystem59.GetGeographicPart().SetSystemName(StringResolver.GetString(1490326460));
        CatalogSystem60.AssignName(StringResolver.GetString(1490312763));
        CatalogSystem60.GetGeographicPart().SetSystemName(StringResolver.GetString(1490312763));
        CatalogSystem65.AssignName(StringResolver.GetString(1490311626));
        CatalogSystem65.GetGeographicPart().SetSystemName(StringResolver.GetString(1490311626));
        // CatalogSystem66 is built from the same three string ids as CatalogSystem05.
        CatalogSystem66.AssignName(StringResolver.GetString(1490309802));
        CatalogSystem66.GetGeographicPart().SetSystemName(StringResolver.GetString(1490309802));
        CatalogSystem67.AssignName(StringResolver.GetString(1490311637));
        CatalogSystem67.GetGeographicPart().SetSystemName(StringResolver.GetString(1490311637));
        CatalogSystem61.AssignName(StringResolver.GetString(1490311676));
        CatalogSystem61.GetGeographicPart().SetSystemName(StringResolver.GetString(1490311676));
        CatalogSystem68.AssignName(StringResolver.GetString(1490311561));
        CatalogSystem68.GetGeographicPart().SetSystemName(StringResolver.GetString(1490311561));
        CatalogSystem62.AssignName(StringResolver.GetString(1490311573));
        CatalogSystem62.GetGeographicPart().SetSystemName(StringResolver.GetString(1490311573));
        CatalogSystem63.AssignName(StringResolver.GetString(1490311587));
        CatalogSystem63.GetGeographicPart().SetSystemName(StringResolver.GetString(1490311587));
        CatalogSystem64.AssignName(StringResolver.GetString(1490311604));
        CatalogSystem64.GetGeographicPart().SetSystemName(StringResolver.GetString(1490311604));
        CatalogSystem69.AssignName(StringResolver.GetString(1490311515));
        CatalogSystem69.GetGeographicPart().SetSystemName(StringResolver.GetString(1490311515));
        CatalogSystem70.AssignName(StringResolver.GetString(1490311525));
        CatalogSystem70.GetGeographicPart().SetSystemName(StringResolver.GetString(1490311525));
        CatalogSystem71.AssignName(StringResolver.GetString(1490311540));
        CatalogSystem71.GetGeographicPart().SetSystemName(StringResolver.GetString(1490311540));
        CatalogSystem72.AssignName(StringResolver.GetString(1490311425));
        CatalogSystem72.GetGeographicPart().SetSystemName(StringResolver.GetString(1490311425));
        CatalogSystem73.AssignName(StringResolver.GetString(1490311464));
        CatalogSystem73.GetGeographicPart().SetSystemName(StringResolver.GetString(1490311464));
        CatalogSystem74.AssignName(StringResolver.GetString(1490311481));
        // This ends the naming pass: 72 entries, named with 71 distinct name ids, because 05 and
        // 66 share one.
        CatalogSystem74.GetGeographicPart().SetSystemName(StringResolver.GetString(1490311481));
        // SetKey acts on GetGeographicPart().GetGeodeticDatum(), the datum object that Transform compares with IsSameAs and
        // ShiftDatum reads. Several entries share a key id: 06/07, 18/19, 26/27, 37/40, 38/39,
        // 42/44, 45/46, 47/48, 49/51 and 63/64.
        CatalogSystem03.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490311370));
        // SetKey is the only call made on the datum, and an entry's key is set only after every
        // entry has been named.
        CatalogSystem01.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490311380));
        CatalogSystem04.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490311400));
        CatalogSystem05.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490311413));
        CatalogSystem06.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490311298));
        CatalogSystem07.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490311298));
        CatalogSystem08.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490311312));
        CatalogSystem09.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490311358));
        CatalogSystem10.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490311247));
        CatalogSystem11.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490311262));
        CatalogSystem12.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490311266));
        CatalogSystem13.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490311173));
        CatalogSystem14.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490311208));
        CatalogSystem15.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490312139));
        CatalogSystem20.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490312167));
        CatalogSystem21.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490312178));
        CatalogSystem22.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490312093));
        CatalogSystem17.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490312104));
        CatalogSystem18.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490312118));
        CatalogSystem19.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490312118));
        CatalogSystem23.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490312004));
        CatalogSystem24.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490333443));
        CatalogSystem25.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490312046));
        CatalogSystem26.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490337383));
        CatalogSystem27.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490337383));
        CatalogSystem28.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490312056));
        CatalogSystem29.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490311942));
        CatalogSystem30.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490311952));
        CatalogSystem31.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490311995));
        CatalogSystem32.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490311876));
        CatalogSystem33.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490311891));
        CatalogSystem34.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490311926));
        CatalogSystem37.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490311818));
        CatalogSystem40.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490311818));
        CatalogSystem38.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490311835));
        CatalogSystem39.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490311835));
        CatalogSystem35.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490311847));
        CatalogSystem36.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490311859));
        CatalogSystem41.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490311772));
        CatalogSystem43.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490311780));
        CatalogSystem42.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490311792));
        CatalogSystem44.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490311792));
        CatalogSystem45.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490311684));
        CatalogSystem46.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490311684));
        CatalogSystem47.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490311696));
        CatalogSystem48.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490311696));
        CatalogSystem50.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490311743));
        CatalogSystem51.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490306504));
        CatalogSystem49.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490306504));
        // Each of 55, 52, 53 and 54 gets its own key id here, although all four came from one
        // construction id.
        CatalogSystem55.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490306524));
        CatalogSystem52.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490306537));
        CatalogSystem53.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490306551));
        CatalogSystem54.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490306434));
        CatalogSystem56.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490329367));
        CatalogSystem57.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490306448));
        CatalogSystem58.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490306482));
        CatalogSystem59.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490329378));
        CatalogSystem60.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490306388));
        // CatalogSystem65 takes the same key id as CatalogSystem04, and CatalogSystem66 the same
        // as CatalogSystem05.
        CatalogSystem65.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490311400));
        CatalogSystem66.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490311413));
        CatalogSystem67.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490306405));
        CatalogSystem61.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490306318));
        CatalogSystem68.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490306333));
        CatalogSystem62.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490306347));
        CatalogSystem63.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490306363));
        CatalogSystem64.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490306363));
        // CatalogSystem69 to 74 each get a key id that no other entry uses.
        CatalogSystem69.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490306244));
        CatalogSystem70.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490306256));
        CatalogSystem71.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490306273));
        CatalogSystem72.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490306288));
        // CatalogSystem73 and 74 came from one construction id but end up with different name ids
        // and key ids.
        CatalogSystem73.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490306201));
        // This is the last statement. The catalogue now holds 74 handles built from 24 distinct
        // construction ids, 72 of them named with 71 name ids and keyed with 60 key ids. The class
        // itself keeps no list or count of the entries.
        CatalogSystem74.GetGeographicPart().GetGeodeticDatum().SetKey(StringResolver.GetString(1490306220));
    }
}
