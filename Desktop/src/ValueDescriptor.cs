/*
 * Holds a description of one value: its runtime type, name, nullability, member kind and display
 * text. One constructor sets Kind to Field and picks the text from a resolved string for each
 * ParamKind. The other constructor takes the text, the kind and an item type directly.
 * GetPairTypes reads the first two generic arguments of the value type, but only when IsPair is
 * set.
 */
using System;
using System.Linq;

internal sealed class ValueDescriptor {
  private readonly System.Type valueType;
  public string Name;
  public bool IsNullable;
  public bool IsPair;
  public bool IsRequired;
  public MemberKind Kind;
  public string Label;
  public string Description;
  public System.Type ItemType;
  private string text;

  /// <summary>
  /// Any ParamKind not listed in the switch falls through to an ArgumentException. String and Text
  /// resolve the same string id.
  /// </summary>
  public ValueDescriptor(System.Type type, string name, ParamKind paramKind, bool isNullable = false) {
    valueType = type;
    Kind = MemberKind.Field;
    IsNullable = isNullable;
    Name = name;
    switch (paramKind) {
      case ParamKind.Vector:
        SetText(StringResolver.GetString(1490407083));
        return;
      case ParamKind.Integer:
        SetText(StringResolver.GetString(1490407101));
        return;
      case ParamKind.Float:
        SetText(StringResolver.GetString(1490407219));
        return;
      case ParamKind.Boolean:
        SetText(StringResolver.GetString(1490407294));
        return;
      case ParamKind.Color:
        SetText(StringResolver.GetString(1490407423));
        return;
      case ParamKind.Enum:
        SetText(StringResolver.GetString(1490406989));
        return;
      case ParamKind.String:
        SetText(StringResolver.GetString(1490407191));
        return;
      case ParamKind.Text:
        SetText(StringResolver.GetString(1490407191));
        return;
      case ParamKind.File:
        SetText(StringResolver.GetString(1490404588));
        return;
      default:
        break;
    }
    // This line is reached only through the default branch, because every listed case returns
    // first.
    throw new System.ArgumentException();
  }

  /// <summary>
  /// Here the caller chooses Kind and may set ItemType. IsPair and IsRequired keep their default
  /// value of false.
  /// </summary>
  public ValueDescriptor(System.Type type, string name, string text, MemberKind kind, bool isNullable = false, System.Type itemType = null) {
    valueType = type;
    SetText(text);
    Name = name;
    Kind = kind;
    IsNullable = isNullable;
    ItemType = itemType;
  }

  public System.Type GetValueType() {
    return valueType;
  }

  /// <summary>
  /// Returns an empty array when IsPair is false. Otherwise valueType must be generic with at least
  /// two type arguments, and the result is those first two in order.
  /// </summary>
  public System.Type[] GetPairTypes() {
    if (!IsPair) {
      return new System.Type[0];
    }
    System.Type keyType = GetValueType().GetGenericArguments()[0];
    System.Type valueItemType = GetValueType().GetGenericArguments()[1];
    return new System.Type[] { keyType, valueItemType };
  }

  public string GetText() {
    return text;
  }

  private void SetText(string value) {
    text = value;
  }
}
