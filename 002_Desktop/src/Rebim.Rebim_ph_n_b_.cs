internal interface ArrayReply {
Algorithm GetCurrentFrame();
}
public struct BundleResult {
public int Id;
public float Weight;
public string Name;
public string Label;
public string Description;
public Vector3 Position;
public BoundingBox2 Style;
public System.Collections.Generic.List<CacheEntry3> Items;
}
internal enum QualityRating : int {
None = 0,
Poor = 1,
Moderate = 2,
Good = 3,
Excellent = 4,
}
