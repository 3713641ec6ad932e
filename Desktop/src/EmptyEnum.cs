namespace WinDX.DXUtils
{
    /// <summary>
    /// Type argument of ShaderLibrary for a stage that has no shaders: no values, so nothing is
    /// compiled for it.
    /// </summary>
    public enum EmptyEnum
    {
    }
}
