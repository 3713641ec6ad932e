/// <summary>
/// Declares one method that takes an input and an output stream, a length for each, and
/// TranscodeOptions.
/// </summary>
internal interface IStreamTranscoder {
void Transcode(System.IO.Stream input, System.IO.Stream output, long inputLength, long outputLength, TranscodeOptions options);
}
