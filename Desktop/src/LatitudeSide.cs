/// <summary>
/// The hemisphere letter of a sentence's latitude; south is negative.
/// </summary>
internal enum LatitudeSide
{
    North,
    South,
}
