namespace System.Runtime.CompilerServices
{
    // net48 lacks this attribute; the compiler honours the declaration (003_part's module initializer).
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
