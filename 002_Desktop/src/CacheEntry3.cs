/// <summary>
/// One cluster of a clash bundle manifest: lai its origin, laj the index of its first box, lak its
/// box count (low 24 bits), lal the archive holding its boxes and lam the archive's key.
/// </summary>
public struct CacheEntry3
{
    public Vector3 lai;
    public int laj;
    public int lak;
    public string lal;
    public string lam;
}
