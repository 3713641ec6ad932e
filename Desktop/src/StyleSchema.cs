/// <summary>
/// Creates seven ResourceHandle2 entries from resolved strings and then configures each one in
/// three further passes: a name, a system name on its geographic part, and a datum name on that
/// part's geodetic datum. Every pass calls into the handles created in the first block, so creation
/// has to come first. The readonly fields are assigned only in this constructor.
/// </summary>
internal sealed class StyleSchema : ReflectiveModel
{
    /// <summary>
    /// Each field holds its own handle. Because the last two passes give all seven handles the same
    /// strings, only the creation strings and the AssignName strings distinguish them.
    /// </summary>
    public readonly ResourceHandle2 TitleProperty;
    public readonly ResourceHandle2 SubtitleProperty;
    public readonly ResourceHandle2 ValueProperty;
    public readonly ResourceHandle2 UnitProperty;
    public readonly ResourceHandle2 ColorProperty;
    public readonly ResourceHandle2 WidthProperty;
    public readonly ResourceHandle2 HeightProperty;

    public StyleSchema()
    {
        // Every handle comes from FromProj4String with null and -1 as its other two arguments;
        // only the resolved string differs.
        TitleProperty = ResourceHandle2.FromProj4String(StringResolver.GetString(1490292089), null, -1);
        SubtitleProperty = ResourceHandle2.FromProj4String(StringResolver.GetString(1490291942), null, -1);
        ValueProperty = ResourceHandle2.FromProj4String(StringResolver.GetString(1490291795), null, -1);
        UnitProperty = ResourceHandle2.FromProj4String(StringResolver.GetString(1490292673), null, -1);
        ColorProperty = ResourceHandle2.FromProj4String(StringResolver.GetString(1490292558), null, -1);
        WidthProperty = ResourceHandle2.FromProj4String(StringResolver.GetString(1490292537), null, -1);
        HeightProperty = ResourceHandle2.FromProj4String(StringResolver.GetString(1490292391), null, -1);

        // A second resolved string is then assigned to each entry through AssignName.
        TitleProperty.AssignName(StringResolver.GetString(1490292242));
        // Unlike the two later passes, this pass gives each handle a different resolved string.
        SubtitleProperty.AssignName(StringResolver.GetString(1490291151));
        ValueProperty.AssignName(StringResolver.GetString(1490291174));
        UnitProperty.AssignName(StringResolver.GetString(1490291075));
        ColorProperty.AssignName(StringResolver.GetString(1490291130));
        WidthProperty.AssignName(StringResolver.GetString(1490291025));
        HeightProperty.AssignName(StringResolver.GetString(1490290958));

        // All seven entries get the same string through SetSystemName on GetGeographicPart, so they are configured
        // uniformly.
        TitleProperty.GetGeographicPart().SetSystemName(StringResolver.GetString(1490295676));
        SubtitleProperty.GetGeographicPart().SetSystemName(StringResolver.GetString(1490295676));
        ValueProperty.GetGeographicPart().SetSystemName(StringResolver.GetString(1490295676));
        UnitProperty.GetGeographicPart().SetSystemName(StringResolver.GetString(1490295676));
        ColorProperty.GetGeographicPart().SetSystemName(StringResolver.GetString(1490295676));
        WidthProperty.GetGeographicPart().SetSystemName(StringResolver.GetString(1490295676));
        HeightProperty.GetGeographicPart().SetSystemName(StringResolver.GetString(1490295676));

        // Likewise each entry receives one shared string through GetGeodeticDatum and SetDatumName; keep these lists in
        // step when adding a property.
        TitleProperty.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337368));
        SubtitleProperty.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337368));
        ValueProperty.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337368));
        UnitProperty.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337368));
        ColorProperty.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337368));
        WidthProperty.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337368));
        HeightProperty.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337368));
    }
}

/// <summary>
/// Creates two handles the same way StyleSchema does, but does not run the name, system or datum
/// passes on them.
/// </summary>
internal sealed class LabelSchema : ReflectiveModel
{
    public readonly ResourceHandle2 PrimaryProperty;
    public readonly ResourceHandle2 SecondaryProperty;

    public LabelSchema()
    {
        // Uses the same FromProj4String call shape, with null and -1 and a different resolved
        // string for each handle.
        PrimaryProperty = ResourceHandle2.FromProj4String(StringResolver.GetString(1490130560), null, -1);
        SecondaryProperty = ResourceHandle2.FromProj4String(StringResolver.GetString(1490130472), null, -1);
    }
}
