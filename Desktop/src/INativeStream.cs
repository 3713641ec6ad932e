/*
 * Declares a COM stream interface imported by GUID, a stdcall count callback, and small internal
 * interfaces for keys and tags, durations, merging, models by name, refreshing and single getters.
 */
using System;
using System.Runtime.InteropServices;
internal interface IDistanceProvider {
Latitude Create();
}
[ComImport]
[Guid("23170F69-40C1-278A-0000-000300040000")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface INativeStream {
/// <summary>
/// With PreserveSig the HRESULT is returned as the int result instead of being thrown; ReadAt lacks
/// the attribute, so a failure HRESULT from it is raised as an exception.
/// </summary>
[PreserveSig]
int WriteBuffer([In] [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] data, uint size, IntPtr processedSize);
void ReadAt(long offset, uint origin, IntPtr newPosition);
[PreserveSig]
int SetOffset(long offset);
}
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
internal delegate int CountCallback(out uint count);
internal interface Asset : System.IEquatable<Asset> {
string GetKey();
System.Collections.Generic.IReadOnlyList<string> GetTags();
}
internal interface IRecordFormat {
TimeSpan GetDuration();
}
internal interface IMergeable {
bool TryMerge(IMergeable other, out System.Collections.Generic.List<string> conflicts);
}
internal interface ServiceBase {
string[] GetNames();
ReflectiveModel GetModel(string name);
}
internal interface IRefreshable {
void Refresh();
}
internal interface IDescribable {
AccessMode GetResult();
}
internal interface ISettingsProvider {
Altitude GetSettings();
}
internal interface IStatisticsSource {
System.Collections.Generic.IList<Filter2> GetItems();
}
internal interface IParameterSet {
DilutionOfPrecision GetCursor();
}
