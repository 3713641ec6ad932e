/*
 * Texture provider returning one resolved key and a fresh empty alias list.
 */
using System.Collections.Generic;

sealed class EmptyNameProvider2 : TextureBase {
    public sealed override string Key() => StringResolver.GetString(1490399450);
    public sealed override IReadOnlyList<string> Aliases() => new List<string>();
}
