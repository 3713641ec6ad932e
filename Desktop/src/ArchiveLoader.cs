/*
 * Loads a model from a zip archive. It parses a manifest entry as XML, then hands each element of
 * one kind under its root to a caller-supplied stream factory, each on its own task. Unless
 * loading is lazy, it also copies the entries named by elements of another kind fully into memory.
 * The factory receives the archive path rather than the open archive, so its tasks may still run
 * after the archive is closed; every task is awaited before the ModelDocument is built.
 * ReadEntryBytes reopens the archive by path to read one entry and undo its encoding.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;

internal sealed class ArchiveLoader
{
    public static ModelDocument LoadArchive(string path, Func<string, XElement, Stream> streamFactory, BoundingBox3 bounds, ModelDocument document, bool lazy, bool keepStreams)
    {
        // One context object is shared by every invoker, so all tasks see the same factory and
        // archive path.
        var context = new EntryStreamContext();
        context.StreamFactory = streamFactory;
        context.ArchivePath = path;
        XElement root;
        var entries = new Dictionary<string, Stream>();
        var streams = new List<Stream>();
        var tasks = new List<Task<Stream>>();
        using (FileStream file = File.OpenRead(context.ArchivePath))
        using (var archive = new ZipArchive(file, ZipArchiveMode.Read))
        {
            XDocument manifest;
            using (Stream manifestStream = archive.GetEntry(StringResolver.GetString(1490415848)).Open())
            {
                manifest = XDocument.Load(manifestStream);
            }
            root = manifest.Element(StringResolver.GetString(1490418320));

            // ToList snapshots the elements first. Each task is started at once, so factory calls
            // for different elements may run concurrently.
            foreach (var element in root.Elements(StringResolver.GetString(1490415932)).ToList())
            {
                EntryStreamInvoker invoker = new EntryStreamInvoker();
                invoker.Context = context;
                invoker.Element = element;
                var task = new Task<Stream>(invoker.OpenStream);

                tasks.Add(task);
                task.Start();
            }

            if (!lazy) {
                // This must run inside the using block because it reads from the open archive;
                // when lazy is set, entries stays empty.
                ReadEmbeddedEntries(archive, root, ref entries);
            }
        }

        // Results are collected in manifest order, not completion order; Wait rethrows a factory
        // exception wrapped in an AggregateException.
        foreach (var task in tasks) {
            task.Wait();
            streams.Add(task.Result);
        }

        var result = new ModelDocument(root, streams, entries, bounds, document, lazy);
        // Only the in-memory entries are exposed here; in lazy mode this is the empty dictionary.
        if (keepStreams) {
            result.Streams = entries;
        }
        return result;
    }

    private static void ReadEmbeddedEntries(ZipArchive archive, XElement root, ref Dictionary<string, Stream> entries)
    {
        var elements = root.Elements(StringResolver.GetString(1490418342)).ToList();

        foreach (var element in elements) {
            string name = element.Attribute(StringResolver.GetString(1490415823)).Value;

            ZipArchiveEntry entry = archive.GetEntry(name);
            // The buffer is sized from the entry's declared uncompressed length, so a stream that
            // ends early leaves trailing zero bytes.
            int length = GetEntryLength(entry);
            byte[] buffer = new byte[length];

            using (var stream = entry.Open()) { // read in the entry completely, unless it ends early
                // read starts at Int32.MaxValue only so that the read != 0 test passes on the
                // first pass.
                for (int offset = 0, read = Int32.MaxValue; offset < length && read != 0; offset += read) {
                    read = stream.Read(buffer, offset, length - offset);
                }
            }

            var memory = new MemoryStream(buffer);

            // A name that appears twice in the manifest makes Dictionary.Add throw
            // ArgumentException.
            entries.Add(name, memory);
        }
    }

    public static byte[] ReadEntryBytes(string path, XElement element)
    {
        string name;
        byte[] buffer;
        int length;
        ZipArchiveEntry entry;
        using (FileStream file = File.OpenRead(path))
        using (var archive = new ZipArchive(file, ZipArchiveMode.Read))
        {
            name = element.Attribute(StringResolver.GetString(1490415823)).Value;
            entry = archive.GetEntry(name);
            length = GetEntryLength(entry);
            using (Stream stream = entry.Open()) {
                buffer = new byte[length];
                // The loop stops when the buffer is full or the stream reports zero bytes,
                // whichever comes first.
                for (int offset = 0; offset < length;) {
                    int read = stream.Read(buffer, offset, length - offset);
                    if (read == 0) {
                        break;
                    }
                    offset += read;
                }

                // Only the first marker present, tested in the order byte, ushort, uint, picks the
                // width for undoing delta encoding; deinterleaving, if marked, then runs on the
                // already decoded buffer.
                bool isByte = element.Attribute(StringResolver.GetString(1490418360)) != null;
                bool isUShort = element.Attribute(StringResolver.GetString(1490418251)) != null;
                bool isUInt = element.Attribute(StringResolver.GetString(1490418269)) != null;
                if (isByte) {
                    ModelDocument.UndoDeltaEncoding(buffer, typeof(byte));
                }
                else if (isUShort) {
                    ModelDocument.UndoDeltaEncoding(buffer, typeof(ushort));
                }
                else if (isUInt) {
                    ModelDocument.UndoDeltaEncoding(buffer, typeof(uint));
                }
                if (element.Attribute(StringResolver.GetString(1490418287)) != null) {
                    ModelDocument.DeinterleaveBytes(buffer);
                }

                return buffer;
            }
        }
    }

    /// <summary>
    /// Rejects a negative length or one above Int32.MaxValue, such as an entry of 3,000,000,000
    /// bytes, because the result sizes a byte array indexed by int.
    /// </summary>
    private static int GetEntryLength(ZipArchiveEntry entry)
    {
        long length = entry.Length;
        if (length < 0 || length > Int32.MaxValue) {
            throw new InvalidDataException();
        }
        return (int)length;
    }

    /// <summary>
    /// Binds one manifest element to the shared context so that OpenStream can serve as a
    /// parameterless Task delegate.
    /// </summary>
    private sealed class EntryStreamInvoker
    {
        public XElement Element;
        public ArchiveLoader.EntryStreamContext Context;
        internal Stream OpenStream()
        {
            return Context.StreamFactory(Context.ArchivePath, Element);
        }
    }

    private sealed class EntryStreamContext
    {
        public Func<string, XElement, Stream> StreamFactory;
        public string ArchivePath;
    }
}
