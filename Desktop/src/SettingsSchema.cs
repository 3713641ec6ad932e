/// <summary>
/// Builds seventeen setting nodes; the resource ids for some names and labels repeat across nodes.
/// </summary>
internal sealed class SettingsSchema : ReflectiveModel
{
    /// <summary>
    /// Public readonly, so each node can be assigned only in the constructor below; all seventeen
    /// are set there, and callers can read the handles but not replace them.
    /// </summary>
    public readonly ResourceHandle2
        SettingNode1,
        SettingNode2,
        SettingNode3,
        SettingNode4,
        SettingNode5,
        SettingNode6,
        SettingNode7,
        SettingNode8,
        SettingNode9,
        SettingNode10,
        SettingNode11,
        SettingNode12,
        SettingNode13,
        SettingNode14,
        SettingNode15,
        SettingNode16,
        SettingNode17;
    /// <summary>
    /// Runs four passes over all seventeen nodes in a fixed order: create every node with
    /// FromProj4String, assign names, set the system name on each node's geographic part, then set
    /// the datum name on that part's datum. Every node is created before any later pass calls a
    /// method on its stored handle. Because the fields are readonly, the assignments could not be
    /// moved into another method.
    /// </summary>
    public SettingsSchema()
    {
        // Every creation passes null and -1 as the last two arguments; only the resolved string
        // differs from node to node.
        SettingNode1 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490136147), null, -1);
        SettingNode2 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490136116), null, -1);
        SettingNode3 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490136981), null, -1);
        SettingNode4 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490136950), null, -1);
        SettingNode5 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490136790), null, -1);
        SettingNode6 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490136758), null, -1);
        // Node 7 is created from the same id as node 6 (1490136758), so both start from the same
        // string. The later passes tell them apart: node 6 gets name 1490135553, system 1490332512
        // and datum 1490332407, and node 7 gets name 1490130381, system 1490332503 and datum
        // 1490332396.
        SettingNode7 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490136758), null, -1);
        SettingNode8 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490136657), null, -1);
        SettingNode9 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490136625), null, -1);
        SettingNode10 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490135441), null, -1);
        SettingNode11 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490135409), null, -1);
        SettingNode12 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490135248), null, -1);
        SettingNode13 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490135119), null, -1);
        SettingNode14 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490135099), null, -1);
        SettingNode15 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490135974), null, -1);
        SettingNode16 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490135891), null, -1);
        // Node 17 reuses node 15's creation id 1490135974, and unlike nodes 6 and 7 these two also
        // share their system and datum ids, so the name pass (1490130125 versus 1490130068) is the
        // only place their setup differs.
        SettingNode17 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490135974), null, -1);

        // Naming pass: all seventeen name ids are distinct, including those for nodes 6 and 7 and
        // for nodes 15 and 17, whose creation ids coincide.
        SettingNode1.AssignName(StringResolver.GetString(1490135789));
        SettingNode2.AssignName(StringResolver.GetString(1490135686));
        SettingNode3.AssignName(StringResolver.GetString(1490135724));
        SettingNode4.AssignName(StringResolver.GetString(1490135646));
        SettingNode5.AssignName(StringResolver.GetString(1490135648));
        SettingNode6.AssignName(StringResolver.GetString(1490135553));
        SettingNode7.AssignName(StringResolver.GetString(1490130381));
        SettingNode8.AssignName(StringResolver.GetString(1490130425));
        SettingNode9.AssignName(StringResolver.GetString(1490130322));
        SettingNode10.AssignName(StringResolver.GetString(1490130360));
        SettingNode11.AssignName(StringResolver.GetString(1490130282));
        SettingNode12.AssignName(StringResolver.GetString(1490130188));
        SettingNode13.AssignName(StringResolver.GetString(1490130221));
        SettingNode14.AssignName(StringResolver.GetString(1490130237));
        SettingNode15.AssignName(StringResolver.GetString(1490130125));
        SettingNode16.AssignName(StringResolver.GetString(1490130144));
        SettingNode17.AssignName(StringResolver.GetString(1490130068));

        // System-name pass: fifteen nodes get id 1490295676, and only nodes 6 and 7 differ. Each
        // line calls GetGeographicPart again rather than reusing an earlier result.
        SettingNode1.GetGeographicPart().SetSystemName(StringResolver.GetString(1490295676));
        SettingNode2.GetGeographicPart().SetSystemName(StringResolver.GetString(1490295676));
        SettingNode3.GetGeographicPart().SetSystemName(StringResolver.GetString(1490295676));
        SettingNode4.GetGeographicPart().SetSystemName(StringResolver.GetString(1490295676));
        SettingNode5.GetGeographicPart().SetSystemName(StringResolver.GetString(1490295676));
        // Nodes 6 and 7 take 1490332512 and 1490332503 here, and their datum ids below also depart
        // from the shared one, so a change to either node's setup usually touches both passes.
        SettingNode6.GetGeographicPart().SetSystemName(StringResolver.GetString(1490332512));
        SettingNode7.GetGeographicPart().SetSystemName(StringResolver.GetString(1490332503));
        SettingNode8.GetGeographicPart().SetSystemName(StringResolver.GetString(1490295676));
        SettingNode9.GetGeographicPart().SetSystemName(StringResolver.GetString(1490295676));
        SettingNode10.GetGeographicPart().SetSystemName(StringResolver.GetString(1490295676));
        SettingNode11.GetGeographicPart().SetSystemName(StringResolver.GetString(1490295676));
        SettingNode12.GetGeographicPart().SetSystemName(StringResolver.GetString(1490295676));
        SettingNode13.GetGeographicPart().SetSystemName(StringResolver.GetString(1490295676));
        SettingNode14.GetGeographicPart().SetSystemName(StringResolver.GetString(1490295676));
        SettingNode15.GetGeographicPart().SetSystemName(StringResolver.GetString(1490295676));
        SettingNode16.GetGeographicPart().SetSystemName(StringResolver.GetString(1490295676));
        SettingNode17.GetGeographicPart().SetSystemName(StringResolver.GetString(1490295676));

        // Datum pass: reaches each datum through the geographic part. Every node except 6 and 7
        // shares id 1490337368, the same split as in the system-name pass.
        SettingNode1.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337368));
        SettingNode2.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337368));
        SettingNode3.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337368));
        SettingNode4.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337368));
        SettingNode5.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337368));
        // Node 6 gets 1490332407 and node 7 gets 1490332396, the only datum ids here that are not
        // 1490337368.
        SettingNode6.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490332407));
        SettingNode7.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490332396));
        SettingNode8.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337368));
        SettingNode9.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337368));
        SettingNode10.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337368));
        SettingNode11.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337368));
        SettingNode12.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337368));
        SettingNode13.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337368));
        SettingNode14.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337368));
        SettingNode15.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337368));
        SettingNode16.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337368));
        // Last step of construction: after this line every node has its creation string, name,
        // system name and datum name, and the constructor returns.
        SettingNode17.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337368));
    }
}
