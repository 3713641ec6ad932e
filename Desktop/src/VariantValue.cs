/*
 * Mirrors a 16-byte native variant: a type tag at offset 0 and overlapping value fields at offset
 * 8, which ToObject turns into a managed object.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

[StructLayout(LayoutKind.Explicit, Size = 16)]
internal struct VariantValue
{
    [FieldOffset(8)]
    public readonly System.Runtime.InteropServices.ComTypes.FILETIME FileTime;

    [FieldOffset(8)]
    public readonly SharedHandle ReferenceValue;

    [FieldOffset(8)]
    public IntPtr PointerValue;

    [FieldOffset(8)]
    public uint UnsignedValue;

    [FieldOffset(8)]
    public int SignedValue;

    /// <summary>
    /// Read as 100-nanosecond intervals since 1601 UTC when the tag is 64; it shares its bytes with
    /// FileTime.
    /// </summary>
    [FieldOffset(8)]
    public long FileTimeTicks;

    [FieldOffset(8)]
    public ulong UnsignedLongValue;

    [FieldOffset(0)]
    public ushort VariantType;

    public object ToObject()
    {
        object result = default(object);
        switch (VariantType)
        {
            case 0:
                return null;
            case 64:
                // FromFileTime returns local time.
                return DateTime.FromFileTime(FileTimeTicks);
            default:
                {
                    // Pinning boxes this struct, so the marshaler reads a pinned copy; the finally
                    // block frees the handle even if conversion throws.
                    GCHandle gCHandle = GCHandle.Alloc(this, GCHandleType.Pinned);
                    try
                    {
                        object objectForNativeVariant = Marshal.GetObjectForNativeVariant(gCHandle.AddrOfPinnedObject());
                        result = objectForNativeVariant;
                        // On Linux the archive library's strings are of 4-byte characters (wchar_t),
                        // which the marshaler reads as pairs of 2-byte ones.
                        if (VariantType == 8 && Environment.OSVersion.Platform == PlatformID.Unix)
                            result = System.Text.Encoding.UTF32.GetString(System.Text.Encoding.Unicode.GetBytes((string)result));
                    }
                    finally
                    {
                        gCHandle.Free();
                    }
                    return result;
                }
        }
    }
}
