/*
 * Gives a TextureBase a key from StringResolver and a new, empty alias list on each call.
 */
using System.Collections.Generic;

internal sealed class ProviderDescriptor : TextureBase
{
	public sealed override string Key()
	{
		return StringResolver.GetString(1490404588);
	}

	public sealed override IReadOnlyList<string> Aliases()
	{
		return new List<string>();
	}
}
