namespace RalsaRo.ServiceLib.RPC.CodeGeneration
{
    /// <summary>
    /// What a FlexClass stands for. Native types are the generator's primitives (CSharpGenerator sends the
    /// plain ones as simple arguments), so both names are the one value.
    /// </summary>
    public enum FlexClassType
    {
        Native,
        Primitive = Native,
        Class,
        Enum,
        Ignored
    }

    /// <summary>
    /// The native types a FlexClass maps to; each has its fixed inner name in FlexClass.
    /// </summary>
    public enum FlexNativeTypes
    {
        Boolean,
        ByteArray,
        String,
        Guid,
        Date,
        Int,
        Uint,
        Number,
        Void
    }

    /// <summary>
    /// Marks a service method whose call returns nothing and is not awaited by the TypeScript client.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Method)]
    public class FireAndForget : System.Attribute { }

    /// <summary>
    /// Marks a class whose name is left out of the names of the classes nested in it.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Struct)]
    public class FlexGenerator_DoNotIncludeNameInNestedClasses : System.Attribute { }
}
