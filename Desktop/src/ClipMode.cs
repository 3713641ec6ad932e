/// <summary>How ClipVolume's planes cut: all planes keep the inside, or the reverse-cut box is taken out.</summary>
public enum ClipMode
{
	Normal,
	ReverseBox
}
