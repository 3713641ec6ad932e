/// <summary>
/// An HLSL include: the manifest resource xnp of assembly xno, which ShaderLibrary's IncludeResolver
/// reads and keys by its last two dot-separated parts.
/// </summary>
public sealed class ShaderMacro2
{
    public readonly System.Reflection.Assembly xno;
    public readonly string xnp;

    public ShaderMacro2(string resourceName)
    {
        xno = typeof(ShaderMacro2).Assembly;
        xnp = resourceName;
    }
}
