/*
 * Supplies a texture key read from the string table and an alias list that is empty, newly built
 * on each call.
 */
using Serilog;
using System.Collections.Generic;
using Dxgi = Vortice.Direct3D11;

internal sealed class EmptyNameProvider : TextureBase
{
      public sealed override string Key() { return StringResolver.GetString(1490399402); }
      public sealed override System.Collections.Generic.IReadOnlyList<string> Aliases() => new List<string>();
}
