/// <summary>
/// Block formats DdsEncoder asks the texture compressor for, passed to it by member name.
/// </summary>
public enum CompressionOptions
{
    BC1
}
