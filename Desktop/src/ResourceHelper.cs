/// <summary>
/// Releases a resource held in a field and clears the field, so a second call does nothing; a null
/// field is skipped. The four names are one operation.
/// </summary>
internal static class ResourceHelper
{
	public static void SafeDispose<T>(ref T resource) where T : class, System.IDisposable => DisposeAndClear(ref resource);

	public static void DisposePropagate<T>(ref T resource) where T : class, System.IDisposable => DisposeAndClear(ref resource);

	public static void QueueDisposal<T>(ref T resource) where T : class, System.IDisposable => DisposeAndClear(ref resource);

	public static void DisposeAndClear<T>(ref T resource) where T : class, System.IDisposable
	{
		resource?.Dispose();
		resource = null;
	}
}
