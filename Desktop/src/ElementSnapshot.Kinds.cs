using System;

public partial struct ElementSnapshot
{
    /// <summary>
    /// How an element differs from its counterpart.
    /// </summary>
    [Flags]
    public enum ChangeKind
    {
        None = 0,
        Property = 1,
        Geometry = 2,
        PropertyAndGeometry = Property | Geometry,
        DifferentElement = 4
    }

    /// <summary>
    /// What a slot of a comparison shows. The IFC names are the kinds the compare view colours: only in the
    /// primary context (IFC), only in the compared one (IFC_Wireframe), changed (IFC_Decimated_1 to 3),
    /// present in both and not compared (Unknown).
    /// </summary>
    [Flags]
    public enum ElementFlags
    {
        None = 0,
        IFC = 1,
        IFC_Wireframe = 2,
        Unknown = 4,
        Unchanged = Unknown,
        PropertyChanged = 8,
        GeometryChanged = 16,
        Geometry = GeometryChanged,
        IFC_Decimated_1 = PropertyChanged,
        IFC_Decimated_2 = GeometryChanged,
        IFC_Decimated_3 = PropertyChanged | GeometryChanged,
        All = IFC | IFC_Wireframe | Unknown | PropertyChanged | GeometryChanged
    }
}
