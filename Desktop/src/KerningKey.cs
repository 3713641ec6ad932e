/// <summary>
/// A kerning table key: the two characters of a pair, and the font page they are looked up on.
/// </summary>
internal struct KerningKey : System.IEquatable<KerningKey>
{
	public readonly char First;

	public readonly char Second;

	public readonly int Page;

	public KerningKey(char first, char second, int page)
	{
		First = first;
		Second = second;
		Page = page;
	}

	public bool Equals(KerningKey other) => First == other.First && Second == other.Second && Page == other.Page;

	public override bool Equals(object obj) => obj is KerningKey other && Equals(other);

	public override int GetHashCode() => (First << 16 | Second) ^ Page;
}
