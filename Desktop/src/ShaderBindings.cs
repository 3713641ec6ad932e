/*
 * Creates and configures twenty-five handles once, when the object is built, and exposes them as
 * public readonly fields. Each handle is made from a resolved string by FromProj4String. It then
 * gets a resolved name, a system name on its geographic part, and a datum name on that part's
 * datum. All strings come from StringResolver by numeric id. No two slots share a creation or name
 * id, while system and datum ids are shared by group. The class has no other members, so all its
 * work happens during construction.
 */
using Vortice.Mathematics;

/// <summary>
/// Holds 25 readonly handles, all built and configured in the constructor.
/// </summary>
internal sealed class ShaderBindings : ReflectiveModel
{
    /// <summary>
    /// Each field is assigned exactly once, in the constructor's creation pass. The field number,
    /// not the line order there, decides which group's system and datum ids the slot receives.
    /// </summary>
    public readonly ResourceHandle2 ParameterSlot01;
    public readonly ResourceHandle2 ParameterSlot02;
    public readonly ResourceHandle2 ParameterSlot03;
    public readonly ResourceHandle2 ParameterSlot04;
    public readonly ResourceHandle2 ParameterSlot05;
    public readonly ResourceHandle2 ParameterSlot06;
    /// <summary>
    /// First slot of the 07–09 group, whose system and datum ids differ from those of the 01–06
    /// group.
    /// </summary>
    public readonly ResourceHandle2 ParameterSlot07;
    public readonly ResourceHandle2 ParameterSlot08;
    public readonly ResourceHandle2 ParameterSlot09;
    public readonly ResourceHandle2 ParameterSlot10;
    public readonly ResourceHandle2 ParameterSlot11;
    public readonly ResourceHandle2 ParameterSlot12;
    public readonly ResourceHandle2 ParameterSlot13;
    public readonly ResourceHandle2 ParameterSlot14;
    public readonly ResourceHandle2 ParameterSlot15;
    public readonly ResourceHandle2 ParameterSlot16;
    public readonly ResourceHandle2 ParameterSlot17;
    public readonly ResourceHandle2 ParameterSlot18;
    public readonly ResourceHandle2 ParameterSlot19;
    public readonly ResourceHandle2 ParameterSlot20;
    public readonly ResourceHandle2 ParameterSlot21;
    public readonly ResourceHandle2 ParameterSlot22;
    public readonly ResourceHandle2 ParameterSlot23;
    public readonly ResourceHandle2 ParameterSlot24;
    /// <summary>
    /// Slot 25 is the last field and the last slot handled in every pass, so the constructor's
    /// final line configures it.
    /// </summary>
    public readonly ResourceHandle2 ParameterSlot25;

    /// <summary>
    /// The fields are readonly, so every setup step has to happen here. Each slot goes through four
    /// passes in this order: creation with FromProj4String, then AssignName, then GetGeographicPart().SetSystemName, then GetGeographicPart().GetGeodeticDatum().SetDatumName.
    /// Every slot is created before any slot is configured.
    /// </summary>
    public ShaderBindings()
    {
        // Every creation passes the resolved string with null and -1; the id is the only argument
        // that changes, and none of the twenty-five creation ids repeats.
        this.ParameterSlot01 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490420716), null, -1);
        this.ParameterSlot02 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490420500), null, -1);
        // Slots are handled out of numeric order (04 and 05 before 03, 17 and 18 before 16). The
        // same order repeats in every pass, so a new slot needs a line in each of the four passes.
        this.ParameterSlot04 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490420315), null, -1);
        // Slot 05 is created before slot 03, so at this point slot 03 is still unassigned; each
        // later pass keeps this order and only touches slots assigned above.
        this.ParameterSlot05 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490423174), null, -1);
        // Slot 03 is created here, between 05 and 06, yet by its number it belongs to the 01–06
        // group.
        this.ParameterSlot03 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490423089), null, -1);
        this.ParameterSlot06 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490422908), null, -1);
        this.ParameterSlot07 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490423719), null, -1);
        this.ParameterSlot08 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490423606), null, -1);
        this.ParameterSlot09 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490423431), null, -1);
        this.ParameterSlot10 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490423384), null, -1);
        this.ParameterSlot11 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490422265), null, -1);
        this.ParameterSlot12 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490422046), null, -1);
        this.ParameterSlot13 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490421998), null, -1);
        this.ParameterSlot14 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490421950), null, -1);
        this.ParameterSlot15 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490421774), null, -1);
        // Slots 17, 18 and 16 all fall in the 15–25 group, so their swapped order changes only the
        // call order, not which ids they get.
        this.ParameterSlot17 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490422678), null, -1);
        this.ParameterSlot18 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490422562), null, -1);
        this.ParameterSlot16 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490422350), null, -1);
        this.ParameterSlot19 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490154970), null, -1);
        this.ParameterSlot20 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490154854), null, -1);
        this.ParameterSlot21 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490154806), null, -1);
        this.ParameterSlot22 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490154630), null, -1);
        this.ParameterSlot23 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490154582), null, -1);
        this.ParameterSlot24 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490154534), null, -1);
        // Creation ends with slot 25. Every field now holds a handle, which the naming pass below
        // needs because it calls AssignName on each one.
        this.ParameterSlot25 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490155510), null, -1);
        // Naming pass: each slot gets its own name id, all twenty-five distinct, in the same
        // listed order as the creation pass.
        this.ParameterSlot01.AssignName(StringResolver.GetString(1490155334));
        this.ParameterSlot02.AssignName(StringResolver.GetString(1490155364));
        this.ParameterSlot04.AssignName(StringResolver.GetString(1490155266));
        this.ParameterSlot05.AssignName(StringResolver.GetString(1490155326));
        this.ParameterSlot03.AssignName(StringResolver.GetString(1490155226));
        this.ParameterSlot06.AssignName(StringResolver.GetString(1490155254));
        this.ParameterSlot07.AssignName(StringResolver.GetString(1490155155));
        this.ParameterSlot08.AssignName(StringResolver.GetString(1490155087));
        this.ParameterSlot09.AssignName(StringResolver.GetString(1490155117));
        this.ParameterSlot10.AssignName(StringResolver.GetString(1490155019));
        this.ParameterSlot11.AssignName(StringResolver.GetString(1490155049));
        this.ParameterSlot12.AssignName(StringResolver.GetString(1490153925));
        this.ParameterSlot13.AssignName(StringResolver.GetString(1490153955));
        this.ParameterSlot14.AssignName(StringResolver.GetString(1490153857));
        this.ParameterSlot15.AssignName(StringResolver.GetString(1490153919));
        this.ParameterSlot17.AssignName(StringResolver.GetString(1490153821));
        this.ParameterSlot18.AssignName(StringResolver.GetString(1490153849));
        this.ParameterSlot16.AssignName(StringResolver.GetString(1490153749));
        this.ParameterSlot19.AssignName(StringResolver.GetString(1490153777));
        this.ParameterSlot20.AssignName(StringResolver.GetString(1490153710));
        this.ParameterSlot21.AssignName(StringResolver.GetString(1490153612));
        this.ParameterSlot22.AssignName(StringResolver.GetString(1490153642));
        this.ParameterSlot23.AssignName(StringResolver.GetString(1490153544));
        this.ParameterSlot24.AssignName(StringResolver.GetString(1490153574));
        // Last name assignment; after it every slot is named before any geographic part is
        // touched.
        this.ParameterSlot25.AssignName(StringResolver.GetString(1490153476));
        // The slots share arguments in groups here: 01 to 06, 07 to 09, 10 to 14, and 15 to 25.
        // Each group gets one value.
        this.ParameterSlot01.GetGeographicPart().SetSystemName(StringResolver.GetString(1490325813));
        this.ParameterSlot02.GetGeographicPart().SetSystemName(StringResolver.GetString(1490325813));
        this.ParameterSlot04.GetGeographicPart().SetSystemName(StringResolver.GetString(1490325813));
        this.ParameterSlot05.GetGeographicPart().SetSystemName(StringResolver.GetString(1490325813));
        this.ParameterSlot03.GetGeographicPart().SetSystemName(StringResolver.GetString(1490325813));
        this.ParameterSlot06.GetGeographicPart().SetSystemName(StringResolver.GetString(1490325813));
        // Group 07–09, three slots, takes 1490325724; the datum pass below pairs it with
        // 1490328593.
        this.ParameterSlot07.GetGeographicPart().SetSystemName(StringResolver.GetString(1490325724));
        this.ParameterSlot08.GetGeographicPart().SetSystemName(StringResolver.GetString(1490325724));
        this.ParameterSlot09.GetGeographicPart().SetSystemName(StringResolver.GetString(1490325724));
        // Group 10–14 takes 1490325731, paired with datum id 1490328634 in the next pass.
        this.ParameterSlot10.GetGeographicPart().SetSystemName(StringResolver.GetString(1490325731));
        this.ParameterSlot11.GetGeographicPart().SetSystemName(StringResolver.GetString(1490325731));
        this.ParameterSlot12.GetGeographicPart().SetSystemName(StringResolver.GetString(1490325731));
        this.ParameterSlot13.GetGeographicPart().SetSystemName(StringResolver.GetString(1490325731));
        this.ParameterSlot14.GetGeographicPart().SetSystemName(StringResolver.GetString(1490325731));
        // Group 15–25, the largest at eleven slots, takes 1490325642, paired with datum id
        // 1490329539. In listing order its members are 15, 17, 18, 16, then 19 to 25.
        this.ParameterSlot15.GetGeographicPart().SetSystemName(StringResolver.GetString(1490325642));
        this.ParameterSlot17.GetGeographicPart().SetSystemName(StringResolver.GetString(1490325642));
        this.ParameterSlot18.GetGeographicPart().SetSystemName(StringResolver.GetString(1490325642));
        this.ParameterSlot16.GetGeographicPart().SetSystemName(StringResolver.GetString(1490325642));
        this.ParameterSlot19.GetGeographicPart().SetSystemName(StringResolver.GetString(1490325642));
        this.ParameterSlot20.GetGeographicPart().SetSystemName(StringResolver.GetString(1490325642));
        this.ParameterSlot21.GetGeographicPart().SetSystemName(StringResolver.GetString(1490325642));
        this.ParameterSlot22.GetGeographicPart().SetSystemName(StringResolver.GetString(1490325642));
        this.ParameterSlot23.GetGeographicPart().SetSystemName(StringResolver.GetString(1490325642));
        this.ParameterSlot24.GetGeographicPart().SetSystemName(StringResolver.GetString(1490325642));
        // Ends the system-name pass; all twenty-five geographic parts now carry one of four ids.
        this.ParameterSlot25.GetGeographicPart().SetSystemName(StringResolver.GetString(1490325642));
        // Uses the same grouping as the previous pass (01 to 06, 07 to 09, 10 to 14, 15 to 25).
        // Moving a slot to another group means changing it in both passes.
        this.ParameterSlot01.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490328584));
        this.ParameterSlot02.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490328584));
        this.ParameterSlot04.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490328584));
        this.ParameterSlot05.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490328584));
        this.ParameterSlot03.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490328584));
        this.ParameterSlot06.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490328584));
        // Group 07–09 takes 1490328593. For example, slot 08 ends with name 1490155087, system
        // 1490325724 and this datum id.
        this.ParameterSlot07.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490328593));
        this.ParameterSlot08.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490328593));
        this.ParameterSlot09.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490328593));
        // Group 10–14 takes 1490328634, so slots 10 to 14 differ from one another only in their
        // creation and name ids.
        this.ParameterSlot10.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490328634));
        this.ParameterSlot11.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490328634));
        this.ParameterSlot12.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490328634));
        this.ParameterSlot13.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490328634));
        this.ParameterSlot14.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490328634));
        // Group 15–25 takes 1490329539 for all eleven of its slots.
        this.ParameterSlot15.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490329539));
        this.ParameterSlot17.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490329539));
        this.ParameterSlot18.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490329539));
        this.ParameterSlot16.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490329539));
        this.ParameterSlot19.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490329539));
        this.ParameterSlot20.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490329539));
        this.ParameterSlot21.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490329539));
        this.ParameterSlot22.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490329539));
        this.ParameterSlot23.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490329539));
        this.ParameterSlot24.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490329539));
        // Final step: slot 25 gets its datum, and with that every slot has finished all four
        // passes before the constructor returns.
        this.ParameterSlot25.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490329539));
    }
}
