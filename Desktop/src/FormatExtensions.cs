internal static class FormatExtensions
{
	public static int GetBytesPerPixel(this Vortice.DXGI.Format format)
	{
		var bitsPerPixel = Vortice.DXGI.FormatHelper.GetBitsPerPixel(format);
		// Integer division rounds down, so formats with fewer than 8 bits per pixel give 0.
		return bitsPerPixel / 8;
	}
}
