using System;
using System.IO;

public sealed partial class TextureFile
{
	/// <summary>
	/// A data file a read needed is missing from the cache (the file-not-found as inner); Commands'
	/// error handler takes it as a sign the context's models must be fetched again.
	/// </summary>
	public sealed class DataLoadException : IOException
	{
		public DataLoadException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}
}
