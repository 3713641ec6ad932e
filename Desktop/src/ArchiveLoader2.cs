using System;
using System.Runtime.InteropServices;

/// <summary>
/// The archive library: a native DLL beside the program, loaded for as long as this object lives, whose
/// CreateObject export makes the archive handlers ArchiveAccess opens packages with.
/// </summary>
internal sealed class ArchiveLoader2 : IDisposable
{
    [DllImport("kernel32.dll", SetLastError = true)]
    private static extern IntPtr LoadLibrary(string path);

    [DllImport("kernel32.dll")]
    private static extern IntPtr GetProcAddress(IntPtr module, string name);

    [DllImport("kernel32.dll")]
    private static extern bool FreeLibrary(IntPtr module);

    private IntPtr module;
    // Held here so the delegate stays alive while the library may call back through objects it made.
    private readonly QueryCallback createObject;

    /// <summary>
    /// Throws when the library cannot be loaded or lacks the export, which is how CanOpenArchive tells.
    /// </summary>
    public ArchiveLoader2(string path)
    {
        module = LoadLibrary(path);
        if (module == IntPtr.Zero)
            throw new DllNotFoundException(path);
        IntPtr export = GetProcAddress(module, "CreateObject");
        if (export == IntPtr.Zero)
        {
            Dispose();
            throw new EntryPointNotFoundException(path);
        }
        createObject = (QueryCallback)Marshal.GetDelegateForFunctionPointer(export, typeof(QueryCallback));
    }

    /// <summary>
    /// A new handler of the archive format with the given class id.
    /// </summary>
    public ComArchive CreateArchive(Guid classId)
    {
        Guid interfaceId = typeof(ComArchive).GUID;
        ExceptionThrower.ThrowForHResult(createObject(ref classId, ref interfaceId, out object instance));
        return (ComArchive)instance;
    }

    public void Dispose()
    {
        if (module != IntPtr.Zero)
            FreeLibrary(module);
        module = IntPtr.Zero;
    }
}

/// <summary>
/// Which archive format a package is read as.
/// </summary>
internal enum ArchiveContext
{
    /// <summary>The packages' own format, 7z.</summary>
    None
}

/// <summary>
/// The archive library's class id of each format's handler.
/// </summary>
internal static class GuidResolver
{
    public static Guid Resolve(ArchiveContext format)
    {
        switch (format)
        {
            case ArchiveContext.None:
                return new Guid("23170F69-40C1-278A-1000-000110070000");
            default:
                throw new ArgumentOutOfRangeException(nameof(format));
        }
    }
}
