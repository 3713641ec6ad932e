using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

/// <summary>
/// The reading side of XElementSerializer: the reverse of WriteMember, and the errors its getters throw.
/// </summary>
public partial class XElementSerializer
{
    public class InvalidValueException : Exception
    {
        public InvalidValueException(string message) : base(message)
        {
        }
    }

    public class MissingElementException : Exception
    {
        public MissingElementException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Which types the serializer walks member by member, and which members it reads and writes:
    /// public instance fields and readable, non-indexed properties.
    /// </summary>
    private static class TypeInspector
    {
        public static bool IsGenericType(Type t) => t.IsGenericType;

        public static Type GetFirstGenericArgument(Type t) => t.GetGenericArguments()[0];

        public static bool IsEnum(Type t) => t.IsEnum;

        public static bool CanManageType(Type t) => !t.IsPrimitive && !t.IsEnum && !t.IsPointer;

        public static IEnumerable<FieldInfo> GetFields(Type t) => t.GetFields(BindingFlags.Public | BindingFlags.Instance);

        public static IEnumerable<PropertyInfo> GetProperties(Type t) => t.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0);
    }

    private static readonly Dictionary<Type, Func<string, object>> Parsers = new Dictionary<Type, Func<string, object>>
    {
        { typeof(Guid), s => Guid.Parse(s) },
        { typeof(Float2), s => Float2.Parse(s) },
        { typeof(Vector34), s => Vector34.Parse(s) },
        { typeof(Vector4), s => Vector4.Parse(s) },
        { typeof(Vector2D), s => Vector2D.Parse(s) },
        { typeof(Vector3), s => Vector3.Parse(s) },
        { typeof(Vector4D), s => Vector4D.Parse(s) },
        { typeof(DynamicType), s => DynamicType.Parse(s) },
    };

    /// <summary>
    /// Reads the member <paramref name="name"/> of type <paramref name="t"/> from <paramref name="e"/>, in the
    /// shape WriteMember writes it. DBNull as the default makes the member required; any other default is
    /// returned when the member is absent.
    /// </summary>
    public object Deserialize(Type t, string name, object @default, XElement e, string parentType, MappingOptions options)
    {
        bool optional = @default != GetDbNull();
        if (optional && e.Attribute(name) == null && e.Element(name) == null) return @default;

        Type u = Nullable.GetUnderlyingType(t) ?? t;
        if (t == typeof(byte[])) return options != null ? options.ReadBytes(e, name) : GetBinary(e, name, null);
        if (t == typeof(Stream)) return options != null ? options.OpenStream(e, name) : GetStream(e, name, null);
        if (t == typeof(string)) return GetStringValue(e, name, null, true);
        if (u.IsPrimitive || u.IsEnum || u == typeof(DateTime) || Parsers.ContainsKey(u))
        {
            // Nullable members are written as an empty attribute when null.
            string text = GetStringValue(e, name, null, true);
            if (u != t && text == string.Empty) return null;
            // A serializer that writes null as a value (NullableValueSerializer: a null int? as the hidden
            // text it reads back as 0, float? and double? as NaN) turns that value back into null here.
            if (u == typeof(int) && u != t && text == StringResolver.GetString(1490415993)) return TransformValue(t, 0);
            return TransformValue(t, ReadScalar());
            object ReadScalar()
            {
                if (u == typeof(int)) return GetInt32Value(e, name, null);
                if (u == typeof(long)) return GetInt64Value(e, name, null);
                if (u == typeof(uint)) return GetUInt32Value(e, name, null);
                if (u == typeof(bool)) return GetBoolValue(e, name, null);
                if (u == typeof(double)) return GetDoubleValue(e, name, null);
                if (u == typeof(DateTime)) return u != t ? (object)GetNullableDateTime(e, name, null) : GetDateTime(e, name);
                if (u.IsEnum) return DoXmlEvent(e, name, s => ParseEnum(u, s));
                if (Parsers.TryGetValue(u, out Func<string, object> parse)) return DoXmlEvent(e, name, parse);
                return DoXmlEvent(e, name, s => Convert.ChangeType(s, u, CultureInfo.InvariantCulture));
            }
        }
        // Lists and arrays of the simple number types are joined into one attribute by WriteMember.
        if (e.Attribute(name) != null && (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))))
        {
            Type item = t.IsArray ? t.GetElementType() : TypeInspector.GetFirstGenericArgument(t);
            string s = e.Attribute(name).Value;
            if (item == typeof(int)) return ParseArray(s, (x, c) => int.Parse(x, c), t.IsArray);
            if (item == typeof(float)) return ParseArray(s, (x, c) => float.Parse(x, c), t.IsArray);
            if (item == typeof(double)) return ParseArray(s, (x, c) => double.Parse(x, c), t.IsArray);
            if (item == typeof(DynamicType)) return ParseArray(s, (x, c) => DynamicType.Parse(x), t.IsArray);
        }
        return DoGetObject(t, name, e, parentType, optional, options);
    }
}
