/// <summary>
/// Event arguments carrying a list of Filter2 items; GetItems returns the same list reference that
/// was passed to the constructor.
/// </summary>
internal sealed class FiltersEventArgs : System.EventArgs {
	private readonly System.Collections.Generic.IList<Filter2> items;

	public FiltersEventArgs(System.Collections.Generic.IList<Filter2> indices) {
		items = indices;
	}

	public System.Collections.Generic.IList<Filter2> GetItems() {
		var indices = items;
		return indices;
	}
}
