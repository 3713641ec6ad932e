using System;
using System.Runtime.InteropServices;
/// <summary>
/// The same vtable rule applies: slot order follows declaration order, so keep every member where
/// it is.
/// </summary>
[ComImport]
[Guid("23170F69-40C1-278A-0000-000600600000")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface ComArchive {
/// <summary>
/// Returns the raw HRESULT instead of throwing, so the caller must test it.
/// </summary>
[PreserveSig]
int Open(IStreamHost stream, [In] ref ulong maxCheckStartPosition, [MarshalAs(UnmanagedType.Interface)] IDataSink callback);
void Flush();
uint GetCount();
void GetProperty(uint index, ItemProperty propertyId, ref VariantValue value);
/// <summary>
/// Raw HRESULT again, like Open, while the other members throw on failure.
/// </summary>
[PreserveSig]
int Extract(uint[] indices, uint count, int mode, [MarshalAs(UnmanagedType.Interface)] StreamWriterBase callback);
void GetArchiveProperty(uint propertyId, ref VariantValue value);
uint GetRevision();
/// <summary>
/// The marshaller converts the returned BSTR to a string and frees it.
/// </summary>
void GetInfo(uint index, [MarshalAs(UnmanagedType.BStr)] out string name, out ItemProperty propertyId, out ushort varType);
uint GetPropertyCount();
void UpdateInfo(uint index, [MarshalAs(UnmanagedType.BStr)] string name, ref uint propertyId, ref ushort varType);
}
/// <summary>
/// Same lifetime rule as CountCallback: hold the delegate for as long as native code may call it.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
internal delegate int QueryCallback([In] ref Guid classId, [In] ref Guid interfaceId, [MarshalAs(UnmanagedType.Interface)] out object instance);
