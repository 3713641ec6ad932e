/// <summary>
/// One cluster of a clash bundle manifest: lai its origin, FirstBoxIndex the index of its first box, BoxCount its
/// box count (low 24 bits), ArchivePath the archive holding its boxes and ArchiveKey the archive's key.
/// </summary>
public struct CacheEntry3
{
    public Vector3 lai;
    public int FirstBoxIndex;
    public int BoxCount;
    public string ArchivePath;
    public string ArchiveKey;
}
