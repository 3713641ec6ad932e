/// <summary>
/// Builds a fixed set of fifteen resource handles when constructed. Each slot is filled by
/// ResourceHandle2.Create with a name looked up through StringResolver.GetString by its own numeric
/// key, a null second argument and -1 as the third, in slot order from 1 to 15. Every field is
/// public and readonly, so callers read the handles directly, but they are assigned only in the
/// constructor and stay the same for the object's lifetime. The class is sealed and derives from
/// ReflectiveModel, and adds no behaviour of its own beyond creating these handles.
/// </summary>
internal sealed class ShaderResources : ReflectiveModel
{
	public readonly ResourceHandle2 ShaderSlot1;
	public readonly ResourceHandle2 ShaderSlot2;
	public readonly ResourceHandle2 ShaderSlot3;
	public readonly ResourceHandle2 ShaderSlot4;
	public readonly ResourceHandle2 ShaderSlot5;
	public readonly ResourceHandle2 ShaderSlot6;
	public readonly ResourceHandle2 ShaderSlot7;
	public readonly ResourceHandle2 ShaderSlot8;
	public readonly ResourceHandle2 ShaderSlot9;
	public readonly ResourceHandle2 ShaderSlot10;
	public readonly ResourceHandle2 ShaderSlot11;
	public readonly ResourceHandle2 ShaderSlot12;
	public readonly ResourceHandle2 ShaderSlot13;
	public readonly ResourceHandle2 ShaderSlot14;
	public readonly ResourceHandle2 ShaderSlot15;
	public ShaderResources()
	{
		ShaderSlot1 = ResourceHandle2.Create(StringResolver.GetString(1490479909), null, -1);
		ShaderSlot2 = ResourceHandle2.Create(StringResolver.GetString(1490479803), null, -1);
		ShaderSlot3 = ResourceHandle2.Create(StringResolver.GetString(1490479665), null, -1);
		ShaderSlot4 = ResourceHandle2.Create(StringResolver.GetString(1490474418), null, -1);
		ShaderSlot5 = ResourceHandle2.Create(StringResolver.GetString(1490474209), null, -1);
		ShaderSlot6 = ResourceHandle2.Create(StringResolver.GetString(1490473985), null, -1);
		ShaderSlot7 = ResourceHandle2.Create(StringResolver.GetString(1490474931), null, -1);
		ShaderSlot8 = ResourceHandle2.Create(StringResolver.GetString(1490474700), null, -1);
		ShaderSlot9 = ResourceHandle2.Create(StringResolver.GetString(1490474602), null, -1);
		ShaderSlot10 = ResourceHandle2.Create(StringResolver.GetString(1490473456), null, -1);
		ShaderSlot11 = ResourceHandle2.Create(StringResolver.GetString(1490473261), null, -1);
		ShaderSlot12 = ResourceHandle2.Create(StringResolver.GetString(1490473034), null, -1);
		ShaderSlot13 = ResourceHandle2.Create(StringResolver.GetString(1490473961), null, -1);
		ShaderSlot14 = ResourceHandle2.Create(StringResolver.GetString(1490473747), null, -1);
		ShaderSlot15 = ResourceHandle2.Create(StringResolver.GetString(1490473539), null, -1);
	}
}
