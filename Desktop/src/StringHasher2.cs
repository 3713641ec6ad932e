/// <summary>
/// Computes the 32-bit FNV-1a hash over a string's UTF-16 chars, and null hashes to 0.
/// </summary>
internal sealed class StringHasher2 {
	internal static uint Fnv1aHash(string text) {
		uint result = 0U;
		if (text != null) {
			result = 2166136261U;
			int i = 0;
			while (i < text.Length) {
				result = (text[i] ^ result) * 16777619U;
				i++;
			}
		}
		return result;
	}
}
