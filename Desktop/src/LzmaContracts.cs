/// <summary>
/// Progress sink a caller may hand to IStreamTranscoder.Transcode; the LZMA decoder takes it and
/// reports nothing through it, and every caller passes null.
/// </summary>
internal interface TranscodeOptions
{
}

/// <summary>
/// A coder that takes its properties (for LZMA, the 5-byte header) before it runs.
/// </summary>
internal interface ISetDecoderProperties
{
    void SetDecoderProperties(byte[] properties);
}

/// <summary>
/// Properties outside the LZMA ranges (lc or lp above 8, pb above 4, fewer than 5 bytes).
/// </summary>
internal sealed class InvalidParamException : System.ArgumentException
{
}

/// <summary>
/// Compressed data that can't be decoded (a match before the data's start or beyond the dictionary).
/// </summary>
internal sealed class DataErrorException : System.IO.IOException
{
}
