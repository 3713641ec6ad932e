/// <summary>
/// Contract resolver that filters by attribute type.
/// </summary>
internal sealed class AttributeFilterHost : EmptyStringContractResolver
{
}
