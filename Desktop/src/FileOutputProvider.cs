/*
 * Hands out archive writers for selected entry indices. It either shares one writer over a single
 * stream or creates one file per entry under a target directory. GetStream gives a null output for
 * indices outside the set and for operations other than Extract. Finish closes the current file
 * after an entry, and Dispose closes any stream still open.
 */
using System;
using System.IO;
using System.Linq;

internal sealed class FileOutputProvider : StreamWriterBase, IDisposable
{
    private string[] fileNames;
    private ArchiveWriter writer;
    private string directory;
    /// <summary>
    /// Entry indices to serve; GetStream scans this array linearly on each call.
    /// </summary>
    private uint[] indices;
    private bool singleStream;
    private Stream stream;

    /// <summary>
    /// The caller keeps ownership of output: it is not stored in stream, so neither Dispose nor
    /// Finish closes it.
    /// </summary>
    public FileOutputProvider(Stream output, uint[] indices)
    {
        this.indices = indices;
        writer = new ArchiveWriter(output);
        singleStream = true;
    }

    public FileOutputProvider(string path, uint[] indices)
    {
        this.indices = indices;
        singleStream = true;
        stream = File.Create(path);
        writer = new ArchiveWriter(stream);
    }

    public FileOutputProvider(string[] fileNames, string directory, uint[] indices)
    {
        this.fileNames = fileNames;
        this.directory = directory;
        this.indices = indices;
        singleStream = false;
    }

    public void Dispose()
    {
        if (stream != null)
        {
            stream.Dispose();
        }
        stream = null;
    }

    public void SetTotal(ulong total)
    {
    }

    public void SetCompleted(ref ulong completed)
    {
    }

    public int GetStream(uint index, out OutputEntry output, OperationKind operation)
    {
        if (!indices.Contains(index))
        {
            output = null;
            return 0;
        }
        if (operation == OperationKind.Extract)
        {
            if (!singleStream)
            {
                // Entry names come from fileNames by index, so the array must cover every index in
                // indices.
                string fileName = fileNames[index];
                string targetPath = Path.Combine(directory, fileName);
                // Rejects names such as "..\x" that resolve outside directory; such entries are
                // skipped by returning a null output.
                if (!IsInsideDirectory(directory, targetPath))
                {
                    output = null;
                    return 0;
                }
                string targetDirectory = Path.GetDirectoryName(targetPath);
                if (!string.IsNullOrEmpty(targetDirectory))
                {
                    Directory.CreateDirectory(targetDirectory);
                }
                // Finish, which the library calls after each entry, closes this file before the
                // next one is opened.
                stream = File.Create(targetPath);
                writer = new ArchiveWriter(stream);
            }
            output = writer;
        }
        else
        {
            output = null;
        }
        // Returns 0 on every path; a skipped entry shows only as a null output.
        return 0;
    }

    public void SetOperation(OperationKind operation)
    {
    }

    private static bool IsInsideDirectory(string baseDirectory, string path)
    {
        // An empty directory means the current one. The trailing separator stops a sibling path
        // from matching: with base "C:\out\", "C:\out2\a" fails the prefix test. Case is ignored.
        string basePath = Path.GetFullPath(string.IsNullOrEmpty(baseDirectory) ? "." : baseDirectory);
        if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
        {
            basePath += Path.DirectorySeparatorChar;
        }
        return Path.GetFullPath(path).StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
    }

    public void Finish(CloseArgs args)
    {
        if (stream != null)
        {
            stream.Dispose();
            stream = null;
        }
    }
}
