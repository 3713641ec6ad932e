/// <summary>Catalog of data columns, each with a name, a label and a description.</summary>
internal sealed class FieldCatalog : ReflectiveModel
{
    /// <summary>
    /// Each of these 71 readonly columns is assigned exactly once, in the constructor, from its own
    /// CreateColumn call. Nothing else in this class writes them, so a column's name, label and
    /// description are fixed once the catalog has been built.
    /// </summary>
    public readonly ResourceHandle2 Column01;
    public readonly ResourceHandle2 Column02;
    public readonly ResourceHandle2 Column03;
    public readonly ResourceHandle2 Column04;
    public readonly ResourceHandle2 Column05;
    public readonly ResourceHandle2 Column06;
    public readonly ResourceHandle2 Column07;
    public readonly ResourceHandle2 Column08;
    public readonly ResourceHandle2 Column09;
    public readonly ResourceHandle2 Column10;
    public readonly ResourceHandle2 Column11;
    public readonly ResourceHandle2 Column12;
    public readonly ResourceHandle2 Column13;
    public readonly ResourceHandle2 Column14;
    public readonly ResourceHandle2 Column15;
    public readonly ResourceHandle2 Column16;
    public readonly ResourceHandle2 Column17;
    public readonly ResourceHandle2 Column18;
    public readonly ResourceHandle2 Column19;
    public readonly ResourceHandle2 Column20;
    public readonly ResourceHandle2 Column21;
    public readonly ResourceHandle2 Column22;
    public readonly ResourceHandle2 Column23;
    public readonly ResourceHandle2 Column24;
    public readonly ResourceHandle2 Column25;
    public readonly ResourceHandle2 Column26;
    public readonly ResourceHandle2 Column27;
    public readonly ResourceHandle2 Column28;
    public readonly ResourceHandle2 Column29;
    public readonly ResourceHandle2 Column30;
    public readonly ResourceHandle2 Column31;
    public readonly ResourceHandle2 Column32;
    public readonly ResourceHandle2 Column33;
    public readonly ResourceHandle2 Column34;
    public readonly ResourceHandle2 Column35;
    public readonly ResourceHandle2 Column36;
    public readonly ResourceHandle2 Column37;
    public readonly ResourceHandle2 Column38;
    public readonly ResourceHandle2 Column39;
    public readonly ResourceHandle2 Column40;
    public readonly ResourceHandle2 Column41;
    public readonly ResourceHandle2 Column42;
    public readonly ResourceHandle2 Column43;
    public readonly ResourceHandle2 Column44;
    public readonly ResourceHandle2 Column45;
    public readonly ResourceHandle2 Column46;
    public readonly ResourceHandle2 Column47;
    public readonly ResourceHandle2 Column48;
    public readonly ResourceHandle2 Column49;
    public readonly ResourceHandle2 Column50;
    public readonly ResourceHandle2 Column51;
    public readonly ResourceHandle2 Column52;
    public readonly ResourceHandle2 Column53;
    public readonly ResourceHandle2 Column54;
    public readonly ResourceHandle2 Column55;
    public readonly ResourceHandle2 Column56;
    public readonly ResourceHandle2 Column57;
    public readonly ResourceHandle2 Column58;
    public readonly ResourceHandle2 Column59;
    public readonly ResourceHandle2 Column60;
    public readonly ResourceHandle2 Column61;
    public readonly ResourceHandle2 Column62;
    public readonly ResourceHandle2 Column63;
    public readonly ResourceHandle2 Column64;
    public readonly ResourceHandle2 Column65;
    public readonly ResourceHandle2 Column66;
    public readonly ResourceHandle2 Column67;
    public readonly ResourceHandle2 Column68;
    public readonly ResourceHandle2 Column69;
    public readonly ResourceHandle2 Column70;
    /// <summary>
    /// Column71 is the last field. A new column needs both a field here and a matching assignment
    /// at the end of the constructor. A readonly field can only be assigned in the constructor, so
    /// a field left out there keeps its default value for the life of the catalog.
    /// </summary>
    public readonly ResourceHandle2 Column71;

    /// <summary>
    /// Builds every column in field order with one CreateColumn call per field. Each call passes
    /// three resolver ids in a fixed order: name first, then label, then description. Swapping two
    /// ids in a call would put, for example, a description id where the name id is expected. If any
    /// lookup or setter inside CreateColumn throws, the exception leaves this constructor and no
    /// catalog is created.
    /// </summary>
    public FieldCatalog()
    {
        // For Column01 the name comes from id 1490301280, the label from 1490297970 and the
        // description from 1490297380. Each id is turned into text only inside CreateColumn, so
        // this constructor handles numbers alone.
        Column01 = CreateColumn(1490301280, 1490297970, 1490297380);
        Column02 = CreateColumn(1490301202, 1490297882, 1490300366);
        Column03 = CreateColumn(1490301122, 1490297890, 1490300376);
        Column04 = CreateColumn(1490301170, 1490298828, 1490300388);
        Column05 = CreateColumn(1490301088, 1490298839, 1490300401);
        Column06 = CreateColumn(1490301008, 1490298850, 1490300318);
        Column07 = CreateColumn(1490300928, 1490298763, 1490300329);
        Column08 = CreateColumn(1490300976, 1490298773, 1490300341);
        Column09 = CreateColumn(1490301948, 1490298813, 1490300255);
        Column10 = CreateColumn(1490301870, 1490298694, 1490300266);
        Column11 = CreateColumn(1490301790, 1490298705, 1490300279);
        Column12 = CreateColumn(1490301708, 1490298747, 1490300163);
        Column13 = CreateColumn(1490301756, 1490298627, 1490300205);
        Column14 = CreateColumn(1490301676, 1490298667, 1490300215);
        Column15 = CreateColumn(1490301598, 1490298677, 1490300099);
        Column16 = CreateColumn(1490301518, 1490298588, 1490300140);
        Column17 = CreateColumn(1490301566, 1490298597, 1490300151);
        Column18 = CreateColumn(1490301484, 1490298608, 1490300036);
        Column19 = CreateColumn(1490304476, 1490298523, 1490300049);
        Column20 = CreateColumn(1490304394, 1490298530, 1490300090);
        Column21 = CreateColumn(1490304442, 1490298440, 1490299970);
        Column22 = CreateColumn(1490304358, 1490298450, 1490300014);
        Column23 = CreateColumn(1490304278, 1490298491, 1490300025);
        Column24 = CreateColumn(1490304194, 1490298371, 1490299907);
        Column25 = CreateColumn(1490304134, 1490298413, 1490299951);
        Column26 = CreateColumn(1490304182, 1490298422, 1490299962);
        Column27 = CreateColumn(1490304100, 1490297310, 1490300868);
        Column28 = CreateColumn(1490304018, 1490297319, 1490300911);
        Column29 = CreateColumn(1490304990, 1490297333, 1490300927);
        Column30 = CreateColumn(1490304908, 1490297216, 1490300812);
        Column31 = CreateColumn(1490304956, 1490297258, 1490300824);
        Column32 = CreateColumn(1490304893, 1490297267, 1490300835);
        Column33 = CreateColumn(1490304812, 1490297180, 1490300750);
        Column34 = CreateColumn(1490304734, 1490297192, 1490300764);
        Column35 = CreateColumn(1490304654, 1490297200, 1490300774);
        Column36 = CreateColumn(1490304698, 1490297116, 1490300788);
        Column37 = CreateColumn(1490304614, 1490297128, 1490300674);
        Column38 = CreateColumn(1490304530, 1490297137, 1490300717);
        Column39 = CreateColumn(1490303426, 1490297052, 1490300730);
        Column40 = CreateColumn(1490303374, 1490297063, 1490300615);
        Column41 = CreateColumn(1490303420, 1490297072, 1490300626);
        Column42 = CreateColumn(1490303336, 1490296988, 1490300640);
        Column43 = CreateColumn(1490303256, 1490296999, 1490300557);
        Column44 = CreateColumn(1490303170, 1490297008, 1490300568);
        Column45 = CreateColumn(1490303216, 1490296922, 1490300580);
        // Column46 passes the same name id as Column10, so both columns are created from the same
        // name text. Their label and description ids differ.
        Column46 = CreateColumn(1490301870, 1490296932, 1490300592);
        // Column47 passes the same name id as Column03, with its own label and description ids.
        Column47 = CreateColumn(1490301122, 1490296845, 1490300507);
        Column48 = CreateColumn(1490303166, 1490296858, 1490300522);
        Column49 = CreateColumn(1490303086, 1490296867, 1490300533);
        Column50 = CreateColumn(1490303006, 1490297803, 1490300447);
        Column51 = CreateColumn(1490303950, 1490297813, 1490300459);
        Column52 = CreateColumn(1490303996, 1490297855, 1490300471);
        Column53 = CreateColumn(1490303912, 1490297738, 1490299332);
        Column54 = CreateColumn(1490303832, 1490297748, 1490299344);
        Column55 = CreateColumn(1490303752, 1490297786, 1490299384);
        Column56 = CreateColumn(1490303798, 1490297667, 1490299267);
        Column57 = CreateColumn(1490303718, 1490297711, 1490299281);
        // Column58 passes the same name id as Column15, with its own label and description ids.
        Column58 = CreateColumn(1490301598, 1490297723, 1490299327);
        Column59 = CreateColumn(1490303636, 1490297603, 1490299209);
        Column60 = CreateColumn(1490303582, 1490297645, 1490299221);
        Column61 = CreateColumn(1490303502, 1490297655, 1490299233);
        Column62 = CreateColumn(1490303550, 1490297536, 1490299148);
        // Column63 passes the same name id as Column18, with its own label and description ids.
        Column63 = CreateColumn(1490301484, 1490297578, 1490299160);
        Column64 = CreateColumn(1490298348, 1490297586, 1490299170);
        Column65 = CreateColumn(1490298268, 1490297501, 1490299087);
        Column66 = CreateColumn(1490298184, 1490297512, 1490299100);
        Column67 = CreateColumn(1490298230, 1490297521, 1490299111);
        Column68 = CreateColumn(1490298146, 1490297435, 1490299123);
        Column69 = CreateColumn(1490298064, 1490297444, 1490299038);
        Column70 = CreateColumn(1490298010, 1490297358, 1490299050);
        Column71 = CreateColumn(1490297926, 1490297369, 1490299063);
    }

    /// <summary>Creates a column and sets its label and description.</summary>
    private static ResourceHandle2 CreateColumn(int nameId, int labelId, int descriptionId)
    {
        // The resolved name text is the only varying input when the column is created. The second
        // and third arguments are the same null and -1 for every column, so any difference between
        // columns comes from the three ids alone.
        ResourceHandle2 column = ResourceHandle2.FromProj4String(StringResolver.GetString(nameId), null, -1);
        // The label is set on the column itself and again below on the object returned by GetGeographicPart.
        // Both places must get the same label id.
        column.AssignName(StringResolver.GetString(labelId));
        column.GetGeographicPart().SetSystemName(StringResolver.GetString(labelId));
        // The description is attached one level deeper than the label, on the object returned by
        // GetGeographicPart().GetGeodeticDatum().
        column.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(descriptionId));
        // By this point the label has been set in both places and the description in the nested
        // place. A column returned from here therefore never has only its name.
        return column;
    }
}
