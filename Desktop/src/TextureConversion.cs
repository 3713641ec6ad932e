/*
 * Moves Direct3D 11 texture data to the CPU and into WIC. GetWicPixelFormat maps a DXGI format to
 * a WIC pixel-format GUID and returns Guid.Empty for anything unmapped; both read-back methods
 * reject that case before touching the GPU. Each read-back copies the texture into a CPU-readable
 * staging twin, maps its first subresource and copies the mapped bytes into a managed array before
 * unmapping. ReadTextureBytes strips row padding, while ToWicBitmap keeps it and passes the pitch
 * to WIC. GetRowStride and ConvertToFormat are stand-alone WIC helpers.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Vortice.Direct3D11;
using Vortice.DXGI;
using Vortice.WIC;
using Texture2D = Vortice.Direct3D11.ID3D11Texture2D;

internal static class TextureConversion
{
    public static Guid GetWicPixelFormat(Format format)
    {
        switch (format)
        {
            case Format.R32G32B32A32_Float:
                return PixelFormat.Format128bppRGBAFloat;

            case Format.R16G16B16A16_Float:
                return PixelFormat.Format64bppRGBAHalf;

            case Format.R16G16B16A16_UNorm:
                return PixelFormat.Format64bppRGBA;

            case Format.R10G10B10A2_UNorm:
                return PixelFormat.Format32bppRGBA1010102;

            // sRGB and linear variants map to the same WIC format, so the sRGB tag is not carried
            // over.
            case Format.R8G8B8A8_UNorm:
            case Format.R8G8B8A8_UNorm_SRgb:
                return PixelFormat.Format32bppRGBA;

            case Format.R10G10B10_Xr_Bias_A2_UNorm:
                return PixelFormat.Format32bppRGBA1010102XR;

            case Format.B5G5R5A1_UNorm:
                return PixelFormat.Format16bppBGRA5551;

            case Format.B5G6R5_UNorm:
                return PixelFormat.Format16bppBGR565;

            case Format.R32_Float:
                return PixelFormat.Format32bppGrayFloat;

            case Format.R16_Float:
                return PixelFormat.Format16bppGrayHalf;

            case Format.R16_UNorm:
                return PixelFormat.Format16bppGray;

            case Format.R8_UNorm:
                return PixelFormat.Format8bppGray;

            case Format.A8_UNorm:
                return PixelFormat.Format8bppAlpha;

            case Format.B8G8R8A8_UNorm:
            case Format.B8G8R8A8_UNorm_SRgb:
                return PixelFormat.Format32bppBGRA;

            case Format.B8G8R8X8_UNorm:
            case Format.B8G8R8X8_UNorm_SRgb:
                return PixelFormat.Format32bppBGR;

            default:
                return Guid.Empty;
        }
    }

    public static byte[] ReadTextureBytes(Texture2D texture)
    {
        Format dxgiFormat = texture.Description.Format;
        Guid wiccomFormat = GetWicPixelFormat(dxgiFormat);
        if (wiccomFormat == Guid.Empty)
        {
            throw new ArgumentException("This DXGI_FORMAT is not compatible with WIC");
        }

        // The staging copy keeps the size, format, mip and array layout that CopyResource requires
        // to match, but is made CPU-readable with no bindings or misc flags, which staging
        // resources cannot have.
        Vortice.Direct3D11.Texture2DDescription desc = texture.Description;
        desc.CPUAccessFlags = Vortice.Direct3D11.CpuAccessFlags.Read;
        desc.Usage = Vortice.Direct3D11.ResourceUsage.Staging;
        desc.BindFlags = Vortice.Direct3D11.BindFlags.None;
        desc.MiscFlags = Vortice.Direct3D11.ResourceOptionFlags.None;
        int height = desc.Height;
        Texture2D stagingTexture = GraphicsDevice.Device11.CreateTexture2D(desc);

        try
        {
            using (var factory = new IWICImagingFactory())
            {
                // Copy the content of the GPU texture into a staging texture 
                // that will be accessible for the CPU
                GraphicsDevice.Context11.CopyResource(stagingTexture, texture);
                // Only subresource 0, the top mip of the first array slice, is mapped and read.
                MappedSubresource mapSource = GraphicsDevice.Context11.Map(stagingTexture, 0, Vortice.Direct3D11.MapMode.Read);

                int width = stagingTexture.Description.Width;
                // The tightly packed row is width times bytes per pixel; for example, 100 pixels
                // at 32 bpp give 400 bytes.
                int rowSize = width * (PixelFormat.GetBitsPerPixel(wiccomFormat) / 8);

                byte[] arrayPixels = new byte[height * rowSize];

                // Mapped rows are RowPitch apart, which can exceed the packed row, so copying row
                // by row drops the padding. With a 512-byte pitch, row 1 starts at byte 512 in the
                // source and at byte 400 in the result.
                var copy = mapSource.AsSpan(height * mapSource.RowPitch).ToArray();
                for (int row = 0; row < height; row++)
                {
                    int sourceOffset = row * mapSource.RowPitch;
                    int destIndex = row * rowSize;
                    System.Array.Copy(copy, sourceOffset, arrayPixels, destIndex, rowSize);
                }

                // The pixels already live in the managed array, so the staging texture can be
                // unmapped here and then disposed in finally.
                GraphicsDevice.Context11.Unmap(stagingTexture, 0);

                return arrayPixels;
            }
        }
        finally
        {
            stagingTexture?.Dispose();
        }
    }

    #region WICUtils

    public static IWICBitmap ToWicBitmap(Texture2D texture)
    {
        Format dxgiFormat = texture.Description.Format;
        Guid wiccomFormat = GetWicPixelFormat(dxgiFormat);
        if (wiccomFormat == Guid.Empty)
        {
            throw new ArgumentException("This DXGI_FORMAT is not compatible with WIC");
        }

        Vortice.Direct3D11.Texture2DDescription desc = texture.Description;
        desc.CPUAccessFlags = Vortice.Direct3D11.CpuAccessFlags.Read;
        desc.Usage = Vortice.Direct3D11.ResourceUsage.Staging;
        desc.BindFlags = Vortice.Direct3D11.BindFlags.None;
        desc.MiscFlags = Vortice.Direct3D11.ResourceOptionFlags.None;
        int width = desc.Width;
        int height = desc.Height;
        Texture2D stagingTexture = GraphicsDevice.Device11.CreateTexture2D(desc);

        try
        {
            using (var wicFactory = new IWICImagingFactory())
            {
                // Copy the content of the GPU texture into a staging texture 
                // that will be accessible for the CPU
                GraphicsDevice.Context11.CopyResource(stagingTexture, texture);
                MappedSubresource mapSource = GraphicsDevice.Context11.Map(stagingTexture, 0, Vortice.Direct3D11.MapMode.Read);

                // Keeps the padded rows as mapped; the pitch is handed to WIC below as the stride,
                // so the padding is skipped there rather than here.
                var arrayPixels = mapSource.AsSpan(height * mapSource.RowPitch).ToArray();

                GraphicsDevice.Context11.Unmap(stagingTexture, 0);

                IWICBitmap wicBitmap = wicFactory.CreateBitmapFromMemory(width, height, wiccomFormat,
                    arrayPixels, mapSource.RowPitch);

                return wicBitmap;
            }
        }
        finally
        {
            stagingTexture?.Dispose();
        }
    }

    public static int GetRowStride(Guid wicPixelFormat, int width)
    {
        // The one-bit format packs eight pixels per byte, rounded up: width 10 needs 2 bytes.
        if (wicPixelFormat == PixelFormat.FormatBlackWhite)
        {
            return (width + 7) / 8;
        }

        try
        {
            // Any failure in the library stride lookup is swallowed and reported as the
            // ArgumentException below.
            return PixelFormat.GetStride(wicPixelFormat, width);
        }
        catch
        {
        }

        throw new ArgumentException(string.Format("The WIC pixel format `{0}` is not supported.", wicPixelFormat));
    }

    public static IWICBitmapSource ConvertToFormat(IWICBitmapSource wicBitmap, Guid wicPixelFormat)
    {
        using (var factory = new IWICImagingFactory())
        {
            var converter = factory.CreateFormatConverter();

            // Checks convertibility first, so the error can name both formats by DXGI format and
            // by GUID.
            if (!converter.CanConvert(wicBitmap.PixelFormat, wicPixelFormat))
                throw new Exception(string.Format("Can not convert from WIC pixel format `{0}` ({1}) to `{2}` ({3}).",
                    PixelFormat.ToDXGIFormat(wicBitmap.PixelFormat), wicBitmap.PixelFormat,
                    PixelFormat.ToDXGIFormat(wicPixelFormat), wicPixelFormat));

            // No dithering, no palette and a zero alpha threshold; the returned converter serves
            // as the converted source.
            converter.Initialize(wicBitmap, wicPixelFormat, BitmapDitherType.None, null, 0.0, BitmapPaletteType.MedianCut);
            return converter;
        }
    }

    #endregion
}
