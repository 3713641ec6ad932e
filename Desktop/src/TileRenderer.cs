/*
 * Draws a tiled raster source as textured quads in one plane of the 3d scene and tests rays
 * against that plane. Load chooses the tile map and bounds, and it must run before Render,
 * TryIntersect or GetCachedBounds, which read source and Projection. Render sets fixed pipeline
 * state and lets TileCollector choose visible tiles, with GetTile as its loader. Each tile is then
 * drawn as a four-vertex strip with its own constants. GetTile takes textures from the TileCache.
 * The first time a child tile is loaded, it copies the matching quarter of the parent into the
 * child's second mip level.
 */
using System;
using Vortice.Direct3D;
using Vortice.Direct3D11;
using Vortice.Mathematics;

/// <summary>Draws the tiles of a raster source as quads in the 3d scene.</summary>
public sealed class TileRenderer : System.IDisposable
{
    public TileCache Tiles;

    public RasterSourceBase Projection;

    /// <summary>Rasterizer state.  No culling done.</summary>
    protected ID3D11RasterizerState rasterizerState;

    /// <summary>Blending state structure</summary>
    protected ID3D11BlendState blendState;

    /// <summary>Depth stencil state</summary>
    protected ID3D11DepthStencilState depthStencilState;

    /// <summary> Sampler State.  This is a linear sampler</summary>
    protected ID3D11SamplerState samplerState;

    private EventHandler tileLoadedHandler;

    protected ProjectDirectory source;

    public bool lowQuality;

    private BoundingBox3 bounds;

    public int maxSteps = 256;

    public bool useLighting = true;

    public float stepSize = 2.5f;

    public TileRenderer(EventHandler onTileLoaded, bool enableCache)
    {
        if (Tiles == null)
        {
            Tiles = new TileCache(enableCache);
        }

        // The handler is also kept in a field so that Dispose can remove the same delegate from
        // the cache.
        Tiles.TileLoaded += onTileLoaded;
        tileLoadedHandler = onTileLoaded;

        if (blendState == null)
        {
            // Sets up variables for what we intend to use
            BlendDescription blendStateDescription = new()
            {
                AlphaToCoverageEnable = false,
                IndependentBlendEnable = false
            };
            // The write mask leaves out alpha, so blending changes only color and keeps the
            // target's alpha. Color is mixed as source over destination, weighted by source alpha.
            blendStateDescription.RenderTarget[0] = new RenderTargetBlendDescription
            {
                RenderTargetWriteMask = ColorWriteEnable.Red | ColorWriteEnable.Green | ColorWriteEnable.Blue,
                BlendEnable = true,
                BlendOperation = BlendOperation.Add,
                BlendOperationAlpha = BlendOperation.Add,
                DestinationBlend = Blend.InverseSourceAlpha,
                DestinationBlendAlpha = Blend.InverseSourceAlpha,
                SourceBlend = Blend.SourceAlpha,
                SourceBlendAlpha = Blend.SourceAlpha
            };

            blendState = GraphicsDevice.Device11.CreateBlendState(blendStateDescription);

            RasterizerDescription rasterizerStateDescription = new()
            {
                CullMode = CullMode.None,
                DepthBias = 0,
                DepthBiasClamp = 0.0f,
                FillMode = FillMode.Solid,
                AntialiasedLineEnable = false,
                DepthClipEnable = true,
                FrontCounterClockwise = true,
                MultisampleEnable = true,
                ScissorEnable = false,
                SlopeScaledDepthBias = 0.0f
            };


            // Creates the object
            rasterizerState = GraphicsDevice.Device11.CreateRasterizerState(rasterizerStateDescription);

            // Create the depth-state
            DepthStencilDescription depthStencilStateDescription = new()
            {
                DepthFunc = ComparisonFunction.GreaterEqual,
                DepthWriteMask = DepthWriteMask.All,
                DepthEnable = true,

                // Turn off stencil:
                StencilEnable = false,
                StencilReadMask = 0xFF,
                StencilWriteMask = 0xFF
            };

            // A fragment passes only when its depth is greater than or equal to the stored depth,
            // and fragments that pass write their depth.
            depthStencilState = GraphicsDevice.Device11.CreateDepthStencilState(depthStencilStateDescription);

            // Clamped addressing keeps samples at a tile's edge from wrapping to the opposite
            // edge. MaxLOD 1 limits sampling to mip levels 0 and 1, and GetTile fills level 1 from
            // the parent tile.
            SamplerDescription samplerDescription = new()
            {
                AddressU = TextureAddressMode.Clamp,
                AddressV = TextureAddressMode.Clamp,
                AddressW = TextureAddressMode.Clamp,
                ComparisonFunc = ComparisonFunction.Always,
                Filter = Filter.MinMagMipLinear,
                MaxAnisotropy = 16,
                MaxLOD = 1.0f,
                MinLOD = 0.0f
            };
            samplerState = GraphicsDevice.Device11.CreateSamplerState(samplerDescription);
        }
    }

    /// <summary>Clear up</summary>
    public void Dispose()
    {
        if (tileLoadedHandler != null)
        {
            // The handler is removed before the cache is disposed, and the field is cleared so
            // that a second Dispose skips the removal.
            Tiles.TileLoaded -= tileLoadedHandler;
        }

        tileLoadedHandler = null;
        Tiles.Dispose();
    }

    public BoundingBox3 GetCachedBounds()
    {
        // Bounds from the project take precedence; the projection's own bounds are used only when
        // the project has none.
        return source.Bounds ?? Projection.GetBounds();
    }

    public void SetBounds(BoundingBox3 box)
    {
        // Both corners are projected to level 0 and added to an empty box, so the stored box spans
        // them whichever projected corner comes out smaller.
        BoundingBox3 projected = new BoundingBox3();
        projected.Expand(Projection.ProjectToLevel(box.Min, 0));
        projected.Expand(Projection.ProjectToLevel(box.Max, 0));
        bounds = projected;
    }

    public void Load(ProjectDirectory directory, bool useLowQuality)
    {
        source = directory;
        lowQuality = useLowQuality;
        // With a scene descriptor the map is built from the descriptor and root path; without one
        // it is loaded from the server at that path.
        Projection = source.Scene.Descriptor != null
            ? TileMap.CreateFromDescriptor(source.RootPath, directory.Scene.Descriptor)
            : TileMap.LoadFromServer(source.RootPath);

        // Without project bounds, the bounds stored earlier stay in place and still limit tile
        // collection.
        if (source.Bounds != null)
        {
            SetBounds(source.Bounds);
        }
    }

    internal void ClearDirty()
    {
        // Lets the next Render use the full level count instead of the low-quality cap of 3.
        lowQuality = false;
    }

    public void Render(Vector3 offset, Matrix4x4 view, Matrix4x4 projection, float opacity)
    {
        bool translucent = opacity < 1f;
        Tiles.BeginFrame();

        // Unprojecting tile-space (0,0) and (1,1) gives the extent of one tile unit; scaling by it
        // and then translating maps the unit square into the plane. Example: origin (10,20) and
        // corner (14,26) give a scale of (4,6), so tile point (0.5,0.5) lands at (12,23).
        Vector2D origin = Projection.UnprojectFromTile(new Vector3(0d, 0d, 0d));
        Vector2D corner = Projection.UnprojectFromTile(new Vector3(1d, 1d, 0d));
        Matrix4x4 tileToWorld =
            Matrix4x4.Scale(new Vector3(corner.X - origin.X, corner.Y - origin.Y, 1d)) *
            Matrix4x4.Translation(new Vector3(origin.X, origin.Y, 0d));

        Matrix4x4 world;
        // With lighting, the project transform for the offset is appended; without it, tiles stay
        // in tile-map coordinates.
        if (useLighting)
        {
            world = tileToWorld * source.BuildTransformMatrix(offset, true);
        }
        else
        {
            world = tileToWorld;
        }

        CameraBuffer worldView = new CameraBuffer(world * view);
        CameraBuffer worldViewProjection = worldView * new CameraBuffer(projection);

        var context = GraphicsDevice.Device11.ImmediateContext;
        context.RSSetState(rasterizerState);
        context.OMSetBlendState(blendState);
        context.OMSetDepthStencilState(depthStencilState, 0);
        context.IASetPrimitiveTopology(PrimitiveTopology.TriangleStrip);

        ShaderCollection shaders = ShaderCollection.GetInstance();
        ShaderCollection.MaterialConstants constants = default;
        // Opacity is clamped to the range 0 to 0.99, so 1.5 becomes 0.99 and -0.2 becomes 0. The
        // translucent pixel shader is chosen only for opacity below 1.
        constants.Opacity = Math.Min(0.99f, Math.Max(0f, opacity));

        context.VSSetShader(shaders.Shaders.GetVertexShader(ShaderCollection.VertexStage.VSTileQuad));
        context.PSSetShader(shaders.Shaders.GetPixelShader(translucent
            ? ShaderCollection.PixelStage.PSTileQuadTranslucent
            : ShaderCollection.PixelStage.PSTileQuad));
        context.VSSetConstantBuffer(0, shaders.MaterialConstantBuffer);
        context.PSSetConstantBuffer(0, shaders.MaterialConstantBuffer);
        context.PSSetSampler(0, samplerState);

        int levels = (int)Projection.LevelCount;
        // Low-quality mode limits the tile pyramid to its first 3 levels.
        if (lowQuality && levels > 3)
        {
            levels = 3;
        }

        foreach (TileCollector.CollectedTile tile in TileCollector.Collect(
                     world, view, projection, Projection.TileSize, levels, maxSteps, stepSize, bounds, GetTile))
        {
            constants.Color = tile.UvRect;
            constants.FirstVector = tile.Transform * worldViewProjection;
            // The world-view transform is written only for the translucent shader; otherwise the
            // field keeps its earlier value across tiles.
            if (translucent)
            {
                constants.SecondVector = tile.Transform * worldView;
            }

            ShaderHelper.UpdateConstantBuffer(context, shaders.MaterialConstantBuffer, constants);
            context.PSSetShaderResource(0, tile.Content.GetShaderResourceView());
            // The four vertices of the triangle strip set above draw one quad for each tile.
            context.Draw(4, 0);
        }

        // The sampler slot is cleared once, after all tiles are drawn.
        context.PSSetSampler(0, null);
    }

    public bool TryIntersect(Vector3 offset, Vector3 rayStart, Vector3 rayEnd, out Vector3 hitPoint, out Vector3 hitNormal, out Vector2D planePosition)
    {
        Vector3 normal = Vector3.Normalized(Vector3.Cross(source.Transform.XAxis, source.Transform.YAxis));
        Vector3 planeOrigin = source.Transform.Origin - offset;
        hitPoint = Vector3.Zero();
        hitNormal = normal;

        Vector3 direction = rayEnd - rayStart;
        double length = direction.Length();
        direction = Vector3.Normalized(direction);

        // Computes the ray-plane distance along the normalized direction; a hit counts only if it
        // lies strictly inside the segment. Example: plane z=0 with normal (0,0,1), start (0,0,10)
        // and end (0,0,-10) give length 20, direction (0,0,-1), distance 10 and hit (0,0,0). A ray
        // parallel to the plane divides by zero, and the infinite or NaN distance fails the range
        // test.
        double distance = -(normal.Dot(rayStart) - normal.Dot(planeOrigin)) / direction.Dot(normal);
        hitPoint = rayStart + distance * direction;
        planePosition = Vector2D.Zero();

        if (distance > 0d && distance < length)
        {
            // The hit is mapped back through the inverse project transform. planePosition is set
            // even when the point lies outside the bounds and false is returned.
            Vector3 local = Matrix4x4.Inverse(source.BuildTransformMatrix(offset, true)).TransformPoint(hitPoint);
            planePosition = local.XY;
            return GetCachedBounds().ContainsPoint(local.XY);
        }

        return false;
    }

    protected TextureLoader GetTile(GridPosition position, int priority)
    {
        // The last argument is true only for root tiles at depth 0.
        TextureLoader texture = Tiles.GetTexture(
            Projection.BuildTileKey(position.X, position.Y, position.Depth),
            priority,
            source.RootPath + StringResolver.GetString(1490417376) + position.ToString(),
            position.Depth == 0);

        // Only a loaded tile not yet marked IsCached is processed, so the parent copy happens once
        // per tile.
        if (texture != null && texture.IsLoaded && !texture.IsCached)
        {
            if (position.Depth > 0)
            {
                GridPosition parentPosition = position.GetParent();
                TextureLoader parent = Tiles.GetTexture(
                    Projection.BuildTileKey(parentPosition.X, parentPosition.Y, parentPosition.Depth),
                    priority,
                    source.RootPath + StringResolver.GetString(1490417376) + parentPosition.ToString(),
                    false);

                // If the parent is not loaded yet, the tile stays unmarked and is tried again on a
                // later call.
                if (parent != null && parent.IsLoaded)
                {
                    texture.IsCached = true;
                    // The low bit of X and Y picks the parent quadrant, in parent texel
                    // coordinates. With TileSize 256, X=5 gives left 128 and Y=4 gives top 0, and
                    // a 256-wide child gives right min(parentWidth, 256).
                    int left = (position.X & 1) * Projection.TileSize / 2;
                    int top = (position.Y & 1) * Projection.TileSize / 2;
                    Box region = new Box(
                        left,
                        top,
                        0,
                        (int)Math.Min(parent.GetSize().X, texture.GetSize().X / 2f + left),
                        (int)Math.Min(parent.GetSize().Y, texture.GetSize().Y / 2f + top),
                        1);

                    // The copy is skipped when the clamped region is empty; IsCached is already
                    // set, so it is not tried again.
                    if (region.Left < region.Right && region.Top < region.Bottom)
                    {
                        // For a single texture, destination subresource 1 is the child's second
                        // mip level, whose half size fits the parent quadrant.
                        DeviceContextExtensions.CopySubresource(
                            GraphicsDevice.Device11.ImmediateContext,
                            parent.GetTexture(),
                            0,
                            region,
                            texture.GetTexture(),
                            1);
                    }
                }
            }
            else
            {
                // Root tiles have no parent, so their lower mip levels are generated from the
                // loaded image.
                GraphicsDevice.Context11.GenerateMips(texture.GetShaderResourceView());
            }
        }

        return texture;
    }
}
