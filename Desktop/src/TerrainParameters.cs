/// <summary>
/// Exposes 64 parameter handles; each gets a name, a label, and the same kind and detail strings.
/// </summary>
internal sealed class TerrainParameters : ReflectiveModel
{
    /// <summary>
    /// These 64 readonly fields are assigned only in the constructor, each by one CreateParameter
    /// call, and later only the objects they refer to are changed, through the parameters array, by
    /// AssignName, SetSystemName and SetDatumName.
    /// </summary>
    public readonly ResourceHandle2 Parameter01;
    public readonly ResourceHandle2 Parameter02;
    public readonly ResourceHandle2 Parameter03;
    public readonly ResourceHandle2 Parameter04;
    public readonly ResourceHandle2 Parameter05;
    public readonly ResourceHandle2 Parameter06;
    public readonly ResourceHandle2 Parameter07;
    public readonly ResourceHandle2 Parameter08;
    public readonly ResourceHandle2 Parameter09;
    public readonly ResourceHandle2 Parameter10;
    public readonly ResourceHandle2 Parameter11;
    public readonly ResourceHandle2 Parameter12;
    public readonly ResourceHandle2 Parameter13;
    public readonly ResourceHandle2 Parameter14;
    public readonly ResourceHandle2 Parameter15;
    public readonly ResourceHandle2 Parameter16;
    public readonly ResourceHandle2 Parameter17;
    public readonly ResourceHandle2 Parameter18;
    public readonly ResourceHandle2 Parameter19;
    public readonly ResourceHandle2 Parameter20;
    public readonly ResourceHandle2 Parameter21;
    public readonly ResourceHandle2 Parameter22;
    public readonly ResourceHandle2 Parameter23;
    public readonly ResourceHandle2 Parameter24;
    public readonly ResourceHandle2 Parameter25;
    public readonly ResourceHandle2 Parameter26;
    public readonly ResourceHandle2 Parameter27;
    public readonly ResourceHandle2 Parameter28;
    public readonly ResourceHandle2 Parameter29;
    public readonly ResourceHandle2 Parameter30;
    public readonly ResourceHandle2 Parameter31;
    public readonly ResourceHandle2 Parameter32;
    public readonly ResourceHandle2 Parameter33;
    public readonly ResourceHandle2 Parameter34;
    public readonly ResourceHandle2 Parameter35;
    public readonly ResourceHandle2 Parameter36;
    public readonly ResourceHandle2 Parameter37;
    public readonly ResourceHandle2 Parameter38;
    public readonly ResourceHandle2 Parameter39;
    public readonly ResourceHandle2 Parameter40;
    public readonly ResourceHandle2 Parameter41;
    public readonly ResourceHandle2 Parameter42;
    public readonly ResourceHandle2 Parameter43;
    public readonly ResourceHandle2 Parameter44;
    public readonly ResourceHandle2 Parameter45;
    public readonly ResourceHandle2 Parameter46;
    public readonly ResourceHandle2 Parameter47;
    public readonly ResourceHandle2 Parameter48;
    public readonly ResourceHandle2 Parameter49;
    public readonly ResourceHandle2 Parameter50;
    public readonly ResourceHandle2 Parameter51;
    public readonly ResourceHandle2 Parameter52;
    public readonly ResourceHandle2 Parameter53;
    public readonly ResourceHandle2 Parameter54;
    public readonly ResourceHandle2 Parameter55;
    public readonly ResourceHandle2 Parameter56;
    public readonly ResourceHandle2 Parameter57;
    public readonly ResourceHandle2 Parameter58;
    public readonly ResourceHandle2 Parameter59;
    public readonly ResourceHandle2 Parameter60;
    public readonly ResourceHandle2 Parameter61;
    public readonly ResourceHandle2 Parameter62;
    public readonly ResourceHandle2 Parameter63;
    public readonly ResourceHandle2 Parameter64;

    /// <summary>
    /// Position i labels Parameter(i+1); the array must stay exactly as long as the parameters list
    /// below, or the label loop throws or leaves handles unlabelled.
    /// </summary>
    private static readonly int[] LabelIds =
    {
        1490510583, 1490510483, 1490510415, 1490510443, 1490510343, 1490510371, 1490513375, 1490513403,
        1490513303, 1490513331, 1490513263, 1490513163, 1490513191, 1490513092, 1490513121, 1490513054,
        1490513083, 1490512984, 1490513013, 1490512914, 1490513871, 1490513900, 1490513800, 1490513828,
        1490513728, 1490513788, 1490513688, 1490513716, 1490513616, 1490513548, 1490513576, 1490513476,
        1490513504, 1490513436, 1490513464, 1490512340, 1490512368, 1490512300, 1490512200, 1490512228,
        1490512128, 1490512188, 1490512088, 1490512125, 1490512002, 1490512039, 1490511948, 1490511953,
        1490511990, 1490511900, 1490511906, 1490512840, 1490512878, 1490512884, 1490512793, 1490512830,
        1490512707, 1490512744, 1490512653, 1490512658, 1490512695, 1490512604, 1490512609, 1490512518,
    };

    /// <summary>
    /// Work proceeds in a fixed order: resolve and create all 64 handles, gather them into an array
    /// in field order, then run the label, kind and detail passes. Nothing here catches exceptions,
    /// so if any GetString, FromProj4String or setter call throws, construction stops at that point
    /// and the object is never returned.
    /// </summary>
    public TerrainParameters()
    {
        // Several name ids repeat later (Parameter43 uses the same id as Parameter02, 44 as 04,
        // and so on up to 53), so those pairs get the same name string.
        Parameter01 = CreateParameter(1490521080);
        // Each line resolves its own name id separately through CreateParameter, so changing one
        // id affects only that field, except where the same id is written on two lines.
        Parameter02 = CreateParameter(1490520928);
        Parameter03 = CreateParameter(1490520808);
        Parameter04 = CreateParameter(1490520656);
        Parameter05 = CreateParameter(1490515416);
        Parameter06 = CreateParameter(1490515264);
        Parameter07 = CreateParameter(1490515144);
        Parameter08 = CreateParameter(1490515120);
        Parameter09 = CreateParameter(1490515000);
        Parameter10 = CreateParameter(1490515872);
        Parameter11 = CreateParameter(1490515752);
        Parameter12 = CreateParameter(1490515600);
        Parameter13 = CreateParameter(1490515480);
        Parameter14 = CreateParameter(1490514305);
        Parameter15 = CreateParameter(1490514186);
        Parameter16 = CreateParameter(1490514163);
        Parameter17 = CreateParameter(1490514044);
        Parameter18 = CreateParameter(1490514917);
        Parameter19 = CreateParameter(1490514798);
        Parameter20 = CreateParameter(1490514647);
        Parameter21 = CreateParameter(1490514496);
        Parameter22 = CreateParameter(1490517449);
        Parameter23 = CreateParameter(1490517424);
        Parameter24 = CreateParameter(1490517303);
        Parameter25 = CreateParameter(1490517182);
        Parameter26 = CreateParameter(1490517029);
        Parameter27 = CreateParameter(1490517932);
        Parameter28 = CreateParameter(1490517779);
        Parameter29 = CreateParameter(1490517658);
        Parameter30 = CreateParameter(1490517505);
        Parameter31 = CreateParameter(1490516360);
        Parameter32 = CreateParameter(1490516238);
        Parameter33 = CreateParameter(1490516212);
        Parameter34 = CreateParameter(1490516090);
        Parameter35 = CreateParameter(1490516960);
        Parameter36 = CreateParameter(1490516838);
        Parameter37 = CreateParameter(1490516716);
        Parameter38 = CreateParameter(1490516562);
        Parameter39 = CreateParameter(1490511320);
        Parameter40 = CreateParameter(1490511198);
        Parameter41 = CreateParameter(1490511044);
        Parameter42 = CreateParameter(1490510922);
        // From here to Parameter53 the name ids copy earlier lines: 43 copies 02, 44 copies 04, 45
        // copies 06, 46 copies 08, 47 copies 10, 48 copies 12, 49 copies 13, 50 copies 15, 51
        // copies 17, 52 copies 19 and 53 copies 21. Changing one id of a pair does not change the
        // other.
        Parameter43 = CreateParameter(1490520928);
        Parameter44 = CreateParameter(1490520656);
        Parameter45 = CreateParameter(1490515264);
        Parameter46 = CreateParameter(1490515120);
        Parameter47 = CreateParameter(1490515872);
        Parameter48 = CreateParameter(1490515600);
        Parameter49 = CreateParameter(1490515480);
        Parameter50 = CreateParameter(1490514186);
        Parameter51 = CreateParameter(1490514044);
        Parameter52 = CreateParameter(1490514798);
        Parameter53 = CreateParameter(1490514496);
        Parameter54 = CreateParameter(1490510896);
        Parameter55 = CreateParameter(1490511799);
        Parameter56 = CreateParameter(1490511678);
        Parameter57 = CreateParameter(1490511525);
        Parameter58 = CreateParameter(1490511404);
        Parameter59 = CreateParameter(1490510227);
        Parameter60 = CreateParameter(1490510105);
        Parameter61 = CreateParameter(1490509983);
        Parameter62 = CreateParameter(1490509829);
        Parameter63 = CreateParameter(1490510731);
        // Parameter54 through Parameter64 return to ids not used above, so only the eleven fields
        // Parameter43 to Parameter53 repeat an earlier name id.
        Parameter64 = CreateParameter(1490510705);

        // Order here must match LabelIds, since labels are matched by index.
        ResourceHandle2[] parameters =
        {
            Parameter01, Parameter02, Parameter03, Parameter04, Parameter05, Parameter06, Parameter07, Parameter08,
            Parameter09, Parameter10, Parameter11, Parameter12, Parameter13, Parameter14, Parameter15, Parameter16,
            Parameter17, Parameter18, Parameter19, Parameter20, Parameter21, Parameter22, Parameter23, Parameter24,
            Parameter25, Parameter26, Parameter27, Parameter28, Parameter29, Parameter30, Parameter31, Parameter32,
            Parameter33, Parameter34, Parameter35, Parameter36, Parameter37, Parameter38, Parameter39, Parameter40,
            Parameter41, Parameter42, Parameter43, Parameter44, Parameter45, Parameter46, Parameter47, Parameter48,
            Parameter49, Parameter50, Parameter51, Parameter52, Parameter53, Parameter54, Parameter55, Parameter56,
            Parameter57, Parameter58, Parameter59, Parameter60, Parameter61, Parameter62, Parameter63, Parameter64,
        };

        // Labels go on first for every handle, then the kind, then the detail, each in its own
        // pass.
        for (int i = 0; i < parameters.Length; i++)
        {
            // Labels come from LabelIds by position, not by name id, so handles with the same name
            // can still get different labels. For example, at i = 1 Parameter02 takes 1490510483,
            // while at i = 42 Parameter43 takes 1490512088, even though both were created from
            // 1490520928. The loop bound is parameters.Length, so a shorter LabelIds throws
            // IndexOutOfRangeException partway through the pass, after the earlier handles already
            // have their labels.
            parameters[i].AssignName(StringResolver.GetString(LabelIds[i]));
        }

        // This pass does not index any array, so its length always matches the handles. GetString
        // is called again for every handle with the one fixed kind id, 64 calls in all, rather
        // than being resolved once before the loop.
        foreach (ResourceHandle2 parameter in parameters)
        {
            // Every terrain parameter gets the same kind string, unlike post-processing where it
            // varies per input.
            parameter.GetGeographicPart().SetSystemName(StringResolver.GetString(1490326271));
        }

        // The detail pass starts only after the kind pass has finished for every handle. So when
        // any handle's datum name is set, all 64 handles already have their system name.
        foreach (ResourceHandle2 parameter in parameters)
        {
            // Each call walks from the handle to its geographic part and then to its geodetic
            // datum before setting the name, so the detail string is stored on that datum. Every
            // handle receives the string resolved from 1490329175.
            parameter.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490329175));
        }
    }

    /// <summary>
    /// Passes null and -1 for the other two arguments of FromProj4String, the same as CreateInput.
    /// </summary>
    private static ResourceHandle2 CreateParameter(int nameId)
    {
        // Only the resolved string reaches FromProj4String; the numeric id is not kept anywhere.
        // This means the repeated name ids above give each pair the same input string, but each
        // pair still comes from two separate calls here.
        return ResourceHandle2.FromProj4String(StringResolver.GetString(nameId), null, -1);
    }
}
