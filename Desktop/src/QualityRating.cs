/// <summary>
/// Declares a current-frame accessor and a rating from None (0) up to Excellent (4).
/// </summary>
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
