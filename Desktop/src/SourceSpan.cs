/// <summary>
/// A rectangle given by its X and Y origin and its Width and Height.
/// </summary>
internal struct SourceSpan {
public int X;
public int Y;
public int Width;
public int Height;
}
