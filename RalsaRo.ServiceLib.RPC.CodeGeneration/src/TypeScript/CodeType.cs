using System;
namespace RalsaRo.ServiceLib.RPC.CodeGeneration.TypeScript;

/// <summary>
/// Pairs a runtime Type with a name, which subclasses supply.
/// </summary>
internal abstract class CodeType {
    private readonly Type targetType;

    public abstract string Name { get; }

    protected CodeType(Type a) {
        targetType = a;
    }

    public Type Type => targetType;

    public string FullName => Type.FullName;
}
