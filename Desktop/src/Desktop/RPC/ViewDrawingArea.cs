/*
 * Records discipline lists, element filter combinations with a byte index array, a drawing area
 * with its drawings and optional extras, and a readiness enum for 3D contexts.
 */
using System;
namespace Desktop.RPC {
public class ResponseDrawingDisciplines {
public System.Collections.Generic.List<string> Disciplines;
public System.Collections.Generic.List<string> SubDisciplines;
}
public class ResponseElementFilterCombinations {
public System.Collections.Generic.List<CombinationsWrapper> CombinationsList;
public byte[] Indices;
}
public class ViewDrawingArea {
public int ID;
public string Name;
public bool TransferOnUpload;
public bool WaitOnCompletion;
public bool AutoAdd;
public DateTime LastUpdated;
public System.Collections.Generic.List<ViewDrawing> Drawings;
[System.Runtime.Serialization.DataMember(IsRequired = false)]
public bool IsDefault;
[System.Runtime.Serialization.DataMember(IsRequired = false)]
public DateTime LastDrawingUpdate;
[System.Runtime.Serialization.DataMember(IsRequired = false)]
public int? BaseBuildingId;
}
public class CombinationsWrapper {
public System.Collections.Generic.List<int> Combinations;
}
public enum Response3DContextReadinessEnum : int {
/// <summary>
/// Values step by 10 and rise with readiness, so an ordered comparison such as State3D &gt;=
/// Available works and leaves room between the steps.
/// </summary>
NotAvailable = 10,
WorkingOnIt = 20,
Available = 30,
}
}
