/*
 * Builds a CPU-side coverage grid over the XZ footprint of a Containers' bounds and answers point
 * queries against it. The constructor first derives grid bounds, cell size and texture sizes. It
 * then produces two GPU targets. A compute shader splats item bounds into a BaseSize target.
 * HeightmapRenderer renders a depth pass at a larger power-of-two size and generates its mips.
 * Both targets are read back at BaseSize and OR-ed into _mask. IsVisible maps an XZ point to a
 * cell and returns that cell's flag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Vortice.Direct3D11;
using Vortice.DXGI;

public sealed class VisibilityGrid
{
    /// <summary>
    /// Compute shader library. Only the task splat shader kind is used.
    /// </summary>
    private readonly ShaderLibrary<WinDX.DXUtils.EmptyEnum, WinDX.DXUtils.EmptyEnum, ComputeShaderKind> _shaders;
    /// <summary>
    /// Constant buffer sized to SplatConstants. SplatTasks fills it for each dispatch.
    /// </summary>
    private readonly ID3D11Buffer _constantBuffer;
    /// <summary>
    /// Row-major coverage flags, BaseSize.Width by BaseSize.Height, indexed as row * Width +
    /// column. It stays null when there are no items.
    /// </summary>
    private bool[] _mask;
    private GridInfo _gridInfo;

    public VisibilityGrid(Containers containers, HeightmapRenderer renderer, Size baseSize, Float2 minimumExtent, TaskCuller.BucketBuffers buckets)
    {
        _shaders = CreateShaderLibrary();
        _constantBuffer = D3D11BufferExtensions.CreateBuffer(GraphicsDevice.Device11, default(SplatConstants), BindFlags.ConstantBuffer);

        // With no items, max is set below min. Every X is then either below 1 or above -1, so
        // IsVisible always returns false before it touches the null mask.
        if (containers == null || containers.GetItemCount() == 0)
        {
            _gridInfo.MaxBounds = new Vector34(-1f, -1f, -1f);
            _gridInfo.MinBounds = new Vector34(1f, 1f, 1f);
            return;
        }

        // Must run before RenderVisibility, which reads _gridInfo for bounds, sizes and the mip
        // level.
        _gridInfo = ComputeGridInfo(containers, baseSize, minimumExtent);

        RenderVisibility(containers, renderer, buckets, out HeightmapRenderer.RenderTarget rendered, out HeightmapRenderer.RenderTarget splatted);
        using (rendered)
        using (splatted)
        {
            // The splat target is already BaseSize, so mip 0 is read. The depth target is BaseSize
            // * 2^LevelIndex, so its mip LevelIndex has BaseSize dimensions.
            _mask = ReadMask(splatted, 0);
            bool[] renderedMask = ReadMask(rendered, _gridInfo.LevelIndex);
            for (int i = 0; i < _mask.Length; i++)
            {
                // A cell counts as covered when either the splat or the depth pass marked it.
                _mask[i] |= renderedMask[i];
            }
        }
    }

    private GridInfo ComputeGridInfo(Containers containers, Size baseSize, Float2 minimumExtent)
    {
        BoundingBox2 bounds = containers.GetRoot().Bounds;
        return BuildGridInfo(
            baseSize,
            minimumExtent,
            new Vector34((float)bounds.Min.X, (float)bounds.Min.Y, (float)bounds.Min.Z),
            new Vector34((float)bounds.Max.X, (float)bounds.Max.Y, (float)bounds.Max.Z));
    }

    private GridInfo BuildGridInfo(Size baseSize, Float2 minimumExtent, Vector34 minBounds, Vector34 maxBounds)
    {
        GridInfo info = default(GridInfo);
        Vector34 min = minBounds;
        Vector34 max = maxBounds;
        Vector34 extent = maxBounds - minBounds;
        // Padding is half the shortfall against the minimum extent on each axis. It is only
        // applied when the extent is smaller than the minimum. Note that minimumExtent.Y pairs
        // with Z.
        Float2 padding = (minimumExtent - extent.XZ) * 0.5f;

        // Example: extent.X of 10 with a minimum of 50 gives padding 20. Each side grows by 20.4,
        // for a width of 50.8. An extent of 100 instead grows by 2 on each side, to 104. Y always
        // gets a 2% margin.
        min.X -= extent.X < minimumExtent.X ? padding.X * 1.02f : extent.X * 0.02f;
        max.X += extent.X < minimumExtent.X ? padding.X * 1.02f : extent.X * 0.02f;
        min.Y2 -= extent.Y2 * 0.02f;
        max.Y2 += extent.Y2 * 0.02f;
        min.Z -= extent.Z < minimumExtent.Y ? padding.Y * 1.02f : extent.Z * 0.02f;
        max.Z += extent.Z < minimumExtent.Y ? padding.Y * 1.02f : extent.Z * 0.02f;

        // Finds the largest power-of-two scale that keeps both texture dimensions at most 8192.
        // Example: for a 512x512 base, width runs 1024, 2048, 4096, 8192, 16384 while level
        // reaches 5. Decrementing gives level 4, a scale of 16, and an 8192 texture. If the
        // doubled base already exceeds 8192, level ends at 0 and the texture equals BaseSize.
        int width = baseSize.Width * 2;
        int height = baseSize.Height * 2;
        int level = 1;
        while (width <= 8192 && height <= 8192)
        {
            width *= 2;
            height *= 2;
            level++;
        }
        level--;

        int scale = (int)Math.Pow(2d, level);
        info.MinBounds = min;
        info.MaxBounds = max;
        info.LevelIndex = level;
        info.TextureSize = new Size(baseSize.Width * scale, baseSize.Height * scale);
        info.BaseSize = baseSize;
        // World units per mask cell: the padded XZ span divided by the base resolution.
        info.CellSize = (max.XZ - min.XZ) / new Float2(baseSize.Width, baseSize.Height);
        return info;
    }

    private HeightmapRenderer.RenderTarget SplatTasks(Containers containers, ID3D11UnorderedAccessView countView)
    {
        // A single-level target at the mask resolution. The shader writes to it through a UAV.
        HeightmapRenderer.RenderTarget target = new HeightmapRenderer.RenderTarget(_gridInfo.BaseSize, 1);
        using (ID3D11UnorderedAccessView targetView = GraphicsDevice.Device11.CreateUnorderedAccessView(target.Texture))
        using (ID3D11RenderTargetView renderTargetView = GraphicsDevice.Device11.CreateRenderTargetView(target.Texture))
        {
            // Both views of the target are cleared, so only cells the shader writes end up
            // nonzero.
            GraphicsDevice.Context11.ClearUnorderedAccessView(targetView, Vortice.Mathematics.Int4.Zero);
            GraphicsDevice.Context11.ClearRenderTargetView(renderTargetView, new Vortice.Mathematics.Color4(0, 0, 0, 0));
            GraphicsDevice.Context11.CSSetShader(_shaders.GetShader(ComputeShaderKind.CS_TaskSplatShader));
            // Binds the item bounds at t0, the target at u0, the per-item count buffer at u1, and
            // the constants at b0.
            GraphicsDevice.Context11.CSSetShaderResources(0, new ID3D11ShaderResourceView[] { containers.GetBoundsView() });
            GraphicsDevice.Context11.CSSetUnorderedAccessViews(0, new ID3D11UnorderedAccessView[] { targetView, countView });
            GraphicsDevice.Context11.CSSetConstantBuffer(0, _constantBuffer);

            SplatConstants constants = default(SplatConstants);
            constants.MinCorner = _gridInfo.MinBounds.XZ;
            constants.MaxCorner = _gridInfo.MaxBounds.XZ;
            constants.Resolution = new Extent(_gridInfo.BaseSize.Width, _gridInfo.BaseSize.Height);
            constants.ItemCount = containers.GetItemCount();
            GraphicsDevice.Context11.UpdateSubresource(ref constants, _constantBuffer);

            // Ceiling of item count over 512. For example, 1000 items gives 2 groups.
            GraphicsDevice.Context11.Dispatch((containers.GetItemCount() + 511) / 512, 1, 1);
            // Unbinding releases the count buffer from the UAV slot. RenderDepth then binds it as
            // a shader resource, and D3D11 does not allow one resource to be bound as both at
            // once.
            GraphicsDevice.Context11.CSUnsetConstantBuffer(0);
            GraphicsDevice.Context11.CSUnsetShaderResources(0, 1);
            GraphicsDevice.Context11.CSUnsetUnorderedAccessViews(0, 2, -1);
        }
        return target;
    }

    private void RenderVisibility(Containers containers, HeightmapRenderer renderer, TaskCuller.BucketBuffers buckets, out HeightmapRenderer.RenderTarget rendered, out HeightmapRenderer.RenderTarget splatted)
    {
        Vector34 min = _gridInfo.MinBounds;
        Vector34 max = _gridInfo.MaxBounds;
        Size textureSize = _gridInfo.TextureSize;
        // Vertical span of the padded bounds. It is passed, doubled, to FitBounds.
        float height = max.Y2 - min.Y2;

        List<Vector2D> corners = new List<Vector2D>();
        corners.Add(min.XZ.ToDouble2());
        corners.Add(max.XZ.ToDouble2());

        // The camera eye and target come from the two XZ corners at the top height. The resulting
        // transform drives the depth pass.
        ProjectionMath.FitBounds(corners, max.Y2, out Vector34 eye, out Vector34 target, height * 2f);
        CameraBuffer camera = ProjectionMath.ComputeTransform(eye, target);
        BoundingBox2 bounds = new BoundingBox2(min.ToDouble(), max.ToDouble());

        // The typeless R24G8 format lets one texture be bound both as a depth-stencil (through the
        // D24_UNorm_S8_UInt view) and as a shader resource.
        Texture2DDescription depthTextureDescription = new Texture2DDescription
        {
            BindFlags = BindFlags.ShaderResource | BindFlags.DepthStencil,
            Format = Format.R24G8_Typeless,
            Width = textureSize.Width,
            Height = textureSize.Height,
            MipLevels = 1,
            SampleDescription = new SampleDescription(1, 0),
            Usage = ResourceUsage.Default,
            MiscFlags = ResourceOptionFlags.None,
            CPUAccessFlags = CpuAccessFlags.None,
            ArraySize = 1
        };
        DepthStencilViewDescription depthViewDescription = new DepthStencilViewDescription
        {
            ViewDimension = DepthStencilViewDimension.Texture2D,
            Format = Format.D24_UNorm_S8_UInt,
            Flags = DepthStencilViewFlags.None
        };
        // One 4-byte element per item. The splat shader writes it and the depth render reads it.
        // The item count is never zero here, because the constructor returns earlier in that case.
        BufferDescription countDescription = new BufferDescription
        {
            Usage = ResourceUsage.Default,
            BindFlags = BindFlags.ShaderResource | BindFlags.UnorderedAccess,
            CPUAccessFlags = CpuAccessFlags.None,
            MiscFlags = ResourceOptionFlags.BufferStructured,
            ByteWidth = containers.GetItemCount() * 4,
            StructureByteStride = 4
        };

        using (ID3D11Buffer countBuffer = GraphicsDevice.Device11.CreateBuffer(countDescription))
        using (ID3D11ShaderResourceView countShaderView = GraphicsDevice.Device11.CreateShaderResourceView(countBuffer))
        using (ID3D11UnorderedAccessView countAccessView = GraphicsDevice.Device11.CreateUnorderedAccessView(countBuffer, new UnorderedAccessViewDescription(countBuffer, Format.Unknown, 0, containers.GetItemCount(), BufferUnorderedAccessViewFlags.None)))
        using (ID3D11Texture2D depthTexture = GraphicsDevice.Device11.CreateTexture2D(depthTextureDescription))
        using (ID3D11DepthStencilView depthView = GraphicsDevice.Device11.CreateDepthStencilView(depthTexture, depthViewDescription))
        {
            // The splat must run first, so the count buffer is filled before RenderDepth reads it
            // through countShaderView. The local depth and count resources are released when this
            // block ends.
            splatted = SplatTasks(containers, countAccessView);
            rendered = RenderDepth(containers, renderer, depthView, textureSize, camera, bounds, buckets, countShaderView);
        }
    }

    private HeightmapRenderer.RenderTarget RenderDepth(Containers containers, HeightmapRenderer renderer, ID3D11DepthStencilView depthView, Size textureSize, CameraBuffer camera, BoundingBox2 bounds, TaskCuller.BucketBuffers buckets, ID3D11ShaderResourceView countView)
    {
        // Overlay colours are sized to the item count and uploaded into a buffer that is used only
        // for this render, then disposed.
        ColorOverlayState overlay = new ColorOverlayState();
        int count = containers.GetItemCount();
        overlay.Resize(count);

        ColorOverlayState.ShaderBuffer colorBuffer = null;
        ColorOverlayState.EnsureBuffer(ref colorBuffer, overlay.Colors.Length);
        GraphicsDevice.Context11.UpdateSubresource(overlay.Colors, colorBuffer.Buffer);

        HeightmapRenderer.RenderTarget result = renderer.Render(
            containers,
            new Size(textureSize.Width, textureSize.Height),
            colorBuffer.ShaderView,
            depthView,
            camera,
            buckets,
            countView,
            _gridInfo.LevelIndex + 1,
            false);
        // Builds the smaller mip levels, so ReadMask can read level LevelIndex at BaseSize.
        GraphicsDevice.Context11.GenerateMips(result.ShaderResourceView);
        colorBuffer.Dispose();
        return result;
    }

    private bool[] ReadMask(HeightmapRenderer.RenderTarget target, int mipLevel)
    {
        int width = _gridInfo.BaseSize.Width;
        int height = _gridInfo.BaseSize.Height;
        // A CPU-readable staging copy of one mip at BaseSize, read as 32-bit floats.
        Texture2DDescription stagingDescription = new Texture2DDescription
        {
            Format = Format.R32_Float,
            Width = width,
            Height = height,
            CPUAccessFlags = CpuAccessFlags.Read,
            ArraySize = 1,
            MipLevels = 1,
            Usage = ResourceUsage.Staging,
            BindFlags = BindFlags.None,
            SampleDescription = new SampleDescription(1, 0)
        };

        using (ID3D11Texture2D staging = GraphicsDevice.Device11.CreateTexture2D(stagingDescription))
        {
            DeviceContextExtensions.CopySubresource(GraphicsDevice.Context11, target.Texture, mipLevel, null, staging, 0);
            float[] values = new float[height * width];
            using (MappedTexture mapped = DeviceContextExtensions.MapTexture(GraphicsDevice.Context11, staging))
            {
                for (int row = 0; row < _gridInfo.BaseSize.Height; row++)
                {
                    // Rows in the mapped texture are RowPitch bytes apart, which may exceed width
                    // * 4. Each row is therefore sought and read separately into the tightly
                    // packed array.
                    mapped.Stream.Seek(mapped.RowPitch * row, SeekOrigin.Begin);
                    mapped.Stream.ReadRange(values, width * row, width);
                }
            }
            GraphicsDevice.Context11.Unmap(staging, 0);
            // Any positive value marks the cell as covered.
            return values.Select(value => value > 0f).ToArray();
        }
    }

    /// <summary>
    /// point.Y holds the world Z coordinate. Example: with min XZ (0,0), CellSize (2,2) and a width
    /// of 100, the point (5,3) gives column 2, row 1 and index 102.
    /// </summary>
    private static bool IsVisible(in Float2 point, in ReadOnlySpan<bool> mask, in GridInfo info)
    {
        Vector34 min = info.MinBounds;
        Vector34 max = info.MaxBounds;
        if (point.X < min.X || point.Y < min.Z || point.X > max.X || point.Y > max.Z)
        {
            return false;
        }

        Float2 offset = point - min.XZ;
        int column = (int)Math.Floor(offset.X / info.CellSize.X);
        int row = (int)Math.Floor(offset.Y / info.CellSize.Y);
        int index = row * info.BaseSize.Width + column;
        // Guards against an index outside the mask, for example a point lying exactly on the
        // maximum Z edge.
        if (index >= mask.Length || index < 0)
        {
            return false;
        }
        return mask[index];
    }

    /// <summary>
    /// Wraps the mask in a span and checks the point against this instance's grid.
    /// </summary>
    public bool IsVisible(in Float2 point)
    {
        ReadOnlySpan<bool> mask = _mask;
        return IsVisible(in point, in mask, in _gridInfo);
    }

    /// <summary>
    /// Creates the compute shader library from three resolved strings and the default and secondary
    /// macro sets.
    /// </summary>
    private static ShaderLibrary<WinDX.DXUtils.EmptyEnum, WinDX.DXUtils.EmptyEnum, ComputeShaderKind> CreateShaderLibrary()
    {
        return new ShaderLibrary<WinDX.DXUtils.EmptyEnum, WinDX.DXUtils.EmptyEnum, ComputeShaderKind>(
            GraphicsDevice.Device11,
            StringResolver.GetString(1490366632),
            StringResolver.GetString(1490366552),
            StringResolver.GetString(1490419578),
            null,
            new ShaderMacro2[] { CommonShaderMacros.Default, TokenSet.SecondaryToken });
    }

    /// <summary>
    /// Builds a shader library and discards it. No instance is involved.
    /// </summary>
    public static void InitializeShaders()
    {
        CreateShaderLibrary();
    }

    /// <summary>
    /// Grid geometry: padded bounds, per-cell size, depth-pass mip level, full texture size and
    /// base mask size.
    /// </summary>
    private struct GridInfo
    {
        public Vector34 MinBounds;
        public Vector34 MaxBounds;
        public Float2 CellSize;
        public int LevelIndex;
        public Size TextureSize;
        public Size BaseSize;
    }

    /// <summary>
    /// Fixed 32-byte layout uploaded to b0. D3D11 constant buffers must be a multiple of 16 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 16, Size = 32)]
    private struct SplatConstants
    {
        public Float2 MinCorner;
        public Float2 MaxCorner;
        public Extent Resolution;
        public int ItemCount;
        /// <summary>
        /// Fills the struct out to its declared size.
        /// </summary>
        private int _padding;
    }

    private enum ComputeShaderKind
    {
        CS_TaskSplatShader = 0,
    }
}
