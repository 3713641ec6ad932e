/*
 * Turns a list of reflected .NET types into TypeScript source text: an interface and a metadata
 * constant for each data type, an optional controller stub for each, and an enum declaration for
 * each enum. Generate splits the input into enums and data types. BuildDataType then walks each
 * data type recursively, registering it and every reachable member, generic-argument,
 * collection-item and enum type in dictionaries keyed by full name, with EnumerateMembers
 * supplying the reflected fields and properties. BuildAllExportedClasses and BuildAllExportedEnums
 * render those registrations into TextTriple entries of name, code and namespace path. The setters
 * are read during rendering, so they must be called before Generate, which stores the replacement
 * rules itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
/// <summary>
/// Generate builds fresh lookup dictionaries on every call, so registrations never carry over
/// between calls; only the replacement rules stored by SetOptions stay behind.
/// </summary>
internal sealed class TypeScriptGenerator
{
    /// <summary>
    /// A null filter renders every type; otherwise only types whose GetTypeName starts with this
    /// text, compared case-insensitively, are rendered.
    /// </summary>
    private string _namespaceFilter;
    private bool _emitWrappers;
    private ReplacementRules _options;
    /// <summary>
    /// Goes in front of interface names when _usePrefix is true; since it starts empty and is
    /// readonly, the interface name is "I" plus the label.
    /// </summary>
    private readonly string _prefix = string.Empty;
    private bool _usePrefix = true;
    private bool _emitImports = true;
    private string _baseTypeKeyword = "";
    public TypeScriptGenerator()
    {
    }
    /// <summary>
    /// Member types that are one of these, or that contain one at any depth of generic arguments,
    /// make BuildAllExportedClasses put a skip banner above the interface.
    /// Nullable&lt;DynamicType&gt; compiling means DynamicType is a value type.
    /// </summary>
    private static HashSet<Type> _nullableWrapperTypes = new HashSet<Type> { typeof(DynamicType), typeof(Nullable<DynamicType>) };
    public string GetNamespaceFilter() { var t = this; return t._namespaceFilter; }
    public void SetNamespaceFilter(string value) { _namespaceFilter = value; }
    public bool GetUsePrefix() { var t = this; return t._usePrefix; }
    public void SetUsePrefix(bool value) { _usePrefix = value; }
    public bool GetEmitImports() { var t = this; return t._emitImports; }
    public void SetEmitImports(bool value) { _emitImports = value; }
    public bool GetEmitWrappers() { var t = this; return t._emitWrappers; }
    public void SetEmitWrappers(bool value) { _emitWrappers = value; }
    public string GetBaseTypeKeyword() { var t = this; return t._baseTypeKeyword; }
    public void SetBaseTypeKeyword(string value) { _baseTypeKeyword = value; }
    public ReplacementRules GetOptions() { var t = this; return t._options; }
    /// <summary>
    /// Private because only Generate sets it. Until Generate runs, GetOptions returns null, and the
    /// import code would fail on that null.
    /// </summary>
    private void SetOptions(ReplacementRules value) { _options = value; }
    /// <summary>
    /// Enums are registered before data types so that BuildDataType finds them in buildEnumTypes,
    /// but BuildDataType also adds enums it meets on members. Class output comes first and enum
    /// output is appended to it.
    /// </summary>
    public GenerationResult Generate(ReplacementRules h, List<Type> types, Dictionary<string, string> enumTranslation)
    {
        SetOptions(h);
        var buildEnumTypes = new Dictionary<string, StaticMemberDescriptor>();
        var buildDataTypes = new Dictionary<string, TypeInfoAdapter>();
        // Build a list of all data definitions
        var enumsTypes = new List<Type>(types.Where(x => x.IsEnum));
        var dataTypes = new List<Type>(types.Where(x => !x.IsEnum));
        foreach (var T in enumsTypes)
        {
            // BuildEnumType returns a cached entry for an enum it has already seen, so duplicates
            // in the input list are harmless.
            BuildEnumType(T, buildEnumTypes);
        }
        // Create data definitions for all passed in types
        foreach (var T in dataTypes)
        {
            // The return value is ignored here; every type worth rendering is placed in
            // buildDataTypes as a side effect, including types reached only through members.
            BuildDataType(T, buildDataTypes, buildEnumTypes, enumTranslation);
        }
        var classData = BuildAllExportedClasses(buildDataTypes.Values.ToList());
        {
            // Enum declarations are added through uxs() to the class result, so one
            // GenerationResult carries both kinds of output.
            var enumData = BuildAllExportedEnums(buildEnumTypes.Values.ToList());
            classData.uxs().AddRange(enumData);
            return classData;
        }
    }
    /// <summary>
    /// Returns the registered adapter for T, or null when the type is skipped: streams, types with
    /// no FullName (for example generic parameters), System.Private types, abstract types and
    /// DynamicType. A dictionary type is replaced by its value type before anything else, so a
    /// Dictionary&lt;string, Order&gt; resolves to Order.
    /// </summary>
    private TypeInfoAdapter BuildDataType(Type T, IDictionary<string, TypeInfoAdapter> processedData, IDictionary<string, StaticMemberDescriptor> processedEnums, IDictionary<string, string> enumTranslation)
    {
        var realType = T;
        if (ProxyWriterBase.IsDictionaryType(realType))
        {
            realType = ProxyWriterBase.GetDictionaryValueType(realType);
        }
        if (realType == typeof(Stream))
        {
            return null; // Don't export stream
        }
        if (realType.FullName == null)
        {
            return null; // Cant process this
        }
        // The first lookup uses the name before collection unwrapping; the item type's name, which
        // registration below uses, is looked up again after unwrapping.
        if (processedData.ContainsKey(realType.FullName))
        {
            return processedData[realType.FullName];
        }
        // This check and the abstract check below run on the type as it is before collection
        // unwrapping, so a collection of abstract items still passes them.
        if (realType.FullName.StartsWith("System.Private."))
        {
            return null; // Skip type
        }
        if (realType.IsAbstract)
        {
            return null; // Skip abstract
        }
        if (JsonConverterFactory.IsCollectionType(realType))
        {
            realType = JsonConverterFactory.GetItemType(realType);
        }
        if (processedData.ContainsKey(realType.FullName))
        {
            return processedData[realType.FullName];
        }
        if (realType == typeof(DynamicType))
        {
            return null;
        }
        // The member list is materialized once because EnumerateMembers is a lazy iterator that
        // would redo the reflection on every enumeration.
        var rawFields = new List<MemberDescriptor>(EnumerateMembers(realType));
        var fieldDedupMap = new Dictionary<string, MemberDescriptor>();
        // The first member seen for each phz key wins. Fields come before properties, and members
        // from the base-type recursion come last.
        foreach (var field in rawFields)
        {
            if (!fieldDedupMap.ContainsKey(field.phz))
            {
                fieldDedupMap[field.phz] = field;
            }
        }
        // The adapter receives this list while it is still empty; it is only filled by the
        // sub-type and enum loops further down.
        var superClassDefinitions = new List<TypeReference>();
        var fields = SortMembers(fieldDedupMap.Values).ToArray();
        var processedType = new TypeInfoAdapter(realType, fields, superClassDefinitions);
        // Build all generic argument types
        if (processedType.IsFlagged())
        {
            foreach (var parent in JsonConverterFactory.GetGenericArgumentsOrNull(realType))
            {
                BuildDataType(parent, processedData, processedEnums, enumTranslation);
            }
        }
        // The type is registered before its member types are walked. A type with a member of its
        // own type then finds itself through the lookups at the top instead of recursing forever.
        if (!processedData.ContainsKey(realType.FullName))
        {
            processedData.Add(realType.FullName, processedType);
        }
        // Class-typed members always pass. A non-class member passes only if it is a plain value
        // type, if pil() holds, or if its type is a collection.
        var subTypes = rawFields.Where(field =>
        {
            if (field.phy.IsClass)
            {
                return true;
            }
            if (JsonConverterFactory.IsPlainValueType(field.phy))
            {
                return true;
            }
            if (!field.pil())
            {
                return JsonConverterFactory.IsCollectionType(field.phy);
            }
            return true;
        });
        foreach (var subType in subTypes)
        {
            Type subTypeToSerialize;
            // Each passing member is reduced to the type that should be described: T from
            // Nullable<T>, the item type when pij() holds, otherwise the member type itself. A
            // null result (skipped type) adds no reference.
            if (subType.pil()) // Nullable<T>. Serialize T
            {
                subTypeToSerialize = System.Nullable.GetUnderlyingType(subType.phy);
            }
            else if(subType.pij()) // Wrapped type. Serialize T
            {
                var unwrappedType = JsonConverterFactory.GetItemType(subType.phy);
                subTypeToSerialize = unwrappedType;
            }
            else // normal type
            {
                subTypeToSerialize = subType.phy;
            }

            var subTypeProcessedTye = BuildDataType(subTypeToSerialize, processedData, processedEnums, enumTranslation);
            if (subTypeProcessedTye != null)
            {
                superClassDefinitions.Add(new TypeReference(subTypeProcessedTye));
            }
        }
        // Only direct enum members and members for which pik() holds are picked up here; enums
        // nested inside collections are not reached by this filter.
        var enumTypes = rawFields.Where(x => x.phy.IsEnum || x.pik());
        // Build enums types
        foreach (var enumType in enumTypes)
        {
            // Nullable enums are combined with base enums to reduce redundancy
            if (enumType.pik())
            {
                // For pik() members the first generic argument is taken as the enum, so
                // Nullable<Status> registers Status itself and shares one entry with plain Status
                // members.
                var enumFieldType = BuildEnumType(enumType.phy.GenericTypeArguments[0], processedEnums);
                if (enumFieldType != null)
                {
                    superClassDefinitions.Add(new TypeReference(enumFieldType));
                }
                continue;
            }
            var fieldType = BuildEnumType(enumType.phy, processedEnums);
            if (fieldType != null)
            {
                superClassDefinitions.Add(new TypeReference(fieldType));
            }
        }
        return processedType;
    }
    // Id fields first, then the rest by name
    private static System.Linq.IOrderedEnumerable<MemberDescriptor> SortMembers(IEnumerable<MemberDescriptor> fields)
    {
        return fields.OrderByDescending(x => x.phz.ToLower() == "id").ThenByDescending(x => x.phz.ToLower().EndsWith("id")).ThenBy(x => StringExtensions.Canonicalize(x.phz.ToLower()), StringComparer.InvariantCultureIgnoreCase);
    }
    /// <summary>
    /// Returns the cached descriptor by FullName or builds one from the enum's public static
    /// members, which are its named values.
    /// </summary>
    private static StaticMemberDescriptor BuildEnumType(Type builder, IDictionary<string, StaticMemberDescriptor> processedEnums)
    {
        if (processedEnums.ContainsKey(builder.FullName))
        {
            return processedEnums[builder.FullName];
        }
        // Convert.ToInt32 throws OverflowException for a value outside the int range, such as a
        // uint-based enum member above int.MaxValue, so such enums stop generation.
        var values = builder.GetMembers(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public).Select(x => new LabeledValue(x.Name, Convert.ToInt32(Enum.Parse(builder, x.Name)))).ToArray();
        var code = new StaticMemberDescriptor(builder, values);
        processedEnums.Add(builder.FullName, code);
        return code;
    }
    /// <summary>
    /// Yields public instance fields, then public instance properties. A member is skipped when it
    /// carries a MemberAttribute whose IsHidden is false, when it is NonSerialized, when it has the
    /// ExtensionDataObject type, or when it has a SwizzleAttribute.
    /// </summary>
    protected IEnumerable<MemberDescriptor> EnumerateMembers(Type a)
    {
        var type = a;
        var fields = type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
        for (var i = 0; i < fields.Length; i++)
        {
            var field = fields[i];
            var customAttributes = field.GetCustomAttributes(typeof(ProxyWriterBase.MemberAttribute), true);
            // FirstOrDefault on an empty selection gives false, so members without a
            // MemberAttribute are not skipped by this test.
            var exportMeAttribute = customAttributes.Select(x => !((ProxyWriterBase.MemberAttribute)x).IsHidden).FirstOrDefault();
            if (exportMeAttribute || CollectionHelpers.HasElements(field.GetCustomAttributes(typeof(NonSerializedAttribute), true)) || field.FieldType == typeof(System.Runtime.Serialization.ExtensionDataObject) || HasSwizzleAttribute(field))
            {
                continue;
            }
            var jsonPropertyAttributes = field.GetCustomAttributes(typeof(Newtonsoft.Json.JsonPropertyAttribute), true);
            
            // True only when the first JsonPropertyAttribute sets NullValueHandling.Ignore;
            // members without the attribute get false.
            var nonOptional = jsonPropertyAttributes.Select(x => ((Newtonsoft.Json.JsonPropertyAttribute)x).NullValueHandling == Newtonsoft.Json.NullValueHandling.Ignore).FirstOrDefault();
            var stageExport = field.GetCustomAttributes(typeof(ProxyWriterBase.MemberAttribute), true);
            // Members whose MemberAttribute has IsHidden true are still emitted, and the
            // attribute's Name is passed as an extra fourth argument.
            if (stageExport.Select(x => ((ProxyWriterBase.MemberAttribute)x).IsHidden).FirstOrDefault())
            {
                yield return new MemberDescriptor(field.Name, field.FieldType, nonOptional, stageExport.Select(x => ((ProxyWriterBase.MemberAttribute)x).Name).FirstOrDefault());
            }
            else
            {
                yield return new MemberDescriptor(field.Name, field.FieldType, nonOptional);
            }
        }
        var properties = type.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
        for (var i = 0; i < properties.Length; i++)
        {
            var property = properties[i];
            var customAttributes = property.GetCustomAttributes(typeof(ProxyWriterBase.MemberAttribute), true);
            var exportMeAttribute = customAttributes.Select(x => !((ProxyWriterBase.MemberAttribute)x).IsHidden).FirstOrDefault();
            if (exportMeAttribute || CollectionHelpers.HasElements(property.GetCustomAttributes(typeof(NonSerializedAttribute), true)) || property.PropertyType == typeof(System.Runtime.Serialization.ExtensionDataObject) || HasSwizzleAttribute(property))
            {
                continue;
            }
            var jsonPropertyAttributes = property.GetCustomAttributes(typeof(Newtonsoft.Json.JsonPropertyAttribute), true);
            var nonOptional = jsonPropertyAttributes.Select(x => ((Newtonsoft.Json.JsonPropertyAttribute)x).NullValueHandling == Newtonsoft.Json.NullValueHandling.Ignore).FirstOrDefault();
            var stageExport = property.GetCustomAttributes(typeof(ProxyWriterBase.MemberAttribute), true);
            if (stageExport.Select(x => ((ProxyWriterBase.MemberAttribute)x).IsHidden).FirstOrDefault())
            {
                yield return new MemberDescriptor(property.Name, property.PropertyType, nonOptional, stageExport.Select(x => ((ProxyWriterBase.MemberAttribute)x).Name).FirstOrDefault());
            }
            else
            {
                yield return new MemberDescriptor(property.Name, property.PropertyType, nonOptional);
            }
        }
        // Base types are walked only when their namespace starts with "System". GetFields and
        // GetProperties without DeclaredOnly already return inherited public members, so this can
        // yield members twice; the phz dedup in BuildDataType keeps the first copy.
        if (type.BaseType != null && type.BaseType.Namespace != null && type.BaseType.Namespace.StartsWith("System"))
        {
            foreach (var member in EnumerateMembers(type.BaseType))
            {
                yield return member;
            }
        }
    }
    private static bool HasSwizzleAttribute(System.Reflection.MemberInfo field)
    {
        // GetCustomAttribute throws AmbiguousMatchException if the member carries more than one
        // SwizzleAttribute.
        if (System.Reflection.CustomAttributeExtensions.GetCustomAttribute(field, typeof(SwizzleAttribute)) != null)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Renders each non-enum adapter that passes the namespace filter as imports, an exported
    /// interface and an exported metadata constant. When wrappers are enabled, a second pass adds a
    /// controller stub per type, so one type can produce two entries with the same label.
    /// </summary>
    private GenerationResult BuildAllExportedClasses(List<TypeInfoAdapter> allFields)
    {
        System.Text.StringBuilder classBuilder = null;
        TypeInfoAdapter processedField = default;
        var outputTypes = new List<TextTriple>();
        var extraTypes = new List<TextTriple>();
        var exportKeyword = "export";
        foreach (var field in allFields)
        {
            processedField = field;
            if (processedField.GetTargetType().IsEnum)
            {
                continue; // Skip enums
            }
            if (GetNamespaceFilter() == null || processedField.GetTypeName().StartsWith(GetNamespaceFilter(), StringComparison.InvariantCultureIgnoreCase))
            {
                classBuilder = new StringBuilder();
                // The interface is still written after this banner; the banner only marks types
                // whose members are or contain DynamicType.
                if (processedField.Members.Any(x => IsGenericWrapper(x.phy)))
                {
                    classBuilder.AppendLine("/* !!! THIS TYPE IS SKIPPED. USING DEFAULT TYPING DUE TO INHERITED PROPERTIES !!! */");
                    classBuilder.AppendLine();
                }
                if (GetEmitImports() && CollectionHelpers.HasElements(processedField.Entries))
                {
                    // Imports are keyed by gyx(). The first reference with a given key decides
                    // whether that key is imported; later references with the same key are skipped
                    // even if they point elsewhere.
                    var allAddedNamespaces = new HashSet<string>();
                    var namespaceList = new List<string>();
                    foreach (var supperClassRef in processedField.Entries)
                    {
                        var fieldNamespaceFull = supperClassRef.gyx();
                        if (allAddedNamespaces.Contains(fieldNamespaceFull))
                        {
                            continue;
                        }
                        allAddedNamespaces.Add(fieldNamespaceFull);
                        // A reference back to the type being rendered needs no import of itself.
                        if (processedField.GetTargetType() == supperClassRef.gyz().GetTargetType())
                        {
                            continue;
                        }
                        if (!GetEmitWrappers() && processedField.GetLabel().Equals(supperClassRef))
                        {
                            continue;
                        }
                        // The import path is the relative namespace between the two types, a dot,
                        // and the resolved name. If the replacement rules contain any key found in
                        // that path, "__" is put in front before the replacements are applied.
                        var relativeRef = JsonConverterFactory.GetRelativeNamespace(processedField.GetTargetType(), supperClassRef.gyz().GetTargetType(), GetOptions()) + "." + JsonConverterFactory.ResolvePropertyName(fieldNamespaceFull, false);
                        if (GetOptions().ContainsAnyKeyIn(relativeRef))
                        {
                            relativeRef = "__" + relativeRef;
                        }
                        namespaceList.Add($"import {'{'}{fieldNamespaceFull}{'}'} from '{GetOptions().ApplyReplacements(relativeRef)}'");
                    }
                    // Lines are sorted so the import order does not depend on the order of
                    // members.
                    foreach (var defLine in namespaceList.OrderBy(x => x))
                    {
                        classBuilder.AppendLine(defLine);
                    }
                    classBuilder.AppendLine();
                }
                var typeScriptTypeName = (GetUsePrefix() ? _prefix : string.Empty) + processedField.GetLabel();
                // For label Order this writes "export interface IOrder {".
                classBuilder.AppendLine($"{exportKeyword} interface {'I'}{typeScriptTypeName} {'{'}");
                foreach (var fieldDefinition in processedField.Members)
                {
                    // A members comment block is written only when piq() or pin() holds. The pin()
                    // line falls back to "(ts_extra intellisense)" when pio() is null.
                    if (fieldDefinition.piq() || fieldDefinition.pin())
                    {
                        classBuilder.AppendLine("/*");
                        if (fieldDefinition.piq())
                        {
                            classBuilder.AppendLine(" *");
                            classBuilder.AppendLine(" * Optional field value");
                        }
                        if (fieldDefinition.pin())
                        {
                            classBuilder.AppendLine("/*");
                            classBuilder.AppendLine(" * Stage Export Field: " + (fieldDefinition.pio() ?? "(ts_extra intellisense)"));
                        }
                        classBuilder.AppendLine(" */");
                    }
                    // Every property is declared optional with "?:", whatever the .NET type; pip()
                    // adds "| undefined" to the converted TypeScript type.
                    classBuilder.AppendLine("  " + JsonConverterFactory.ResolvePropertyName(fieldDefinition.phz, true) + "?: " + JsonConverterFactory.CreateConverter(fieldDefinition.phy, ConversionContext.TS_STANDARD).__nb09a57a581c3a9fd46c30cc4() + (fieldDefinition.pip() ? " | undefined" : string.Empty) + ";");
                }
                classBuilder.AppendLine($"{'}'}");
                classBuilder.AppendLine();
                // For label Order the constant is named Order_m. It nests the prefixed type name
                // and a tables map of each resolved member name to its GetTypeName value, and the
                // three closing braces close tables, type and constant in that order.
                classBuilder.AppendLine($"export const {processedField.GetLabel()}_m : {"ZetaObjectMetaInfo"} = {'{'}");
                classBuilder.AppendLine($"  {typeScriptTypeName}: {'{'}");
                classBuilder.AppendLine($"    tables:{'{'}");
                foreach (var fieldDefinition in processedField.Members)
                {
                    classBuilder.AppendLine("        " + JsonConverterFactory.ResolvePropertyName(fieldDefinition.phz, true) + ": " + JsonConverterFactory.GetTypeName(fieldDefinition.phy) + ",");
                }
                classBuilder.AppendLine($"{'}'}");
                classBuilder.AppendLine($"{'}'}");
                classBuilder.AppendLine($"{'}'}");
                // The namespace path in the third slot tells the caller where the file for this
                // type belongs.
                outputTypes.Add(new TextTriple(processedField.GetLabel(), classBuilder.ToString(), JsonConverterFactory.GetNamespacePath(processedField.GetTargetType())));
            }
        }
        // Emit controller code if needed
        if (GetEmitWrappers())
        {
            foreach (var controllerRef in allFields)
            {
                if (controllerRef.GetTargetType().IsEnum)
                {
                    continue; // Skip enums
                }
                // Same filter as the interface pass, written as a skip condition, so each
                // controller pairs with an interface rendered above.
                if (GetNamespaceFilter() != null && !controllerRef.GetTypeName().StartsWith(GetNamespaceFilter(), StringComparison.InvariantCultureIgnoreCase))
                {
                    continue;
                }
                var controllerTypeName = GenerateControllerTypename(controllerRef.GetLabel());
                var controllerCode = new System.Text.StringBuilder();
                controllerCode.AppendLine($"/* === MACHINE GENERATED REFERENCE CODE FOR {'{'}{controllerTypeName}{'}'} {GetBaseTypeKeyword()} {JsonConverterFactory.ResolvePropertyName(controllerTypeName, false)} */");
                controllerCode.AppendLine();
                // For label Order this emits a function Order_Controller whose parameter is
                // declared with the type name ICustom_Order; the body is a stub that returns an
                // empty object literal.
                controllerCode.AppendLine($"{exportKeyword} function {controllerRef.GetLabel()}_Controller({controllerTypeName} service_providers){'{'}");
                controllerCode.AppendLine();
                controllerCode.AppendLine("    return {");
                controllerCode.AppendLine("");
                controllerCode.AppendLine($"{'}'}");
                controllerCode.AppendLine($"{'}'}");
                outputTypes.Add(new TextTriple(controllerRef.GetLabel(), controllerCode.ToString(), JsonConverterFactory.GetNamespacePath(controllerRef.GetTargetType())));
            }
        }
        return new GenerationResult(outputTypes, extraTypes);
    }
    private string GenerateControllerTypename(string typeName)
    {
        // Order becomes ICustom_Order; nothing is escaped or validated.
        var prefix = "ICustom_";
        var subTypeName = typeName;
        return prefix + subTypeName;
    }
    /// <summary>
    /// Checks the type and then each generic argument recursively. List&lt;Dictionary&lt;string,
    /// DynamicType&gt;&gt; matches through two levels, while an array of DynamicType does not,
    /// because arrays have no GenericTypeArguments.
    /// </summary>
    private bool IsGenericWrapper(Type a)
    {
        if (_nullableWrapperTypes.Contains(a))
        {
            return true;
        }
        if (a.GenericTypeArguments.Any(IsGenericWrapper))
        {
            return true;
        }
        return false;
    }
    private IEnumerable<TextTriple> BuildAllExportedEnums(IEnumerable<StaticMemberDescriptor> allEnums)
    {
        var outputEnumTypes = new List<TextTriple>();
        foreach (var enumDefinition in allEnums)
        {
            // Enums follow the same case-insensitive prefix filter as classes, so a filtered-out
            // enum is never declared even when a rendered interface uses it.
            if (GetNamespaceFilter() != null && !enumDefinition.GetTypeName().StartsWith(GetNamespaceFilter(), StringComparison.InvariantCultureIgnoreCase))
            {
                continue;
            }
            var classBuilder = new StringBuilder();
            classBuilder.AppendLine($"export enum {enumDefinition.GetLabel()} {'{'}");
            foreach (var rowValue in enumDefinition.yrn)
            {
                // Each value is written with its integer from BuildEnumType, so a member Active
                // with value 1 becomes a line "Active=1," once its label passes through
                // ResolvePropertyName.
                classBuilder.AppendLine($"  {JsonConverterFactory.ResolvePropertyName(rowValue.Label, false)}={rowValue.Value},");
            }
            classBuilder.AppendLine($"{'}'}");
            outputEnumTypes.Add(new TextTriple(enumDefinition.GetLabel(), classBuilder.ToString(), JsonConverterFactory.GetNamespacePath(enumDefinition.GetTargetType())));
        }
        return outputEnumTypes;
    }
}
