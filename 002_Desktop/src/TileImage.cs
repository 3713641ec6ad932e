public sealed class TileImage
{
	public System.Drawing.Rectangle Bounds;
	public int Pitch;
	public int Channels;
	public byte[] Pixels;
	public int Format;
	public TileImage(byte[] pixels, int format, System.Drawing.Rectangle bounds, int pitch, int channels)
	{
		Pixels = pixels;
		Format = format;
		Bounds = bounds;
		Pitch = pitch;
		Channels = channels;
	}
	/// <summary>
	/// Width and height come from Bounds; Pitch and Channels are kept apart and are not checked
	/// against Pixels.
	/// </summary>
	public int GetWidth()
	{
		return Bounds.Width;
	}
	public int GetHeight()
	{
		return Bounds.Height;
	}
}
