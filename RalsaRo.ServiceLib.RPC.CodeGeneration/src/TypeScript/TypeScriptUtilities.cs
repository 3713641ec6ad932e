/*
 * Maps .NET types to TypeScript type models and their string forms, and supplies naming,
 * include-path and default-value helpers for code generation. GetTypeScriptType(Type, context) is
 * the core mapper and recurses for nullable, dictionary and collection element types, wrapping
 * reference-like results in a union with null. The string overloads run that mapper and strip one
 * top-level null. GetRelativeIncludePath links each namespace's segments into NamespaceNode
 * chains, marks the common prefix, and turns the unmatched parts into a "./" or "../" path with
 * camel-cased folder names. ToCamelCase, used by the path builders, shares one static Newtonsoft
 * resolver.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using RalsaRo.RPC;
namespace RalsaRo.ServiceLib.RPC.CodeGeneration.TypeScript;

/// Builds converters for types and resolves names and namespace paths for them.
internal static class TypeScriptUtilities
{
    /// <summary>
    /// Used by ToCamelCase for every name that does not start with an all-caps prefix before an
    /// underscore.
    /// </summary>
    private static readonly CamelCasePropertyNamesContractResolver CamelCaseResolver = new CamelCasePropertyNamesContractResolver();

    /// <summary>
    /// A vector class is turned into an array of its source type, not into Nullable&lt;T&gt;,
    /// before conversion.
    /// </summary>
    public static ITypeScriptType GetTypeScriptType(FlexClass p, TsTypeContext context)
    {
        System.Type type;
        if (p.IsVector)
        {
            // Making an array sends the type through the collection branch, since
            // GetCollectionBaseType accepts any array. A vector of int therefore becomes an array
            // of number unioned with null.
            type = p.SourceType.MakeArrayType();
        }
        else
        {
            type = p.SourceType;
        }
        return GetTypeScriptType(type, context);
    }

    // The string forms name the type where code is written (signatures, members, imports), so a
    // top-level "| null" is left out: List<Foo> gives "Foo[]", string gives "string".
    public static string GetTypeScriptType(FlexClass p) => NonNullable(GetTypeScriptType(p, TsTypeContext.Other));
    public static string GetTypeScriptType(FlexParameter p) => NonNullable(GetTypeScriptType(p.Class, TsTypeContext.Parameter));
    public static string GetTypeScriptType(System.Type type) => NonNullable(GetTypeScriptType(type, TsTypeContext.Other));
    /// <summary>
    /// Works on the element type for collections, so List&lt;string&gt; gives "string" and
    /// List&lt;int&gt; gives "number". Other types convert as they are.
    /// </summary>
    public static string GetTypeScriptBaseType(System.Type type) => GetTypeScriptType(IsCollection(type) ? GetCollectionBaseType(type) : type);
    /// <summary>
    /// Only the outermost union loses its null. Nulls nested inside array or record element types
    /// stay.
    /// </summary>
    private static string NonNullable(ITypeScriptType type) => (type is TsUnionType union ? union.MakeNonNullable() : type).GetString();

    /// <summary>
    /// The order of checks matters. Enums come before numbers because an enum's type code is its
    /// underlying integer code. byte[] comes before the collection test, which would otherwise give
    /// an array of number. Nullable comes before the value-type fallback.
    /// </summary>
    public static ITypeScriptType GetTypeScriptType(System.Type type, TsTypeContext context)
    {
        if (type == null) throw new ArgumentNullException(nameof(type));
        if (type.IsEnum)
        {
            return new TsEnumType(type);
        }
        if (type == typeof(bool))
        {
            return new TsBooleanType();
        }
        if (type == typeof(char))
        {
            return new TsStringType();
        }
        if (IsNumericType(type))
        {
            return new TsNumberType();
        }
        if (type == typeof(void))
        {
            return new TsVoidType();
        }
        if (type == typeof(string))
        {
            return new TsUnionType(new ITypeScriptType[] { new TsStringType(), new TsNullType() });
        }
        // Types are also matched by name in lower case, so any type named XElement, from whatever
        // assembly, maps to any.
        if (type == typeof(object) || type == typeof(System.Xml.Linq.XElement) || type.Name.ToLower() == "xelement")
        {
            return new TsAnyType();
        }
        if (type == typeof(byte[]) || type.Name.ToLower() == "byte[]" || type == typeof(System.IO.Stream))
        {
            // Only parameters and return types accept blob, string or null. Members and other
            // positions get any.
            return context == TsTypeContext.Parameter || context == TsTypeContext.ReturnType
                ? new TsUnionType(new ITypeScriptType[] { new TsBlobType(), new TsStringType(), new TsNullType() })
                : (ITypeScriptType)new TsAnyType();
        }
        if (type == typeof(System.DateTime) || type == typeof(System.DateTimeOffset))
        {
            return new TsDateType();
        }
        if (type == typeof(System.Guid))
        {
            return new TsStringType();
        }
        if (type == typeof(RPC_ID))
        {
            return new TsRpcIdType();
        }

        // For example, int? becomes number | null, with the inner type converted in the Other
        // context.
        System.Type baseType = Nullable.GetUnderlyingType(type);
        if (baseType != null)
        {
            return new TsUnionType(new ITypeScriptType[] { GetTypeScriptType(baseType, TsTypeContext.Other), new TsNullType() });
        }
        // A dictionary's key and value both use the standard context. Only the key is unwrapped
        // with MakeNonNullable, and only when it is a reference type.
        if (CodeGenerator.IsDictionary(type))
        {
            var genericParams = type.GetGenericArguments();
            var keyType = genericParams[0];
            var valueType = genericParams[1];

            // The first generic argument is the key and the second is the value.
            ITypeScriptType keyConverter = GetTypeScriptType(keyType, TsTypeContext.Other);
            ITypeScriptType valueConverter = GetTypeScriptType(valueType, TsTypeContext.Other);

            // Value-type keys such as int map directly to number. A string key would be string |
            // null and is unwrapped to string, so Dictionary<string,int> becomes a record of
            // string to number, unioned with null.
            if (!keyType.IsValueType)
            {
                if (keyConverter is TsUnionType cl)
                    keyConverter = cl.MakeNonNullable();
            }

            return new TsUnionType(new ITypeScriptType[] { new TsRecordType(keyConverter, valueConverter), new TsNullType() });
        }
        // Collection items are converted in the standard context. Reference-type items have a
        // composite converter unwrapped with MakeNonNullable before being wrapped.
        if (IsCollection(type))
        {
            System.Type item = GetCollectionBaseType(type);
            ITypeScriptType converter = GetTypeScriptType(item, TsTypeContext.Other);

            // List<string> yields an array of string rather than of string | null. List<int?>
            // keeps number | null, because Nullable<int> is a value type and is not unwrapped.
            if (!item.IsValueType)
            {
                if (converter is TsUnionType cl)
                    converter = cl.MakeNonNullable();
            }

            return new TsUnionType(new ITypeScriptType[] { new TsArrayType(converter), new TsNullType() });
        }

        // Reference types not matched earlier become a named type unioned with null. Remaining
        // value types, such as structs, become a bare named type.
        if (!type.IsValueType && !type.IsPrimitive)
        {
            return new TsUnionType(new ITypeScriptType[] { new TsNamedType(type), new TsNullType() });
        }
        if (type.IsValueType)
        {
            return new TsNamedType(type);
        }
        throw new NotSupportedException(
            "Cannot process the type: Class " + type.FullName + " could not be processed as XmlType.");
    }

    public static bool IsNullableValueType(System.Type type)
    {
        return Nullable.GetUnderlyingType(type) != null;
    }

    public static bool IsCollection(System.Type type)
    {
        return GetCollectionBaseType(type) != null;
    }

    public static bool IsGenericConstruct(System.Type type)
    {
        return GetGenericTypes(type) != null;
    }

    public static bool IsStruct(System.Type type)
    {
        // A value type counts unless its full name, in lower case, contains "plain".
        return !type.FullName.ToLower().Contains("plain") && type.IsValueType;
    }

    public static System.Type GetCollectionBaseType(System.Type type)
    {
        // Arrays are recognised by element type. Other types are recognised only by a name prefix,
        // matched case-insensitively, plus being generic. List`1 and IEnumerable`1 return their
        // first argument, while HashSet<T> or a non-generic IEnumerable return null.
        if (type.IsArray)
        {
            return type.GetElementType();
        }

        System.Type interfaceType = null;

        if (type.Name.StartsWith("IEnumerable", StringComparison.CurrentCultureIgnoreCase))
        {
            if (type.IsGenericType)
            {
                interfaceType = type.GetGenericArguments()[0];
            }
        }

        if (type.Name.StartsWith("List", StringComparison.CurrentCultureIgnoreCase))
        {
            if (type.IsGenericType)
            {
                interfaceType = type.GetGenericArguments()[0];
            }
        }
        if (type.Name.StartsWith("ICollection", StringComparison.CurrentCultureIgnoreCase))
        {
            if (type.IsGenericType)
            {
                interfaceType = type.GetGenericArguments()[0];
            }
        }
        if (type.Name.StartsWith("IList", StringComparison.CurrentCultureIgnoreCase))
        {
            if (type.IsGenericType)
            {
                interfaceType = type.GetGenericArguments()[0];
            }
        }
        return interfaceType;
    }

    public static System.Type[] GetGenericTypes(System.Type type)
    {
        if (type.IsGenericType)
        {
            // IsGenericType is true for both open and closed generic types, so IsGenericConstruct
            // accepts both.
            var genericArguments = type.GetGenericArguments();
            return genericArguments;
        }
        return null;
    }

    /// <summary>
    /// The match ignores case, so "Date" and "date" are both basic.
    /// </summary>
    public static bool IsBasicTypeScriptType(string methodName)
    {
        // True only for these seven names, after lowering with the current culture.
        string lowerCaseName = methodName.ToLower();
        switch (lowerCaseName)
        {
            case "number":
            case "string":
            case "boolean":
            case "any":
            case "void":
            case "date":
            case "blob":
                return true;
            default:
                return false;
        }
    }

    public static bool IsNumberWithHigherPrecisionThanJs(System.Type type)
    {
        // Int64, UInt64 and Decimal can hold values that a JavaScript number, a double, cannot
        // represent exactly. IsNumericType still maps them to number.
        System.TypeCode typeCode = Type.GetTypeCode(type);

        switch (typeCode)
        {
            case TypeCode.Int64:
            case TypeCode.UInt64:
            case TypeCode.Decimal:
                return true;
        }
        return false;
    }

    private static bool IsNumericType(System.Type type)
    {
        // Enums report their underlying integer code here, so callers test IsEnum first. Char is
        // absent because it is mapped to string separately.
        System.TypeCode typeCode = Type.GetTypeCode(type);

        switch (typeCode)
        {
            case TypeCode.SByte:
            case TypeCode.Byte:
            case TypeCode.Int16:
            case TypeCode.UInt16:
            case TypeCode.Int32:
            case TypeCode.UInt32:
            case TypeCode.Int64:
            case TypeCode.UInt64:
            case TypeCode.Single:
            case TypeCode.Double:
            case TypeCode.Decimal:
                return true;
        }
        return false;
    }

    public static string ToCamelCase(string name, bool decapitalize)
    {
        // If an underscore sits past position 0 and every character before it is upper case, the
        // name is kept as it is. For example, "HTTP_Status" stays unchanged, or becomes
        // "hTTP_Status" when decapitalize is set. A digit before the underscore fails
        // char.IsUpper, so "A1_B" goes to the resolver.
        int pos = name.IndexOf('_');
        if (pos > 0)
        {
            bool allCaps = true;
            for (int i = 0; i < pos; i++)
            {
                allCaps = allCaps && char.IsUpper(name[i]);
            }

            if (allCaps)
            {
                if (decapitalize)
                    name = name.Substring(0, 1).ToLower() + name.Substring(1);
                return name;
            }
        }
        // Newtonsoft's resolver lowers the leading capital run, so "MyApi" becomes "myApi" and
        // "API" becomes "api".
        return CamelCaseResolver.GetResolvedPropertyName(name);
    }

    /// <summary>
    /// Converts the first letter of the given text to upper case.
    /// </summary>
    public static string ToPascalCase(string type)
    {
        // Null and empty strings are returned unchanged. "foo" becomes "Foo".
        if (!string.IsNullOrEmpty(type) && type.Length > 0)
            return type.Substring(0, 1).ToUpper() + type.Substring(1);
        return type;
    }

    public static string GetRelativeIncludePath(System.Type baseType, System.Type thisType, TypeScriptSettings rules)
    {
        // A type in the global namespace (as the program's own value types are) stands at the root.
        // find common parent of thisType and baseType Namespace
        var dir = (baseType.Namespace ?? string.Empty).Split(new string[]{"."}, StringSplitOptions.None).Select(a => new NamespaceNode(a)).ToArray();
        for (int i = 1; i < dir.Length; ++i)
        {
            dir[i].SetPrevious(dir[i - 1]);
            dir[i - 1].SetNext(dir[i]);
        }

        var rel = (thisType.Namespace ?? string.Empty).Split(new string[]{"."}, StringSplitOptions.None).Select(a => new NamespaceNode(a)).ToArray();
        for (int i = 1; i < rel.Length; ++i)
        {
            rel[i].SetPrevious(rel[i - 1]);
            rel[i - 1].SetNext(rel[i]);
        }

        int looplen =  Math.Min((dir.Length), (rel.Length));
        var commonBranch = 0;
        // MatchSegment records a match on the base-side node and points its remainder at the next
        // segment of thisType's namespace. Matching stops at the first differing segment, so the
        // matched nodes always form a prefix.
        for (; commonBranch < looplen; ++commonBranch)
        {
            if(!(dir[commonBranch].MatchSegment(rel[commonBranch])))
                break;
        }

        // Split always yields at least one segment, so Last never fails. If the last node is
        // matched, the whole base namespace is a prefix of thisType's.
        var d = dir.Last();

        var sb = new System.Text.StringBuilder();

        if (rel.Length == dir.Length && d.IsMatched())
        {
            sb.Append(".");
        }
        else if (d.IsMatched() && rel.Length > dir.Length)
        {
            // This is the case where baseType's namespace is a prefix. Base A.B with this A.B.C.D
            // gives "./c/d/", trimmed to "./c/d".
            sb.Append("./");
            NamespaceNode tempNode = d.GetRemainder();
            while(tempNode != null)
            {
                sb.Append(ToCamelCase(tempNode.GetName(), false) + "/");
                tempNode = tempNode.GetNext();
            }
        }
        else
        {
            // Walks up from the deepest base segment, adding "../" for each unmatched one. For
            // base A.B.C and this A.D, nodes C and B add "../../". A is matched, and unless
            // rules.StartsWithLibraryPath accepts "a/d", its remainder adds "d/", giving
            // "../../d".
            for (var i = dir.Length - 1; i >= 0; --i)
            {
                if (i > 0 && dir[i].IsMatched() != true)
                {
                    sb.Append("../");
                }
                else if (dir[i].IsMatched() && rules.StartsWithLibraryPath(dir[i].BuildPath(null)) != true)
                {
                    NamespaceNode tempNode = dir[i].GetRemainder();
                    while(tempNode != null)
                    {
                        sb.Append(ToCamelCase(tempNode.GetName(), false) + "/");
                        tempNode = tempNode.GetNext();
                    }
                    break;
                }
                else
                {
                    // Reached at index 0 when nothing matched. For base X.Y and this A.B, this
                    // gives "../" from Y, then "../a/b/", so the result is "../../a/b".
                    sb.Append("../");
                    foreach (var node in rel)
                    {
                        sb.Append(ToCamelCase(node.GetName(), false) + "/");
                    }
                }
            }
        }
        return GetShortenedPath(sb.ToString());
    }

    public static string GetAbsoluteIncludePath(System.Type type)
    {
        // A type in the global namespace stands at the root.
        // Segments are joined with "/" and each is camel-cased, so "My.Api" becomes "my/api".
        var segments = (type.Namespace ?? string.Empty).Split(new string[]{"."}, StringSplitOptions.None).Select(a => new NamespaceNode(a)).ToArray();
        var sb = new System.Text.StringBuilder();
        for (int i = 0; i < segments.Length; i++)
        {
            sb.Append(ToCamelCase(segments[i].GetName(), false));
            if (i < segments.Length - 1)
            {
                sb.Append('/');
            }
        }
        return GetShortenedPath(sb.ToString());
    }

    private static string GetShortenedPath(string path)
    {
        // Removes exactly one trailing "/" or "\", so "a//" becomes "a/". An empty path is
        // returned unchanged.
        string modifiedPath = path;
        if (modifiedPath.EndsWith("/") || modifiedPath.EndsWith("\\"))
        {
            modifiedPath = modifiedPath.Substring(0, path.Length - 1);
        }
        return modifiedPath;
    }

    public static string GetTypeScriptDefaultValue(System.Type type)
    {
        // Enums go first because IsNumericType would also accept them. Numbers give "0", bool
        // gives "false" and RPC_ID gives "''". Every other type, including DateTime, Guid and
        // other structs, falls through to "null".
        if (type.IsValueType)
        {
            if (type.IsEnum)
                return GetCsSharpEnumName(type);
            if (IsNumericType(type))
                return "0";
            if (type == typeof(bool))
                return "false";
            if (type == typeof(RPC_ID))
                return "''";
        }
        if (type.Name.ToLowerInvariant() == "byte[]")
            return "null";
        return "null";
    }

    /// <summary>
    /// An enum that defines the value 0 gets 0. Otherwise 0 is cast to the enum's TypeScript name.
    /// </summary>
    private static string GetCsSharpEnumName(System.Type enumType)
    {
        if (enumType.IsEnumDefined(0))
            return "0";
        string name = "(0 as ";
        // For an enum with no member equal to 0, the result has the form "(0 as E)", where E is
        // the enum model's TypeScript string.
        return name + GetTypeScriptType(enumType, TsTypeContext.Other).GetString() + ")";
    }

    /// <summary>
    /// One dot-separated namespace segment, linked both ways to its neighbours in its own chain.
    /// Only base-side nodes get matched and remainder set, and the remainder points into the other
    /// type's chain.
    /// </summary>
    private sealed class NamespaceNode
    {
        private readonly string name;
        private NamespaceNode previous;
        private NamespaceNode next;
        private bool matched;
        private NamespaceNode remainder;

        public NamespaceNode(string name)
        {
            this.name = name;
        }

        public string GetName()
        {
            return name;
        }

        public NamespaceNode GetPrevious()
        {
            return previous;
        }

        public void SetPrevious(NamespaceNode node)
        {
            previous = node;
        }

        public NamespaceNode GetNext()
        {
            return next;
        }

        public void SetNext(NamespaceNode node)
        {
            next = node;
        }

        public bool IsMatched()
        {
            return matched;
        }

        public void SetMatched(bool value)
        {
            matched = value;
        }

        public NamespaceNode GetRemainder()
        {
            return remainder;
        }

        public void SetRemainder(NamespaceNode node)
        {
            remainder = node;
        }

        public bool MatchSegment(NamespaceNode other)
        {
            // The comparison is case-sensitive. On a match, the remainder becomes other's next
            // segment, which is null when other is the last one.
            if (!GetName().Equals(other.GetName(), StringComparison.InvariantCulture))
            {
                return false;
            }
            SetRemainder(other.GetNext());
            SetMatched(true);
            return true;
        }

        public string BuildPath(StringBuilder builder)
        {
            if (builder == null)
            {
                builder = new StringBuilder();
            }
            builder.Append(ToCamelCase(GetName(), false));
            // Remainder is preferred over next, so from a matched node the path continues into the
            // other namespace, with each segment camel-cased. In the A.B.C and A.D example, A
            // builds "a/d".
            if (GetRemainder() != null)
            {
                builder.Append('/');
                GetRemainder().BuildPath(builder);
            }
            else if (GetNext() != null)
            {
                builder.Append('/');
                GetNext().BuildPath(builder);
            }
            return builder.ToString();
        }
    }
}
