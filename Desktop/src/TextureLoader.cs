/*
 * Loads an image into a Direct3D 11 texture and shader resource view from a URI, a file path or a
 * stream. The source can be loaded at construction or kept in pendingStream or pendingPath until
 * the first call to GetTexture, GetSize or GetShaderResourceView, which run LoadPending. Paths
 * whose extension matches a resolved prefix go through DdsFile and CreateTextureFromData. Other
 * sources are decoded by WIC into 32-bit RGBA pixels and passed to CreateTextureFromBitmap, which
 * can build extra mip levels by WIC downscaling. The static WicFactory is shared by all instances
 * and created on first need. Dispose frees the pending stream, texture and view.
 */
using SharpGen.Runtime;
using System;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using Vortice;
using Vortice.Direct3D11;
using Vortice.DXGI;
using Vortice.Mathematics;
using Vortice.WIC;

// Represents a texture encapsulation
public sealed class TextureLoader : IDisposable
{
    /// <summary>
    /// Shared by all instances and null until LoadFromFile, LoadFromStream or the mip path of
    /// CreateTextureFromBitmap creates it; DecodeFile and DecodeStream require it to be set
    /// already.
    /// </summary>
    public static IWICImagingFactory WicFactory = null;

    // Cache.
    ID3D11ShaderResourceView shaderResourceView;

    /// <summary>
    /// Width and height in pixels, taken from the texture description after each load.
    /// </summary>
    Float2 size;
    ID3D11Texture2D texture;
    /// <summary>
    /// Requested mip count passed to CreateTextureFromBitmap; a DDS load replaces it with the
    /// file's own count.
    /// </summary>
    int mipLevels = 1;

    /// <summary>
    /// Holds the deferred source; LoadPending clears it before loading so a deferred load happens
    /// once.
    /// </summary>
    Stream pendingStream = null;
    string pendingPath = null;

    /// <summary>
    /// Set only by the Uri constructor; the other constructors leave it null.
    /// </summary>
    public readonly string Source;
    public bool IsCached;
    /// <summary>
    /// Each constructor sets this to true when it finishes, even when loading is deferred, so it
    /// does not mean the texture exists yet.
    /// </summary>
    public bool IsLoaded;
    public bool GenerateMips;

    #region Initialization

    /// <summary>New instance from a Uri.</summary>
    public TextureLoader(Uri uri, bool initialize = true, int mipLevelCount = 1, bool generateMips = false)
    {
        Source = uri.ToString();
        mipLevels = mipLevelCount;
        GenerateMips = generateMips;

        // Relative URIs have no Scheme to test, so they go straight to the embedded-resource
        // fallback.
        if (uri.IsAbsoluteUri)
        {
            if (uri.Scheme.StartsWith(StringResolver.GetString(1490393530)))
            {
                // Download over the network. This is a synchronous request.
                var httpClient = new HttpClient();

                try
                {
                    // Result blocks until the response arrives; failures surface wrapped in
                    // AggregateException, which the catch below unwraps.
                    HttpResponseMessage response = httpClient.GetAsync(uri).Result;

                    if (response.IsSuccessStatusCode)
                    {
                        // A missing Content-Type also fails the check, because the
                        // null-conditional result is null and not true.
                        if (response.Content.Headers.ContentType?.ToString().StartsWith(StringResolver.GetString(1490173841)) != true)
                            throw new Exception(StringResolver.GetString(1490173861) + response.Content.Headers.ContentType + StringResolver.GetString(1490173770) + uri);

                        pendingStream = response.Content.ReadAsStreamAsync().Result;

                        if (initialize)
                            LoadPending();

                        IsLoaded = true;
                        return;
                    }

                    // Non-success statuses throw with the status code; the catch below rethrows
                    // this one unchanged because it is not a cancellation.
                    throw new ServiceClient.HttpLoadException(string.Format(StringResolver.GetString(1490173789), response.StatusCode), null, null);
                }
                catch (Exception exception)
                {
                    Exception inner = exception is AggregateException ? exception.InnerException : exception;

                    // TaskCanceledException derives from OperationCanceledException, so it is
                    // tested first; both become an HttpRequestException whose message depends on
                    // whether the token was cancelled, with the original exception kept as inner.
                    if (inner is TaskCanceledException taskCanceled)

                        throw new HttpRequestException(
                            taskCanceled.CancellationToken.IsCancellationRequested ? StringResolver.GetString(1490173758) + uri.AbsoluteUri : StringResolver.GetString(1490173811) + uri.AbsoluteUri,
                            exception);

                    if (inner is OperationCanceledException operationCanceled)

                        throw new HttpRequestException(
                            operationCanceled.CancellationToken.IsCancellationRequested ? StringResolver.GetString(1490173758) + uri.AbsoluteUri : StringResolver.GetString(1490173811) + uri.AbsoluteUri,
                            exception);

                    // A bare throw keeps the original stack trace.
                    throw;
                }
                finally
                {
                    // The client is disposed whether the request succeeds or throws.
                    httpClient.Dispose();
                }
            }
            else if (uri.Scheme.StartsWith(StringResolver.GetString(1490415823)))
            {
                // Opens the local path of a URI whose scheme matches the second resolved prefix.
                pendingStream = File.OpenRead(uri.LocalPath);

                if (initialize)
                    LoadPending();

                IsLoaded = true;

                return;
            }
        }

        // Fall back on a resource within the calling assembly.
        pendingStream = Assembly.GetCallingAssembly().GetManifestResourceStream(uri.ToString());

        if (initialize)
            LoadPending();

        IsLoaded = true;
    }


    /// <summary>
    /// With initialize false the path is kept and loaded on first use; Source
    /// stays null.
    /// </summary>
    public TextureLoader(string path,
            bool initialize = true,
            int mipLevelCount = 1,
            bool generateMips = false)
    {
        GenerateMips = generateMips;
        mipLevels = mipLevelCount;

        if (initialize)
            LoadFromFile(path);
        else
            pendingPath = path;

        IsLoaded = true;
    }

    public TextureLoader(Stream stream,
                   bool initialize = true,
                   int mipLevelCount = 1,
                   bool generateMips = false)
    {
        // The stream is owned from here on: LoadPending disposes it after loading, and Dispose
        // disposes it if it is still pending.
        pendingStream = stream;
        mipLevels = mipLevelCount;
        GenerateMips = generateMips;

        if (initialize)
            LoadPending();

        IsLoaded = true;
    }

    protected void LoadPending()
    {
        // The pending fields are cleared before loading because the loaders call GetTexture, which
        // re-enters this method; with nothing pending, the nested call does nothing.
        if (pendingStream != null)
        {
            Stream stream = pendingStream;
            pendingStream = null;

            LoadFromStream(stream);

            stream.Dispose();
        }

        if (pendingPath != null)
        {
            string path = pendingPath;
            pendingPath = null;

            LoadFromFile(path);
        }
    }


    /**
     * Decodes a file into a 32bpp premultiplied RGBA bitmap
     */
    public static IWICBitmapSource DecodeFile(string path)
    {
        // Only frame 0 is read. The returned converter is owned by the caller; LoadFromFile
        // disposes it through a using block.
        using (IWICBitmapDecoder decoder = WicFactory.CreateDecoderFromFileName(path, FileAccess.Read, DecodeOptions.CacheOnDemand))
        using (var frame = decoder.GetFrame(0))
        {
            IWICFormatConverter converter = WicFactory.CreateFormatConverter();

            converter.Initialize(
                frame,
                PixelFormat.Format32bppPRGBA,
                BitmapDitherType.None,
                null,
                0.0,
                BitmapPaletteType.Custom);

            return converter;
        }
    }

    internal static IWICBitmapSource DecodeStream(IWICStream stream, bool resample)
    {
        IWICBitmapSource imageSource;

        using (IWICBitmapDecoder decoder = WicFactory.CreateDecoderFromStream(stream, DecodeOptions.CacheOnDemand))
        {
            var frame = decoder.GetFrame(0);
            imageSource = frame;

            // Each side is rounded up to a power of two, for example 300 × 256 to 512 × 256;
            // LoadFromStream passes false, so stream loads keep their size.
            if (resample)
            {
                // Resize to 2^n dimensions.
                int width = 1;

                while (width < imageSource.Size.Width)
                    width *= 2;

                int height = 1;

                while (height < imageSource.Size.Height)
                    height *= 2;

                IWICBitmapScaler scaler = WicFactory.CreateBitmapScaler();

                scaler.Initialize(imageSource, width,
                            height,
                            BitmapInterpolationMode.Fant);

                imageSource.Dispose();

                imageSource = scaler;
            }

            // Create converted bitmap.
            IWICFormatConverter converter = WicFactory.CreateFormatConverter();

            // Unlike DecodeFile, this converts to straight (not premultiplied) RGBA.
            converter.Initialize(imageSource,
                              PixelFormat.Format32bppRGBA,
                              BitmapDitherType.None,
                              null,
                              0.0,
                              BitmapPaletteType.Custom);

            imageSource.Dispose();
            return converter;
        }
    }

    // Load a texture from a dds file.
    public static unsafe ID3D11Texture2D CreateTextureFromData(ID3D11Device device, DdsFile.DdsTexture dds)
    {
        // Pins the DDS bytes while the texture is created; Data must have at least one byte.
        fixed (byte* pixels = &dds.Data[0])
        {
            var description = new Texture2DDescription()
            {
                Width = dds.Width,
                Height = dds.Height,
                ArraySize = 1,
                BindFlags = BindFlags.ShaderResource,
                Usage = ResourceUsage.Immutable,
                CPUAccessFlags = CpuAccessFlags.None,
                // The block and single-channel formats carry their DXGI numbers; uncompressed RGBA is R8G8B8A8.
                Format = dds.Format == DdsFile.TextureFormat.RGBA32 ? Format.R8G8B8A8_UNorm : (Format)dds.Format,
                MipLevels = 1,
                MiscFlags = ResourceOptionFlags.None,
                SampleDescription = new SampleDescription(1, 0)
            };

            var data = new DataRectangle(new IntPtr(pixels), dds.GetRowPitch());
            int mipLevelCount = dds.MipLevels;

            // A single level is created as an immutable texture from one rectangle.
            if (mipLevelCount == 1)
            {
                return device.CreateTexture2D(description, new[] { data });
            }

            int maxMipLevels = 0;

            // Counts doublings of i until it reaches both sides; for 256 × 64, i runs 1, 2, …,
            // 128, giving 8.
            for (int i = 1; i < dds.Width || i < dds.Height; i *= 2)
            {
                maxMipLevels++;
            }

            mipLevelCount = Math.Min(mipLevelCount, maxMipLevels);
            description.MipLevels = mipLevelCount;
            description.Usage = ResourceUsage.Default;

            var levels = new DataRectangle[mipLevelCount];

            for (int level = 0; level < mipLevelCount; level++)
            {
                // Row pitch halves at each level; a 1024-byte pitch becomes 256 at level 2, while
                // each level's start comes from dds.GetOffset.
                int pitch = dds.GetRowPitch() / (1 << level);
                int offset = dds.GetOffset(level);
                var levelPixels = pixels + offset;

                var rectangle = new DataRectangle(new IntPtr(levelPixels), pitch);
                levels[level] = rectangle;
            }

            return device.CreateTexture2D(description, levels);
        }
    }

    // Create a texture from a WIC bitmap source.
    public static ID3D11Texture2D CreateTextureFromBitmap(ID3D11Device device, IWICBitmapSource source, int mipLevelCount, bool forRenderTarget)
    {
        IWICBitmapSource bitmap = source;

        // Zero or negative sizes are rejected before any buffer is allocated.
        if (bitmap.Size.Width <= 0 || bitmap.Size.Height <= 0)
            throw new Exception(StringResolver.GetString(1490173690) + bitmap.Size.Width + StringResolver.GetString(1490418501) + bitmap.Size.Height);

        // Four bytes per pixel; a 64 × 32 bitmap needs 8192 bytes, copied with a row stride of
        // width × 4.
        DataStream pixels = new DataStream(bitmap.Size.Height * (bitmap.Size.Width * 4), true, true);

        try
        {
            bitmap.CopyPixels(bitmap.Size.Width * 4, (int)pixels.Length, pixels.BasePointer);

            var description = new Texture2DDescription()
            {
                Width = bitmap.Size.Width,
                Height = bitmap.Size.Height,
                ArraySize = 1,
                BindFlags = BindFlags.ShaderResource,
                Usage = ResourceUsage.Immutable,
                CPUAccessFlags = CpuAccessFlags.None,
                Format = Format.R8G8B8A8_UNorm,
                MipLevels = 1,
                MiscFlags = ResourceOptionFlags.None,
                SampleDescription = new SampleDescription(1, 0),
            };

            var data = new DataRectangle(pixels.BasePointer, bitmap.Size.Width * 4);

            // With one level, the immutable description above is used unchanged.
            if (mipLevelCount == 1)
            {
                return device.CreateTexture2D(description, new[] { data });
            }

            try
            {
                int maxMipLevels = 0;
                int extent;

                for (extent = 1; extent < bitmap.Size.Width || extent < bitmap.Size.Height; extent *= 2)
                    maxMipLevels++;

                mipLevelCount = Math.Min(mipLevelCount, maxMipLevels);

                description.MipLevels = mipLevelCount;
                description.Usage = ResourceUsage.Default;
                // Direct3D 11 mip generation needs both the render target binding and the
                // GenerateMips flag, so forRenderTarget sets them together.
                description.BindFlags = forRenderTarget ? (BindFlags.ShaderResource | BindFlags.RenderTarget) : BindFlags.ShaderResource;
                description.MiscFlags = forRenderTarget ? ResourceOptionFlags.GenerateMips : ResourceOptionFlags.None;

                var levels = new DataRectangle[mipLevelCount];
                var levelPixels = new DataStream[mipLevelCount];

                if (WicFactory == null)
                    WicFactory = new IWICImagingFactory();

                try
                {
                    for (int i = 0; i < mipLevelCount; i += 1)
                    {
                        // The first level uses the top-level pixels; each lower level is a
                        // downscaled copy of the bitmap at half the previous size.
                        if (i == 0)
                        {
                            levels[i] = data;
                            continue;
                        }

                        // Each level is scaled from the full bitmap; for 300 × 200, level 2 is 75
                        // × 50, and a side never drops below 1.
                        int levelWidth = Math.Max(1, bitmap.Size.Width >> i);
                        int levelHeight = Math.Max(1, bitmap.Size.Height >> i);

                        using (IWICBitmapScaler scaler = WicFactory.CreateBitmapScaler())
                        {
                            scaler.Initialize(bitmap, levelWidth, levelHeight, BitmapInterpolationMode.Fant);
                            levelPixels[i] = new DataStream(levelHeight * (levelWidth * 4), true, true);
                            scaler.CopyPixels(levelWidth * 4, (int)levelPixels[i].Length, levelPixels[i].BasePointer);
                        }

                        levels[i] = new DataRectangle(levelPixels[i].BasePointer, levelWidth * 4);
                    }

                    return device.CreateTexture2D(description, levels);
                }
                finally
                {
                    // Direct3D 11 copies the initial data while creating the texture, so the level
                    // buffers can be freed afterwards; slot 0 is null because level 0 uses the
                    // main pixel buffer.
                    foreach (DataStream levelStream in levelPixels)
                        levelStream?.Dispose();
                }
            }
            catch (Exception exception)
            {
                // Any failure while building the mip chain is rewrapped with the size and mip
                // counts in the message.
                throw new Exception(StringResolver.GetString(1490173603) + description.Width + StringResolver.GetString(1490418501) + description.Height + StringResolver.GetString(1490414976) + description.MipLevels + StringResolver.GetString(1490410378) + mipLevelCount + StringResolver.GetString(1490405326), exception);
            }
        }
        finally
        {
            // The top-level pixel buffer is freed on every path, including after the single-level
            // return.
            pixels.Dispose();
        }
    }

    protected void LoadFromFile(string path)
    {
        // The extension is compared against a resolved prefix; matching files go through the DDS
        // reader and keep the file's mip count.
        if (Path.GetExtension(path).StartsWith(StringResolver.GetString(1490387465)))
        {
            DdsFile.DdsTexture dds = DdsFile.LoadTexture(path);

            mipLevels = dds.MipLevels;
            texture = CreateTextureFromData(GraphicsDevice.Device11, dds);
        }
        else
        {
            if (WicFactory == null)
                WicFactory = new IWICImagingFactory();

            using (IWICBitmapSource bitmap = DecodeFile(path))
            {
                // GenerateMips is passed as forRenderTarget, which decides whether the texture
                // allows mip generation.
                texture = CreateTextureFromBitmap(GraphicsDevice.Device11, bitmap, mipLevels, GenerateMips);
            }
        }

        // Create shader resource view.
        this.shaderResourceView = GraphicsDevice.Device11.CreateShaderResourceView(this.GetTexture(), null);

        size = new Float2(GetTexture().Description.Width, GetTexture().Description.Height);
    }

    protected void LoadFromStream(Stream stream)
    {
        if (WicFactory == null)
            WicFactory = new IWICImagingFactory();

        IWICBitmapSource bitmap = null;

        // Wraps the .NET stream for WIC; the bitmap is disposed even if texture creation throws.
        using ( IWICStream wicStream = WicFactory.CreateStream(stream) )
        {
            bitmap = DecodeStream(wicStream, false);

            try
            {
                texture = CreateTextureFromBitmap(GraphicsDevice.Device11, bitmap, mipLevels, GenerateMips);

                shaderResourceView = GraphicsDevice.Device11.CreateShaderResourceView(GetTexture(), null);

                size = new Float2(GetTexture().Description.Width, GetTexture().Description.Height);
            }
            finally
            {
                if (bitmap != null)
                    bitmap.Dispose();
            }
        }
    }

    /// <summary>Free the gpu resource.</summary>
    public void Dispose()
    {
        if ( pendingStream != null )
            pendingStream.Dispose();

        if ( texture != null )
            texture.Dispose();

        if ( shaderResourceView != null )
            shaderResourceView.Dispose();

        // Nulling the fields makes a second Dispose call do nothing.
        pendingStream = null;
        texture = null;
        shaderResourceView = null;
    }

    /// <summary>Returns the shader resource view.</summary>
    public ID3D11ShaderResourceView GetShaderResourceView()
    {
        // The first call of any getter performs a deferred load; later calls find nothing pending.
        LoadPending();
        return shaderResourceView;
    }

    /// <summary>Image size in pixels.</summary>
    public Float2 GetSize()
    {
        LoadPending();
        return size;
    }

    public ID3D11Texture2D GetTexture()
    {
        LoadPending();
        return texture;
    }

    #endregion
}
