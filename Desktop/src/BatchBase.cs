using Vortice.Direct3D11;

/// <summary>
/// Geometry the overlay and scene renderers draw: binds its buffers for the given vertex shader
/// signature and issues its draw.
/// </summary>
public interface BatchBase
{
	void Draw(ShaderInputSignature signature, ID3D11DeviceContext context);
}
