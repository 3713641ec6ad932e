using System.Collections.Generic;

public sealed class Catalog
{
	private static readonly Dictionary<string, OverlayBatch> batches = new Dictionary<string, OverlayBatch>();

	private static HashSet<string> keys = new HashSet<string>();

	/// <summary>
	/// A new empty list is returned on every call; the static fields are not read.
	/// </summary>
	public static IEnumerable<OverlayBatch> GetItems()
	{
		return new List<OverlayBatch>();
	}

	public struct Quad
	{
		public Vector34 First;

		public Vector34 Second;

		public Vector34 Third;

		public Vector34 Fourth;
	}
}
