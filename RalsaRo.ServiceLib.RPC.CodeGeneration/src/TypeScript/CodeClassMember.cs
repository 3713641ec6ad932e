/*
 * Describes one class member, a name and a type, for TypeScript generation. The constructor
 * computes every type fact once through TypeScriptUtilities, and the properties only return those
 * stored fields. Some properties return fields under other names: DeferredDeprecation returns
 * whether a format was given, DeprecationMessage returns that format, and CanBeUndefined returns
 * the required argument as passed.
 */
using System;
namespace RalsaRo.ServiceLib.RPC.CodeGeneration.TypeScript;

public struct CodeClassMember
{
    public Type Type;
    public string Name;
    private readonly bool isSimple;
    private readonly bool isSequence;
    private readonly bool isNullableEnum;
    private readonly bool isNullableValue;
    private readonly bool hasFormat;
    private readonly string format;
    private readonly bool isRequired;
    private readonly bool isFlagged;
    public CodeClassMember(string name, Type type, bool required)
    {
        Type = type;
        Name = name;
        isSimple = TypeScriptUtilities.IsGenericConstruct(Type);
        isSequence = TypeScriptUtilities.IsCollection(Type);
        // Nullable.GetUnderlyingType is only called once IsNullableValueType holds, because &&
        // stops before it on other types.
        isNullableEnum = TypeScriptUtilities.IsNullableValueType(Type) && Nullable.GetUnderlyingType(Type).IsEnum;
        isNullableValue = TypeScriptUtilities.IsNullableValueType(Type) && TypeScriptUtilities.IsStruct(Nullable.GetUnderlyingType(Type));
        // The three-argument constructor leaves the format unset; the four-argument one overrides
        // both fields after chaining here.
        hasFormat = false;
        format = null;
        isRequired = required;
        isFlagged = TypeScriptUtilities.IsNumberWithHigherPrecisionThanJs(Type);
    }
    /// <summary>
    /// Chaining assigns every readonly field first, as a struct constructor must, before hasFormat
    /// and format are replaced.
    /// </summary>
    public CodeClassMember(string name, Type type, bool required, string format)
        : this(name, type, required)
    {
        hasFormat = true;
        // A blank format still counts as HasFormat but yields a null format.
        this.format = !string.IsNullOrWhiteSpace(format) ? format : null;
    }
    public bool IsSimple() { return isSimple; }
    public bool IsCollection => isSequence;
    public bool IsNullableEnum => isNullableEnum;
    public bool IsNullableStruct => isNullableValue;
    /// <summary>
    /// True only for a simple type that is not also a collection.
    /// </summary>
    public bool IsSimpleNonSequence() { return (IsSimple() && (!IsCollection)); }
    public bool DeferredDeprecation => hasFormat;
    public string DeprecationMessage => format;
    public bool CanBeUndefined => isRequired;
    public bool IsNumberWithHigherPrecisionThanJs => isFlagged;
}
