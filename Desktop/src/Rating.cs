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
