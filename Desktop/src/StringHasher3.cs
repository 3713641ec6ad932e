/// <summary>
/// Computes a 32-bit FNV-1a style hash that XORs in each whole UTF-16 char before multiplying; null
/// text hashes to 0.
/// </summary>
internal sealed class StringHasher3
{
    internal static uint ComputeHash(string text)
    {
        uint hash = 0;
        if (text != null)
        {
            hash = 2166136261u;
            for (int i = 0; i < text.Length; i++)
            {
                hash = unchecked((text[i] ^ hash) * 16777619u);
            }
        }

        return hash;
    }
}
