/// <summary>
/// What CsvReader.ReadRecord does with an empty line.
/// </summary>
internal enum ReadMode
{
    AllowEmptyLineAsNoField,
    IgnoreEmptyLines,
    StopAtEmptyLine
}
