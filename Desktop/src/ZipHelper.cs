using System;
using System.Linq;

internal static class ZipHelper {
  internal struct ZipLocalHeader {
    public string FileName;
    public bool IsLzma;
    public bool IsUnixVersion;
    public int CompressedSize;
    public int ExtraLength;
    public int FileNameLength;
    public int UncompressedSize;
  }

  private static ZipLocalHeader ReadLocalHeader(System.IO.Stream stream) {
    var startStreamPosition = stream.Position;
    ZipLocalHeader entry = new ZipLocalHeader();
    var bytes = new byte[30];
    stream.Read(bytes, 0, 30);

    // Bytes 6-7 hold the version; a value of 3 is treated as a Unix-made entry, which changes how
    // far the reader skips after the data.
    entry.IsUnixVersion = BitConverter.ToInt16(bytes.Skip(6).Take(2).ToArray(), 0) == 3;
    // Bytes 8-9 select the method: 14 is LZMA and 0 is stored; any other method raises an
    // exception.
    if (bytes[8] == 14 && bytes[9] == 0) { entry.IsLzma = true; }
    else if (bytes[8] == 0 && bytes[9] == 0) { entry.IsLzma = false; }
    else { throw new Exception(StringResolver.GetString(1490415514)); }

    entry.CompressedSize = BitConverter.ToInt32(bytes.Skip(18).Take(4).ToArray(), 0);
    entry.UncompressedSize = BitConverter.ToInt32(bytes.Skip(22).Take(4).ToArray(), 0);
    entry.FileNameLength = BitConverter.ToInt16(bytes.Skip(26).Take(2).ToArray(), 0);
    var extraLength = BitConverter.ToInt16(bytes.Skip(28).Take(2).ToArray(), 0);
    // A zero extra length is stored as 4, so SeekEntryData skips 4 bytes past the name even when
    // the header declares none; the trailing "- 4" position adjustments in ZipEntryExtractTo rely
    // on this.
    entry.ExtraLength = extraLength == 0 ? 4 : extraLength;
    var fileNameBytes = new byte[entry.FileNameLength];
    stream.Read(fileNameBytes, 0, entry.FileNameLength);
    entry.FileName = System.Text.Encoding.UTF8.GetString(fileNameBytes);
    // The stream is rewound to the header start so callers can still seek from it; SeekEntryData
    // and CreateDecompressor both measure offsets from the current position.
    stream.Position = startStreamPosition;
    return entry;
  }

  private static string GetEntryOutputPath(string outputDirectory, string entryName) {
    // A null or empty folder means the current directory; both paths are made absolute so the
    // prefix test compares like with like.
    var baseDir = System.IO.Path.GetFullPath(string.IsNullOrEmpty(outputDirectory) ? "." : outputDirectory);
    var fullPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(baseDir, entryName));
    var prefix = baseDir.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString())
      ? baseDir
      : baseDir + System.IO.Path.DirectorySeparatorChar;
    // An entry name that resolves outside the output folder, for example through "..", is refused
    // with InvalidDataException; the separator on the prefix stops a sibling folder such as "out2"
    // from matching "out".
    if (!fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) {
      throw new System.IO.InvalidDataException();
    }
    return fullPath;
  }

  private static void SeekEntryData(ZipLocalHeader entry, System.IO.Stream stream) {
    var startStreamPosition = stream.Position;
    // The 30-byte fixed header is followed by the file name and the extra field; the entry data
    // starts after both.
    int entryDataLength = 30 + entry.FileNameLength
                         + entry.ExtraLength;
    stream.Position = startStreamPosition + entryDataLength;
  }

  private static void CreateDecompressor(ref ZipLocalHeader entry, out Decompressor decompressor, out System.IO.Stream stream, System.IO.Stream fileStream) {
    var header = new byte[5];
    SeekEntryData(entry, fileStream);
    fileStream.Read(header, 0, 5);
    // The 5 bytes just read are part of the compressed data, so the remaining compressed length
    // shrinks by the same amount before it is passed to the decompressor.
    entry.CompressedSize -= 5;
    stream = fileStream;
    decompressor = new Decompressor();
    decompressor.SetDecoderProperties(header);
  }

  private static bool ZipEntryExtractTo(System.IO.Stream stream, string outputDirOrFileName, string fileName) {
    ZipLocalHeader entry = ReadLocalHeader(stream);

    if (entry.IsLzma) {
      CreateDecompressor(ref entry, out var decompressor, out var dataStream, stream);
      if (fileName != null && fileName != entry.FileName) {
        // The entry is skipped without decoding; the stream is already past the 5 header bytes,
        // and the "- 4" offsets the 4 added to a zero extra length.
        stream.Position += entry.CompressedSize - 4;
        return false;
      }
      using (var outputFile = (fileName != null)
        ? System.IO.File.Create(outputDirOrFileName)
        : System.IO.File.Create(GetEntryOutputPath(outputDirOrFileName, entry.FileName))) {
        long streamPos = stream.Position;
        decompressor.Transcode(dataStream, outputFile, entry.CompressedSize, entry.UncompressedSize, null);
        outputFile.Flush();
        // The position is set from the value saved before decoding rather than left where the
        // decompressor stopped, so the next header is found whatever the decompressor read ahead.
        stream.Position = (streamPos + entry.CompressedSize) - 4L;
      }
    }
    else {
      SeekEntryData(entry, stream);
      if (fileName != null && fileName != entry.FileName) {
        stream.Position += entry.CompressedSize - 4;
        return false;
      }

      // For stored entries the data is copied by opening the archive again through ZipArchive (which
      // moves the stream and is left to keep it open) and matching the entry by name; only the first
      // entry with that name is written.
      long streamPos = stream.Position;
      using (var archive = new System.IO.Compression.ZipArchive(stream, System.IO.Compression.ZipArchiveMode.Read, true)) {
        using (var outputFilea = fileName != null
          ? System.IO.File.Create(outputDirOrFileName)
          : System.IO.File.Create(GetEntryOutputPath(outputDirOrFileName, entry.FileName))) {
          foreach (var f in archive.Entries) {
            if (f.FullName == entry.FileName) {
              using (var unzippedEntryStream = f.Open()) {
                byte[] buffer = new byte[unzippedEntryStream.Length];
                unzippedEntryStream.Read(buffer, 0, (int)unzippedEntryStream.Length);
                outputFilea.Write(buffer, 0, buffer.Length);
                outputFilea.Flush();
                // The stream is set past the data by the uncompressed size, which for stored
                // entries equals the data length, minus the 4 counted for a zero extra length.
                stream.Position = streamPos + entry.UncompressedSize - 4L;
                break;
              }
            }
          }
        }
      }
    }
    // Entries whose version field is 3 are followed by 12 more bytes, matching the skip in
    // IsZipFile.
    if (entry.IsUnixVersion) {
      stream.Position += 12;
    }
    return true;
  }

  public static bool IsZipFile(string zipFilePathName) {
    using (var stream = System.IO.File.OpenRead(zipFilePathName)) {
      return IsZipFile(stream);
    }
  }

  public static bool IsZipFile(System.IO.Stream stream) {
    // Entries are walked from offset 0 regardless of where the stream was positioned on entry.
    long originalPosition = 0;
    var bytesFromZip = new byte[4];
    while (stream.Read(bytesFromZip, 0, 4) == 4 &&
      (bytesFromZip[0] == 80 && bytesFromZip[1] == 75 && bytesFromZip[2] == 3 && bytesFromZip[3] == 4)) {
      stream.Position = originalPosition;
      var entryBytes = new byte[64];
      stream.Read(entryBytes, 0, 64);
      // Any entry with a method other than stored or LZMA makes the whole stream count as not a
      // ZIP.
      if (!((entryBytes[8] == 14 && entryBytes[9] == 0) || (entryBytes[8] == 0 && entryBytes[9] == 0))) {
        return false;
      }
      var fileNameLength = BitConverter.ToInt16(entryBytes.Skip(26).Take(2).ToArray(), 0);
      var compressedSize = BitConverter.ToInt32(entryBytes.Skip(18).Take(4).ToArray(), 0);
      var isUnixVersion = BitConverter.ToInt16(entryBytes.Skip(6).Take(2).ToArray(), 0) == 3;
      var extraFieldLength = BitConverter.ToInt16(entryBytes.Skip(28).Take(2).ToArray(), 0);
      // The next header lies past the 30-byte fixed part, the name, the compressed data, the extra
      // field and, for Unix-made entries, a further 12 bytes; for example a 10-byte name with 100
      // data bytes and no extra field moves the position 140 bytes, or 152 when made on Unix.
      originalPosition = originalPosition + 30 + fileNameLength + compressedSize + (isUnixVersion ? 12 : 0) + extraFieldLength;
      stream.Position = originalPosition;
    }
    stream.Position = 0;
    // The walk stops at the first record that is not a local header; the stream counts as a ZIP
    // only if that record carries the central directory signature, and the position is reset to 0
    // so callers start reading at the first entry.
    return bytesFromZip[0] == 80 && bytesFromZip[1] == 75 && bytesFromZip[2] == 1 && bytesFromZip[3] == 2;
  }


  public static void ExtractAll(System.IO.Stream stream, string outputDirectory) {
    if (!IsZipFile(stream)) { throw new Exception(StringResolver.GetString(1490415546)); }
    // Each call reads one entry and leaves the stream at the next record; the loop ends at the
    // central directory.
    while (IsLocalHeader(stream)) {
      ZipEntryExtractTo(stream, outputDirectory, null);
    }
  }

  public static void ExtractFile(string zipFilePathName, string outputFilePathName, string fileName) {
    using (var stream = System.IO.File.OpenRead(zipFilePathName)) {
      ExtractFile(stream, outputFilePathName, fileName);
    }
  }

  public static void ExtractFile(System.IO.Stream stream, string outputFilePathName, string fileName) {
    if (!IsZipFile(stream)) { throw new Exception(StringResolver.GetString(1490415546)); }
    // Entries are tried in order until one with the requested name is written; reaching the
    // central directory without a match raises an exception.
    while (IsLocalHeader(stream)) {
      if (ZipEntryExtractTo(stream, outputFilePathName, fileName)) {
        return;
      }
    }
    throw new Exception(StringResolver.GetString(1490415374));
  }

  /// <summary>
  /// Peeks at the next 4 bytes without moving the stream: true for a local header, false for the
  /// central directory, and an exception for anything else.
  /// </summary>
  private static bool IsLocalHeader(System.IO.Stream stream) {
    long streamStart = stream.Position;
    var endHeaderBytes = new byte[4];
    stream.Read(endHeaderBytes, 0, 4);
    stream.Position = streamStart;
    if (endHeaderBytes[0] == 80 && endHeaderBytes[1] == 75 && endHeaderBytes[2] == 3 && endHeaderBytes[3] == 4) { return true; } // 0x04034b50
    if (endHeaderBytes[0] == 80 && endHeaderBytes[1] == 75 && endHeaderBytes[2] == 1 && endHeaderBytes[3] == 2) { return false; } // 0x02014b50
    throw new Exception(StringResolver.GetString(1490415378));
  }
}
