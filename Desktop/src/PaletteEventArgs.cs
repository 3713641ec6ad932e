/// <summary>
/// Event arguments carrying one Altitude2 value, which GetResult returns unchanged.
/// </summary>
internal sealed class PaletteEventArgs : System.EventArgs {
	private readonly Altitude2 result;

	public PaletteEventArgs(Altitude2 mesh) {
		result = mesh;
	}

	public Altitude2 GetResult() {
		var mesh = result;
		return mesh;
	}
}
