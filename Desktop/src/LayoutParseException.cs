/// <summary>A colour layout (the XML ColorOverlayState reads) that is not well formed.</summary>
public sealed class LayoutParseException : System.Exception
{
	public LayoutParseException(string message)
		: base(message)
	{
	}
}
