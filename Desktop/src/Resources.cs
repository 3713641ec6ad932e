/*
 * Builds a depth buffer that shaders can also sample. One 32-bit texture gets a depth-stencil view
 * for rendering and a shader-resource view for reading, both matched to the texture's sample
 * count. The texture's size is also kept as an extent object. Dispose releases the texture, both
 * views and the extent.
 */
using System;
using SharpGen.Runtime;
using Vortice.D3DCompiler;
using Vortice.Direct3D;
using Vortice.Direct3D11;
using Vortice.DXGI;

public sealed class RenderTargetSet : IDisposable
{
    private ID3D11Texture2D myTexture2D;
    private ID3D11DepthStencilView myDepthStencilView;
    private ID3D11ShaderResourceView myShaderResourceView;
    private MipChain myExtent;

    public RenderTargetSet(int aWidth, int aHeight, SampleDescription aSampleDescription)
    {
        // The typeless format is what lets one texture be viewed both as D32_Float for depth
        // writes and as R32_Float for sampling.
        var bufferDesc = new Texture2DDescription()
        {
            BindFlags = BindFlags.DepthStencil | BindFlags.ShaderResource,
            Format = Format.R32_Typeless,
            Width = aWidth,
            Height = aHeight,
            MipLevels = 1,
            SampleDescription = aSampleDescription,
            Usage = ResourceUsage.Default,
            MiscFlags = ResourceOptionFlags.None,
            CPUAccessFlags = CpuAccessFlags.None,
            ArraySize = 1,
        };

        // A sample count above 1 switches both views to their multisampled dimensions, which must
        // match the texture.
        bool isMultisampled = aSampleDescription.Count > 1;

        SetTexture(GraphicsDevice.Device11.CreateTexture2D(bufferDesc));
        SetDepthView(GraphicsDevice.Device11.CreateDepthStencilView(GetTexture(), new DepthStencilViewDescription()
        {
            ViewDimension = isMultisampled ? DepthStencilViewDimension.Texture2DMultisampled : DepthStencilViewDimension.Texture2D,
            Format = Format.D32_Float,
            Flags = DepthStencilViewFlags.None
        }));

        // Starts at mip 0 and slice 0; a count of -1 covers all remaining mips and array slices.
        SetShaderView(GraphicsDevice.Device11.CreateShaderResourceView(GetTexture(), new ShaderResourceViewDescription(
            isMultisampled ? ShaderResourceViewDimension.Texture2DMultisampled : ShaderResourceViewDimension.Texture2D,
            Format.R32_Float,
            0,
            -1,
            0,
            -1,
            BufferExtendedShaderResourceViewFlags.None)));

        SetExtent(new MipChain(aWidth, aHeight));
    }

    public ID3D11Texture2D GetTexture() { return myTexture2D; }
    private void SetTexture(ID3D11Texture2D value) { myTexture2D = value; }
    public ID3D11DepthStencilView GetDepthView() { return myDepthStencilView; }
    private void SetDepthView(ID3D11DepthStencilView value) { myDepthStencilView = value; }
    public ID3D11ShaderResourceView GetShaderView() { return myShaderResourceView; }
    private void SetShaderView(ID3D11ShaderResourceView value) { myShaderResourceView = value; }
    public MipChain GetExtent() { return myExtent; }
    private void SetExtent(MipChain value) { myExtent = value; }

    public SampleDescription GetSampleDescription()
    {
        // Reads the sample description back from the created texture, so it reflects what the
        // constructor was given.
        return GetTexture().Description.SampleDescription;
    }

    public void Dispose()
    {
        GetTexture().Dispose();
        GetDepthView().Dispose();
        GetShaderView().Dispose();
        GetExtent().Dispose();
    }

    public void ClearDepth()
    {
        // Clears both depth and stencil through the shared device context, setting depth to 0.0
        // and stencil to 0.
        GraphicsDevice.Context11.ClearDepthStencilView(GetDepthView(), DepthStencilClearFlags.Depth | DepthStencilClearFlags.Stencil, 0.0f, 0);
    }
}
