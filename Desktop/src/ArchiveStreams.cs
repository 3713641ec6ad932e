using System;
using System.IO;
using System.Runtime.InteropServices;

// The archive library's stream and callback interfaces the program hands it. As for ComArchive, member
// order is the vtable layout after IUnknown.

/// <summary>
/// A stream the library reads from in sequence.
/// </summary>
[ComImport]
[Guid("23170F69-40C1-278A-0000-000300010000")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IByteReader
{
    /// <summary>Returns the count of bytes read; 0 at the end.</summary>
    uint ReadBytes([Out] [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] buf, uint sz);
}

/// <summary>
/// A stream the library reads from and seeks in: the archive it opens.
/// </summary>
[ComImport]
[Guid("23170F69-40C1-278A-0000-000300030000")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IStreamHost
{
    uint ReadBytes([Out] [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] buf, uint sz);
    void Seek(long offset, uint origin, IntPtr newPosition);
}

/// <summary>
/// Progress of opening an archive; the program passes none.
/// </summary>
[ComImport]
[Guid("23170F69-40C1-278A-0000-000600100000")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IDataSink
{
}

/// <summary>
/// A stream the library writes an extracted entry to.
/// </summary>
[ComImport]
[Guid("23170F69-40C1-278A-0000-000300020000")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface OutputEntry
{
    [PreserveSig]
    int Write([In] [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] data, uint size, IntPtr processedSize);
}

/// <summary>
/// What the library asks of the program while it extracts: a stream for each entry and the outcome.
/// </summary>
[ComImport]
[Guid("23170F69-40C1-278A-0000-000600200000")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface StreamWriterBase
{
    void SetTotal(ulong total);
    void SetCompleted([In] ref ulong completed);
    [PreserveSig]
    int GetStream(uint index, [MarshalAs(UnmanagedType.Interface)] out OutputEntry output, OperationKind operation);
    void SetOperation(OperationKind operation);
    void Finish(CloseArgs args);
}

/// <summary>
/// What the library is about to do with an entry.
/// </summary>
internal enum OperationKind
{
    Extract = 0
}

/// <summary>
/// The outcome the library reports for an entry.
/// </summary>
internal enum CloseArgs
{
    kNoError = 0
}

/// <summary>
/// The library's numbers of an entry's properties.
/// </summary>
internal enum ItemProperty : uint
{
    Path = 3,
    /// <summary>The entry's path inside the archive.</summary>
    FullName = Path,
    Name = 4,
    Extension = 5,
    IsDirectory = 6,
    Size = 7,
    PackedSize = 8,
    Attributes = 9,
    CreationTime = 10,
    LastAccessTime = 11,
    LastWriteTime = 12,
    IsAnti = 21
}

/// <summary>
/// A pointer-sized value a VariantValue may carry.
/// </summary>
internal struct SharedHandle
{
    public IntPtr Value;
}

/// <summary>
/// The managed stream behind a stream handed to the library, and the seek the library calls on it.
/// </summary>
internal abstract class StreamBase
{
    protected Stream baseStream;

    protected StreamBase(Stream stream)
    {
        baseStream = stream;
    }

    public void Seek(long offset, uint origin, IntPtr newPosition)
    {
        long position = baseStream.Seek(offset, (SeekOrigin)origin);
        if (newPosition != IntPtr.Zero)
            Marshal.WriteInt64(newPosition, position);
    }
}

/// <summary>
/// Writes what the library extracts to a managed stream.
/// </summary>
internal sealed class ArchiveWriter : OutputEntry
{
    private readonly Stream stream;

    public ArchiveWriter(Stream stream)
    {
        this.stream = stream;
    }

    public int Write(byte[] data, uint size, IntPtr processedSize)
    {
        stream.Write(data, 0, (int)size);
        if (processedSize != IntPtr.Zero)
            Marshal.WriteInt32(processedSize, (int)size);
        return 0;
    }
}
