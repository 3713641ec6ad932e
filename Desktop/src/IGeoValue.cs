/// <summary>
/// Marks a geographic value type.
/// </summary>
internal interface IGeoValue<T>
{
}
