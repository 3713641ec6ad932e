/*
 * Compresses an image file into a DDS file through a native library; the static constructor
 * initializes the native framework once before first use, and CompressToFile checks its arguments
 * before calling the native generator.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

public sealed class DdsEncoder {
    [DllImport("Compressonator.dll", EntryPoint = "InitializeCompressonatorFramework")]
    static extern void InitializeFramework();
    [DllImport("Compressonator.dll", EntryPoint = "GenerateDDS")]
    static extern int GenerateDds(string inputFile, string outputFile, string format, float quality, int mipLevels);
    static DdsEncoder() { InitializeFramework();}
    public static int CompressToFile(string inputFile, string outputFile, CompressionOptions format, float quality, int mipLevels) {
        // Quality is accepted only within 0 to 1 inclusive, so 1.0 passes and 1.01 throws.
        if (quality < 0f || quality > 1f) { throw new Exception(StringResolver.GetString(1490387646)); }
        if (mipLevels < 1) { throw new Exception(StringResolver.GetString(1490387541)); }
        // Exact, case-sensitive match of the extension PageAtlas appends. A differently cased extension is
        // rejected.
        if (!outputFile.EndsWith(StringResolver.GetString(1490387465), StringComparison.Ordinal)) { throw new Exception(StringResolver.GetString(1490387486)); }
        // The format reaches the native call as its ToString() text.
        int result = GenerateDds(inputFile, outputFile, format.ToString(), quality, mipLevels);
        if(result != 0) { throw new Exception(StringResolver.GetString(1490387517) + result.ToString()); }
        // A returned value is always 0, because any nonzero native result throws above.
        return result;
    }
}
