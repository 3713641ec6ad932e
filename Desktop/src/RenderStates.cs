/*
 * Builds and holds the Direct3D 11 pipeline state for mesh drawing: two shader libraries (plain
 * and OIT), one constant buffer, and fixed rasterizer, blend, depth and sampler states, all
 * created once in the constructor. A draw first calls ApplyDrawStates, optionally overrides
 * culling or depth with ApplyRasterState or ApplyDepthState, then calls BindShadersAndConstants
 * with a library from GetShaderSet, and finally calls DrawIndirectIndexed. The OIT flag has to be
 * passed the same way to every step so that blend, depth and shader choices match. All calls go
 * through the shared GraphicsDevice context.
 */
using System;
using System.Drawing;
using System.Linq;
using Vortice;
using Vortice.Direct3D11;
using Vortice.DXGI;

using WinDX.DXUtils;

using Vortice.Direct3D;
using System.Runtime.InteropServices;
using Vortice.Mathematics;

public sealed class RenderStates : IDisposable {
	/// <summary>
	/// Draw and DrawOIT are built from the same sources; the only difference is the extra argument
	/// that CreateShaderSet passes when OIT is true.
	/// </summary>
	ShaderLibrary<VertexShaderKind, PixelShaderKind, EmptyEnum> Draw, DrawOIT;
	/// <summary>
	/// Single constant buffer sized from ShaderConstants. BindShadersAndConstants overwrites it on
	/// each call, so every draw sees the values from the latest call.
	/// </summary>
	ID3D11Buffer constantSet;
	ID3D11RasterizerState rasterFacingState, rasterBufferState, wireframeState;
	ID3D11BlendState defaultBlendState, overlayBlendState;
	ID3D11DepthStencilState defaultDepthStencilState, noDepthWriteDepthStencilState;
	ID3D11SamplerState sampler;

	/// <summary>
	/// The constant buffer is created from a default ShaderConstants so that its byte size matches
	/// the struct's fixed 336-byte layout.
	/// </summary>
	public RenderStates() {
		Draw = CreateShaderSet(false);
		DrawOIT = CreateShaderSet(true);
		constantSet = D3D11BufferExtensions.CreateBuffer<ShaderConstants>(GraphicsDevice.Device11, new ShaderConstants(), BindFlags.ConstantBuffer);

		// Default blending and depth stencil
		defaultBlendState = GraphicsDevice.Device11.CreateBlendState(new BlendDescription() {
			AlphaToCoverageEnable = false,
			IndependentBlendEnable = false,
			RenderTarget = {
				[0] = new RenderTargetBlendDescription() {
					BlendEnable = false,
					RenderTargetWriteMask = ColorWriteEnable.Red | ColorWriteEnable.Green | ColorWriteEnable.Blue,
					BlendOperation = BlendOperation.Add,
					DestinationBlend = Blend.InverseSourceAlpha,
					SourceBlend = Blend.SourceAlpha,
					BlendOperationAlpha = BlendOperation.Add,
					DestinationBlendAlpha = Blend.InverseSourceAlpha,
					SourceBlendAlpha = Blend.SourceAlpha,
				}
			}
		});

		// Overlay blend
		overlayBlendState = GraphicsDevice.Device11.CreateBlendState(new BlendDescription() {
			AlphaToCoverageEnable = false,
			IndependentBlendEnable = true,
			RenderTarget = {
				[0] = new RenderTargetBlendDescription() {
					BlendEnable = true,
					RenderTargetWriteMask = ColorWriteEnable.Alpha,
					BlendOperation = BlendOperation.Add,
					DestinationBlend = Blend.InverseSourceAlpha,
					SourceBlend = Blend.SourceAlpha,
					BlendOperationAlpha = BlendOperation.Add,
					SourceBlendAlpha = Blend.DestinationAlpha,
					DestinationBlendAlpha = Blend.Zero,
				},
				[1] = new RenderTargetBlendDescription() {
					RenderTargetWriteMask = ColorWriteEnable.All,
					BlendEnable = true,
					BlendOperation = BlendOperation.Add,
					BlendOperationAlpha = BlendOperation.Add,
					SourceBlend = Blend.One,
					DestinationBlend = Blend.One,
					SourceBlendAlpha = Blend.One,
					DestinationBlendAlpha = Blend.One,
				},
			}
		});

		// A fragment passes when its depth is greater than or equal to the stored value, and it
		// also writes its depth.
		defaultDepthStencilState = GraphicsDevice.Device11.CreateDepthStencilState(new DepthStencilDescription() {
			DepthFunc = ComparisonFunction.GreaterEqual,
			DepthWriteMask = DepthWriteMask.All,
			DepthEnable = true,
			StencilEnable = false,
			StencilReadMask = 255,
			StencilWriteMask = 255,
		});

		// Uses the same GreaterEqual test as the default state but writes no depth, so OIT and
		// overlay geometry never hide what is drawn after it.
		noDepthWriteDepthStencilState = GraphicsDevice.Device11.CreateDepthStencilState(new DepthStencilDescription() {
			DepthFunc = ComparisonFunction.GreaterEqual,
			DepthWriteMask = DepthWriteMask.Zero,
			DepthEnable = true,
			StencilEnable = false,
			StencilReadMask = 255,
			StencilWriteMask = 255,
		});

		// Cull mode, front facing, solid. Default
		rasterFacingState = GraphicsDevice.Device11.CreateRasterizerState(new RasterizerDescription() {
			CullMode = CullMode.Back,
			DepthBias = 0,
			DepthBiasClamp = 0f,
			FillMode = FillMode.Solid,
			AntialiasedLineEnable = false,
			DepthClipEnable = true,
			FrontCounterClockwise = true,
			MultisampleEnable = true,
			ScissorEnable = false,
			SlopeScaledDepthBias = 0f,
		});

		// Cull mode, no cull
		rasterBufferState = GraphicsDevice.Device11.CreateRasterizerState(new RasterizerDescription() {
			CullMode = CullMode.None,
			DepthBias = 0,
			DepthBiasClamp = 0f,
			FillMode = FillMode.Solid,
			AntialiasedLineEnable = false,
			DepthClipEnable = true,
			FrontCounterClockwise = true,
			MultisampleEnable = true,
			ScissorEnable = false,
			SlopeScaledDepthBias = 0f,
		});

		// Wireframe mode, no cull
		wireframeState = GraphicsDevice.Device11.CreateRasterizerState(new RasterizerDescription() {
			CullMode = CullMode.None,
			DepthBias = 0,
			DepthBiasClamp = 0f,
			FillMode = FillMode.Wireframe,
			AntialiasedLineEnable = false,
			DepthClipEnable = true,
			FrontCounterClockwise = true,
			MultisampleEnable = true,
			ScissorEnable = false,
			SlopeScaledDepthBias = 0f,
		});

		// Clamps coordinates on all three axes and filters linearly within a mip but takes the
		// nearest mip. ApplyDrawStates binds it to pixel slot 0.
		sampler = GraphicsDevice.Device11.CreateSamplerState(new SamplerDescription() {
			AddressU = TextureAddressMode.Clamp,
			AddressV = TextureAddressMode.Clamp,
			AddressW = TextureAddressMode.Clamp,
			Filter = Filter.MinMagLinearMipPoint,
		});
	}

	/// <summary>
	/// Vertex variants cover each combination of clipping and ghost.
	/// </summary>
	public enum VertexShaderKind {
		Standard,
		VS_Clipping,
		VS_Ghost,
		VS_Clipping_Ghost,
	}
	/// <summary>
	/// The Clip7 variants are chosen when clipping uses more than one plane; the others are chosen
	/// otherwise.
	/// </summary>
	public enum PixelShaderKind {
		Standard,
		Ambient,
		PSOIT,
		PSOIT_Ghost,
		
		PS_Clip7,
		PSAO_Clip7,
		PSOIT_Clip7,
		PSOIT_Clip7_Ghost,
	}

	/// <summary>
	/// Each call compiles or loads a new library. When OIT is false, the fourth source argument is
	/// an empty string.
	/// </summary>
	public static ShaderLibrary<VertexShaderKind, PixelShaderKind, EmptyEnum> CreateShaderSet(bool OIT) {
		return new ShaderLibrary<VertexShaderKind, PixelShaderKind, EmptyEnum>(
			GraphicsDevice.Device11,
			StringResolver.GetString(1490372405),
			StringResolver.GetString(1490372344),
			StringResolver.GetString(1490419578),
			OIT ? StringResolver.GetString(1490372259) : string.Empty,
			new ShaderMacro2[] { CommonShaderMacros.Default, TokenSet.SecondaryToken }
		);
	}
	/// <summary>
	/// Both libraries are created and then discarded, so the only effect is whatever their
	/// construction does.
	/// </summary>
	public static void PrecompileShaderSets() { // Force initialize
		CreateShaderSet(true);
		CreateShaderSet(false);
	}

	public ShaderLibrary<VertexShaderKind, PixelShaderKind, EmptyEnum> GetShaderSet(bool OIT) {
		return OIT ? DrawOIT : Draw;
	}

	/// <summary>
	/// In debug mode the wireframe state replaces culling. OIT switches to the overlay blend and
	/// turns off depth writes but keeps the depth test.
	/// </summary>
	public void ApplyDrawStates(bool OIT) {
		GraphicsDevice.Context11.RSSetState(ViewportRenderer.DebugEnabled ? wireframeState : rasterFacingState);
		GraphicsDevice.Context11.OMSetBlendState(OIT ? overlayBlendState : defaultBlendState);
		GraphicsDevice.Context11.OMSetDepthStencilState(OIT ? noDepthWriteDepthStencilState : defaultDepthStencilState, 0);
		GraphicsDevice.Context11.IASetPrimitiveTopology(PrimitiveTopology.TriangleList);
		GraphicsDevice.Context11.PSSetSampler(0, sampler);
	}
	/// <summary>
	/// Turns culling off for solid drawing; debug mode still wins with wireframe.
	/// </summary>
	public void ApplyRasterState() {
		GraphicsDevice.Context11.RSSetState(ViewportRenderer.DebugEnabled ? wireframeState : rasterBufferState);
	}
	public void ApplyDepthState() {
		GraphicsDevice.Context11.OMSetDepthStencilState(noDepthWriteDepthStencilState, 0);
	}

	/// <summary>
	/// ghost overrides OIT, and OIT overrides the TR check when picking the pixel shader. Example:
	/// ghost false, OIT false, TR set, Clipping true and 3 planes gives ao true and PSAO_Clip7;
	/// with 1 plane it gives Ambient.
	/// </summary>
	public void BindShadersAndConstants(bool OIT, bool ghost, ClipVolume Loc, bool Clipping, ShaderLibrary<VertexShaderKind, PixelShaderKind, EmptyEnum> SP, VolumeTexture TR, int Pass, uint Flags) {
		bool ao = Clipping && Loc.PlaneCount() > 1;
		// Example: ghost true and Clipping true selects VS_Clipping_Ghost; both false selects
		// Standard.
		GraphicsDevice.Context11.VSSetShader(SP.GetVertexShader(ghost ? Clipping ? VertexShaderKind.VS_Clipping_Ghost : VertexShaderKind.VS_Ghost : Clipping ? VertexShaderKind.VS_Clipping : VertexShaderKind.Standard));
		if(ao) GraphicsDevice.Context11.PSSetShader(SP.GetPixelShader(ghost ? PixelShaderKind.PSOIT_Clip7_Ghost : OIT ? PixelShaderKind.PSOIT_Clip7 : TR == null ? PixelShaderKind.PS_Clip7 : PixelShaderKind.PSAO_Clip7));
		else GraphicsDevice.Context11.PSSetShader(SP.GetPixelShader(ghost ? PixelShaderKind.PSOIT_Ghost : OIT ? PixelShaderKind.PSOIT : TR == null ? PixelShaderKind.Standard : PixelShaderKind.Ambient));

		// ProjectionMatrix holds the static camera matrix alone, and ViewMatrix holds that matrix
		// multiplied by the perspective view matrix.
		var matrix = new CameraBuffer(RenderSettings.GetStaticCameraMatrix());
		var cSet = new ShaderConstants() {
			ProjectionMatrix = matrix,
			ViewMatrix = matrix * new CameraBuffer(RenderSettings.GetPerspectiveViewMatrix()),
			ShadowMatrix = TR == null ? CameraBuffer.Identity() : new CameraBuffer(RenderSettings.GetStaticNormalMatrix()) * TR.Data,
			TintColor = new Vector4(0.7f, 0.3f, 0.4f, 0.5f),
			RenderFlags = ViewportRenderer.DebugEnabled ? 1 : 0,
			PassIndex = Pass,
		};
		// ClipPlane is filled only when clipping; otherwise it keeps its default value.
		if(Clipping) cSet.ClipPlane = Loc.ComputeMesh(false, RenderSettings.GetClipNormalMatrix()).Item1;
		// RenderFlags bits: 1 means debug wireframe and 2 means a cutter is present. The
		// debug-pass value is then ORed on top of them.
		if(Loc.Cutter != null) cSet.RenderFlags |= 2;
		if(RenderPassStack.DebugRendering) cSet.RenderFlags |= ShaderDebugPass.ComputeDebugValue(ShaderDebugPass.ActiveDebugMode);

		// The struct is copied into the GPU buffer before binding, and the same buffer serves slot
		// 0 of both the vertex and the pixel stage.
		GraphicsDevice.Context11.UpdateSubresource(ref cSet, constantSet);
		GraphicsDevice.Context11.VSSetConstantBuffer(0, constantSet);
		GraphicsDevice.Context11.PSSetConstantBuffer(0, constantSet);
		// The volume texture view goes to pixel slot 0 only when TR is present.
		if (TR != null) GraphicsDevice.Context11.PSSetShaderResource(0, TR.ShaderView);
	}

	/// <summary>
	/// Draw arguments are read from VB starting at Offset, and indices are read as 32-bit values
	/// from Indexes.
	/// </summary>
	public void DrawIndirectIndexed(ID3D11Buffer VB, int Offset, ID3D11Buffer Indexes) {
		GraphicsDevice.Context11.IASetIndexBuffer(Indexes, Format.R32_UInt, 0);
		GraphicsDevice.Context11.DrawIndexedInstancedIndirect(VB, Offset);
		// Clearing the binding keeps later indexed draws from reading this buffer.
		GraphicsDevice.Context11.IASetIndexBuffer(null, Format.R32_UInt, 0); // Unbind the 32-bit Indexes
	}

	/// <summary>
	/// Size 336 is 21 × 16 bytes, which keeps the buffer a whole multiple of 16 bytes as Direct3D
	/// constant buffers require.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 16, Size = 336)]
	struct ShaderConstants {
		public CameraBuffer ViewMatrix, ProjectionMatrix, ShadowMatrix;
		public Vector4 TintColor;
		public Router ClipPlane;
		public int RenderFlags, PassIndex;
	}

	/// <summary>
	/// Releases the constant buffer and the eight state objects made in the constructor.
	/// </summary>
	public void Dispose() {     // Dispose
		constantSet.Dispose();
		rasterFacingState.Dispose();
		rasterBufferState.Dispose();
		wireframeState.Dispose();
		defaultBlendState.Dispose();
		overlayBlendState.Dispose();
		defaultDepthStencilState.Dispose();
		noDepthWriteDepthStencilState.Dispose();
		sampler.Dispose();
	}
}
