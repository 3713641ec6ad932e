using System;

public sealed partial class TextureFile
{
    /// <summary>
    /// A geometry file named by the model that is not on disk; Commands fetches the context again
    /// when a load ends with it.
    /// </summary>
    public sealed class DataLoadException : Exception
    {
        public DataLoadException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
