/*
 * Draws overlay batches, scene overlay items and a scheduled offscreen pass on top of an already
 * rendered scene, testing against the scene's depth texture where needed. DrawOverlay is the entry
 * point: it walks the synced layer registry, then the catalog items, then the scene items and
 * offscreen pass, and finally the default layer entry, calling DrawBatch for each batch. The
 * sprite and overlay effects share one shader resource view of the scene depth, which is rebuilt
 * whenever a depth-tested pass starts. Textures are cached by path, and failed loads are stored
 * with a timestamp so they can be retried later.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Desktop.Commands;
using Vortice.Direct3D;
using Vortice.Direct3D11;
using Vortice.DXGI;

public sealed class SceneOverlayRenderer
{
	/// <summary>
	/// Loaded textures keyed by path; after a failed load this holds a fallback texture instead.
	/// </summary>
	private readonly Dictionary<string, TextureLoader> textureCache;

	/// <summary>
	/// UTC time of the last failed load for each path; LoadTexture keeps the cached fallback until
	/// RetryDelay has passed.
	/// </summary>
	private readonly Dictionary<string, DateTime> failedTextures;

	public static readonly int DefaultSlotCount = 8;

	private static readonly TimeSpan RetryDelay = TimeSpan.FromSeconds(10.0);

	private SceneRenderer sceneRenderer;

	private ShaderHelper.ShadingEffect spriteEffect;

	private PrimitiveBatch quadBatch;

	private ShaderHelper.ShadingEffect overlayEffect;

	private SelectionBoxPass offscreenPass;

	private readonly Lazy<TextRenderer> textRenderer;

	private SlotRegistry2 layers;

	private readonly OverlayLayer overlayLayer;

	public SceneOverlayRenderer()
	{
		textureCache = new Dictionary<string, TextureLoader>();
		failedTextures = new Dictionary<string, DateTime>();
		// Created on first use through GetTextRenderer, so the text renderer is only built once
		// contour labels are drawn.
		textRenderer = new Lazy<TextRenderer>(() => new TextRenderer(null));
		overlayLayer = new OverlayLayer();
		layers = new SlotRegistry2();
		offscreenPass = new SelectionBoxPass();
		// Both effects start with the same blend, no culling and no depth writes; only their depth
		// function, camera and textures change later, per draw.
		spriteEffect = new ShaderHelper.ShadingEffect { Blend = new ShaderHelper.BlendSettings(), Cull = CullMode.None, DepthWrite = false };
		overlayEffect = new ShaderHelper.ShadingEffect { Blend = new ShaderHelper.BlendSettings(), Cull = CullMode.None, DepthWrite = false };
		// A unit quad from -1 to 1, so a scale of size / extent covers size pixels of clip space.
		quadBatch = new PrimitiveBatch(4);
		quadBatch.AddVertex(-1f, -1f, 0f);
		// Texture V is flipped relative to Y: the bottom vertex (y = -1) samples v = 1 and the top
		// samples v = 0.
		quadBatch.AddTexCoord(0f, 1f);
		quadBatch.AddVertex(-1f, 1f, 0f);
		quadBatch.AddTexCoord(0f, 0f);
		quadBatch.AddVertex(1f, -1f, 0f);
		quadBatch.AddTexCoord(1f, 1f);
		quadBatch.AddVertex(1f, 1f, 0f);
		quadBatch.AddTexCoord(1f, 0f);
	}

	private TextRenderer GetTextRenderer()
	{
		return textRenderer.Value;
	}

	public bool IsLayerVisible(string name)
	{
		return layers.HasEntry(name);
	}

	public bool IsLayerHidden(string name)
	{
		return layers.IsEntryEmpty(name);
	}

	/// <summary>
	/// Copies entries from source into the local registry and sets changed when anything is copied.
	/// The default style entry is copied only when its long value differs, so an unchanged default
	/// leaves changed false. Any other key is always copied and always sets changed.
	/// </summary>
	public SlotRegistry2 SyncLayers(SlotRegistry2 source, out bool changed)
	{
		if (layers == null)
		{
			layers = new SlotRegistry2();
		}
		changed = false;
		foreach (string key in source.GetEntryNames())
		{
			if (key == OverlayBatch.DefaultStyleName)
			{
				if (source.GetEntryLongValue(key) == layers.GetEntryLongValue(key))
				{
					continue;
				}
				layers.CopyEntryFrom(key, source);
				changed = true;
			}
			else
			{
				layers.CopyEntryFrom(key, source);
				changed = true;
			}
		}
		return new SlotRegistry2();
	}

	/// <summary>
	/// Draws one batch in this order: textured quads, sprite overlays, line/shape batches,
	/// depth-sorted billboards, then contour labels per group. Depth testing is set up only when
	/// some entry asks for it. Labels are drawn after the depth target is unbound.
	/// </summary>
	private void DrawBatch(Extent extent, ID3D11RenderTargetView renderTarget, ID3D11Texture2D sceneDepth, SceneRenderer renderer, Matrix4x4 viewProjection, OverlayBatch batch)
	{
		if (batch.IsEmpty())
		{
			return;
		}
		CameraBuffer camera = new CameraBuffer(viewProjection);
		bool needsDepth;
		// Depth is skipped only when every sprite and text entry uses Ignore and batches 1 and 2
		// hold no colors; those are the batches whose depth function compares against the scene.
		if (!batch.SpriteEntries.Any(((BatchBase, CameraBuffer, Vector4, OverlayDepthMode) x) => x.Item4 != OverlayDepthMode.Ignore) && !batch.TextEntries.Any(((TextureLoader, Matrix4x4, Vector4D, OverlayDepthMode) x) => x.Item4 != OverlayDepthMode.Ignore) && !batch.Batches[1].HasColors() && !batch.Batches[2].HasColors())
		{
			needsDepth = false;
		}
		else
		{
			// Creates a single-sample D16 depth target with the scene depth's size, clears it to 0
			// and binds it. The local view and texture are released right after binding.
			Texture2DDescription description = sceneDepth.Description;
			description.Format = Format.D16_UNorm;
			description.SampleDescription = new SampleDescription(1, 0);
			description.BindFlags = BindFlags.DepthStencil;
			ID3D11Texture2D textureRT = GraphicsDevice.Device11.CreateTexture2D(description);
			ID3D11DepthStencilView depthStencilView = GraphicsDevice.Device11.CreateDepthStencilView(textureRT);
			GraphicsDevice.Context11.ClearDepthStencilView(depthStencilView, DepthStencilClearFlags.Depth, 0f, 0);
			GraphicsDevice.Context11.OMSetRenderTargets(renderTarget, depthStencilView);
			depthStencilView.Dispose();
			textureRT.Dispose();
			// The scene depth is read through a typed view: an R32_Typeless depth is read as
			// R32_Float, and any other format as R24_UNorm_X8_Typeless. A multisampled depth needs
			// a multisampled view, which takes no mip count.
			Format format = ((sceneDepth.Description.Format == Format.R32_Typeless) ? Format.R32_Float : Format.R24_UNorm_X8_Typeless);
			ShaderResourceViewDescription desc = new ShaderResourceViewDescription
			{
				ViewDimension = ((sceneDepth.Description.SampleDescription.Count > 1) ? ShaderResourceViewDimension.Texture2DMultisampled : ShaderResourceViewDimension.Texture2D),
				Format = format
			};
			if (desc.ViewDimension == ShaderResourceViewDimension.Texture2D)
			{
				desc.Texture2D.MipLevels = 1;
			}
			// The previous view is released before a new one is made. The sprite effect gets the
			// same reference, so both effects sample the same scene depth.
			ResourceHelper.DisposeAndClear(ref overlayEffect.SecondaryTexture);
			overlayEffect.SecondaryTexture = GraphicsDevice.Device11.CreateShaderResourceView(sceneDepth, desc);
			spriteEffect.SecondaryTexture = overlayEffect.SecondaryTexture;
			needsDepth = true;
		}
		foreach (var (texture, transform, color, depthMode) in batch.TextEntries)
		{
			// The entry's transform is combined with the view-projection, so the unit quad is
			// placed in world space.
			Matrix4x4 value = transform * viewProjection;
			DrawTexturedQuad(texture, value, color.ToVector4F(), depthMode);
		}
		sceneRenderer.RenderOverlays(GraphicsDevice.Context11, overlayEffect.SecondaryTexture, camera, false, batch.SpriteEntries);
		overlayEffect.Camera = RenderSettings.GetView() * RenderSettings.GetProjection();
		overlayEffect.HasUv = true;
		for (int i = 0; i < batch.Batches.Length; i++)
		{
			// Batch index modulo 3 picks the depth comparison: 0 uses Always, 1
			// uses LessEqual and 2 uses GreaterEqual, which is also the only one with
			// depth enabled.
			overlayEffect.DepthFunc = ((i % 3 == 0) ? ShaderHelper.DepthComparison.Always : ((i % 3 == 1) ? ShaderHelper.DepthComparison.LessEqual : ShaderHelper.DepthComparison.GreaterEqual));
			overlayEffect.DepthEnabled = 2 == i % 3;
			overlayEffect.Intensity = extent.czy;
			overlayEffect.Exposure = extent.czz;
			overlayEffect.LineWidth = batch.Batches[i].GetLineThickness();
			ShaderHelper.Render(batch.Batches[i], overlayEffect, BufferKind.View);
		}
		// Billboards are drawn in ascending order of transformed Z, so lower depth values are
		// drawn first.
		var source = from x in batch.ShapeEntries
					 orderby camera.TransformCoordinate(x.Item1).Z
					 select x;
		foreach (var (position, size, texture, rotation, tint, depthMode2) in source)
		{
			this.DrawBillboard(position, size, texture, extent, rotation, tint, depthMode2);
		}
		// Unbinds shader resource slot 1 so the scene depth is no longer bound once the
		// depth-tested draws are done.
		GraphicsDevice.Context11.PSSetShaderResource(1, null);
		if (needsDepth)
		{
			GraphicsDevice.Context11.OMSetRenderTargets(renderTarget, null);
		}
		IEnumerable<((Vector34, Vector34), List<(string, Vector3, Vector2D, int, Extent, bool, bool)>)> groups = from x in batch.ContourGroups
																										select (x.Key, x.Value);
		// Contour groups are ordered by their label with the smallest transformed Z. Inside each
		// group the labels are also sorted by Z, and the text buffers are reset so each group is
		// drawn on its own.
		foreach (var (item, labels) in from x in groups
									   orderby x.Item2.Min(y => camera.TransformCoordinate(y.Item2.ToFloatVector()).Z)
									   select x)
		{
			var (start, _) = item;
			var (_, end) = item;
			GetTextRenderer().ResetBuffers();
			foreach (var (text, anchor, offset, fontSize, labelExtent, flag, flag2) in from x in labels
																					  orderby camera.TransformCoordinate(x.Item2.ToFloatVector()).Z
																					  select x)
			{
				Float2? projected = ProjectToScreen(anchor, labelExtent);
				if (projected.HasValue)
				{
					Float2 screen = projected.Value;
					// The label offset is scaled by extent.czy and extent.czz. Y is subtracted
					// because screen Y grows downward in ProjectToScreen.
					screen.X += (float)((double)offset.X * labelExtent.czy);
					screen.Y -= (float)((double)offset.Y * labelExtent.czz);
					this.GetTextRenderer().BuildText(text, screen, fontSize, true, labelExtent, flag, flag2);
				}
			}
			GetTextRenderer().DrawText(new Vector4(start, 1f), new Vector4(end, 1f));
		}
	}

	/// <summary>
	/// Creates the scene renderer on first call. It clears the shared depth view so each frame
	/// builds a fresh one. The default layer entry is drawn last, after all other batches and the
	/// offscreen pass.
	/// </summary>
	public void DrawOverlay(Extent extent, ID3D11RenderTargetView renderTarget, ID3D11Texture2D sceneDepth)
	{
		sceneRenderer = sceneRenderer ?? new SceneRenderer();
		Matrix4x4 viewProjection = RenderSettings.GetView() * RenderSettings.GetProjection();
		CameraBuffer camera = new CameraBuffer(viewProjection);
		ResourceHelper.DisposeAndClear(ref overlayEffect.SecondaryTexture);
		foreach (OverlayBatch batch in layers.GetOrderedEntries())
		{
			DrawBatch(extent, renderTarget, sceneDepth, sceneRenderer, viewProjection, batch);
		}
		foreach (OverlayBatch batch2 in Catalog.GetItems())
		{
			DrawBatch(extent, renderTarget, sceneDepth, sceneRenderer, viewProjection, batch2);
		}
		// This block runs when scene items exist or when gzk returns false. The offscreen pass is
		// drawn only in the second case, with GreaterEqual depth testing against the scene depth.
		if (overlayLayer.entries.Count != 0 || !offscreenPass.gzk())
		{
			Texture2DDescription description = sceneDepth.Description;
			description.Format = Format.D16_UNorm;
			description.SampleDescription = new SampleDescription(1, 0);
			description.BindFlags = BindFlags.DepthStencil;
			ID3D11Texture2D textureRT = GraphicsDevice.Device11.CreateTexture2D(description);
			ID3D11DepthStencilView depthStencilView = GraphicsDevice.Device11.CreateDepthStencilView(textureRT);
			GraphicsDevice.Context11.ClearDepthStencilView(depthStencilView, DepthStencilClearFlags.Depth, 0f, 0);
			GraphicsDevice.Context11.OMSetRenderTargets(renderTarget, depthStencilView);
			depthStencilView.Dispose();
			textureRT.Dispose();
			Format format = ((sceneDepth.Description.Format == Format.R32_Typeless) ? Format.R32_Float : Format.R24_UNorm_X8_Typeless);
			ShaderResourceViewDescription desc = new ShaderResourceViewDescription
			{
				ViewDimension = ((sceneDepth.Description.SampleDescription.Count > 1) ? ShaderResourceViewDimension.Texture2DMultisampled : ShaderResourceViewDimension.Texture2D),
				Format = format
			};
			if (desc.ViewDimension == ShaderResourceViewDimension.Texture2D)
			{
				desc.Texture2D.MipLevels = 1;
			}
			overlayEffect.Camera = RenderSettings.GetView() * RenderSettings.GetProjection();
			ResourceHelper.DisposeAndClear(ref overlayEffect.SecondaryTexture);
			overlayEffect.SecondaryTexture = GraphicsDevice.Device11.CreateShaderResourceView(sceneDepth, desc);
			spriteEffect.SecondaryTexture = overlayEffect.SecondaryTexture;
			sceneRenderer.RenderOverlays(GraphicsDevice.Context11, overlayEffect.SecondaryTexture, camera, true, overlayLayer.BuildTuples());
			if (!offscreenPass.gzk())
			{
				overlayEffect.DepthFunc = ShaderHelper.DepthComparison.GreaterEqual;
				overlayEffect.DepthEnabled = true;
				overlayEffect.Intensity = extent.czy;
				overlayEffect.Exposure = extent.czz;
				overlayEffect.HasUv = false;
				offscreenPass.Draw(overlayEffect, extent);
			}
			GraphicsDevice.Context11.PSSetShaderResource(1, null);
			GraphicsDevice.Context11.OMSetRenderTargets(renderTarget, null);
		}
		DrawBatch(extent, renderTarget, sceneDepth, sceneRenderer, viewProjection, layers.GetDefaultEntry());
	}

	/// <summary>
	/// Returns null when clip Z is below -W. Otherwise it maps normalized X and Y from -1..1 to
	/// 0..1 (flipping Y) and scales by czy and czz; for example, a point with clip X/W = 0 lands at
	/// 0.5 * czy.
	/// </summary>
	private Float2? ProjectToScreen(Vector3 point, Extent extent)
	{
		Vector4D value = (RenderSettings.GetView() * RenderSettings.GetProjection()).Transform(new Vector4D(point, 1.0));
		if (value.Z < 0.0 - value.W)
		{
			return null;
		}
		return new Float2((float)(0.5 + value.X / value.W / 2.0) * extent.czy, (float)(0.5 - value.Y / value.W / 2.0) * extent.czz);
	}

	/// <summary>
	/// A cached texture is returned unless its path failed more than RetryDelay ago; in that case
	/// the entry is dropped and loading is tried again. On failure it records the time, caches the
	/// first fallback texture (or the second if that also throws), then rethrows. Later calls
	/// within the delay get the fallback without an exception.
	/// </summary>
	public TextureLoader LoadTexture(string path)
	{
		if (textureCache.TryGetValue(path, out TextureLoader value))
		{
			if (!failedTextures.TryGetValue(path, out var failedAt) || DateTime.UtcNow - failedAt <= RetryDelay)
			{
				return value;
			}
			textureCache.Remove(path);
			failedTextures.Remove(path);
		}
		try
		{
			TextureLoader result = (textureCache[path] = new TextureLoader(new Uri(path), true, 1, false));
			return result;
		}
		catch
		{
			failedTextures[path] = DateTime.UtcNow;
			try
			{
				textureCache[path] = new TextureLoader(new Uri(StringResolver.GetString(1490371195), UriKind.Relative), true, 1, false);
			}
			catch
			{
				textureCache[path] = new TextureLoader(new Uri(StringResolver.GetString(1490371098), UriKind.Relative), true, 1, false);
			}
			throw;
		}
	}

	private void DrawTexturedQuad(TextureLoader texture, Matrix4x4 transform, Vector4 color, OverlayDepthMode depthMode)
	{
		// Ignore maps to Always, Greater to LessEqual and every other mode to GreaterEqual. Depth
		// testing is turned on only for Less.
		spriteEffect.DepthFunc = ((depthMode == OverlayDepthMode.Ignore) ? ShaderHelper.DepthComparison.Always : ((depthMode == OverlayDepthMode.Greater) ? ShaderHelper.DepthComparison.LessEqual : ShaderHelper.DepthComparison.GreaterEqual));
		spriteEffect.DepthEnabled = OverlayDepthMode.Less == depthMode;
		spriteEffect.Texture = texture;
		spriteEffect.Tint = color;
		spriteEffect.Camera = transform;
		ShaderHelper.Render(quadBatch, spriteEffect, BufferKind.Text);
	}

	/// <summary>
	/// The world position is projected first, then the unit quad is rotated about Z, scaled by size
	/// divided by czy and czz, and moved to the projected point, so size is kept fixed on screen.
	/// For example, size 16 with czy 800 gives an X scale of 0.02.
	/// </summary>
	private void DrawBillboard(Vector34 position, float size, TextureLoader texture, Extent extent, float rotation, Vector4 color, OverlayDepthMode depthMode)
	{
		Vector3 center = (RenderSettings.GetView() * RenderSettings.GetProjection()).TransformPoint(position.ToDouble());
		Matrix4x4 rotationMatrix = Matrix4x4.RotationZ(rotation);
		Matrix4x4 scaleMatrix = Matrix4x4.Scale(new Vector3((double)(size / (float)extent.czy), (double)(size / (float)extent.czz), 1.0));
		Matrix4x4 translationMatrix = Matrix4x4.Translation(center);
		Matrix4x4 transform = rotationMatrix * scaleMatrix * translationMatrix;
		// The transformed origin equals the projected center, so only billboards with positive
		// projected Z are drawn.
		if (transform.TransformPoint(Vector3.Zero()).Z > 0.0)
		{
			DrawTexturedQuad(texture, transform, color, depthMode);
		}
	}

	public void ScheduleOffscreen(List<ResponseKey> keys, List<uint> ids, Vector3 origin)
	{
		// Does nothing when offscreenPass is null; the last argument is always 0.
		offscreenPass?.Schedule(keys, ids, origin, 0f);
	}

	/// <summary>
	/// Takes ownership of the new list: every previously held GpuBufferSet is disposed before being
	/// replaced.
	/// </summary>
	public void SetSceneItems(List<GpuBufferSet> items, Vector4 color)
	{
		foreach (GpuBufferSet item in overlayLayer.entries)
		{
			item.Dispose();
		}
		overlayLayer.entries = items;
		overlayLayer.context = color;
	}

	public void ClearSceneItems()
	{
		SetSceneItems(new List<GpuBufferSet>(), default(Vector4));
	}

	public void ResetLayers()
	{
		layers.Reset();
	}
}
