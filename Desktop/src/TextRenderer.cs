/*
 * Draws bitmap-font text with Direct3D 11 in three steps: BuildText turns a string into textured
 * quads in normalized device coordinates and appends them to one of two PrimitiveBatch buffers,
 * DrawText binds shaders, the first atlas texture and lazily created blend and sampler states and
 * draws both buffers, and ResetBuffers empties them. Only ResetBuffers clears the batches, so text
 * from several BuildText calls is drawn together until the next reset. Glyphs, kerning and bounds
 * come from a TextMeasurer, which MeasureText and GetTextBounds also use without producing
 * geometry.
 */
using System;
using System.Linq;
using Vortice.Direct3D11;

public sealed class TextRenderer : IDisposable
{
    private TextMeasurer textMeasurer;

    /// <summary>
    /// One texture per font segment; only element 0 is bound for drawing and used as the atlas
    /// size, so glyph spans are read against it.
    /// </summary>
    private TextureLoader[] textures;

    /// <summary>
    /// Blend and sampler states are created on the first DrawText and released in Dispose.
    /// </summary>
    private ID3D11BlendState blendState;

    private ID3D11SamplerState samplerState;

    /// <summary>
    /// Receives glyph quads and any frame geometry; drawn with the PSText pixel shader.
    /// </summary>
    private PrimitiveBatch textBatch = new PrimitiveBatch(0);

    /// <summary>
    /// Receives glyph quads only when BuildText is called with outline; drawn second with
    /// PSTextOutline.
    /// </summary>
    private PrimitiveBatch outlineBatch = new PrimitiveBatch(0);

    public TextRenderer(string fontName)
    {

        textMeasurer = ConfigHelper.CreateTextMeasurer(fontName);
        // Each segment path is opened as a resource stream and loaded into its own TextureLoader
        // in segment order, so index 0 matches the first segment.
        textures = textMeasurer.GetSegments().Select(page => new TextureLoader(ConfigHelper.OpenResourceStream(page.GetPath()), true, 1, false)).ToArray();

    }

    public void Dispose()
    {
        ResourceHelper.DisposeAndClear(ref samplerState);
        ResourceHelper.DisposeAndClear(ref blendState);
        // A null array means the textures were already released, so a repeated Dispose skips the
        // loop.
        if (textures == null)
        {
            return;
        }

        TextureLoader[] array = textures;
        foreach (TextureLoader obj in array)
        {
            obj.Dispose();
        }

        textures = null;
    }

    /// <summary>
    /// Scales GetSpaceWidth, the same step BuildText moves down per newline, from point size to
    /// size; e.g. width 40, point size 32, size 16 gives 20.
    /// </summary>
    public float ComputeLineSpacing(float size)
    {
        return textMeasurer.GetSpaceWidth() * size / textMeasurer.GetPointSize();
    }

    /// <summary>
    /// Needed between frames, since neither BuildText nor DrawText clears the batches and geometry
    /// would keep accumulating.
    /// </summary>
    public void ResetBuffers()
    {

        textBatch.ClearVertices();
        textBatch.ClearTexCoords();
        outlineBatch.ClearVertices();
        outlineBatch.ClearTexCoords();

    }

    public void DrawText(Vector4 secondValue, Vector4 firstValue)
    {
        // Built once and reused: source alpha over inverse source alpha, with a write mask that
        // leaves the target's alpha channel unchanged.
        if (blendState == null)
        {
            BlendDescription blendDescription = new BlendDescription
            {
                AlphaToCoverageEnable = false,
                IndependentBlendEnable = false
            };
            blendDescription.RenderTarget[0] = new RenderTargetBlendDescription
            {
                BlendOperation = BlendOperation.Add,
                BlendOperationAlpha = BlendOperation.Add,
                DestinationBlend = Blend.InverseSourceAlpha,
                DestinationBlendAlpha = Blend.InverseSourceAlpha,
                SourceBlend = Blend.SourceAlpha,
                SourceBlendAlpha = Blend.SourceAlpha,
                RenderTargetWriteMask = ColorWriteEnable.Red | ColorWriteEnable.Green | ColorWriteEnable.Blue,
                BlendEnable = true
            };
            blendState = GraphicsDevice.Device11.CreateBlendState(blendDescription);
        }

        if (samplerState == null)
        {
            samplerState = GraphicsDevice.Device11.CreateSamplerState(new SamplerDescription
            {
                AddressU = TextureAddressMode.Clamp,
                AddressV = TextureAddressMode.Clamp,
                AddressW = TextureAddressMode.Clamp,
                MaxAnisotropy = 16,
                Filter = Filter.MinMagLinearMipPoint
            });
        }

        ID3D11DeviceContext iD3D11DeviceContext = GraphicsDevice.Device11.ImmediateContext;
        iD3D11DeviceContext.OMSetBlendState(blendState);
        // ThirdValue hands the shaders the pixel size of the first texture; the two caller vectors
        // pass through unchanged.
        ShaderCollection.FrameConstants frameConstants = new ShaderCollection.FrameConstants
        {
            SecondValue = secondValue,
            FirstValue = firstValue,
            ThirdValue = new Vector4(textures[0].GetSize().X, textures[0].GetSize().Y, 0f, 0f)
        };
        ShaderCollection obj = ShaderCollection.GetInstance();
        ShaderHelper.UpdateConstantBuffer(iD3D11DeviceContext, obj.FrameConstantBuffer, frameConstants);
        iD3D11DeviceContext.VSSetShader(obj.Shaders.GetVertexShaderByKind(ShaderCollection.VertexStage.VSText));
        iD3D11DeviceContext.PSSetShader(obj.Shaders.GetPixelShaderByKind(ShaderCollection.PixelStage.PSText));
        // Constant buffer, texture and sampler bound here stay bound for both draws; only the
        // pixel shader changes between them.
        iD3D11DeviceContext.PSSetConstantBuffer(0, obj.FrameConstantBuffer);
        iD3D11DeviceContext.PSSetShaderResource(0, textures[0].GetShaderResourceView());
        iD3D11DeviceContext.PSSetSampler(0, samplerState);
        textBatch.SetTopology(BufferKind.TriangleList);
        textBatch.Draw(obj.Shaders.AllInputSignatures[2], iD3D11DeviceContext);
        iD3D11DeviceContext.PSSetShader(obj.Shaders.GetPixelShaderByKind(ShaderCollection.PixelStage.PSTextOutline));
        outlineBatch.SetTopology(BufferKind.TriangleList);
        outlineBatch.Draw(obj.Shaders.AllInputSignatures[2], iD3D11DeviceContext);

    }

    /// <summary>
    /// Converts an NDC vertex to pixels, rounds by adding 0.5 and casting to int, adds offset in
    /// pixels and converts back, keeping Z; with a 800 by 600 viewport, X 0 maps to pixel 400 and Y
    /// 0 to pixel 300.
    /// </summary>
    private Vector34 SnapToPixel(Vector34 vertex, float inverseHeight, float aspectRatio, Float2 offset)
    {
        Float2 pixel = new Float2((vertex.X + 1f) * aspectRatio / inverseHeight, (1f - vertex.Y2) / inverseHeight);
        Float2 snapped = new Float2((int)(pixel.X + 0.5f) + offset.X, (int)(pixel.Y + 0.5f) + offset.Y);
        return new Vector34(snapped.X * inverseHeight / aspectRatio - 1f, 1f - snapped.Y * inverseHeight, vertex.Z);
    }

    public Extent BuildText(string text, Float2 position, float scale, bool centered, Extent viewport, bool drawFrame, bool outline)
    {
        if (drawFrame && outline)
        {
            throw new ArgumentException(StringResolver.GetString(1490367905));
        }

        // The position is truncated to whole pixels before conversion.
        position = new Float2((int)position.X, (int)position.Y);
        // aspectRatio is viewport czy over czz and inverseHeight is 2 over czz, so pixel X maps to
        // X*inverseHeight/aspectRatio-1 and Y to 1-Y*inverseHeight; in 800 by 600, pixel (400,300)
        // becomes (0,0).
        float aspectRatio = (float)viewport.czy / (float)viewport.czz;
        float inverseHeight = 2f / viewport.czz;
        Float2 origin = new Float2(position.X * inverseHeight / aspectRatio - 1f, 1f - position.Y * inverseHeight);
        // Converts font units to NDC height units; horizontal amounts are further divided by
        // aspectRatio where applied.
        scale *= inverseHeight / textMeasurer.GetPointSize();
        textMeasurer.MeasureBounds(text, out var textOffset, out var textSize);
        if (centered)
        {
            // Moves the origin left by half the measured width plus offset and up by half the
            // height plus offset, Y negated because NDC Y grows upward.
            origin -= new Float2((textSize.czy / 2 + textOffset.czy) * scale / aspectRatio, -(textSize.czz / 2 + textOffset.czz) * scale);
        }

        char? previous = null;
        string normalized = textMeasurer.NormalizeNewlines(text);
        Float2 cursor = Float2.Zero();
        Extent atlasSize = new Extent((int)textures[0].GetSize().X, (int)textures[0].GetSize().Y);

        // Glyphs go to textBatch unless outline switches them to outlineBatch; frame geometry
        // always goes to textBatch.
        PrimitiveBatch batch = textBatch;

        if (drawFrame)
        {
            // The margin is in font units and is scaled like glyph metrics, so the frame grows
            // with the text.
            float margin = 4f;

            Vector34 corner = new Vector34(origin.X + ((float)textOffset.czy - margin) * scale / aspectRatio, origin.Y - ((float)textOffset.czz - margin) * scale, 0.5f);
            Vector34 frameSize = new Vector34(((float)textSize.czy + margin * 2f) * scale / aspectRatio, (0f - ((float)textSize.czz + margin * 2f)) * scale, 0.5f);
            Vector34 padding = new Vector34(margin * scale, 0f, 0f);
            Float2 zero = new Float2(0f, 0f);
            // The second argument of snap is a pixel offset added after rounding, not a texture
            // coordinate.
            Func<Vector34, Float2, Vector34> snap = (vertex, texCoord) => SnapToPixel(vertex, inverseHeight, aspectRatio, texCoord);
            // These six vertices form two triangles filling the frame body, inset horizontally by
            // padding, all with texture coordinate (-1,-1) added below.
            textBatch.AddVertex(snap(corner + padding, zero));
            textBatch.AddVertex(snap(new Vector34(corner.X, corner.Y2 + frameSize.Y2, corner.Z) + padding, zero));
            textBatch.AddVertex(snap(corner + frameSize - padding, zero));
            textBatch.AddVertex(snap(corner + padding, zero));
            textBatch.AddVertex(snap(corner + frameSize - padding, zero));
            textBatch.AddVertex(snap(new Vector34(corner.X + frameSize.X, corner.Y2, corner.Z) - padding, zero));
            for (int i = 0; i < 6; i++)
            {
                textBatch.AddTexCoord(new Float2(-1f, -1f));
            }

            // The next twelve vertices build the left end cap in the band between corner-padding
            // and corner+padding, each paired with its own negative texture coordinate.
            textBatch.AddVertex(snap(corner - padding, new Float2(0.2f, 0.2f)));
            textBatch.AddTexCoord(new Float2(-0.01f, -0.01f));
            textBatch.AddVertex(snap(new Vector34(corner.X, corner.Y2 + frameSize.Y2 / 2f, corner.Z) - padding, new Float2(0.2f, 0f)));
            textBatch.AddTexCoord(new Float2(-0.01f, -1f));
            textBatch.AddVertex(snap(new Vector34(corner.X, corner.Y2 + frameSize.Y2 / 2f, corner.Z) + padding, zero));
            textBatch.AddTexCoord(new Float2(-1f, -1f));
            textBatch.AddVertex(snap(corner - padding, new Float2(0.2f, 0.2f)));
            textBatch.AddTexCoord(new Float2(-0.01f, -0.01f));
            textBatch.AddVertex(snap(new Vector34(corner.X, corner.Y2 + frameSize.Y2 / 2f, corner.Z) + padding, zero));
            textBatch.AddTexCoord(new Float2(-1f, -1f));
            textBatch.AddVertex(snap(corner + padding, zero));
            textBatch.AddTexCoord(new Float2(-1f, -0.01f));
            textBatch.AddVertex(snap(corner - padding + new Vector34(0f, frameSize.Y2 / 2f, 0f), new Float2(0.2f, 0f)));
            textBatch.AddTexCoord(new Float2(-0.01f, -1f));
            textBatch.AddVertex(snap(new Vector34(corner.X, corner.Y2 + frameSize.Y2, corner.Z) - padding, new Float2(0.2f, -0.2f)));
            textBatch.AddTexCoord(new Float2(-0.01f, -0.01f));
            textBatch.AddVertex(snap(new Vector34(corner.X, corner.Y2 + frameSize.Y2, corner.Z) + padding, zero));
            textBatch.AddTexCoord(new Float2(-1f, -0.01f));
            textBatch.AddVertex(snap(corner - padding + new Vector34(0f, frameSize.Y2 / 2f, 0f), new Float2(0.2f, 0f)));
            textBatch.AddTexCoord(new Float2(-0.01f, -1f));
            textBatch.AddVertex(snap(new Vector34(corner.X, corner.Y2 + frameSize.Y2, corner.Z) + padding, zero));
            textBatch.AddTexCoord(new Float2(-1f, -0.01f));
            textBatch.AddVertex(snap(corner + new Vector34(0f, frameSize.Y2 / 2f, 0f) + padding, zero));
            textBatch.AddTexCoord(new Float2(-1f, -1f));
            // Shifting corner by the frame width repeats the pattern for the right end cap,
            // another twelve vertices.
            corner += new Vector34(frameSize.X, 0f, 0f);
            textBatch.AddVertex(snap(corner - padding, zero));
            textBatch.AddTexCoord(new Float2(-1f, -0.01f));
            textBatch.AddVertex(snap(new Vector34(corner.X, corner.Y2 + frameSize.Y2 / 2f, corner.Z) - padding, zero));
            textBatch.AddTexCoord(new Float2(-1f, -1f));
            textBatch.AddVertex(snap(new Vector34(corner.X, corner.Y2 + frameSize.Y2 / 2f, corner.Z) + padding, new Float2(-0.2f, 0f)));
            textBatch.AddTexCoord(new Float2(-0.01f, -1f));
            textBatch.AddVertex(snap(corner - padding, new Float2(0f, 0f)));
            textBatch.AddTexCoord(new Float2(-1f, -0.01f));
            textBatch.AddVertex(snap(new Vector34(corner.X, corner.Y2 + frameSize.Y2 / 2f, corner.Z) + padding, new Float2(-0.2f, 0f)));
            textBatch.AddTexCoord(new Float2(-0.01f, -1f));
            textBatch.AddVertex(snap(corner + padding, new Float2(-0.2f, 0.2f)));
            textBatch.AddTexCoord(new Float2(-0.01f, -0.01f));
            textBatch.AddVertex(snap(corner + new Vector34(0f, frameSize.Y2 / 2f, 0f) - padding, new Float2(0f, 0f)));
            textBatch.AddTexCoord(new Float2(-1f, -1f));
            textBatch.AddVertex(snap(new Vector34(corner.X, corner.Y2 + frameSize.Y2, corner.Z) - padding, new Float2(0f, 0f)));
            textBatch.AddTexCoord(new Float2(-1f, -0.01f));
            textBatch.AddVertex(snap(new Vector34(corner.X, corner.Y2 + frameSize.Y2, corner.Z) + padding, new Float2(-0.2f, -0.2f)));
            textBatch.AddTexCoord(new Float2(-0.01f, -0.01f));
            textBatch.AddVertex(snap(corner + new Vector34(0f, frameSize.Y2 / 2f, 0f) - padding, new Float2(0f, 0f)));
            textBatch.AddTexCoord(new Float2(-1f, -1f));
            textBatch.AddVertex(snap(new Vector34(corner.X, corner.Y2 + frameSize.Y2, corner.Z) + padding, new Float2(-0.2f, -0.2f)));
            textBatch.AddTexCoord(new Float2(-0.01f, -0.01f));
            textBatch.AddVertex(snap(corner + new Vector34(0f, frameSize.Y2 / 2f, 0f) + padding, new Float2(-0.2f, 0f)));
            textBatch.AddTexCoord(new Float2(-0.01f, -1f));
        }

        if (outline)
        {
            batch = outlineBatch;
        }

        // Shifts the glyph origin left by GetAlignment().GetTop(), scaled like other horizontal
        // font units.
        origin -= new Float2(textMeasurer.GetAlignment().GetTop() * scale / aspectRatio, 0f);
        for (int j = 0; j < normalized.Length; j++)
        {
            char c = normalized[j];
            // A newline returns the cursor to the left edge and moves it down by GetSpaceWidth
            // scaled.
            if (c == '\n')
            {
                cursor.X = 0f;
                cursor.Y -= textMeasurer.GetSpaceWidth() * scale;
            }
            else if (textMeasurer.GetGlyphs().TryGetValue(c, out Token glyph))
            {
                // Kerning uses the last character found in the glyph table; characters absent from
                // it add nothing and leave previous unchanged.
                int kerning = previous.HasValue ? textMeasurer.GetKerning(previous.Value, c) : 0;
                cursor.X += kerning * scale / aspectRatio;
                // Glyphs with zero span width emit no quad but still advance the cursor below.
                if (glyph.GetSpan().Width > 0)
                {
                    // Corner is origin plus cursor plus the glyph's scope offset, Y negated for
                    // NDC; texture coordinates are span over atlas size, e.g. span X 64 in a
                    // 256-wide atlas gives 0.25.
                    Float2 topLeft = origin + cursor + new Float2(glyph.GetScope().czy / aspectRatio, (float)(-glyph.GetScope().czz)) * scale;
                    Float2 texTopLeft = new Float2((float)glyph.GetSpan().X / (float)atlasSize.czy, (float)glyph.GetSpan().Y / (float)atlasSize.czz);
                    Float2 bottomRight = topLeft + new Float2(glyph.GetSpan().Width * scale / aspectRatio, -glyph.GetSpan().Height * scale);
                    Float2 texBottomRight = texTopLeft + new Float2((float)glyph.GetSpan().Width / (float)atlasSize.czy, (float)glyph.GetSpan().Height / (float)atlasSize.czz);
                    if (outline)
                    {
                        // Grows both the quad and its texture window by 10% of their size on each
                        // side, so a 10-unit quad becomes 12 wide.
                        Float2 texDelta = texBottomRight - texTopLeft;
                        texTopLeft -= texDelta * 0.1f;
                        texBottomRight += texDelta * 0.1f;
                        Float2 positionDelta = bottomRight - topLeft;
                        topLeft -= positionDelta * 0.1f;
                        bottomRight += positionDelta * 0.1f;
                    }

                    Vector34 firstCorner = new Vector34(topLeft.X, topLeft.Y, 0.5f);
                    Vector34 secondCorner = new Vector34(bottomRight.X, bottomRight.Y, 0.5f);
                    Float2 firstTexCoord = new Float2(texTopLeft.X, texTopLeft.Y);
                    Float2 secondTexCoord = new Float2(texBottomRight.X, texBottomRight.Y);
                    // Two triangles per glyph, top-left, bottom-left, bottom-right then top-left,
                    // bottom-right, top-right, each vertex followed by its texture coordinate so
                    // the two lists stay aligned.
                    batch.AddVertex(firstCorner);
                    batch.AddTexCoord(firstTexCoord);
                    batch.AddVertex(new Vector34(topLeft.X, bottomRight.Y, 0f));
                    batch.AddTexCoord(new Float2(texTopLeft.X, texBottomRight.Y));
                    batch.AddVertex(secondCorner);
                    batch.AddTexCoord(secondTexCoord);
                    batch.AddVertex(firstCorner);
                    batch.AddTexCoord(firstTexCoord);
                    batch.AddVertex(secondCorner);
                    batch.AddTexCoord(secondTexCoord);
                    batch.AddVertex(new Vector34(bottomRight.X, topLeft.Y, 0f));
                    batch.AddTexCoord(new Float2(texBottomRight.X, texTopLeft.Y));
                }

                cursor.X += glyph.GetLength() * scale / aspectRatio;
                previous = c;
            }
        }

        // Returns the unscaled measured extent, the same as MeasureText, not the scaled on-screen
        // size.
        return new Extent(textOffset.czy + textSize.czy, textOffset.czz + textSize.czz);
    }

    public Extent MeasureText(string text)
    {
   
        textMeasurer.MeasureBounds(text, out var offset, out var size);
        // Width and height are offset plus size per axis, in font units with no scaling.
        return new Extent(offset.czy + size.czy, offset.czz + size.czz);
    }

    public BoundingBox3 GetTextBounds(string text, Float2 position, float scale, bool centered)
    {
        textMeasurer.MeasureBounds(text, out var textOffset, out var textSize);
        scale /= textMeasurer.GetPointSize();
        // Bounds are in the caller's units with scale divided by point size and Y not flipped;
        // centered, 100 by 20 text with zero offset at (50,50) and scale equal to point size spans
        // (0,40) to (100,60).
        Vector2D minimum = (centered ? new Vector2D(position.X - (float)((textSize.czy / 2 + textOffset.czy) * scale), position.Y - (float)((textSize.czz / 2 + textOffset.czz) * scale)) : (position.ToDouble2() + new Vector2D(textOffset.czy * scale, textOffset.czz * scale)));
        Vector2D maximum = (centered ? new Vector2D(position.X + (float)((textSize.czy / 2 - textOffset.czy) * scale), position.Y + (float)((textSize.czz / 2 - textOffset.czz) * scale)) : new Vector2D(position.X + (float)((textOffset.czy + textSize.czy) * scale), position.Y + (float)((textOffset.czz + textSize.czz) * scale)));
        return new BoundingBox3(minimum, maximum);
    }
}
