/// <summary>
/// Computes a 32-bit FNV-1a hash, XORing each whole UTF-16 char, returning 0 for null and the
/// offset basis for an empty string.
/// </summary>
internal sealed class Fnv1aHasher
{
    internal static uint ComputeHash(string text)
    {
        uint hash = default(uint);
        if (text != null)
        {
            uint current = 2166136261u;
            int i = 0;
            while (i < text.Length)
            {
                current = (text[i] ^ current) * 16777619u;
                i++;
            }
            hash = current;
        }
        return hash;
    }
}
