/// <summary>
/// What a primitive batch holds and how it is drawn; PrimitiveBatch maps the first five to a
/// primitive topology.
/// </summary>
public enum BufferKind
{
	TriangleList,
	TriangleStrip,
	PointList,
	LineList,
	LineStrip,
	Lines,
	Text,
	View
}
