using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// The context's 3D element cache (its CachePath), fetched in the background while the models load; the
/// load waits until it is on disk (or its fetch failed).
/// </summary>
public sealed class DistanceAdvisor
{
    public readonly ManualResetEvent ReadyEvent = new ManualResetEvent(false);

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
