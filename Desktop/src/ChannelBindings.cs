/// <summary>
/// Holds seven channel handles, each created and configured entirely inside the constructor; the
/// fields are readonly, so no handle can be swapped later, though the objects they point to are
/// changed through setters during construction.
/// </summary>
internal sealed class ChannelBindings : ReflectiveModel
{
    public readonly ResourceHandle2 MainChannel;
    public readonly ResourceHandle2 AuxChannel;
    public readonly ResourceHandle2 DepthChannel;
    public readonly ResourceHandle2 NormalChannel;
    public readonly ResourceHandle2 ColorChannel;
    public readonly ResourceHandle2 GlowChannel;
    public readonly ResourceHandle2 MaskChannel;

    /// <summary>
    /// Main and Aux are built empty and then named; the other five come from FromProj4String with null and -1.
    /// </summary>
    public ChannelBindings()
    {
        // The string is parsed into an already constructed handle rather than through the static
        // factory used for Depth through Mask, so no extra null and -1 arguments are passed here.
        MainChannel = new ResourceHandle2();
        MainChannel.ParseProj4String(StringResolver.GetString(1490290981));
        AuxChannel = new ResourceHandle2();
        AuxChannel.ParseProj4String(StringResolver.GetString(1490291593));
        // Each text is looked up by a numeric id at run time; the five factory calls differ only
        // in that id.
        DepthChannel = ResourceHandle2.FromProj4String(StringResolver.GetString(1490291308), null, -1);
        NormalChannel = ResourceHandle2.FromProj4String(StringResolver.GetString(1490548173), null, -1);
        ColorChannel = ResourceHandle2.FromProj4String(StringResolver.GetString(1490548155), null, -1);
        GlowChannel = ResourceHandle2.FromProj4String(StringResolver.GetString(1490547990), null, -1);
        MaskChannel = ResourceHandle2.FromProj4String(StringResolver.GetString(1490547954), null, -1);

        // MainChannel gets no AssignName call, unlike the other six.
        AuxChannel.AssignName(StringResolver.GetString(1490547821));
        // Each channel gets its own name id here, unlike the blocks below, where ids repeat within
        // a group.
        DepthChannel.AssignName(StringResolver.GetString(1490547824));
        NormalChannel.AssignName(StringResolver.GetString(1490547739));
        ColorChannel.AssignName(StringResolver.GetString(1490547751));
        GlowChannel.AssignName(StringResolver.GetString(1490548674));
        MaskChannel.AssignName(StringResolver.GetString(1490548707));

        // The channels share settings in three groups: Main with Aux, Depth with Normal, and
        // Color, Glow and Mask. A new channel must match its group in both blocks.
        MainChannel.GetGeographicPart().SetSystemName(StringResolver.GetString(1490296172));
        AuxChannel.GetGeographicPart().SetSystemName(StringResolver.GetString(1490296172));
        // Example: Depth and Normal both receive id 1490312470 here and 1490312118 for the datum,
        // so changing one id without the other splits that group.
        DepthChannel.GetGeographicPart().SetSystemName(StringResolver.GetString(1490312470));
        NormalChannel.GetGeographicPart().SetSystemName(StringResolver.GetString(1490312470));
        ColorChannel.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329982));
        GlowChannel.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329982));
        MaskChannel.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329982));

        // The datum name is set on the object reached through each channel's geographic part,
        // after that channel's system name has been set; each of the three groups reuses a single
        // datum id.
        MainChannel.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490296363));
        AuxChannel.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490296363));
        DepthChannel.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490312118));
        NormalChannel.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490312118));
        ColorChannel.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490333443));
        GlowChannel.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490333443));
        MaskChannel.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490333443));
    }
}
