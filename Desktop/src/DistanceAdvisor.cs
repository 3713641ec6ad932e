using System.Threading;
using System.Threading.Tasks;
using Vortice.Direct3D11;

/// <summary>
/// The context's 3D element cache (its CachePath), fetched in the background while the models load; the
/// load waits until it is on disk (or its fetch failed). It is the source of the volume the viewport
/// shades with (ProviderSet, VolumeTexture): where the volume lies in the scene, and its texture, which
/// stays null here because the cache's volume format is not in the tree.
/// </summary>
public sealed class DistanceAdvisor
{
    public readonly ManualResetEvent ReadyEvent = new ManualResetEvent(false);

    public Matrix4x4 Transform = Matrix4x4.Identity();

    public ID3D11Texture3D Texture;

    /// <summary>The local copy of the cache, null until fetched or when the fetch failed.</summary>
    public string LocalPath;

    public bool CanCalculate => ReadyEvent.WaitOne(0);

    public static DistanceAdvisor Create(string cachePath)
    {
        var advisor = new DistanceAdvisor();
        Task.Run(() =>
        {
            try
            {
                advisor.LocalPath = ElementSnapshot.DownloadCache(cachePath).Item1;
            }
            catch
            {
            }
            finally
            {
                advisor.ReadyEvent.Set();
            }
        });
        return advisor;
    }
}
