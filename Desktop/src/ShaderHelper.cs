/*
 * Sets up Direct3D 11 pipeline state for drawing a primitive batch with a ShadingEffect. Render
 * asks the effect's Apply to build and bind rasterizer, blend and depth-stencil states, a sampler
 * and textures, to fill and bind a constant buffer, and to pick vertex, pixel and sometimes
 * geometry shaders. Apply returns the input signature of the chosen vertex shader, which the batch
 * draws with, and Render then unbinds the geometry shader. The shader library and constant buffer
 * are static, so all effects share them, and they are rebuilt when missing or after the device has
 * been removed. BlendSettings and MaterialColors only hold options for Apply to read.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Vortice.Direct3D;
using Vortice.Direct3D11;
using Vortice.Mathematics;
using WinDX.DXUtils;


public sealed class ShaderHelper {
	public static void Render(PrimitiveBatch batch, ShaderHelper.ShadingEffect effect, BufferKind kind) {
		ShaderHelper.Render(batch, effect, kind, GraphicsDevice.Device11.ImmediateContext);
	}

	/// <summary>
	/// Apply must run before Draw because it binds every state and returns the signature Draw
	/// needs; the geometry shader is cleared afterwards so a wide-line shader is not left bound for
	/// later draws.
	/// </summary>
	protected static void Render(PrimitiveBatch batch, ShaderHelper.ShadingEffect effect, BufferKind kind, Vortice.Direct3D11.ID3D11DeviceContext context) {
		batch.Draw(kind, effect.Apply(context, batch.HasColors(), kind, out var snapshot), context);
		context.GSSetShader(null);
	}
	public static Vortice.Direct3D11.ID3D11Buffer CreateConstantBuffer<T>(Vortice.Direct3D11.ID3D11Device device) where T : struct {
		// Addition binds tighter than &, so this rounds the struct size up to the next multiple of
		// 16, the granularity Direct3D requires for constant buffers: 200 becomes 215 & -16 = 208,
		// while 224 stays 224.
		int size = Marshal.SizeOf<T>() + 15 & -16;
		return device.CreateBuffer(size, Vortice.Direct3D11.BindFlags.ConstantBuffer, Vortice.Direct3D11.ResourceUsage.Default, Vortice.Direct3D11.CpuAccessFlags.None, Vortice.Direct3D11.ResourceOptionFlags.None, 0);
	}

	public static void UpdateConstantBuffer<T>(Vortice.Direct3D11.ID3D11DeviceContext context, Vortice.Direct3D11.ID3D11Buffer buffer, T value) where T : struct {
		var region = default(Vortice.Mathematics.Box?);
		// A null box makes UpdateSubresource overwrite the whole buffer; Default usage with no CPU
		// access is why the upload goes through UpdateSubresource and not Map.
		context.UpdateSubresource(ref value, buffer, 0, 0, 0, region);
	}

	/// <summary>
	/// Holds one rasterizer, blend and depth-stencil state; Restore binds all three together, with
	/// a stencil reference of 0.
	/// </summary>
	public sealed class RenderStateSnapshot {
		private Vortice.Direct3D11.ID3D11RasterizerState rasterizerState;
		private Vortice.Direct3D11.ID3D11BlendState blendState;
		private Vortice.Direct3D11.ID3D11DepthStencilState depthStencilState;

		internal RenderStateSnapshot(Vortice.Direct3D11.ID3D11RasterizerState rasterizerState, Vortice.Direct3D11.ID3D11BlendState blendState, Vortice.Direct3D11.ID3D11DepthStencilState depthStencilState) {
			this.rasterizerState = rasterizerState;
			this.blendState = blendState;
			this.depthStencilState = depthStencilState;
		}

		internal static ShaderHelper.RenderStateSnapshot Capture(Vortice.Direct3D11.ID3D11DeviceContext context) {
			context.OMGetDepthStencilState(out var depthStencilState, out var stencilReference);
			var rasterizerState = context.RSGetState();
			return new ShaderHelper.RenderStateSnapshot(rasterizerState, context.OMGetBlendState(), depthStencilState);
		}

		public void Restore(Vortice.Direct3D11.ID3D11DeviceContext context) {
			context.RSSetState(rasterizerState);
			context.OMSetBlendState(blendState);
			context.OMSetDepthStencilState(depthStencilState, 0);
		}
	}

	/// <summary>
	/// The defaults give standard alpha blending, source × alpha + destination × (1 − alpha), for
	/// both color and alpha.
	/// </summary>
	public sealed class BlendSettings {
        //기본 설정
		public bool BlendEnabled = true;
		//BlendState
		public Vortice.Direct3D11.Blend SourceBlend = Vortice.Direct3D11.Blend.SourceAlpha;//initial
        public Vortice.Direct3D11.Blend DestinationBlend = Vortice.Direct3D11.Blend.InverseSourceAlpha;//initial
        public Vortice.Direct3D11.BlendOperation BlendOperationAlpha = Vortice.Direct3D11.BlendOperation.Add;//initial
        public Vortice.Direct3D11.BlendOperation BlendOperation = Vortice.Direct3D11.BlendOperation.Add;//initial
        public Vortice.Direct3D11.Blend DestinationBlendAlpha = Vortice.Direct3D11.Blend.InverseSourceAlpha;//initial
        public Vortice.Direct3D11.Blend SourceBlendAlpha = Vortice.Direct3D11.Blend.SourceAlpha;//initial


		/// <summary>
		/// Only render target 0 is described; with IndependentBlendEnable false, Direct3D applies
		/// those settings to every bound target. Each call creates a new state object that the
		/// caller owns.
		/// </summary>
		internal Vortice.Direct3D11.ID3D11BlendState CreateBlendState2()
		{
			var BlendStateDesc = new Vortice.Direct3D11.BlendDescription();
			BlendStateDesc.AlphaToCoverageEnable = false;
			BlendStateDesc.IndependentBlendEnable = false;
			BlendStateDesc.RenderTarget[0] = new Vortice.Direct3D11.RenderTargetBlendDescription()
			{
				RenderTargetWriteMask = Vortice.Direct3D11.ColorWriteEnable.All,
				BlendEnable = this.BlendEnabled,//블렌드 방식 사용할지 여부.
				BlendOperation = BlendOperation,
				BlendOperationAlpha = BlendOperationAlpha,
				DestinationBlend = DestinationBlend,
				DestinationBlendAlpha = DestinationBlendAlpha,
				SourceBlend = SourceBlend,
				SourceBlendAlpha = SourceBlendAlpha,
				
			};
			return GraphicsDevice.Device11.CreateBlendState(BlendStateDesc);
		}
	}
	/// <summary>
	/// The depth tests an effect draws with, as Direct3D comparison functions. The depth buffer is
	/// reversed (cleared to 0, nearer is greater).
	/// </summary>
	public enum DepthComparison
	{
		LessEqual = (int)Vortice.Direct3D11.ComparisonFunction.LessEqual,
		GreaterEqual = (int)Vortice.Direct3D11.ComparisonFunction.GreaterEqual,
		Always = (int)Vortice.Direct3D11.ComparisonFunction.Always
	}

	/// <summary>
	/// Describes how one draw is shaded; every field is read fresh on each Apply call, so changes
	/// take effect on the next draw.
	/// </summary>
	public sealed class ShadingEffect
	{
		public ShaderHelper.MaterialColors Material = null;
		public ShaderHelper.BlendSettings Blend = null;
		public bool DepthEnabled = true;
		public bool DepthWrite = true;//Z축 깊이의 쓰기권한.
		public bool StencilEnabled = false;
		public Vortice.Direct3D11.CullMode Cull = Vortice.Direct3D11.CullMode.Back;
		public Vortice.Direct3D11.FillMode Fill = Vortice.Direct3D11.FillMode.Solid;//물질의 채움과 뚫림을 하는 정도.
		public ShaderHelper.DepthComparison DepthFunc = ShaderHelper.DepthComparison.LessEqual;
		public Matrix4x4 Camera;
		public Vector4 Tint = new Vector4(-1f, -1f, -1f, 1f);
		public double Intensity = 0.0;
		public double Exposure = 0.0;
		public float LineWidth = 0f;
		public bool HasUv = false;
		public bool LinearFiltering = true;
		public bool WrapAddress = true;
		public TextureLoader Texture = null;
		public Vortice.Direct3D11.ID3D11ShaderResourceView SecondaryTexture = null;
		/// <summary>
		/// Shared by all effects and created lazily inside Apply, not in a constructor.
		/// </summary>
		private static ShaderLibrary<VertexShaderKind, PixelShaderKind, WinDX.DXUtils.EmptyEnum> shaders;
		private static Vortice.Direct3D11.ID3D11Buffer constantBuffer;
		private enum VertexShaderKind {
			VS_Pos,
			VS_Pos_Color,
			VS_Pos_Normal,
			VS_Pos_Normal_Color,
			VS_Pos_Tex,
			VS_Pos_Color_Tex,
			VS_Pos_Normal_Tex,
			VS_Pos_Normal_Color_Tex
		}

		private enum PixelShaderKind
		{
			Basic,
			Textured,
			TexturedDepth,
			Depth,
			TexturedDepthMultisample,
			DepthMultisample,
			Geometry,
			DepthGeometry,
			DepthMultisampleGeometry,
		}

		/// <summary>
		/// Size pins the marshaled size at 224 bytes, already a multiple of 16, so
		/// CreateConstantBuffer allocates exactly 224 bytes; the same data is bound to slot 0 of
		/// the vertex, pixel and, for wide lines, geometry stages.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 16, Size = 224)]
		internal struct ConstantBufferData
		{
			public CameraBuffer Camera;
			public CameraBuffer PreviousCamera;
			public Vector4 Color;
			public Vector4 Specular;
			public Vector4 Ambient;
			public Vector4 Reserved;
			public float Shininess;
			public float ShadowSign;
			public float EdgeWidth;
			public int HasUvFlag;
			public float IntensityValue;
			public float ExposureValue;
			public float UsesBlend;
		}

		internal ShaderHelper.ShadingEffect CreateDefault(bool value) => new ShaderHelper.ShadingEffect();
		/// <summary>
		/// Builds a library from the device and resolved resource strings, then adds one geometry
		/// shader; Apply later uses the last geometry shader in the list.
		/// </summary>
		private static ShaderLibrary<VertexShaderKind, PixelShaderKind, WinDX.DXUtils.EmptyEnum> LoadShaders()
		{
			var library = new ShaderLibrary<VertexShaderKind, PixelShaderKind, WinDX.DXUtils.EmptyEnum>(GraphicsDevice.Device11, StringResolver.GetString(1490170396), StringResolver.GetString(1490173391), StringResolver.GetString(1490419578), null, null);
			library.AddGeometryShader(GraphicsDevice.Device11, StringResolver.GetString(1490173394));
			return library;
		}

		public static void InitializeShaders() {
			LoadShaders();
		}

		/// <summary>
		/// Binds states first, then textures and sampler, then uploads the constant buffer and
		/// picks shaders. The returned signature matches the chosen vertex shader.
		/// </summary>
		internal ShaderInputSignature Apply(Vortice.Direct3D11.ID3D11DeviceContext context, bool hasColors, BufferKind kind, out ShaderHelper.RenderStateSnapshot snapshot)
		{
			snapshot = null;
			var device = GraphicsDevice.Device11;
			var rasterizerDescription = new Vortice.Direct3D11.RasterizerDescription
			{
				CullMode = Cull,
				DepthBias = 0,
				DepthBiasClamp = 0f,
				FillMode = Fill,
				AntialiasedLineEnable = false,
				DepthClipEnable = false,
				FrontCounterClockwise = true,
				MultisampleEnable = true,
				ScissorEnable = false,
				SlopeScaledDepthBias = 0f
			};

			// With blending on, multisampling is switched off, and antialiased lines are used only
			// for thin lines (LineWidth ≤ 0), since wide lines go through the geometry shader.
			if (Blend != null)
			{
				if (Blend.BlendEnabled)
				{
					rasterizerDescription.MultisampleEnable = false;
					rasterizerDescription.AntialiasedLineEnable = LineWidth <= 0f;
				}
			}

			var rasterizerState = device.CreateRasterizerState(rasterizerDescription);
			Vortice.Direct3D11.ID3D11BlendState blendState = null;
			if (Blend != null)
			{
				blendState = Blend.CreateBlendState2();
			}

			var depthencilstatedsc = new Vortice.Direct3D11.DepthStencilDescription
			{
				DepthFunc = (Vortice.Direct3D11.ComparisonFunction)DepthFunc,
				DepthWriteMask = DepthWrite ? Vortice.Direct3D11.DepthWriteMask.All : Vortice.Direct3D11.DepthWriteMask.Zero,
				DepthEnable = DepthEnabled,
				StencilEnable = StencilEnabled,
				StencilReadMask = byte.MaxValue,
				StencilWriteMask = byte.MaxValue
			};
			
			var depthStencilState = device.CreateDepthStencilState(depthencilstatedsc);
			var setvls = new ShaderHelper.RenderStateSnapshot(rasterizerState, blendState, depthStencilState);//스텐실 설정 같은거 적용.
			// Restore is used here only to bind the freshly created states.
			setvls.Restore(context);
			// The context keeps its own references to the bound states.
			rasterizerState.Dispose();
			blendState?.Dispose();
			depthStencilState.Dispose();

			// Recreates the shaders and the buffer on first use or once the device reports a
			// removed reason, because objects from a removed device can no longer be used.
			if (constantBuffer == null || constantBuffer.Device.DeviceRemovedReason != SharpGen.Runtime.Result.Ok)
			{
				shaders = ShaderHelper.ShadingEffect.LoadShaders();
				constantBuffer = ShaderHelper.CreateConstantBuffer<ShaderHelper.ShadingEffect.ConstantBufferData>(device);
			}
			if (Texture != null)
			{
				var textureaddressmode = WrapAddress ? Vortice.Direct3D11.TextureAddressMode.Wrap : Vortice.Direct3D11.TextureAddressMode.Clamp;
				// Wrap or clamp applies to all three axes alike; the filter is trilinear or point
				// depending on LinearFiltering.
				var texturesampleerstate = GraphicsDevice.Device11.CreateSamplerState(new Vortice.Direct3D11.SamplerDescription
				{
					AddressU = textureaddressmode,
					AddressV = textureaddressmode,
					AddressW = textureaddressmode,
					Filter = LinearFiltering ? Vortice.Direct3D11.Filter.MinMagMipLinear : Vortice.Direct3D11.Filter.MinMagMipPoint,
					MaxAnisotropy = 16
				});
				try
				{
					device.ImmediateContext.PSSetSampler(0, texturesampleerstate);
				}
				finally
				{
					if (texturesampleerstate != null)
					{
						((System.IDisposable)texturesampleerstate).Dispose();
					}
				}
				// Slot 0 holds the main texture; the else branch clears it so a texture from an
				// earlier draw is not sampled.
				device.ImmediateContext.PSSetShaderResource(0, Texture.GetShaderResourceView());
			}
			else
			{
				device.ImmediateContext.PSSetShaderResource(0, null);
			}
			var data = default(ShaderHelper.ShadingEffect.ConstantBufferData);
			data.Camera = new CameraBuffer(Camera);
			var vs = VertexShaderKind.VS_Pos;
			// A texture or HasUv selects the _Tex vertex variants. For example, Material set,
			// hasColors false, no Texture and HasUv true gives VS_Pos_Normal_Tex.
			bool flag = Texture != null || HasUv;
			if (Material != null) {
				data.PreviousCamera = data.Camera;
				var diffuse = Material.Diffuse;
				var offset = Material.Offset;
				// Only the rgb of Offset is added, and the diffuse alpha is kept: diffuse (0.2,
				// 0.2, 0.2, 1) plus offset (0.1, 0, 0, 1) gives (0.3, 0.2, 0.2, 1).
				diffuse.X += offset.X;
				diffuse.Y += offset.Y;
				diffuse.Z += offset.Z;
				data.Color = diffuse;
				data.Specular = Material.Specular;
				data.Ambient = Material.Ambient;
				data.Shininess = Material.Shininess;
				if (hasColors)
				{
					vs = flag ? VertexShaderKind.VS_Pos_Normal_Color_Tex : VertexShaderKind.VS_Pos_Normal_Color;
				}
				else
				{
					vs = flag ? VertexShaderKind.VS_Pos_Normal_Tex : VertexShaderKind.VS_Pos_Normal;
				}
			}
			else
			{
				// Without a material, Tint is the color and the non-normal vertex variants are
				// used.
				data.Color = Tint;
				if (hasColors)
				{
					vs = flag ? VertexShaderKind.VS_Pos_Color_Tex : VertexShaderKind.VS_Pos_Color;
				}
				else
				{
					vs = flag ? VertexShaderKind.VS_Pos_Tex : VertexShaderKind.VS_Pos;
				}
			}

			var ps = Texture == null ? PixelShaderKind.Basic : PixelShaderKind.Textured;
			// The secondary texture goes to slot 1 only for LessEqual or GreaterEqual, never for
			// Always. A multisampled view selects the Multisample pixel variant. ShadowSign is +1
			// for GreaterEqual, −1 for LessEqual and stays 0 otherwise.
			if (SecondaryTexture != null && (DepthFunc == ShaderHelper.DepthComparison.GreaterEqual || DepthFunc == ShaderHelper.DepthComparison.LessEqual))
			{
				device.ImmediateContext.PSSetShaderResource(1, SecondaryTexture);
				bool flag2 = SecondaryTexture.Description.ViewDimension == Vortice.Direct3D.ShaderResourceViewDimension.Texture2DMultisampled;
				ps = Texture != null ? (flag2 ? PixelShaderKind.TexturedDepthMultisample : PixelShaderKind.TexturedDepth) : (flag2 ? PixelShaderKind.DepthMultisample : PixelShaderKind.Depth);
				data.ShadowSign = ((DepthFunc == ShaderHelper.DepthComparison.GreaterEqual) ? 1 : -1);
			}
			// Blending adds one to the edge width: LineWidth 2 with blending gives 3.
			data.EdgeWidth = LineWidth + (Blend != null && Blend.BlendEnabled ? 1 : 0);
			data.HasUvFlag = (HasUv ? 1 : 0);
			data.IntensityValue = (float)Intensity;
			data.ExposureValue = (float)Exposure;
			data.UsesBlend = (Blend != null && Blend.BlendEnabled ? 1 : 0);
			// The upload must come before binding so the shaders read this draw's values.
			ShaderHelper.UpdateConstantBuffer<ConstantBufferData>(device.ImmediateContext, constantBuffer, data);
			device.ImmediateContext.VSSetConstantBuffer(0, constantBuffer);
			device.ImmediateContext.VSSetShader(shaders.GetVertexShader(vs));
			device.ImmediateContext.PSSetConstantBuffer(0, constantBuffer);
            // Wide lines need a geometry shader; it gets the same constant buffer, and the pixel
            // shader switches to the Geometry variants, replacing any choice made above.
            if (kind == BufferKind.Lines && LineWidth > 0f && shaders.GeometryShaders.Count > 0)
            {
                device.ImmediateContext.GSSetConstantBuffer(0, constantBuffer);
                device.ImmediateContext.GSSetShader(shaders.GeometryShaders[shaders.GeometryShaders.Count - 1]);
                ps = PixelShaderKind.Geometry;
                if (SecondaryTexture != null && (DepthFunc == ShaderHelper.DepthComparison.GreaterEqual || DepthFunc == ShaderHelper.DepthComparison.LessEqual))
                {
                    device.ImmediateContext.PSSetShaderResource(1, SecondaryTexture);
                    ps = ((SecondaryTexture.Description.ViewDimension == ShaderResourceViewDimension.Texture2DMultisampled) ? PixelShaderKind.DepthMultisampleGeometry : PixelShaderKind.DepthGeometry);
                }
            }
			device.ImmediateContext.PSSetShader(shaders.GetPixelShader(ps));
			// InputSignatures is indexed by the VertexShaderKind ordinal, so its order must match
			// the enum's declaration order.
			return shaders.InputSignatures[(int)vs];
		}
	}
	/// <summary>
	/// Apply reads these when an effect has a material, adding Offset's rgb to Diffuse.
	/// </summary>
	public sealed class MaterialColors
    {
        public Vector4 Diffuse = new Vector4(0f, 0f, 0f, 1f);
        public Vector4 Specular = new Vector4(0.5f, 0.5f, 0.5f, 1f);
        public Vector4 Ambient = new Vector4(0.04f, 0.04f, 0.04f, 1f);
        public Vector4 Offset = new Vector4(0f, 0f, 0f, 1f);
        public float Shininess = 16f;
    }
}
