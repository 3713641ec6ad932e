/// <summary>
/// GPU resources a model part owns (its buffers and views), released through Dispose.
/// </summary>
public interface ResourceHandle : System.IDisposable
{
}
