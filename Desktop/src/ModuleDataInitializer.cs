/*
 * Registers three Direct3D12 error codes with SharpGen's Result table, pairing each numeric code
 * with its native name and its managed name.
 */
using SharpGen.Runtime;

internal static class ModuleDataInitializer
{
    /// <summary>
    /// The runtime calls this once before other code in the module runs, so no caller is needed.
    /// </summary>
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void RegisterResultCodes()
    {
        Result.Register(2289958913ul, "Vortice.Direct3D12", "D3D12_ERROR_ADAPTER_NOT_FOUND", "AdapterNotFound", null);
        Result.Register(2289958914ul, "Vortice.Direct3D12", "D3D12_ERROR_DRIVER_VERSION_MISMATCH", "DriverVersionMismatch", null);
        Result.Register(2289958915ul, "Vortice.Direct3D12", "D3D12_ERROR_INVALID_REDIST", "InvalidRedist", null);
    }
}
