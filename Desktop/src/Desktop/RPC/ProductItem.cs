/*
 * Serializable product entry whose type comes from ProductTypeEnum, plus identity, display,
 * favourite and access flags.
 */
using System;
using System.Runtime.Serialization;

namespace Desktop.RPC
{
	public enum ProductTypeEnum
	{
		CalbedexBuild,
		CalbedexFM,
		CalbedexApartment,
	}

	[DataContract]
	public class ProductItem
	{
		[DataMember]
		public ProductTypeEnum Type;
		[DataMember]
		public string Name;
		[DataMember]
		public string ItemId;

		/// <summary>
		/// Optional when deserializing: if the payload omits it, the field stays null instead of
		/// failing.
		/// </summary>
		[DataMember(IsRequired = false)]
		public string SoldUnitId;
		[DataMember]
		public bool IsFavorite;
		[DataMember]
		public string PhotoUrl;
		[DataMember]
		public int SiteUserId;
		[DataMember]
		public bool Blocked;
		[DataMember]
		public bool HasFreeBim;
		[DataMember]
		public bool UserIsFreeBimAdmin;
		[DataMember]
		public bool MFARequired;

		[DataMember(IsRequired = false)]
		public bool IsInvitation;
		[DataMember(IsRequired = false)]
		public bool IsOwnerPortalUser;
		/// <summary>
		/// Without DataMember, data contract serialization leaves out this field and Link.
		/// </summary>
		public DateTime LastUseDate;
		public string Link;
	}
}
