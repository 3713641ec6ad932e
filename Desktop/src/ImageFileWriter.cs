/// <summary>
/// A DDS file read whole: its header, the DX10 extension header when the pixel format's FourCC is
/// DX10, and the pixel data after them. Only the fields DdsFile reads are kept.
/// </summary>
internal sealed class ImageFileWriter
{
	public DdsHeader Header;
	public DdsHeaderDx10 Dx10Extension;
	public byte[] PixelData;

	public ImageFileWriter(string path)
	{
		using (var reader = new System.IO.BinaryReader(System.IO.File.OpenRead(path)))
		{
			// Same checks as DdsFile.ReadHeader: the "DDS " magic, then a 124-byte header.
			if (reader.ReadUInt32() != 542327876)
				throw new System.ArgumentException(StringResolver.GetString(1490412406));
			if (reader.ReadUInt32() != 124)
				throw new System.ArgumentException(StringResolver.GetString(1490412321));
			reader.ReadUInt32();
			Header.fho = reader.ReadUInt32();
			Header.fhp = reader.ReadUInt32();
			reader.ReadUInt32();
			Header.fhr = reader.ReadUInt32();
			Header.MipCount = reader.ReadUInt32();
			// 11 reserved values, then the pixel format's own size field.
			reader.ReadBytes(12 * 4);
			Header.PixelFormat.fhf = reader.ReadUInt32();
			Header.PixelFormat.fhg = reader.ReadUInt32();
			Header.PixelFormat.fhh = reader.ReadUInt32();
			Header.PixelFormat.fhi = reader.ReadUInt32();
			Header.PixelFormat.fhj = reader.ReadUInt32();
			Header.PixelFormat.BlueMask = reader.ReadUInt32();
			// Alpha mask, four caps values and one reserved value.
			reader.ReadBytes(6 * 4);
			if (Header.PixelFormat.fhg == 808540228)
			{
				Dx10Extension.DxgiFormat = reader.ReadUInt32();
				reader.ReadBytes(4 * 4);
			}
			PixelData = reader.ReadBytes((int)(reader.BaseStream.Length - reader.BaseStream.Position));
		}
	}

	/// <summary>Height, width, depth and mip count, and the pixel format.</summary>
	public struct DdsHeader
	{
		public uint fho, fhp, fhr, MipCount;
		public DdsPixelFormat PixelFormat;
	}

	/// <summary>Flags, FourCC, bits per pixel and the red, green and blue masks.</summary>
	public struct DdsPixelFormat
	{
		public uint fhf, fhg, fhh, fhi, fhj, BlueMask;
	}

	/// <summary>The DXGI format of a DX10 file.</summary>
	public struct DdsHeaderDx10
	{
		public uint DxgiFormat;
	}
}
