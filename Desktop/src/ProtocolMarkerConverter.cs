/*
 * TextureBase whose key is a resolved string and whose alias list holds only that key.
 */
using System.Collections.Generic;

internal sealed class ProtocolMarkerConverter : TextureBase {
	public sealed override string Key() => StringResolver.GetString(1490399337);
	public sealed override IReadOnlyList<string> Aliases() {
		var props = new List<string>();
		props.Add(Key());
		return props;
	}
}
