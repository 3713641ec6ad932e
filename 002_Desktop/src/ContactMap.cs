/// <summary>
/// Read back from the clash prepass, indexed by edge slot: nxd the contact count (-1 marks a failed
/// slot), nxe six floats per slot (min xyz, then max xyz of the contact box), nxf the pair list
/// (nxf[0] the pair count, then two ids per pair).
/// </summary>
public struct ContactMap
{
    public int[] nxd;
    public float[] nxe;
    public uint[] nxf;
}
