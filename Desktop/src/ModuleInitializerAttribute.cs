namespace System.Runtime.CompilerServices
{
    // net48 lacks this attribute; the compiler honours the declaration (ModuleDataInitializer).
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
