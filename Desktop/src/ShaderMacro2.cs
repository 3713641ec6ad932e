/// <summary>
/// An HLSL include: a manifest resource of this assembly, named as the build names a file at the
/// project root ("Desktop." + file name). ShaderLibrary's IncludeResolver reads it and keys it by
/// its last two dot-separated parts.
/// </summary>
public sealed class ShaderMacro2
{
    public readonly System.Reflection.Assembly xno;
    public readonly string ResourceName;

    public ShaderMacro2(string fileName)
    {
        xno = typeof(ShaderMacro2).Assembly;
        ResourceName = xno.GetName().Name + "." + fileName;
    }
}
