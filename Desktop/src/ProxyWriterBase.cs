/*
 * Builds a service contract description from a type by reflection and passes it to a subclass to
 * write. GenerateService takes the public constructors' parameters and the public instance
 * methods, walking up to but not including object. It gathers every type reachable through return,
 * parameter and member types into a set, and maps each return and parameter type to a
 * ValueDescriptor through ResolveTypeRef and ResolveTypeName. It then hands the name-sorted
 * operations to WriteServiceContract. Output goes either straight to the caller's stream through a
 * StreamWriter or into a ZipArchive held in memory. Finish must run last, because the zip is only
 * complete and copied out once the archive is disposed there.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.IO.Compression;
using System;
using System.Linq;
using System.Globalization;
using System.Runtime.Serialization;

internal abstract partial class ProxyWriterBase
{
    /// <summary>
    /// When false, CollectTypes stops at any type that is not a class, so structs, enums and void
    /// are not gathered; nothing in this class assigns it.
    /// </summary>
    protected bool allowValueTypes;
    /// <summary>
    /// Set only in text mode; it writes directly to the caller's stream.
    /// </summary>
    protected StreamWriter textWriter;
    /// <summary>
    /// Set only in zip mode; it writes into buffer and leaves it open so Finish can read the
    /// finished bytes back.
    /// </summary>
    protected ZipArchive zipArchive;
    /// <summary>
    /// Created in both modes; in zip mode it holds the archive bytes until Finish copies them to
    /// _stream.
    /// </summary>
    protected MemoryStream buffer;
    /// <summary>
    /// The destination stream; in zip mode it is written only by Finish.
    /// </summary>
    private Stream _stream;

    /// <summary>
    /// Receives the operations sorted by name, the caller-supplied parameters followed by the
    /// constructor parameters, and the namespaces collected while resolving types.
    /// </summary>
    protected abstract void WriteServiceContract(
        string operationName,
        IEnumerable<ClassModel> methods,
        List<PanelItem> parameters,
        HashSet<string> namespaces);

    public abstract void WriteTypeDefinition(Type type);

    public abstract void WriteTypeWithAliases(Type type, Dictionary<string, string> keyValues);

    public bool IsEnabled = true;
    /// <summary>
    /// Filled by ResolveTypeName with each enum type it resolves; it is never cleared here, so it
    /// keeps growing across GenerateService calls on the same instance.
    /// </summary>
    public HashSet<Type> EnumTypes = new HashSet<Type>();

    /// <summary>
    /// GenerateService overwrites this with its portNumber argument on each call.
    /// </summary>
    protected int indentLevel = 1;

    /// <summary>
    /// When ResolveTypeRef meets one of these types, it adds that type's namespace to the namespace
    /// set, and throws if the full name has no dot.
    /// </summary>
    protected List<Type> BuiltinTypes = new List<Type>
    {
        typeof(Float2),
        typeof(Vector2D),
        typeof(Vector34),
        typeof(Vector3),
        typeof(Vector4),
        typeof(Vector4D),
        typeof(Matrix4x4),
        typeof(DynamicType)
    };

    /// <summary>
    /// Creates a new instance of the <see cref="ProxyWriterBase"/> class.
    /// </summary>
    /// <param name="stream">
    /// The stream which the documentation will be written.
    /// </param>
    /// <param name="writeToZip">
    /// When true a zip file will be written to <paramref name="stream"/>.
    /// </param>
    public ProxyWriterBase(Stream stream, bool writeToZip)
    {
        // The stream is stored in both modes; only the zip mode defers writing to it.
        _stream = stream;
        buffer = new MemoryStream();

        if (writeToZip)
        {
            // leaveOpen is true so buffer stays readable after the archive is disposed in Finish.
            zipArchive = new ZipArchive(buffer, ZipArchiveMode.Create, true);
        }
        else
        {
            textWriter = new StreamWriter(stream);
        }
    }

    /// <summary>
    /// Called for each type name that has been resolved.
    /// </summary>
    /// <param name="nameSpaces">
    /// Collection of namespaces to be written as using statements.
    /// </param>
    /// <param name="nameSpace">
    /// The resolved name of the type.
    /// </param>
    /// <param name="type">
    /// The resolved type.
    /// </param>
    protected virtual void OnTypeNamed(
        HashSet<string> nameSpaces,
        string nameSpace,
        Type type,
        bool isEnum)
    {
    }

    /// <summary>
    /// Checks whether a property or field is marked with a MemberAttribute that is not hidden.
    /// </summary>
    /// <param name="member">
    /// The member to check.
    /// </param>
    /// <returns>
    /// True if the first MemberAttribute found is not hidden, false otherwise.
    /// </returns>
    protected virtual bool IsExcluded(MemberInfo member)
    {
        // Inherited attributes are included, and only the first MemberAttribute is looked at. No
        // attribute gives false from FirstOrDefault. One attribute with IsHidden false gives true,
        // and one with IsHidden true gives false.
        object[] attributes = member.GetCustomAttributes(typeof(MemberAttribute), true);
        if (attributes.Select(a => !((MemberAttribute)a).IsHidden).FirstOrDefault())
        { return true; }

        return false;
    }

    public virtual void Finish()
    {
        if (zipArchive != null)
        {
            // Disposing the archive writes its closing records into buffer; before this the zip
            // bytes are incomplete.
            zipArchive.Dispose();
            // The buffer's position is at the end after writing, so it is rewound; otherwise
            // CopyTo would copy nothing.
            buffer.Seek(0, SeekOrigin.Begin);
            buffer.CopyTo(_stream);
        }

        if (textWriter != null)
        {
            // The writer is flushed but not disposed here, so buffered text reaches the stream and
            // the writer itself stays open.
            textWriter.Flush();
        }
    }

    /// <summary>
    /// Checks if type if of type List
    /// </summary>
    /// <param name="type">
    /// The type
    /// </param>
    /// <returns>
    /// True in case the type is a List.
    /// </returns>
    internal static bool IsListType(Type type)
    {
        // Matches only a constructed List<T>; other IList implementations and classes derived from
        // List<T> return false.
        if (type != null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Checks if type is of type Array
    /// </summary>
    /// <param name="type">
    /// The type
    /// </param>
    /// <returns>
    /// True in case the type is an Array.
    /// </returns>
    protected static bool IsArrayType(Type type)
    {
        // GetElementType is non-null for arrays, and also for pointer and by-ref types, so those
        // count as arrays here too.
        if (type != null && type.GetElementType() != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Checks if type if of type Dictionary
    /// </summary>
    /// <param name="type">
    /// The type
    /// </param>
    /// <returns>
    /// True in case the type is a Dictionary.
    /// </returns>
    internal static bool IsDictionaryType(Type type)
    {
        // Matches only a constructed Dictionary<TKey, TValue>, not other IDictionary
        // implementations.
        if (type != null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Gets the underlying value type of dictionaries if nested
    /// </summary>
    /// <param name="type">
    /// The type
    /// </param>
    /// <returns>
    /// The type or the underlying generic type
    /// </returns>
    internal static Type GetDictionaryValueType(Type type)
    {
        // Recurses through nested dictionary values, so Dictionary<string, Dictionary<int, Foo>>
        // yields Foo; a non-dictionary is returned unchanged.
        if (IsDictionaryType(type))
        {
            // Return underlying value type
            return GetDictionaryValueType(type.GetGenericArguments()[1]);
        }
        else
        {
            return type;
        }
    }

    /// <summary>
    /// Lazily yields the types of public instance fields, then of public instance properties,
    /// skipping members for which IsExcluded returns true; the same type can be yielded more than
    /// once.
    /// </summary>
    protected IEnumerable<Type> GetMemberTypes(Type type)
    {
        foreach (FieldInfo member in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            if (IsExcluded(member))
            { continue; }

            yield return member.FieldType;
        }

        foreach (PropertyInfo member in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
        {
            if (IsExcluded(member))
            { continue; }
            {
                yield return member.PropertyType;
            }
        }
    }

    /// <summary>
    /// Adds to result the given type and every type reachable through its public members. It looks
    /// through Task, List, array and Dictionary wrappers rather than adding the wrappers
    /// themselves.
    /// </summary>
    protected void CollectTypes(HashSet<Type> result, Type type)
    {
        // The check uses the type as passed, before unwrapping, so a wrapper such as List<Foo> is
        // walked again on each visit even when Foo is already present.
        if (result.Contains(type))
        {
            return;
        }

        // Task<Foo> becomes Foo and a plain Task becomes void, which then stops at the class check
        // unless allowValueTypes is set.
        type = GetUnwrappedType(type);

        if (!allowValueTypes && !type.IsClass)
        {
            return;
        }

        if (type == typeof(string))
        {
            return;
        }

        if (type == typeof(System.Runtime.Serialization.ExtensionDataObject))
        {
            return;
        }

        // List<Foo> recurses into Foo only; the list type itself is never added.
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            CollectTypes(result, type.GetGenericArguments()[0]);
            return;
        }

        if (type.IsArray)
        {
            CollectTypes(result, type.GetElementType());
            return;
        }

        // Both the key and the value type of a dictionary are walked.
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
        {
            CollectTypes(result, type.GetGenericArguments()[0]);
            CollectTypes(result, type.GetGenericArguments()[1]);
            return;
        }

        // The type is added before its members are walked, so a type that refers to itself,
        // directly or through others, stops at the Contains check instead of recursing endlessly.
        result.Add(type);

        foreach (var memberType in GetMemberTypes(type))
        {
            // Primitive types can only get this far when allowValueTypes is true; their members
            // are not walked.
            if (!type.IsPrimitive)
            {
                CollectTypes(result, memberType);
            }
        }
    }

    /// <summary>
    /// Collects the public instance methods declared on the type, then recurses into base types.
    /// Derived types are visited first, so an override is met before the base declaration it
    /// replaces.
    /// </summary>
    protected void CollectMethods(Type type, List<MethodInfo> methods, HashSet<Type> typesNeeded)
    {
        foreach (MethodInfo methodInfo in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
        {
            // Skips property and event accessors and operator methods, which all carry the
            // special-name flag.
            if (methodInfo.IsSpecialName == true)
            { continue; }
            if (methodInfo.Name == "get_SSLFingerprintCertificates")
            { continue; }
            // An override met in a subclass is kept and its base declaration skipped.
            MethodInfo baseDefinition = methodInfo.GetBaseDefinition();
            // MethodInfo objects from different reflected types are not reference-equal, so the
            // base definition's metadata token and module identify the same declaration. A method
            // that hides rather than overrides has its own base definition and is kept as well.
            if (methods.Any(x => x.GetBaseDefinition().MetadataToken == baseDefinition.MetadataToken && x.GetBaseDefinition().Module == baseDefinition.Module))
            { continue; }

            // A method with a MemberAttribute contributes no types. Otherwise the return type and
            // each parameter type without its own MemberAttribute are gathered.
            if (methodInfo.GetCustomAttributes(typeof(MemberAttribute), true).Count() == 0)
            {
                CollectTypes(typesNeeded, methodInfo.ReturnType);
                foreach (ParameterInfo parameter in methodInfo.GetParameters())
                {
                    if (!parameter.GetCustomAttributes(typeof(MemberAttribute), true).Any())
                    {
                        CollectTypes(typesNeeded, parameter.ParameterType);
                    }
                }
            }

            // The method is listed whether or not its types were gathered.
            methods.Add(methodInfo);
        }

        // Recursion stops before object, so inherited methods such as ToString are never listed.
        if (type.BaseType != null && type.BaseType != typeof(object))
        {
            CollectMethods(type.BaseType, methods, typesNeeded);
        }
    }

    /// <summary>
    /// Maps a CLR type to a descriptor. Task wrappers are removed first, byte arrays and streams
    /// are treated as binary, and arrays and lists are reduced to their element type. The rest is
    /// delegated to ResolveTypeName.
    /// </summary>
    public ValueDescriptor ResolveTypeRef(Type type, HashSet<string> nameSpaces)
    {
        type = GetUnwrappedType(type);
        if (BuiltinTypes.Contains(type))
        {
            if (type.FullName.LastIndexOf('.') < 0)
            { throw new Exception($"Unable to convert Type {type.FullName} - does it have a Namespace?"); }
            // For a built-in type named A.B.Vector3, this adds A.B.
            nameSpaces.Add(type.FullName.Substring(0, type.FullName.LastIndexOf('.')));
        }
        // This runs after unwrapping, so Task<byte[]> is also reported as binary.
        if (type == typeof(byte[]) || type == typeof(System.IO.Stream))
        {
            return new ValueDescriptor(type, "string", ParamKind.Binary, false);
        }
        if (type == typeof(void))
        {
            return new ValueDescriptor(type, "void", ParamKind.None, false);
        }

        bool isArray = false;
        // The array is stripped before the list, so List<Foo>[] reduces to List<Foo> and then to
        // Foo; Foo[][] keeps Foo[] as the element type.
        if (IsArrayType(type))
        {
            type = type.GetElementType();
            isArray = true;
        }

        if (IsListType(type))
        {
            type = type.GetGenericArguments()[0];
            isArray = true;
        }

        // For Nullable<T> the friendly name ends in "?", which sets isNullable and is then trimmed
        // off along with spaces.
        var typeString = GetFriendlyTypeName(type, true, true);
        var isNullable = typeString.EndsWith("?");
        string identifier = typeString.Trim(new char[] { ' ', '?' });

        var outType = ResolveTypeName(identifier, type, nameSpaces);

        // Null comes back for ExtensionDataObject and for descriptors without text; callers then
        // get a null mapping.
        if (outType == null || outType.GetText() == null)
        {
            return null;
        }

        outType.IsNullable = isArray;
        outType.IsRequired = isNullable;
        // Tested on the type left after array and list stripping, so List<Dictionary<K, V>> is
        // also marked as a pair.
        outType.IsPair = IsDictionaryType(type);
        return outType;
    }

    /// <summary>
    /// Removes only one level of wrapping: Task&lt;List&lt;Foo&gt;&gt; gives List&lt;Foo&gt;, and a
    /// plain Task or ValueTask gives void.
    /// </summary>
    private static Type GetUnwrappedType(Type type)
    {
        if (type == typeof(System.Threading.Tasks.Task) || type == typeof(System.Threading.Tasks.ValueTask))
        {
            return typeof(void);
        }

        if (!type.IsGenericType)
        {
            return type;
        }

        var definition = type.GetGenericTypeDefinition();
        if (definition == typeof(System.Threading.Tasks.Task<>) || definition == typeof(System.Threading.Tasks.ValueTask<>))
        {
            return type.GetGenericArguments()[0];
        }

        return type;
    }

    public ValueDescriptor ResolveTypeName(string identifier, Type type, HashSet<string> nameSpaces)
    {
        string typeName = identifier;
        string lowerIdentifier = identifier.ToLower();

        // Each group compares the lower-cased name against several resolved aliases and returns
        // one canonical text with a fixed ParamKind. Groups are tried in order and the first match
        // wins; the comparison is case-insensitive because of ToLower.
        if (lowerIdentifier == StringResolver.GetString(1490406558)
            || lowerIdentifier == StringResolver.GetString(1490406586)
            || lowerIdentifier == StringResolver.GetString(1490406483)
            || lowerIdentifier == StringResolver.GetString(1490406435))
        {
            return new ValueDescriptor(type, StringResolver.GetString(1490406558), ParamKind.Number, false);
        }

        if (lowerIdentifier == StringResolver.GetString(1490406546)
            || lowerIdentifier == StringResolver.GetString(1490406448)
            || lowerIdentifier == StringResolver.GetString(1490408062))
        {
            return new ValueDescriptor(type, StringResolver.GetString(1490408062), ParamKind.Number, false);
        }

        if (lowerIdentifier == StringResolver.GetString(1490406477)
            || lowerIdentifier == StringResolver.GetString(1490406527))
        {
            return new ValueDescriptor(type, StringResolver.GetString(1490406477), ParamKind.Number, false);
        }

        if (lowerIdentifier == StringResolver.GetString(1490407305)
            || lowerIdentifier == StringResolver.GetString(1490407235)
            || lowerIdentifier == StringResolver.GetString(1490407277)
            || lowerIdentifier == StringResolver.GetString(1490407341))
        {
            return new ValueDescriptor(type, StringResolver.GetString(1490409651), ParamKind.DateTime, false);
        }

        if (lowerIdentifier == StringResolver.GetString(1490406464)
            || lowerIdentifier == StringResolver.GetString(1490406411))
        {
            return new ValueDescriptor(type, StringResolver.GetString(1490406464), ParamKind.String, false);
        }

        if (lowerIdentifier == StringResolver.GetString(1490407402)
            || lowerIdentifier == StringResolver.GetString(1490407352))
        {
            return new ValueDescriptor(type, StringResolver.GetString(1490407402), ParamKind.Bool, false);
        }

        if (lowerIdentifier == StringResolver.GetString(1490406566)
            || lowerIdentifier == StringResolver.GetString(1490407389)
            || lowerIdentifier == StringResolver.GetString(1490407294))
        {
            return new ValueDescriptor(type, StringResolver.GetString(1490407294), ParamKind.Int, false);
        }

        if (lowerIdentifier == StringResolver.GetString(1490406423)
            || lowerIdentifier == StringResolver.GetString(1490407423))
        {
            return new ValueDescriptor(type, StringResolver.GetString(1490407423), ParamKind.UInt, false);
        }

        if (lowerIdentifier == StringResolver.GetString(1490407284)
            || lowerIdentifier == StringResolver.GetString(1490407412))
        {
            return new ValueDescriptor(type, StringResolver.GetString(1490407170), ParamKind.Identifier, false);
        }

        // Returning null here makes ResolveTypeRef drop the type.
        if (type == typeof(System.Runtime.Serialization.ExtensionDataObject))
        {
            return null;
        }

        MemberKind knownType = MemberKind.Complex;
        string extraMetadata = null;
        string extraMetadata2 = null;
        // The type may be null. Then only the identifier text is used, and OnTypeNamed is called
        // with a null type.
        if (type != null)
        {
            // Only the exact IEnumerable<T> interface is marked as enumerable. Such types are not
            // reported to OnTypeNamed, because lists are added per method or property.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>))
            {
                knownType = MemberKind.Enumerable;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                var underlyingType = Nullable.GetUnderlyingType(type);
                // Nullable<Foo> resolves exactly as Foo does, using the underlying type's full
                // name as the identifier.
                return ResolveTypeName(underlyingType.FullName, underlyingType, nameSpaces);
            }

            identifier = GetTypeName(type);
            typeName = identifier;

            // For enum Color { Red, Green }, Description gets "ColorEnum" and Label gets
            // "Red,Green". The identifier becomes "string", while typeName keeps "ColorEnum".
            if (type.IsEnum)
            {
                knownType = MemberKind.Enum;
                extraMetadata = identifier;
                extraMetadata2 = string.Join(",", Enum.GetNames(type));
                EnumTypes.Add(type);
                if (nameSpaces != null)
                {
                    OnTypeNamed(nameSpaces, identifier, type, true);
                }
                identifier = "string";
            }
        }

        // Non-enum, non-enumerable types are reported with isEnum false. A null namespace set
        // suppresses both this call and the enum call above.
        if (type == null || !type.IsEnum)
        {
            //Enums are added on a per method or property basis
            if (knownType != MemberKind.Enumerable)
            {
                //Lists are added on a per method or property basis
                if (nameSpaces != null)
                {
                    OnTypeNamed(nameSpaces, identifier, type, false);
                }
            }
        }

        var map = new ValueDescriptor(type, typeName, identifier, knownType, false, type);
        if (knownType == MemberKind.Enum)
        {
            map.Description = extraMetadata;
            map.Label = extraMetadata2;
        }
        return map;
    }

    /// <summary>
    /// Builds the short name used for a type. Generic types use the full-name friendly form, arrays
    /// use the element's friendly name without an ArrayOf prefix, nested types are flattened, and
    /// enums get an Enum suffix.
    /// </summary>
    public string GetTypeName(Type type)
    {
        string identifier;
        if (type.IsGenericType)
        {
            identifier = GetFriendlyTypeName(type, true);
        }
        else if (IsArrayType(type))
        {
            identifier = GetFriendlyTypeName(type.GetElementType());
        }
        else
        {
            identifier = GetFriendlyTypeName(type);
        }

        if (type.IsNested)
        {
            // For N.Outer+Inner this gives OuterInner. If Outer carries DataClassAttribute, its
            // name is then removed, leaving Inner. Replace removes every occurrence of the name,
            // not only the prefix.
            string[] parts = type.FullName.Split(new char[] { '.' });
            identifier = parts[parts.Length - 1].Replace("+", string.Empty);
            List<Type> ListOfAllDeclaringType = new List<Type>();
            GetDeclaringTypes(type, ListOfAllDeclaringType);
            var NestedClasses = ListOfAllDeclaringType.Where(x => x.GetCustomAttributes(true).Count(a => a is DataClassAttribute) > 0);
            foreach (Type nestedClass in NestedClasses)
            {
                identifier = identifier.Replace(nestedClass.Name, string.Empty);
            }
        }
        // Color becomes ColorEnum, while StatusEnum is left as is.
        if (type.IsEnum && !identifier.EndsWith("Enum"))
        {
            identifier += "Enum";
        }
        return identifier;
    }

    /// <summary>
    /// Returns the alias mapped to the type's GetTypeName result, or that result itself when the
    /// map is null or has no entry.
    /// </summary>
    public string GetAliasedTypeName(Type type, Dictionary<string, string> keyValues)
    {
        string found = GetTypeName(type);
        if (keyValues != null)
        {
            if (keyValues.ContainsKey(found))
            {
                found = keyValues[found];
            }

        }
        return found;
    }

    /// <summary>
    /// Appends the declaring types from the innermost outward, stopping at the top-level type.
    /// </summary>
    private void GetDeclaringTypes(Type type, List<Type> ListOfAllDeclaringType)
    {
        if (type.DeclaringType == null)
        {
            return;
        }

        ListOfAllDeclaringType.Add(type.DeclaringType);
        GetDeclaringTypes(type.DeclaringType, ListOfAllDeclaringType);
    }

    /// <summary>
    /// Turns a type into a compact name. Resolved aliases map to canonical texts, Nullable&lt;T&gt;
    /// becomes T's name, optionally with a "?" suffix, and other generics concatenate their
    /// arguments. Arrays get an ArrayOf prefix.
    /// </summary>
    public static string GetFriendlyTypeName(Type type, bool useFullName = false, bool allowNoneNullableTypes = false)
    {
        string typeString = useFullName ? type.FullName : type.Name;
        string lowerTypeString = typeString.ToLower();

        if (lowerTypeString == StringResolver.GetString(1490406558)
            || lowerTypeString == StringResolver.GetString(1490406586)
            || lowerTypeString == StringResolver.GetString(1490406483)
            || lowerTypeString == StringResolver.GetString(1490406435))
        {
            return StringResolver.GetString(1490406558);
        }

        if (lowerTypeString == StringResolver.GetString(1490406546)
            || lowerTypeString == StringResolver.GetString(1490406448)
            || lowerTypeString == StringResolver.GetString(1490408062))
        {
            return StringResolver.GetString(1490408062);
        }

        if (lowerTypeString == StringResolver.GetString(1490406477)
            || lowerTypeString == StringResolver.GetString(1490406527))
        {
            return StringResolver.GetString(1490406477);
        }

        if (lowerTypeString == StringResolver.GetString(1490407235)
            || lowerTypeString == StringResolver.GetString(1490407277))
        {
            return StringResolver.GetString(1490409651);
        }

        if (lowerTypeString == StringResolver.GetString(1490406464)
            || lowerTypeString == StringResolver.GetString(1490406411))
        {
            return StringResolver.GetString(1490406464);
        }

        if (lowerTypeString == StringResolver.GetString(1490407402)
            || lowerTypeString == StringResolver.GetString(1490407352))
        {
            return StringResolver.GetString(1490407402);
        }

        if (lowerTypeString == StringResolver.GetString(1490406566)
            || lowerTypeString == StringResolver.GetString(1490407389)
            || lowerTypeString == StringResolver.GetString(1490407294))
        {
            return StringResolver.GetString(1490407294);
        }

        if (lowerTypeString == StringResolver.GetString(1490406423)
            || lowerTypeString == StringResolver.GetString(1490407423))
        {
            return StringResolver.GetString(1490407423);
        }

        if (type.IsGenericType)
        {
            if (type.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                // The recursive call does not pass allowNoneNullableTypes, so at most one "?" is
                // appended.
                typeString = GetFriendlyTypeName(Nullable.GetUnderlyingType(type), useFullName);

                if (allowNoneNullableTypes)
                {
                    typeString += "?";
                }
            }
            else
            {
                //Clears off `1 part of  type.
                typeString = typeString.Substring(0, typeString.IndexOf('`'));
                //Clears off Namespace part of type.
                typeString = typeString.Substring(typeString.LastIndexOf('.') + 1);

                foreach (Type argType in type.GetGenericArguments())
                {
                    string g = GetFriendlyTypeName(argType);
                    typeString += g.Substring(0, 1).ToUpper() + g.Substring(1);
                }
            }
        }
        //to support array of types ex. ConflictedObjectStatus[]
        else if (IsArrayType(type))
        {
            // Foo[] becomes ArrayOfFoo; a jagged Foo[][] becomes ArrayOfArrayOfFoo.
            typeString = "ArrayOf" + GetFriendlyTypeName(type.GetElementType(), useFullName);
        }


        return typeString;
    }


    /// <summary>
    /// Same lookup as GetAliasedTypeName, applied to a raw key; an absent map or key returns the
    /// key itself.
    /// </summary>
    private string GetKeyValue(string key, Dictionary<string, string> keyValues)
    {
        if (keyValues != null)
        {
            if (keyValues.ContainsKey(key))
            {
                return keyValues[key];
            }
        }
        return key;
    }

    /// <summary>
    /// Gathers parameters, operations and needed types for one service type, then calls
    /// WriteServiceContract. typesNeeded is created fresh on each call, but EnumTypes and
    /// indentLevel are instance state that persists between calls.
    /// </summary>
    public void GenerateService(
        string interfaceName,
        IEnumerable<ClassModel> methods,
        IEnumerable<PanelItem> parameters,
        Type type,
        bool isApiFacade,
        out HashSet<Type> typesNeeded,
        int portNumber,
        Func<ParameterInfo, bool> parameterFilter)
    {
        if (parameterFilter == null)
        {
            // A null filter keeps every constructor parameter.
            parameterFilter = p => true;
        }
        indentLevel = portNumber;

        // Caller-supplied parameters come first, and constructor parameters are appended after
        // them in order.
        List<PanelItem> extraParameters = new List<PanelItem>();

        if (parameters != null)
        {
            extraParameters.AddRange(parameters);
        }
        HashSet<string> namespaces = new HashSet<string>();
        typesNeeded = new HashSet<Type>();

        // Every public constructor contributes its filtered parameters, so overloaded constructors
        // can add the same parameter name more than once.
        foreach (ConstructorInfo constructor in type.GetConstructors())
        {
            if (!constructor.IsPublic)
            {
                continue;
            }

            foreach (var parameter in constructor.GetParameters().Where(parameterFilter))
            {
                Type parameterType = parameter.ParameterType;
                string parameterName = parameter.Name;
                var parameterMapping = ResolveTypeRef(parameterType, namespaces);

                extraParameters.Add(new PanelItem
                {
                    Title = parameterName,
                    Category = parameterMapping
                });

                CollectTypes(typesNeeded, parameter.ParameterType);
            }
        }

        List<MethodInfo> serviceMethods = new List<MethodInfo>();
        CollectMethods(type, serviceMethods, typesNeeded);
        foreach (Type t in typesNeeded.ToList())
        {
            CollectTypes(typesNeeded, t);
        }

        List<ClassModel> operations = new List<ClassModel>();
        if (methods != null)
        {
            operations.AddRange(methods);
        }

        foreach (MethodInfo method in serviceMethods)
        {
            // For a method with a MemberAttribute, parameters are not listed and its return type
            // is resolved without a namespace set, so no OnTypeNamed call is made for it.
            bool ignoreParameters = method.GetCustomAttributes(typeof(MemberAttribute), true).Count() > 0;

            ValueDescriptor mapping;
            {
                Type methodType = method.ReturnType;
                mapping = ResolveTypeRef(methodType, ignoreParameters ? null : namespaces);
            }

            // Each flag comes from an attribute on the method. ReturnDescription is the Name of
            // the first MemberAttribute, or null when there is none.
            ClassModel operation = new ClassModel
            {
                IsAction = (method.GetCustomAttribute<MessageContractAttribute>(true) != null),
                Name = method.Name,
                Parameters = new List<PanelItem>(),
                Mapping = mapping,
                Nillable = method.GetCustomAttributes(typeof(AllowNullable), true).Count() > 0,
                ReturnDescription = method.GetCustomAttributes(typeof(MemberAttribute), true).Select(a => ((MemberAttribute)a).Name).FirstOrDefault(),
                HandlerOnly = method.CustomAttributes.Any(x => x.AttributeType == typeof(WebMethodHandler)),
                IsApiFacade = isApiFacade
            };
            operations.Add(operation);

            if (!ignoreParameters)
            {
                List<PanelItem> parameterList = operation.Parameters;
                // A default value is kept as Payload with IsPinned set; FormatDefaultValue later
                // renders it. A parameter whose default is null has a null Payload and so renders
                // as "()".
                foreach (ParameterInfo parameter in method.GetParameters())
                {
                    var parameterMapping = ResolveTypeRef(parameter.ParameterType, namespaces);

                    parameterList.Add(new PanelItem
                    {
                        Title = parameter.Name,
                        Category = parameterMapping,
                        Subtitle = parameter.GetCustomAttributes(typeof(MemberAttribute), true).Select(a => ((MemberAttribute)a).Name).FirstOrDefault(),
                        IsPinned = parameter.HasDefaultValue,
                        Payload = parameter.DefaultValue
                    });
                }
            }
        }

        // Caller-supplied and reflected operations are sorted together with the default string
        // comparer. OrderBy is stable, so overloads sharing a name keep their collection order.
        operations = operations.OrderBy(o => o.Name).ToList();
        WriteServiceContract(interfaceName, operations, extraParameters, namespaces);
    }

    /// <summary>
    /// Renders a parameter default. Null gives "()", the string abc gives ("abc") in quotes, and
    /// the char x gives ('x'). 1.5f gives 1.5 in invariant form without parentheses, true gives
    /// true, and other values use ToString, so 5 gives 5.
    /// </summary>
    internal static string FormatDefaultValue(PanelItem param)
    {
        // There are no default values
        if (param.Payload == null)
        {
            return "()";
        }

        Type type = param.Payload.GetType();
        if (type == typeof(string))
        {
            return string.Format("(\"{0}\")", param.Payload);
        }

        if (type == typeof(char))
        {
            return string.Format("('{0}')", param.Payload);
        }

        if (type == typeof(float))
        {
            return Convert.ToString((float)param.Payload, CultureInfo.InvariantCulture);
        }

        if (type == typeof(double))
        {
            return Convert.ToString((double)param.Payload, CultureInfo.InvariantCulture);
        }

        if (type == typeof(bool))
        {
            return (bool)param.Payload ? "true" : "false";
        }

        return param.Payload.ToString();
    }

    /// <summary>
    /// IsHidden is read by IsExcluded, and Name supplies ReturnDescription and parameter Subtitle
    /// in GenerateService.
    /// </summary>
    public sealed class MemberAttribute : Attribute
    {
        public bool IsHidden;
        public string Name = string.Empty;
        public string Label = string.Empty;
    }
}
