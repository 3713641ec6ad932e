/*
 * Data contracts for a 3D building response: a list of model entries with upload, file, ID offset
 * and coordinate offset data, plus readiness flags and an optional cache version.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Desktop.RPC
{
	[DataContract]
	public class ResponseBuilding3DModel
	{
		[DataMember]
		public int UploadID;
		[DataMember]
		public int BaseModelID;
		[DataMember]
		public string FileName;
		[DataMember]
		public string Path;
		[DataMember]
		public int IDOffset;
		/// <summary>
		/// These optional members stay zero when the payload omits them.
		/// </summary>
		[DataMember(IsRequired = false)]
		public double OffsetX;
		[DataMember(IsRequired = false)]
		public double OffsetY;
		[DataMember(IsRequired = false)]
		public double OffsetZ;
		[DataMember(IsRequired = false)]
		public int MeshIDOffset;
		[DataMember(IsRequired = false)]
		public int DC3Size;
	}

	[DataContract]
	public class ResponseBuilding3D
	{
		[DataMember]
		public List<ResponseBuilding3DModel> Models;
		[DataMember]
		public bool Ready;
		[DataMember]
		public bool WorkingOnIt;
		[DataMember]
		public bool PropertiesReady;

		/// <summary>
		/// Stays zero when the payload omits it.
		/// </summary>
		[DataMember(IsRequired = false)]
		public int ModelCacheVersion;
	}
}
