/*
 * Data contract with two serializable strings: a consent confirmation text and a privacy policy
 * URL.
 */
using System.Runtime.Serialization;

namespace Desktop.RPC
{
	[DataContract]
	public class LoginConsentAcceptance
	{
		[DataMember]
		public string ConfirmationText;
		[DataMember]
		public string PrivacyPolicyURL;
	}
}
