using System;

/// <summary>
/// Pairs a runtime Type with an abstract descriptor and label, which subclasses supply.
/// </summary>
internal abstract class ReflectedType {
    private readonly Type targetType;

    public abstract TypeDescriptor __nbeab05b4a4e0b953162006e6();
    public abstract string GetLabel();

    protected ReflectedType(Type a) {
        targetType = a;
    }

    public Type GetTargetType() {
        return targetType;
    }

    public string GetTypeName() {
        return GetTargetType().FullName;
    }
}
