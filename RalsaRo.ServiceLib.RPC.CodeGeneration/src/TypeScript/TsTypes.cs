/*
 * Models the TypeScript types that the RPC code generator emits. Each class gives its TypeScript
 * text through GetString and the names a generated file must import through GetImportStrings. The
 * keyword types return a fixed string and import nothing, while RpcId and named types import their
 * own name. TsNamedType turns a CLR type into one flat identifier: the declaring type's name, then
 * the type's name without its generic arity suffix, then a name for each generic argument, worked
 * out recursively through collections, nullable value types and unions.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalsaRo.ServiceLib.RPC.CodeGeneration.TypeScript
{
    public class TsNumberType : BaseTypeScriptType
    {
        public sealed override string GetString() => "number";
        public sealed override IReadOnlyList<string> GetImportStrings() => new List<string>();
    }


    public class TsStringType : BaseTypeScriptType
    {
        public sealed override string GetString() => "string";
        public sealed override IReadOnlyList<string> GetImportStrings() => new List<string>();
    }


    public class TsBooleanType : BaseTypeScriptType
    {
        public sealed override string GetString() => "boolean";
        public sealed override IReadOnlyList<string> GetImportStrings() => new List<string>();
    }


    public class TsVoidType : BaseTypeScriptType
    {
        public sealed override string GetString() => "void";
        public sealed override IReadOnlyList<string> GetImportStrings() => new List<string>();
    }


    public class TsNullType : BaseTypeScriptType
    {
        public sealed override string GetString() => "null";
        public sealed override IReadOnlyList<string> GetImportStrings() => new List<string>();
    }


    public class TsRpcIdType : BaseTypeScriptType
    {
        public sealed override string GetString() => "RpcId";
        /// <summary>
        /// Unlike the built-in keywords above, RpcId has to be imported, so its own name is its
        /// only import.
        /// </summary>
        public sealed override IReadOnlyList<string> GetImportStrings() => new List<string> { GetString() };
    }


    public class TsAnyType : BaseTypeScriptType
    {
        public sealed override string GetString() => "any";
        public sealed override IReadOnlyList<string> GetImportStrings() => new List<string>();
    }


    public class TsDateType : BaseTypeScriptType
    {
        public sealed override string GetString() => "Date";
        public sealed override IReadOnlyList<string> GetImportStrings() => new List<string>();
    }


    public class TsBlobType : BaseTypeScriptType
    {
        public sealed override string GetString() => "Blob";
        public sealed override IReadOnlyList<string> GetImportStrings() => new List<string>();
    }


    public class TsNamedType : BaseTypeScriptType
    {
        public readonly string ContainingTypeName;
        private readonly string TypeName;
        private readonly string TypeParameterNames;

        public TsNamedType(Type type)
        {
            TypeName = GetTypeName(type);
            ContainingTypeName = GetContainingTypeName(type);
            TypeParameterNames = GetTypeParameterNames(type);
        }


        /// <summary>
        /// Generic arguments are folded into the identifier rather than written as &lt;...&gt;, so
        /// a generic Page nested in Result gives "ResultPage" followed by one name per argument.
        /// </summary>
        public override string GetString() => ContainingTypeName + TypeName + TypeParameterNames;
        /// <summary>
        /// The import entry is the same composed name that GetString emits.
        /// </summary>
        public override IReadOnlyList<string> GetImportStrings() => new List<string> { GetString() };

        private static string GetContainingTypeName(Type type)
        {
            // Only the immediate declaring type is used, so a type nested two levels deep gets
            // only its direct parent's name.
            string containingTypeName = type.DeclaringType?.Name ?? "";   // containing type name or empty if none
            return TypeScriptUtilities.ToPascalCase(containingTypeName);
        }


        private static string GetTypeName(Type type)
        {
            string typeName = type.Name;
            if (type.IsGenericType)   // remove the generic type parameters such as `2 for Dictionary<K, V>
            {
                // For example, "Dictionary`2" has the backtick at index 10, so the Substring below
                // keeps "Dictionary".
                int parameterCountIndex = typeName.IndexOf('`');   // C#'s ` char is used for generic type parameter count in IL, e.g. Dictionary`2
                typeName = type.Name.Substring(startIndex: 0, length: parameterCountIndex);
            }
            return typeName;
        }


        private static string GetTypeParameterNames(Type type)
        {
            if (!type.IsGenericType) return "";
            IEnumerable<string> typeParameterNames = type.GetGenericArguments()
                .Select(GetTypeParameterName)
                .Select(TypeScriptUtilities.ToPascalCase);
            // Argument names are joined with no separator, so the order of GetGenericArguments
            // decides the result.
            string joinedNames = typeParameterNames.Aggregate("", (result, typeParameterName) => result + typeParameterName);
            return joinedNames;
        }


        private static string GetTypeParameterName(Type type)
        {
            // Any collection is named "List" plus its element's name, and nested collections
            // repeat the prefix, as in "ListList…".
            if (TypeScriptUtilities.IsCollection(type))
            {
                Type baseType = TypeScriptUtilities.GetCollectionBaseType(type);
                return "List" + GetTypeParameterName(baseType);
            }

            // Nullable value types get a "Nullable" prefix, so int? becomes "Nullable" plus the
            // name given for int.
            if (TypeScriptUtilities.IsNullableValueType(type))
            {
                Type baseType = Nullable.GetUnderlyingType(type);
                return "Nullable" + GetTypeParameterName(baseType);
            }

            // Any other type goes through the general mapping with context Other and is named from
            // the result.
            ITypeScriptType tsType = TypeScriptUtilities.GetTypeScriptType(type, TsTypeContext.Other);
            return GetTypeParameterName(tsType);
        }


        private static string GetTypeParameterName(ITypeScriptType tsType)
        {
            if (tsType is TsUnionType unionType)   // could be a nullable string
            {
                // The null member is dropped, so a nullable reference type gets no "Nullable"
                // prefix, unlike value types. First throws if every member is TsNullType.
                ITypeScriptType tsNonNullType = unionType.Types.First(t => !(t is TsNullType));
                return GetTypeParameterName(tsNonNullType);
            }

            if (tsType is TsNamedType tsNamedType)   // e.g. a nullable enum
            {
                // This uses the raw name and argument names without ContainingTypeName, so a
                // nested argument type loses its parent's prefix.
                return tsNamedType.TypeName + tsNamedType.TypeParameterNames;
            }

            // Keyword types are named from their TypeScript text, such as the Pascal-cased form of
            // "number".
            return TypeScriptUtilities.ToPascalCase(tsType.GetString());
        }
    }


    /// <summary>
    /// Enums render and import exactly like other named types; the subclass only lets callers tell
    /// them apart by type.
    /// </summary>
    public class TsEnumType : TsNamedType
    {
        public TsEnumType(Type type) : base(type) {}
    }


    // Helpers

    public interface ITypeScriptType : IEquatable<ITypeScriptType>
    {
        string GetString();
        IReadOnlyList<string> GetImportStrings();
    }


    /// <summary>
    /// Says where a mapped type is used; generic argument naming above always passes Other.
    /// </summary>
    public enum TsTypeContext
    {
        Parameter,
        ReturnType,
        Other
    }

}
