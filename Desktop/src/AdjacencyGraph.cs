/// <summary>
/// Public arrays for a graph's row starts, neighbor ids, edge weights and node boxes, plus xqf and
/// xqg.
/// </summary>
public struct AdjacencyGraph {
public int[] RowStarts;
public int[] NeighborIds;
public short[] EdgeWeights;
public float[] NodeBoxes;
public Vector3 xqf;
public float xqg;
}
