/// <summary>
/// Reads texture files in two ways. ReadHeader checks the two leading header fields and returns
/// only the stored dimensions. LoadTexture lets ImageFileWriter parse the whole file, maps its
/// pixel-format flags and four-character code onto a TextureFormat, reorders bytes for one channel
/// layout and wraps the pixels in a DdsTexture. DdsTexture computes row pitch, per-level offsets
/// and the total byte size from its dimensions and format. LoadTexture uses that total to reject
/// files whose pixel data is too short.
/// </summary>
public sealed class DdsFile {
    public static string LastLoadedPath;

    public static void ReadHeader(string path, out int height, out int width)
    {
        height = 0;
        width = 0;
        if (!System.IO.File.Exists(path))
        {
            throw new System.IO.FileNotFoundException();
        }
        // The reader owns the opened stream, and disposing it in the finally block closes the file
        // whether or not a check throws.
        System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(System.IO.File.OpenRead(path));
        try
        {
            // The first four bytes, read little-endian as one unsigned integer, must equal this
            // fixed constant, or the file is rejected before any size is read.
            if (binaryReader.ReadUInt32() != 542327876)
            {
                throw new System.ArgumentException(StringResolver.GetString(1490412406));
            }
            // The second field must be exactly 124.
            if (binaryReader.ReadUInt32() != 124)
            {
                throw new System.ArgumentException(StringResolver.GetString(1490412321));
            }
            // The third field is skipped, the fourth becomes height and the fifth width, so
            // callers must take the outputs in that order.
            binaryReader.ReadUInt32();
            height = (int)binaryReader.ReadUInt32();
            width = (int)binaryReader.ReadUInt32();
        }
        finally
        {
            ((System.IDisposable)binaryReader).Dispose();
        }
    }

    public static DdsTexture LoadTexture(string path)
    {
        ImageFileWriter image = new ImageFileWriter(path);
        TextureFormat format = TextureFormat.ARGB32;
        // Each flag below is one bit of fhf; for example fhf = 0x41 sets isRgb and hasAlphaPixels
        // but not hasFourCC.
        bool hasAlpha = (image.Header.PixelFormat.fhf & 2u) != 0;
        bool hasFourCC = (image.Header.PixelFormat.fhf & 4u) != 0;
        bool isRgb = (image.Header.PixelFormat.fhf & 0x40) != 0;
        bool hasAlphaPixels = (image.Header.PixelFormat.fhf & 1) != 0;
        bool isLuminance = (image.Header.PixelFormat.fhf & 0x20000) != 0;
        // The two layouts differ only in whether fhi or BlueMask holds the low-byte mask 255, and
        // fhj must hold 65280 in both.
        bool isRgbaOrder = image.Header.PixelFormat.fhi == 255 && image.Header.PixelFormat.fhj == 65280 && image.Header.PixelFormat.BlueMask == 16711680;
        bool isBgraOrder = image.Header.PixelFormat.fhi == 16711680 && image.Header.PixelFormat.fhj == 65280 && image.Header.PixelFormat.BlueMask == 255;
        // A set four-character-code bit takes priority over every other flag.
        if (hasFourCC)
        {
            // Any code not listed here leaves the ARGB32 default in place rather than throwing.
            switch (image.Header.PixelFormat.fhg)
            {
                case 808540228:
                    // The extended header is consulted only for this code, and only DxgiFormat 61,
                    // the same number as TextureFormat.R8_UNORM, is accepted.
                    if (image.Dx10Extension.DxgiFormat != 61)
                    {
                        throw new System.NotSupportedException(string.Format(StringResolver.GetString(1490412231), image.Dx10Extension.DxgiFormat));
                    }
                    format = TextureFormat.R8_UNORM;
                    break;
                case 827611204:
                    format = TextureFormat.BC1_UNORM;
                    break;
                case 861165636:
                    format = TextureFormat.BC2_UNORM;
                    break;
                case 894720068:
                    format = TextureFormat.BC3_UNORM;
                    break;
            }
        }
        else if (isRgb && (isRgbaOrder || isBgraOrder))
        {
            // Uncompressed RGB data with either recognised mask layout gets four bytes per pixel
            // when the lowest flag bit is set and three otherwise.
            format = hasAlphaPixels ? TextureFormat.RGBA32 : TextureFormat.RGB24;
        }
        else if (!isRgb && hasAlpha != isLuminance)
        {
            // Reached only when exactly one of the alpha and luminance bits is set and the RGB bit
            // is clear; either way the data is treated as one byte per pixel.
            format = TextureFormat.R8_UNORM;
        }
        else
        {
            throw new System.NotSupportedException(StringResolver.GetString(1490412265));
        }
        // The swap runs only for the second mask layout, so data in the first layout is kept
        // exactly as stored.
        if (!hasFourCC && isBgraOrder)
        {
            // Bytes per pixel are fhh divided by 8; with fhh = 32 the loop visits offsets 0, 4, 8
            // and exchanges bytes 0 and 2, 4 and 6, and so on, in place.
            uint stride = image.Header.PixelFormat.fhh / 8u;
            for (uint i = 0u; i < image.PixelData.Length; i += stride)
            {
                byte first = image.PixelData[(int)i];
                image.PixelData[(int)i] = image.PixelData[(int)i + 2];
                image.PixelData[(int)i + 2] = first;
            }
        }
        // The texture keeps the same PixelData array, so it holds the swapped bytes.
        DdsTexture texture = new DdsTexture
        {
            Width = (int)image.Header.fhp,
            Height = (int)image.Header.fho,
            Depth = (int)image.Header.fhr,
            MipLevels = (int)image.Header.MipCount,
            Format = format,
            Data = image.PixelData
        };
        // The data may be longer than the mip chain but never shorter; a 4×4 BC1 texture with one
        // level and Depth 1 needs at least 8 bytes.
        if (image.PixelData.Length < texture.GetTotalSize())
        {
            throw new System.ArgumentException(StringResolver.GetString(1490412126));
        }
        return texture;
    }

    /// <summary>
    /// Size helpers assume that each mip level halves Width and Height and that Data holds the
    /// levels one after another starting at level 0.
    /// </summary>
    public sealed class DdsTexture
    {
        public int Width;

        public int Height;

        public int Depth;

        public int MipLevels;

        public TextureFormat Format;

        public byte[] Data;

        /// <summary>
        /// Uncompressed formats round bits up to whole bytes, and block formats count 4-pixel-wide
        /// blocks of 8 or 16 bytes, at least one. Width 10 gives 30 for RGB24 and 3 blocks × 8 = 24
        /// for BC1; R8_UNORM falls to the default of one byte per pixel.
        /// </summary>
        public int GetRowPitch()
        {
            return Format switch
            {
                TextureFormat.RGB24 => (24 * Width + 7) / 8,
                TextureFormat.ARGB32 => (32 * Width + 7) / 8,
                TextureFormat.RGBA32 => (32 * Width + 7) / 8,
                TextureFormat.BC1_UNORM => 8 * System.Math.Max(1, (Width + 3) / 4),
                TextureFormat.BC2_UNORM => 16 * System.Math.Max(1, (Width + 3) / 4),
                TextureFormat.BC3_UNORM => 16 * System.Math.Max(1, (Width + 3) / 4),
                _ => (8 * Width + 7) / 8,
            };
        }

        /// <summary>
        /// Sums the sizes of all lower levels without multiplying by Depth; at 8×8 RGBA32, level 2
        /// starts at 256 + 64 = 320.
        /// </summary>
        public int GetOffset(int level)
        {
            if (level == 0)
            {
                return 0;
            }
            int offset = 0;
            int mip = 0;
            while (mip < level)
            {
                offset += GetMipSize(mip);
                mip++;
            }
            return offset;
        }

        private int GetMipSize(int level)
        {
            // Integer halving lets uncompressed sizes reach 0 (Width 4 at level 3 gives 0), while
            // block formats still count one block.
            int width = Width / (1 << level);
            int height = Height / (1 << level);
            return Format switch
            {
                TextureFormat.RGB24 => width * height * 3,
                TextureFormat.ARGB32 => width * height * 4,
                TextureFormat.RGBA32 => width * height * 4,
                TextureFormat.BC1_UNORM => 8 * System.Math.Max(1, (width + 3) / 4) * System.Math.Max(1, (height + 3) / 4),
                TextureFormat.BC2_UNORM => 16 * System.Math.Max(1, (width + 3) / 4) * System.Math.Max(1, (height + 3) / 4),
                TextureFormat.BC3_UNORM => 16 * System.Math.Max(1, (width + 3) / 4) * System.Math.Max(1, (height + 3) / 4),
                _ => width * height,
            };
        }

        /// <summary>
        /// Each level is counted once per depth slice, and the slice count halves per level but
        /// never drops below 1: Depth 4 with 3 levels counts 4, 2 and 1 slices. MipLevels 0 gives
        /// 0, so any data length passes the check in LoadTexture.
        /// </summary>
        internal long GetTotalSize()
        {
            long total = 0L;
            for (int i = 0; i < MipLevels; i++)
            {
                int depth = System.Math.Max(1, Depth / (1 << i));
                total += depth * GetMipSize(i);
            }
            return total;
        }
    }

    /// <summary>
    /// Only R8_UNORM's value is compared with a number, the DxgiFormat check in LoadTexture; the
    /// other members are chosen by name.
    /// </summary>
    public enum TextureFormat
    {
        RGB24 = 0,
        ARGB32 = 1,
        RGBA32 = 2,
        BC1_UNORM = 71,
        BC2_UNORM = 74,
        BC3_UNORM = 77,
        R8_UNORM = 61
    }
}
