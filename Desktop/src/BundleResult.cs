public struct BundleResult {
public int Id;
public float Resolution;
public string Name;
public string Label;
public string Description;
public Vector3 Origin;
public BoundingBox2 Bounds;
public System.Collections.Generic.List<CacheEntry3> Items;
}
