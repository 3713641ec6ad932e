/// <summary>
/// These are mutable static fields. Reassigning one changes it for every user.
/// </summary>
internal sealed class CommonShaderMacros
{
	public static ShaderMacro2 primaryShader = new ShaderMacro2(StringResolver.GetString(1490173616));

	public static ShaderMacro2 secondaryShader = new ShaderMacro2(StringResolver.GetString(1490173545));

	public static ShaderMacro2 tertiaryShader = new ShaderMacro2(StringResolver.GetString(1490173470));
}
