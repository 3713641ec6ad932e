/*
 * Holds the shared state and byte-decoding helpers for grid readers, and chooses a concrete reader
 * for a path. CreateReader matches the lowercased file extension against four resolved strings,
 * builds the matching subclass with the path, resource and packed flags, and runs its Initialize
 * hook before returning it. Subclasses override the empty Initialize, LoadGrid and Close hooks,
 * get their bytes from OpenStream, and decode doubles with the two big-endian helpers. The
 * remaining members are plain get/set pairs over the fields that describe a grid.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

[Serializable]
internal class GridDataBase {
    private AngularPoint rootNode;
    private AngularPoint[][] dataBlocks;
    private long dataOffset;
    private bool isResource;
    /// <summary>
    /// Fixed at construction and false for the parameterless constructor; OpenStream uses it to
    /// choose between the assembly manifest and ResourceLoader for embedded data.
    /// </summary>
    private readonly bool isPacked;
    private bool loaded;
    private LoadMode header;
    /// <summary>
    /// Only one of filePath and resourceName is filled by the source constructor, chosen by
    /// fromResource; the other stays null.
    /// </summary>
    private string filePath;
    private AngularPoint currentNode;
    private string resourceName;
    private string displayName;
    private int recordCount;
    private int dimension;
    private List<GridDataBase> children;
    /// <summary>
    /// Leaves both source fields null and the flags false, so OpenStream on such an instance tries
    /// to open a null file path.
    /// </summary>
    public GridDataBase() {
        children = new List<GridDataBase>();
    }
    /// <summary>
    /// Delegates with offset 0, so the data is read from the start of the source.
    /// </summary>
    public GridDataBase(string source, bool fromResource = false, bool packed = false) : this(source, 0L, fromResource, packed) {
    }
    public GridDataBase(string source, long offset, bool fromResource, bool packed = false) {
        children = new List<GridDataBase>();
        if (fromResource) {
            resourceName = source;
        } else {
            filePath = source;
        }
        isResource = fromResource;
        isPacked = packed;
        // Kept for subclasses as the position where their data begins inside the stream.
        dataOffset = offset;
    }
    public virtual void Initialize() {
    }
    public virtual void Close() {
    }
    public virtual void LoadGrid() {
    }
    /// <summary>
    /// An extension that matches none of the four branches returns null without any Initialize
    /// call, so callers must check the result.
    /// </summary>
    public static GridDataBase CreateReader(string path, bool fromResource, bool packed) {
        GridDataBase reader = null;
        // Path.GetExtension keeps the leading dot, and lowercasing means the comparisons below see
        // the lowercased form of the extension.
        string extension = Path.GetExtension(path).ToLower();
        if (extension == StringResolver.GetString(1490289627)) {
            reader = new SegmentLoader(path, fromResource, packed);
        } else if (extension == StringResolver.GetString(1490289616)) {
            // Unlike the other branches, this subclass is given an explicit start offset, here 0.
            reader = new TerrainTileLoader(path, 0L, fromResource, packed);
        } else if (extension == StringResolver.GetString(1490289637)) {
            reader = new GeoGridReader(path, fromResource, packed);
        } else if (extension == StringResolver.GetString(1490290057)) {
            reader = new BinaryTableLoader(path, fromResource, packed);
        }
        if (reader != null) {
            // Initialize runs here, so a reader from this factory has done its setup, while one
            // built directly through a constructor has not.
            reader.Initialize();
        }
        return reader;
    }
    public string GetDisplayName() {
        return displayName;
    }
    public void SetDisplayName(string value) {
        displayName = value;
    }
    public AngularPoint GetCurrentNode() {
        return currentNode;
    }
    public void SetCurrentNode(AngularPoint value) {
        currentNode = value;
    }
    public AngularPoint GetRootNode() {
        return rootNode;
    }
    public void SetRootNode(AngularPoint value) {
        rootNode = value;
    }
    public int GetDimension() {
        return dimension;
    }
    public void SetDimension(int value) {
        dimension = value;
    }
    public int GetRecordCount() {
        return recordCount;
    }
    public void SetRecordCount(int value) {
        recordCount = value;
    }
    public List<GridDataBase> GetChildren() {
        return children;
    }
    public void SetChildren(List<GridDataBase> value) {
        children = value;
    }
    public AngularPoint[][] GetDataBlocks() {
        return dataBlocks;
    }
    public void SetDataBlocks(AngularPoint[][] value) {
        dataBlocks = value;
    }
    public bool IsLoaded() {
        return loaded;
    }
    public void SetLoaded(bool value) {
        loaded = value;
    }
    public string GetResourceName() {
        return resourceName;
    }
    public void SetResourceName(string value) {
        resourceName = value;
    }
    public long GetDataOffset() {
        return dataOffset;
    }
    public void SetDataOffset(long value) {
        dataOffset = value;
    }
    public LoadMode GetHeader() {
        return header;
    }
    public void SetHeader(LoadMode value) {
        header = value;
    }
    public bool IsResource() {
        return isResource;
    }
    public void SetResource(bool value) {
        isResource = value;
    }
    protected bool IsPacked() {
        return isPacked;
    }
    public string GetFilePath() {
        return filePath;
    }
    public void SetFilePath(string value) {
        filePath = value;
    }
    /// <summary>
    /// Reads 8 bytes from the reader's current position and reverses them on little-endian hosts,
    /// so the stored bytes are treated as big-endian whatever the machine order.
    /// </summary>
    protected static double ReadDoubleBigEndian(BinaryReader reader) {
        byte[] buffer = new byte[8];
        reader.Read(buffer, 0, 8);
        if (BitConverter.IsLittleEndian) {
            Array.Reverse(buffer);
        }
        return BitConverter.ToDouble(buffer, 0);
    }
    /// <summary>
    /// Same decoding from an in-memory array; offset + 8 must not exceed data.Length or Array.Copy
    /// throws. Example: offset 16 decodes bytes 16 to 23.
    /// </summary>
    protected virtual double ReadDoubleAt(byte[] data, int offset) {
        byte[] buffer = new byte[8];
        Array.Copy(data, offset, buffer, 0, 8);
        if (BitConverter.IsLittleEndian) {
            Array.Reverse(buffer);
        }
        return BitConverter.ToDouble(buffer, 0);
    }
    /// <summary>
    /// Three cases in order: a file path when not a resource, the executing assembly's manifest
    /// resource when not packed, otherwise ResourceLoader. The caller owns the returned stream and
    /// must dispose it; GetManifestResourceStream returns null when no resource has that name.
    /// </summary>
    protected Stream OpenStream() {
        Assembly assembly = Assembly.GetExecutingAssembly();
        if (!IsResource()) {
            return File.OpenRead(filePath);
        }
        if (!isPacked) {
            return assembly.GetManifestResourceStream(resourceName);
        }
        return ResourceLoader.OpenStream(resourceName);
    }
}
