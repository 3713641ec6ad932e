using SharpGen.Runtime;
using Vortice.DXGI;

/// <summary>
/// DXGI extensions for Vortice.DXGI
/// </summary>
internal static class DxgiExtensions
{
    /// <summary>
    /// Enumerates the <see cref="IDXGIAdapter"/> object that represents the display subsystem (including one or more GPUs, DACs and video memory).
    /// </summary>
    /// <param name="dxgi">The <see cref="IDXGIFactory"/> instance</param>
    /// <param name="index">Index of the adapter to enumerate.</param>
    /// <returns>Return an <see cref="IDXGIAdapter"/> instance.</returns>
    public static IDXGIAdapter GetAdapter(this IDXGIFactory dxgi, int index)
    {
        // CheckError throws on any failing result, so asking past the last adapter throws rather
        // than returning null.
        dxgi.EnumAdapters(index, out var adapter).CheckError();
        return adapter;
    }

    /// <summary>
    /// Gets count of Adapters.
    /// </summary>
    public static int CountAdapters(this IDXGIFactory dxgi)
    {
        int count = 0;
        while (true)
        {
            // Every index is probed until the factory reports NotFound; an adapter returned along
            // the way is released at once because only the count is kept.
            var result = dxgi.EnumAdapters(count, out var adapter);
            if (adapter != null)
                adapter.Dispose();
            // Any failure other than NotFound is still counted, so the loop relies on NotFound
            // eventually arriving.
            if (result == ResultCode.NotFound)
                break;
            count++;
        }
        return count;
    }
}
