/// <summary>
/// Read back from the clash prepass, indexed by edge slot: ContactCounts the contact count (-1 marks a failed
/// slot), ContactBoxes six floats per slot (min xyz, then max xyz of the contact box), PairList the pair list
/// (PairList[0] the pair count, then two ids per pair).
/// </summary>
public struct ContactMap
{
    public int[] ContactCounts;
    public float[] ContactBoxes;
    public uint[] PairList;
}
