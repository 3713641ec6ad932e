internal interface ArrayReply {
Algorithm GetCurrentFrame();
}
internal enum QualityRating : int {
None = 0,
Poor = 1,
Moderate = 2,
Good = 3,
Excellent = 4,
}
/// <summary>
/// Values are sparse and not ordered by name, so store and compare the number and never the
/// declaration position.
/// </summary>
internal enum Rating : int {
Unknown = 0,
Ideal = 1,
Excellent = 3,
Good = 6,
Moderate = 8,
Fair = 20,
Poor = 50,
}
