using Vortice.Direct3D11;
using Vortice.DXGI;

/// <summary>
/// The viewport-sized target the compare pass draws the compared elements into (RenderTargetSet2:
/// a single-sampled colour texture with its own depth buffer); the viewport's pixel shader reads
/// the colours through GetShaderView.
/// </summary>
public sealed class OffscreenTarget : System.IDisposable
{
    internal readonly RenderTargetSet2 Targets;

    public OffscreenTarget(int width, int height)
    {
        Targets = new RenderTargetSet2(new Texture2DDescription { Width = width, Height = height, SampleDescription = new SampleDescription(1, 0) }, false);
    }

    public int GetWidth() => Targets.ColorTexture.Description.Width;

    public int GetHeight() => Targets.ColorTexture.Description.Height;

    public ID3D11ShaderResourceView GetShaderView() => Targets.ColorShaderResourceView;

    public void Dispose() => Targets.Dispose();
}
