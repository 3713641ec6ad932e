public sealed class TileImage
{
	public System.Drawing.Rectangle Bounds;
	public int ImageWidth;
	public int ImageHeight;
	public byte[] Pixels;
	public int TextureId;
	public TileImage(byte[] pixels, int textureId, System.Drawing.Rectangle bounds, int imageWidth, int imageHeight)
	{
		Pixels = pixels;
		TextureId = textureId;
		Bounds = bounds;
		ImageWidth = imageWidth;
		ImageHeight = imageHeight;
	}
	/// <summary>
	/// Width and height come from Bounds, the tile's part of the image; ImageWidth and ImageHeight
	/// are the whole image's size and are not checked against Pixels.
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
