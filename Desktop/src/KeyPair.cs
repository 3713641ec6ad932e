/// <summary>
/// Two values kept together.
/// </summary>
internal sealed class KeyPair<T1, T2>
{
    private readonly T1 first;
    private readonly T2 second;

    /// <summary>
    /// Both arguments are stored as given, with no null or other checks, and the fields never
    /// change afterwards.
    /// </summary>
    public KeyPair(T1 first, T2 second)
    {
        this.first = first;
        this.second = second;
    }

    public T1 First() => first;

    public T2 Second() => second;
}
