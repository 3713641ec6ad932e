/// <summary>
/// Order-sensitive hash: rotate left 5, add old hash, XOR value; empty gives 0.
/// </summary>
internal static class IntArrayHasher
{
    public static int Hash(int[] values)
    {
        int hash = 0;
        foreach (int value in values)
        {
            hash = (((hash << 5) | (int)((uint)hash >> 27)) + hash) ^ value;
        }
        return hash;
    }
}
