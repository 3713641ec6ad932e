/// <summary>
/// Builds fifteen resource handles from strings looked up by numeric id. It then names each handle
/// and sets the system and datum names of its geographic part from three parallel id tables. Every
/// handle exists before any naming loop runs, and each loop pairs handle i with entry i of its
/// table.
/// </summary>
internal sealed class PostProcessParameters : ReflectiveModel
{
    public readonly ResourceHandle2 Input01;
    public readonly ResourceHandle2 Input02;
    public readonly ResourceHandle2 Input03;
    public readonly ResourceHandle2 Input04;
    public readonly ResourceHandle2 Input05;
    public readonly ResourceHandle2 Input06;
    public readonly ResourceHandle2 Input07;
    public readonly ResourceHandle2 Input08;
    public readonly ResourceHandle2 Input09;
    public readonly ResourceHandle2 Input10;
    public readonly ResourceHandle2 Input11;
    public readonly ResourceHandle2 Input12;
    public readonly ResourceHandle2 Input13;
    public readonly ResourceHandle2 Input14;
    public readonly ResourceHandle2 Input15;

    /// <summary>
    /// Each of the three id tables must keep exactly fifteen entries in step with the inputs array;
    /// a shorter table makes its loop throw IndexOutOfRangeException.
    /// </summary>
    private static readonly int[] LabelIds =
    {
        1490538673, 1490538579, 1490538609, 1490538543, 1490539469,
        1490539499, 1490539401, 1490539431, 1490539334, 1490539370,
        1490539278, 1490539327, 1490539216, 1490539137, 1490539173,
    };

    /// <summary>
    /// Repeated ids give several inputs the same system name; entries 1 to 7 share one id, so
    /// Input02 through Input08 all get the same string.
    /// </summary>
    private static readonly int[] KindIds =
    {
        1490309844, 1490329982, 1490329982, 1490329982, 1490329982,
        1490329982, 1490329982, 1490329982, 1490327155, 1490327155,
        1490312731, 1490312731, 1490312731, 1490330169, 1490330169,
    };

    /// <summary>
    /// Grouped exactly like KindIds, so inputs that share a system name also share a datum name:
    /// indices 1–7, 8–9, 10–12 and 13–14 each form one group.
    /// </summary>
    private static readonly int[] DetailIds =
    {
        1490311370, 1490333443, 1490333443, 1490333443, 1490333443,
        1490333443, 1490333443, 1490333443, 1490328935, 1490328935,
        1490306482, 1490306482, 1490306482, 1490331743, 1490331743,
    };

    public PostProcessParameters()
    {
        Input01 = CreateInput(1490539920);
        Input02 = CreateInput(1490539787);
        Input03 = CreateInput(1490539750);
        Input04 = CreateInput(1490539585);
        Input05 = CreateInput(1490539580);
        Input06 = CreateInput(1490540439);
        Input07 = CreateInput(1490540402);
        Input08 = CreateInput(1490540269);
        Input09 = CreateInput(1490542902);
        Input10 = CreateInput(1490542767);
        Input11 = CreateInput(1490540105);
        Input12 = CreateInput(1490540069);
        Input13 = CreateInput(1490538880);
        Input14 = CreateInput(1490538875);
        Input15 = CreateInput(1490538710);

        // Lists the fields in declaration order so that index i lines up with entry i of every id
        // table.
        ResourceHandle2[] inputs =
        {
            Input01, Input02, Input03, Input04, Input05,
            Input06, Input07, Input08, Input09, Input10,
            Input11, Input12, Input13, Input14, Input15,
        };

        for (int i = 0; i < inputs.Length; i++)
        {
            inputs[i].AssignName(StringResolver.GetString(LabelIds[i]));
        }

        for (int i = 0; i < inputs.Length; i++)
        {
            // Names the geographic part returned by the handle; the next loop goes one level
            // deeper, onto that part's geodetic datum.
            inputs[i].GetGeographicPart().SetSystemName(StringResolver.GetString(KindIds[i]));
        }

        for (int i = 0; i < inputs.Length; i++)
        {
            inputs[i].GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(DetailIds[i]));
        }
    }

    private static ResourceHandle2 CreateInput(int nameId)
    {
        // Each input comes from passing a resolved string to FromProj4String, with the same null
        // and -1 arguments for all fifteen.
        return ResourceHandle2.FromProj4String(StringResolver.GetString(nameId), null, -1);
    }
}
