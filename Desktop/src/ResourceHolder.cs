/// <summary>
/// The tessellated buffer sets of both sides of an element pair.
/// </summary>
public sealed class ResourceHolder : System.IDisposable
{
    public Collection<GpuBufferSet> PrimaryIndex;
    public Collection<GpuBufferSet> SecondaryIndex;

    public void Dispose()
    {
        PrimaryIndex?.Dispose();
        SecondaryIndex?.Dispose();
    }
}
