/// <summary>
/// Applies the three strings as the handle's number format, separator and decimals, then returns
/// the same handle so calls can chain.
/// </summary>
internal static class ConfigExtensions
{
	public static ResourceHandle2 Configure(this ResourceHandle2 @this, string xcodeFill, string xcodeSep, string xcodeAfter)
	{
		@this.SetNumberFormat(xcodeFill);
		@this.GetNumberFormat().SetSeparator(xcodeSep);
		@this.GetNumberFormat().GetDecimalFormat().SetDecimals(xcodeAfter);
		return @this;
	}
}
