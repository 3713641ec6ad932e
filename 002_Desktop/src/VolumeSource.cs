using System.Threading;
using Vortice.Direct3D11;

/// <summary>
/// A volume texture being loaded (VolumeTexture shows it to the shaders): where it lies in the
/// scene, and the texture once LoadedEvent is set.
/// </summary>
public sealed class VolumeSource
{
	public Matrix4x4 Transform = Matrix4x4.Identity();

	public volatile bool IsLoaded;

	public ID3D11Texture3D Texture;

	public readonly ManualResetEvent LoadedEvent = new ManualResetEvent(false);
}
