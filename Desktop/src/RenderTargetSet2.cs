/// <summary>
/// Owns a color target, an optional multisampled color target, a depth buffer and a rasterizer
/// state, all sized from a texture description. The constructor builds a single-sample color
/// texture with render-target and shader-resource views. It then builds a depth texture whose
/// sample count comes from desc or is forced to 8. When that count exceeds 1, it also builds a
/// multisampled color texture in ResolveTexture. Dispose releases every resource.
/// </summary>
internal sealed class RenderTargetSet2 : System.IDisposable {
	internal Vortice.Direct3D11.ID3D11Texture2D ColorTexture;
	internal Vortice.Direct3D11.ID3D11RenderTargetView ColorRenderTargetView;
	internal Vortice.Direct3D11.ID3D11ShaderResourceView ColorShaderResourceView;
	internal Vortice.Direct3D11.ID3D11Texture2D ResolveTexture;
	internal Vortice.Direct3D11.ID3D11RenderTargetView ResolveRenderTargetView;
	internal Vortice.Direct3D11.ID3D11Texture2D DepthTexture;
	internal Vortice.Direct3D11.ID3D11DepthStencilView DepthStencilView;
	internal Vortice.Direct3D11.ID3D11RasterizerState RasterizerState;

	internal RenderTargetSet2(Vortice.Direct3D11.Texture2DDescription desc, bool msaaIfPossible) {
		// Only Width, Height and SampleDescription are read from desc; its format and bind flags
		// are replaced below.
		int width = desc.Width;
		int height = desc.Height;
		Dispose();
		{// Create the albedo & depth-stencil textures.
			{// 2D texture
				var nd = new Vortice.Direct3D11.Texture2DDescription() {
					Width = width,
					Height = height,
					Format = Vortice.DXGI.Format.R8G8B8A8_UNorm,
					SampleDescription = new Vortice.DXGI.SampleDescription(1,0),
					ArraySize = 1,
					CPUAccessFlags = Vortice.Direct3D11.CpuAccessFlags.None,
					MipLevels = 1,
					BindFlags = Vortice.Direct3D11.BindFlags.RenderTarget|Vortice.Direct3D11.BindFlags.ShaderResource,
					Usage = Vortice.Direct3D11.ResourceUsage.Default,
					MiscFlags = Vortice.Direct3D11.ResourceOptionFlags.None,
				};
				ColorTexture = GraphicsDevice.Device11.CreateTexture2D(nd);
				ColorRenderTargetView = GraphicsDevice.Device11.CreateRenderTargetView(ColorTexture, null);
				var srv = new Vortice.Direct3D11.ShaderResourceViewDescription {
					ViewDimension = Vortice.Direct3D.ShaderResourceViewDimension.Texture2D,
					Format = Vortice.DXGI.Format.R8G8B8A8_UNorm,
					Texture2D = new Vortice.Direct3D11.Texture2DShaderResourceView { MipLevels=1, MostDetailedMip=0 },
				};
				ColorShaderResourceView = GraphicsDevice.Device11.CreateShaderResourceView(ColorTexture, srv);

				// nd is reused after the color texture exists, so only the textures created later
				// get this sample description; ColorTexture stays single-sample.
				nd.SampleDescription = desc.SampleDescription;
				if (msaaIfPossible)
					nd.SampleDescription.Count = 8;
				bool msaa = nd.SampleDescription.Count>1;
				{// Create the depth texture.
					// R32_Typeless lets the same memory be viewed as D32_Float depth here and,
					// through the ShaderResource bind flag, be read by shaders using a compatible
					// format.
					var msaadesc = new Vortice.Direct3D11.Texture2DDescription() {
						BindFlags = Vortice.Direct3D11.BindFlags.DepthStencil|Vortice.Direct3D11.BindFlags.ShaderResource,
						Format = Vortice.DXGI.Format.R32_Typeless,
						Width = width,
						Height = height,
						MipLevels = 1,
						SampleDescription = nd.SampleDescription,
						Usage = Vortice.Direct3D11.ResourceUsage.Default,
						MiscFlags = Vortice.Direct3D11.ResourceOptionFlags.None,
						CPUAccessFlags = Vortice.Direct3D11.CpuAccessFlags.None,
						ArraySize = 1,
					};
					DepthTexture = GraphicsDevice.Device11.CreateTexture2D(msaadesc);
					{// Create the depth-stencil.
						var dsd = new Vortice.Direct3D11.DepthStencilViewDescription() {
							ViewDimension = msaa?Vortice.Direct3D11.DepthStencilViewDimension.Texture2DMultisampled:Vortice.Direct3D11.DepthStencilViewDimension.Texture2D,
							Format = Vortice.DXGI.Format.D32_Float,
							Flags = Vortice.Direct3D11.DepthStencilViewFlags.None,
						};
						DepthStencilView = GraphicsDevice.Device11.CreateDepthStencilView(DepthTexture, dsd);

						if (msaa) {
							// Created from nd, which now holds the multisampled description, so
							// this texture rather than ColorTexture matches the depth buffer's
							// sample count. When the count is 1, both Resolve fields stay unset.
							ResolveTexture = GraphicsDevice.Device11.CreateTexture2D(nd);
							ResolveRenderTargetView = GraphicsDevice.Device11.CreateRenderTargetView(ResolveTexture, null);
						}
					}
					{// create our rasterizer state
						// No culling, no depth clipping and counter-clockwise front faces;
						// multisampling is enabled exactly when the targets are multisampled.
						var rasterStateDesc = new Vortice.Direct3D11.RasterizerDescription {
							CullMode = Vortice.Direct3D11.CullMode.None,
							DepthBias = 0,
							DepthBiasClamp = 0.0f,
							FillMode = Vortice.Direct3D11.FillMode.Solid,
							AntialiasedLineEnable = false,
							DepthClipEnable = false,
							FrontCounterClockwise = true,
							MultisampleEnable = msaa,
							ScissorEnable = false,
							SlopeScaledDepthBias = 0.0f,
						};
						RasterizerState = GraphicsDevice.Device11.CreateRasterizerState(rasterStateDesc);
					}
				}
			}
		}
	}
	/// <summary>
	/// Passes all eight resources to DisposeAndClear. The constructor also calls this before creating anything.
	/// </summary>
	public void Dispose() {
		ResourceHelper.DisposeAndClear(ref ColorTexture);
		ResourceHelper.DisposeAndClear(ref ResolveTexture);
		ResourceHelper.DisposeAndClear(ref DepthTexture);
		ResourceHelper.DisposeAndClear(ref ColorShaderResourceView);
		ResourceHelper.DisposeAndClear(ref ColorRenderTargetView);
		ResourceHelper.DisposeAndClear(ref ResolveRenderTargetView);
		ResourceHelper.DisposeAndClear(ref DepthStencilView);
		ResourceHelper.DisposeAndClear(ref RasterizerState);
	}
}
