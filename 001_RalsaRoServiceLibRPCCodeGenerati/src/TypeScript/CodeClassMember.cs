using System;
internal struct MemberDescriptor
{
    public Type MemberType;
    public string Name;
    private readonly bool isSimple;
    private readonly bool isSequence;
    private readonly bool isNullableEnum;
    private readonly bool isNullableValue;
    private readonly bool hasFormat;
    private readonly string format;
    private readonly bool isRequired;
    private readonly bool isFlagged;
    public MemberDescriptor(string name, Type type, bool required)
    {
        MemberType = type;
        Name = name;
        isSimple = JsonConverterFactory.IsGenericConstruct(MemberType);
        isSequence = JsonConverterFactory.IsCollectionType(MemberType);
        isNullableEnum = JsonConverterFactory.IsNullableType(MemberType) && Nullable.GetUnderlyingType(MemberType).IsEnum;
        isNullableValue = JsonConverterFactory.IsNullableType(MemberType) && JsonConverterFactory.IsPlainValueType(Nullable.GetUnderlyingType(MemberType));
        hasFormat = false;
        format = null;
        isRequired = required;
        isFlagged = JsonConverterFactory.IsFloatingPointType(MemberType);
    }
    public MemberDescriptor(string name, Type type, bool required, string format)
        : this(name, type, required)
    {
        hasFormat = true;
        // A blank format still counts as HasFormat but yields a null format.
        this.format = !string.IsNullOrWhiteSpace(format) ? format : null;
    }
    public bool IsSimple() { return isSimple; }
    public bool IsSequence() { return isSequence; }
    public bool IsNullableEnum() { return isNullableEnum; }
    public bool IsNullableValue() { return isNullableValue; }
    public bool IsSimpleNonSequence() { return (IsSimple() && (!IsSequence())); }
    public bool HasFormat() { return hasFormat; }
    public string GetFormat() { return format; }
    public bool IsRequired() { return isRequired; }
    public bool IsFlagged() { return isFlagged; }
}
