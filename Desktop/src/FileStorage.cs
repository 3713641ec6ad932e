/*
 * Exposes a fixed set of named items, backed either by files on disk or by caller-supplied
 * streams, to a property-and-stream interface that addresses each item by a zero-based index. Both
 * constructors copy the dictionary into parallel arrays, so index i in Names matches index i in
 * Files or Streams. The private Type flag then chooses which array every later call reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

internal class FileStorage : IDisposable, IStorageInputBase
{
    public FileInfo[] Files;
    public Stream[] Streams;
    public string[] Names;
    public int Count;
    private TypeId Type;
    public FileStorage(Dictionary<string, FileInfo> collection)
    {
        Names = new string[collection.Count];
        Files = new FileInfo[collection.Count];
        int i = 0;
        // Order follows the dictionary's enumeration, and that is the order the areaIndex
        // arguments of later calls refer to.
        foreach (KeyValuePair<string, FileInfo> kp in collection)
        {
            Names[i] = kp.Key;
            Files[i] = kp.Value;
            i++;
        }
        Count = collection.Count;
        Type = TypeId.File;
    }
    public FileStorage(Dictionary<string,Stream> collection)
    {
        Names = new string[collection.Count];
        Streams = new Stream[collection.Count];
        Count = Names.Length;
        int i = 0;
        foreach (KeyValuePair<string, Stream> kp in collection)
        {
            Names[i] = kp.Key;
            Streams[i] = kp.Value;
            i++;
        }
        Type = TypeId.Memory;
    }
    public void Dispose()
    {
        // In file mode Streams is never assigned, so the early return avoids iterating it. In
        // memory mode the caller's streams are flushed and closed here and can't be used
        // afterwards.
        if (Type == TypeId.File) return;
        foreach (var s in Streams)
        {
            s.Flush();
            s.Close();
        }
    }

    public void DoubleToUlonglong(ulong rResult)
    {

    }

    public void DoubleFromUlonglong([In] ref ulong rValue)
    {
    }

    /// <summary>
    /// Reports one folder, one file and all capability bits set whatever aFileIndex is, and returns
    /// 0.
    /// </summary>
    public int GetDefaults(uint aFileIndex, ref int pSubFolderCount, ref int pFileCount, ref uint pCapabilityBits)
    {
        pSubFolderCount = 1;
        pFileCount = 1;
        pCapabilityBits = uint.MaxValue;
        return 0;
    }

    /// <summary>
    /// Fills result according to itemType and returns 0 in every case. Name, Extension, PackedSize
    /// and unlisted properties leave result untouched, and an areaIndex at or past Count throws
    /// from the array access.
    /// </summary>
    public int GetProperty(uint areaIndex, ItemProperty itemType, ref VariantValue result)
    {
        switch (itemType)
        {
            case ItemProperty.IsDirectory:
            case ItemProperty.IsAnti:
                result.VariantType = 11;
                result.UnsignedLongValue = 0ul;
                break;
            case ItemProperty.Path:
                result.VariantType = 8;
                string name = Names[areaIndex];
                // The BSTR is allocated here and not freed, so whoever consumes result owns it.
                result.PointerValue = Marshal.StringToBSTR(name);
                break;
            case ItemProperty.Size:
                result.VariantType = 21;
                result.UnsignedLongValue = (ulong)(Type == TypeId.File
                    ? Files[areaIndex].Length
                    : Streams[areaIndex].Length);
                break;
            case ItemProperty.Attributes:
                // Stream-backed items have no file attributes, so a fixed value is reported.
                result.VariantType = 19;
                result.UnsignedValue = (uint)(Type == TypeId.File
                    ? (int)Files[areaIndex].Attributes
                    : 32);
                break;
            case ItemProperty.LastWriteTime:
                result.VariantType = 64;
                // Stream-backed items report the current local time for all three timestamps, so
                // repeated queries return different values.
                result.FileTimeTicks = Type == TypeId.File
                    ? Files[areaIndex].LastWriteTime.ToFileTime()
                    : DateTime.Now.ToFileTime();
                break;
            case ItemProperty.CreationTime:
                result.VariantType = 64;
                result.FileTimeTicks = Type == TypeId.File
                    ? Files[areaIndex].CreationTime.ToFileTime()
                    : DateTime.Now.ToFileTime();
                break;
            case ItemProperty.LastAccessTime:
                result.VariantType = 64;
                result.FileTimeTicks = Type == TypeId.File
                    ? Files[areaIndex].LastAccessTime.ToFileTime()
                    : DateTime.Now.ToFileTime();
                break;
            case ItemProperty.Name:
            case ItemProperty.Extension:
            case ItemProperty.PackedSize:
                break;
        }
        return 0;
    }

    public int FileEnumeratorOpenStream(uint areaIndex, [MarshalAs(UnmanagedType.Interface)] out IByteReader pStreamObject)
    {
        GC.Collect(0);
        if (Type.Equals(TypeId.File))
        {
            // A file removed since construction yields a null reader and -1 rather than an
            // exception.
            if (File.Exists(Files[areaIndex].FullName))
            {
                // FileShare.ReadWrite lets the open succeed while other handles read or write the
                // same file.
                pStreamObject = new StreamSource(new FileStream(Files[areaIndex].FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
                return 0;
            }
        }
        else
        {
            // The stored stream object itself goes to the reader, and Dispose later closes that
            // same object.
            pStreamObject = new StreamSource(Streams[areaIndex]);
            return 0;
        }
        pStreamObject = null;
        return -1;
    }

    public void ValidateHandle(CloseArgs err)
    {
        // Any code other than kNoError becomes an Exception whose message is the enum member's
        // name.
        if (err != CloseArgs.kNoError) throw new Exception(Enum.GetName(typeof(CloseArgs), err));
    }

    public long TotalSpaceSize(nint pPDev)
    {
        return 2147500033L;
    }
}
