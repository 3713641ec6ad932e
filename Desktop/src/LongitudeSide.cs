/// <summary>
/// The hemisphere letter of a sentence's longitude; west is negative.
/// </summary>
internal enum LongitudeSide
{
    East,
    West,
}
