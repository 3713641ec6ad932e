using System;
using System.Drawing;
using System.IO;
using Vortice.Direct3D;
using Vortice.Direct3D11;
using Vortice.DXGI;
using WinDX.DXUtils;

/// <summary>
/// Draws the scene's items from above (or below) with an orthographic camera: each item's box
/// marks the one-channel target where it covers, and the depth buffer keeps the height of the
/// topmost. The tile loader's visibility grid reads the coverage, the volume calculator the
/// heights of a filtered surface.
/// </summary>
public sealed class HeightmapRenderer : IDisposable
{
    public enum VertexShader
    {
        VSHeightmap,
    }

    public enum PixelShader
    {
        PSHeightmap,
    }

    /// <summary>A one-channel float target with its mip chain, drawn to and sampled.</summary>
    public sealed class RenderTarget : IDisposable
    {
        public readonly ID3D11Texture2D Texture;

        public readonly ID3D11ShaderResourceView ShaderResourceView;

        public RenderTarget(Size size, int mipLevels)
        {
            Texture = GraphicsDevice.Device11.CreateTexture2D(new Texture2DDescription
            {
                Width = size.Width,
                Height = size.Height,
                MipLevels = mipLevels,
                ArraySize = 1,
                Format = Format.R32_Float,
                SampleDescription = new SampleDescription(1, 0),
                Usage = ResourceUsage.Default,
                BindFlags = BindFlags.RenderTarget | BindFlags.ShaderResource | BindFlags.UnorderedAccess,
                MiscFlags = mipLevels > 1 ? ResourceOptionFlags.GenerateMips : ResourceOptionFlags.None,
            });
            ShaderResourceView = GraphicsDevice.Device11.CreateShaderResourceView(Texture);
        }

        public void Dispose()
        {
            ShaderResourceView.Dispose();
            Texture.Dispose();
        }
    }

    /// <summary>Matches the shader's constant buffer: the camera, then whether it looks up.</summary>
    private struct Constants
    {
        public CameraBuffer Camera;
        public int FromBelow;
        private int padding0, padding1, padding2;
    }

    private readonly ShaderLibrary<VertexShader, PixelShader, EmptyEnum> shaders;

    private readonly ID3D11Buffer constantBuffer;

    public HeightmapRenderer()
    {
        shaders = new ShaderLibrary<VertexShader, PixelShader, EmptyEnum>(GraphicsDevice.Device11, "HeightmapRenderer.hlsl", "Shaders", StringResolver.GetString(1490419578));
        constantBuffer = D3D11BufferExtensions.CreateBuffer(GraphicsDevice.Device11, default(Constants), BindFlags.ConstantBuffer);
    }

    /// <summary>
    /// Draws the items the buckets hold into a new target of the given size: colors is the overlay
    /// (an item whose slot is 0 is left out), counts optional per-item values the shader may
    /// weigh coverage with. depth is cleared to 0: depth runs from 0 at the bottom of the camera's
    /// slab to 1 at its top, and the nearer (higher) surface wins.
    /// </summary>
    public RenderTarget Render(Containers scene, Size size, ID3D11ShaderResourceView colors, ID3D11DepthStencilView depth, CameraBuffer camera, TaskCuller.BucketBuffers buckets, ID3D11ShaderResourceView counts, int mipLevels, bool fromBelow)
    {
        ID3D11DeviceContext context = GraphicsDevice.Context11;
        RenderTarget target = new RenderTarget(size, mipLevels);
        using (ID3D11RenderTargetView view = GraphicsDevice.Device11.CreateRenderTargetView(target.Texture))
        {
            context.ClearRenderTargetView(view, new Vortice.Mathematics.Color4(0f, 0f, 0f, 0f));
            context.ClearDepthStencilView(depth, DepthStencilClearFlags.Depth | DepthStencilClearFlags.Stencil, 0f, 0);
            Constants constants = new Constants { Camera = camera, FromBelow = fromBelow ? 1 : 0 };
            context.UpdateSubresource(ref constants, constantBuffer);
            context.OMSetRenderTargets(view, depth);
            context.RSSetViewport(0f, 0f, size.Width, size.Height);
            context.VSSetConstantBuffer(0, constantBuffer);
            context.VSSetShaderResources(0, new[] { scene.GetBoundsView(), scene.GetPlacementView(), colors, counts, buckets.ItemSrv });
            context.VSSetShader(shaders.GetVertexShader(VertexShader.VSHeightmap));
            context.PSSetShader(shaders.GetPixelShader(PixelShader.PSHeightmap));
            context.IASetInputLayout(null);
            context.IASetPrimitiveTopology(PrimitiveTopology.TriangleList);
            // Each item is drawn as its box: 12 triangles, the vertex id picks item and corner.
            context.Draw(scene.GetItemCount() * 36, 0);
            context.VSUnsetShaderResources(0, 5);
            context.VSUnsetConstantBuffer(0);
            context.OMSetRenderTargets((ID3D11RenderTargetView)null, null);
        }
        return target;
    }

    /// <summary>
    /// Heights of the items the mask keeps (a nonzero entry per item) over area, on a width by
    /// height grid whose row 0 lies at area's minimum Z; NaN where no item covers.
    /// </summary>
    public double[] RenderHeights(Containers scene, TaskCuller.BucketBuffers buckets, uint[] mask, BoundingBox2 area, int width, int height)
    {
        BoundingBox2 sceneBounds = scene.GetRoot()?.Bounds ?? area;
        double top = Math.Max(sceneBounds.Max.Y, area.Max.Y) + 1;
        double range = top - Math.Min(sceneBounds.Min.Y, area.Min.Y) + 1;
        ProjectionMath.FitBounds(area, (float)top, out Vector34 slab, out Vector34 center, (float)range);
        CameraBuffer camera = ProjectionMath.ComputeTransform(slab, center);

        ColorOverlayState.ShaderBuffer colors = null;
        ColorOverlayState.EnsureBuffer(ref colors, Math.Max(1, mask.Length));
        ColorOverlayState.UploadBuffer(colors, mask);
        Texture2DDescription depthDescription = new Texture2DDescription
        {
            Width = width,
            Height = height,
            MipLevels = 1,
            ArraySize = 1,
            Format = Format.R24G8_Typeless,
            SampleDescription = new SampleDescription(1, 0),
            Usage = ResourceUsage.Default,
            BindFlags = BindFlags.DepthStencil | BindFlags.ShaderResource,
        };
        using (colors)
        using (ID3D11Texture2D depthTexture = GraphicsDevice.Device11.CreateTexture2D(depthDescription))
        using (ID3D11DepthStencilView depthView = GraphicsDevice.Device11.CreateDepthStencilView(depthTexture, new DepthStencilViewDescription { ViewDimension = DepthStencilViewDimension.Texture2D, Format = Format.D24_UNorm_S8_UInt }))
        using (RenderTarget coverage = Render(scene, new Size(width, height), colors.ShaderView, depthView, camera, buckets, null, 1, false))
        {
            float[] covered = ReadTexture<float>(coverage.Texture, Format.R32_Float, width, height);
            uint[] depths = ReadTexture<uint>(depthTexture, Format.R24G8_Typeless, width, height);
            double[] heights = new double[width * height];
            for (int i = 0; i < heights.Length; i++)
            {
                // The low 24 bits hold the depth; 1 is the top of the slab, 0 its bottom.
                heights[i] = covered[i] > 0f ? top + ((depths[i] & 0xFFFFFF) / 16777215.0 - 1.0) * range : double.NaN;
            }
            return heights;
        }
    }

    private static T[] ReadTexture<T>(ID3D11Texture2D source, Format format, int width, int height) where T : unmanaged
    {
        Texture2DDescription description = new Texture2DDescription
        {
            Width = width,
            Height = height,
            MipLevels = 1,
            ArraySize = 1,
            Format = format,
            SampleDescription = new SampleDescription(1, 0),
            Usage = ResourceUsage.Staging,
            CPUAccessFlags = CpuAccessFlags.Read,
            BindFlags = BindFlags.None,
        };
        T[] values = new T[width * height];
        using (ID3D11Texture2D staging = GraphicsDevice.Device11.CreateTexture2D(description))
        {
            DeviceContextExtensions.CopySubresource(GraphicsDevice.Context11, source, 0, null, staging, 0);
            using (MappedTexture mapped = DeviceContextExtensions.MapTexture(GraphicsDevice.Context11, staging))
            {
                for (int row = 0; row < height; row++)
                {
                    mapped.Stream.Seek(mapped.RowPitch * row, SeekOrigin.Begin);
                    mapped.Stream.ReadRange(values, width * row, width);
                }
            }
            GraphicsDevice.Context11.Unmap(staging, 0);
        }
        return values;
    }

    public void Dispose()
    {
        constantBuffer.Dispose();
    }
}
