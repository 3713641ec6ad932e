/*
 * Carries a named file with inline bytes or a URL, a 3D context response with a handle, readiness
 * states and a cache path, and one record per model listing its offsets and cache sizes.
 */
namespace Desktop.RPC {
public class NamedFile {
public string FileName;
public byte[] FileData;
public string FileURL;
[System.Runtime.Serialization.DataMember(IsRequired = false)]
public string UploadSlotGuid;
}
public class Response3DContext {
public string Handle;
public int VersionHash;
[System.Runtime.Serialization.DataMember(IsRequired = false)]
public bool HasRooms;
public int? BuildingID;
public int? BuildingModelID;
public Response3DContextReadinessEnum State3D;
public Response3DContextReadinessEnum StateProperties;
public string CachePath;
public System.Collections.Generic.List<Response3DContextModel> Models;
[System.Runtime.Serialization.DataMember(IsRequired = false)]
public string ThumbnailPath;
[System.Runtime.Serialization.DataMember(IsRequired = false)]
public string Name;
}
public class Response3DContextModel {
public int UploadID;
public int BaseModelID;
public string FileName;
public string Path;
/// <summary>
/// IDOffset, MeshIDOffset and OffsetX/Y/Z are per-model values kept side by side; MaxID and DC4Size
/// are optional ints, so they read as 0 when not set.
/// </summary>
public int IDOffset;
public int CacheVersion;
public double OffsetX;
public double OffsetY;
public double OffsetZ;
public int MeshIDOffset;
public int DC3Size;
[System.Runtime.Serialization.DataMember(IsRequired = false)]
public int DC4Size;
[System.Runtime.Serialization.DataMember(IsRequired = false)]
public int MaxID;
}
}
