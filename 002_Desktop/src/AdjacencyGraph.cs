/// <summary>
/// Plain data holder; every field is public and set by the caller.
/// </summary>
public struct AdjacencyGraph {
public int[] xqb;
public int[] xqc;
public short[] xqd;
public float[] xqe;
public Vector3 xqf;
public float xqg;
}
