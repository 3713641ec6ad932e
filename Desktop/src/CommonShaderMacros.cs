global using TokenSet = CommonShaderMacros;

/// <summary>
/// These are mutable static fields. Reassigning one changes it for every user.
/// </summary>
internal sealed class CommonShaderMacros
{
	public static ShaderMacro2 PrimaryToken = new ShaderMacro2(StringResolver.GetString(1490173616));

	public static ShaderMacro2 SecondaryToken = new ShaderMacro2(StringResolver.GetString(1490173545));

	public static ShaderMacro2 tertiaryShader = new ShaderMacro2(StringResolver.GetString(1490173470));

	public static ShaderMacro2 TertiaryToken => tertiaryShader;

	// Includes whose resource names are not in the tree: each reads the placeholder resource named
	// after its field.
	public static ShaderMacro2 Default = new ShaderMacro2(nameof(Default));

	public static ShaderMacro2 Standard = new ShaderMacro2(nameof(Standard));

	public static ShaderMacro2 OrderIndependentTransparency = new ShaderMacro2(nameof(OrderIndependentTransparency));

	public static ShaderMacro2 tqz = new ShaderMacro2(nameof(tqz));

	public static ShaderMacro2 tra = new ShaderMacro2(nameof(tra));
}
