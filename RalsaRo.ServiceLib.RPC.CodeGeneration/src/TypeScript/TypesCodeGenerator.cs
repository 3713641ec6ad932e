/*
 * Turns .NET types into TypeScript source text. GetTypeScriptTypes records enums first, then walks
 * each other type through CollectTypes, which recursively gathers member, generic-argument,
 * nullable and collection-element types into dictionaries keyed by full name, so each type is
 * built once. Members come from public fields and properties filtered by attributes, then ordered
 * with id-like names first. GetClassTypeScriptFile then emits an interface plus a factory class
 * per class, and GetEnumTypeScriptFile an enum per enum. Settings is assigned at the start of
 * GetTypeScriptTypes and read by the import-path code, so that entry point must run first.
 */
namespace RalsaRo.ServiceLib.RPC.CodeGeneration.TypeScript
{
    using RalsaRo.RPC;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Newtonsoft.Json.Serialization;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.Serialization;
    using System.Text;

    public class TypesCodeGenerator
    {
        /// <summary>
        /// Covers both RPC_ID and RPC_ID?; a class whose member type is, or has as a generic
        /// argument, either of these gets the RpcId import line.
        /// </summary>
        private static HashSet<Type> RPC_ID_Types = new HashSet<Type>() { typeof(RalsaRo.RPC.RPC_ID), typeof(RalsaRo.RPC.RPC_ID?) };
        /// <summary>
        /// Empty, so the emitted interface name equals the class name whether or not UseInterfaces
        /// is set.
        /// </summary>
        private readonly string interfacePrefix = string.Empty;

        /// <summary>
        /// Method name written into the parse-method signature built by GetAssignMethod.
        /// </summary>
        public const string PARSE_METHOD_NAME = "loadJson";

        public TypeScriptSettings Settings { get; private set; }

        /// <summary>
        /// Null lets every class and enum through; otherwise a type is emitted only when its full
        /// name starts with this prefix, compared case-insensitively.
        /// </summary>
        public string NamespaceFilter { get; set; } = null;

        public bool UseInterfaces { get; set; } = true;

        /// <summary>
        /// When true, each class gets import lines for its dependencies; TypeScriptGenerator sets
        /// it only when writing to a zip.
        /// </summary>
        public bool IndividualFiles { get; set; } = true;

        /// <summary>
        /// When true, extra subclass files are produced, and a dependency sharing the class's name
        /// is still imported.
        /// </summary>
        public bool GenerateBaseClasses { get; set; } = false;

        public string BaseClassFolderName { get; set; } = "generated";

        /// <summary>
        /// Enum files are appended after class files in SourceFiles, so enums come last in the
        /// result.
        /// </summary>
        public TypeScriptContents GetTypeScriptTypes(TypeScriptSettings settings, List<Type> types, Dictionary<string, string> propertyNameMap = null)
        {
            Settings = settings;
            var knownEnums = new Dictionary<string, CodeEnum>();
            var knownClasses = new Dictionary<string, CodeClass>();

            IEnumerable<Type> enums = types.Where(x => x.IsEnum);
            IEnumerable<Type> classes = types.Where(x => !x.IsEnum);

            foreach (var enm in enums)
                CollectEnums(enm, knownEnums);

            foreach (var type in classes)
                CollectTypes(type, knownClasses, knownEnums, propertyNameMap);

            // Generation starts only after collection is complete, so every dependency gathered by
            // any type is present in knownClasses.
            var contents = GetClassTypeScriptFile(knownClasses.Values.ToList());
            IEnumerable<TypeScriptFile> enumfiles = GetEnumTypeScriptFile(knownEnums.Values.ToList());
            contents.SourceFiles.AddRange(enumfiles);
            
            return contents;
        }

        /// <summary>
        /// Returns the CodeClass for type, or null when no TypeScript class is produced: Stream,
        /// types without a FullName, System types, abstract types (interfaces included) and RPC_ID.
        /// Null tells the caller there is nothing to import.
        /// </summary>
        private CodeClass CollectTypes(Type type, IDictionary<string, CodeClass> foundClasses, IDictionary<string, CodeEnum> foundEnums, IDictionary<string, string> propertyNameMap = null)
        {
            var targetType = type;
            // Only the value type is collected; for Dictionary<string, Order> the walk continues
            // with Order and the key type is ignored.
            if (CodeGenerator.IsDictionary(targetType))
                targetType = CodeGenerator.GetDictionaryValueType(targetType);

            if (targetType == typeof(Stream))
                return null;

            // Type.FullName is null for generic type parameters, which cannot be keyed in the
            // cache.
            if (targetType.FullName == null)
                return null;

            if (foundClasses.ContainsKey(targetType.FullName))
                return foundClasses[targetType.FullName];

            // A prefix test on the full name, so List<Order> itself returns null here; element
            // types of such members are unwrapped by the caller before recursing.
            if (targetType.FullName.StartsWith("System"))
                return null;

            if (targetType.IsAbstract)
                return null;

            // Only collections outside System, such as arrays, get here. The lookup above used the
            // collection's own name, so the element type is looked up again once unwrapped.
            if (TypeScriptUtilities.IsCollection(targetType))
            {
                targetType = TypeScriptUtilities.GetCollectionBaseType(targetType);
                if (foundClasses.ContainsKey(targetType.FullName))
                    return foundClasses[targetType.FullName];
            }

            if (targetType == typeof(RalsaRo.RPC.RPC_ID))
            {
                return null;
            }
            var nameOfClass = targetType.Name;
            // Materialised because GetClassMembers is a lazy iterator and the array is read three
            // times below.
            var members = GetClassMembers(targetType).ToArray();
            // The first member per name wins. Derived members are yielded before inherited ones,
            // so a derived member hides a base one of the same name, and for a deferred-deprecated
            // member the first copy, which carries the message, is kept.
            var membersHash = new Dictionary<string, CodeClassMember>();
            foreach (var member in members)
            {
                if (!membersHash.ContainsKey(member.Name))
                {
                    membersHash[member.Name] = member;
                }
            }

            // Starts empty when handed to CodeClass; the loops below add to this same list
            // afterwards.
            var deps = new List<CodeDependency>();
            var orderedMembers = 
                GetOrderedMembers(membersHash.Values);

            var codeClass = new CodeClass(targetType, orderedMembers.ToArray(), deps);
            // Generic arguments are collected for their own files but are not added to deps, so no
            // import lines are written for them.
            if (codeClass.IsGeneric)
            {
                var genericTypes = TypeScriptUtilities.GetGenericTypes(targetType);
                foreach (var t in genericTypes)
                {
                    CollectTypes(t, foundClasses, foundEnums, propertyNameMap);
                }
            }
            // Cached before members are walked, so a member that refers back to this type hits the
            // lookup above instead of recursing again.
            if (!foundClasses.ContainsKey(targetType.FullName))
                foundClasses.Add(targetType.FullName, codeClass);

            // collect sub objects
            foreach (var field in members.Where(x => x.Type.IsClass || TypeScriptUtilities.IsStruct(x.Type) || x.IsNullableStruct || TypeScriptUtilities.IsCollection(x.Type)))
            {
                CodeClass dependency = null;
                if (field.IsNullableStruct)
                {
                    dependency = CollectTypes(Nullable.GetUnderlyingType(field.Type), foundClasses, foundEnums, propertyNameMap);
                }
                else if (field.IsCollection)
                {
                    var cType = TypeScriptUtilities.GetCollectionBaseType(field.Type);
                    dependency = CollectTypes(cType, foundClasses, foundEnums, propertyNameMap);
                }
                else
                {
                    dependency = CollectTypes(field.Type, foundClasses, foundEnums, propertyNameMap);
                }
                if (dependency != null)
                    deps.Add(new CodeDependency(dependency));
            }

            // collect enums
            foreach (var field in members.Where(x => x.Type.IsEnum || x.IsNullableEnum))
            {
                if (field.IsNullableEnum)
                {
                    // For a nullable enum the enum itself is the first generic argument of
                    // Nullable<T>.
                    var t = CollectEnums(field.Type.GenericTypeArguments[0], foundEnums);
                    if (t != null) deps.Add(new CodeDependency(t));
                }
                else
                {
                    var t = CollectEnums(field.Type, foundEnums);
                    if (t != null) deps.Add(new CodeDependency(t));
                }
            }

            return codeClass;
        }

        /// <summary>
        /// Example: members Name, Age, CustomerId, Id come out as Id, CustomerId, then Age and Name
        /// in name order, because true sorts ahead of false when descending.
        /// </summary>
        private static IOrderedEnumerable<CodeClassMember> GetOrderedMembers(IEnumerable<CodeClassMember> members)
        {
            return members
                .OrderByDescending(member => member.Name.ToLower() == "id")          // 1. Sort all the "true" ids that are named only "Id"
                .ThenByDescending(member => member.Name.ToLower().EndsWith("id"))    // 2. Now sort all the "false ids" that are "somethings"-id
                .ThenBy(member => member.Name.ToLower().Pad10(), StringComparer.InvariantCultureIgnoreCase); // 3. Sort all the rest (pad to 10 because json refs must be greater than 9 long)
        }

        /// <summary>
        /// Reads the enum's public static members, which are its named constants. Convert.ToInt32
        /// throws OverflowException for a value outside Int32 range.
        /// </summary>
        private static CodeEnum CollectEnums(Type type, IDictionary<string, CodeEnum> foundEnums)
        {
            if (foundEnums.ContainsKey(type.FullName))
                return foundEnums[type.FullName];

            var members = type.GetMembers(BindingFlags.Static | BindingFlags.Public);
            // Enum.Parse returns the boxed enum; Convert.ToInt32 reads its value whatever the
            // enum's underlying type is.
            var values = members.Select(x => new CodeEnumValue(x.Name, Convert.ToInt32(Enum.Parse(type, x.Name)))).ToArray();
            var codeClass = new CodeEnum(type, values);
            foundEnums.Add(type.FullName, codeClass);
            return codeClass;
        }

        /// <summary>
        /// Yields public instance fields, then properties, then, recursively, members of a base
        /// type whose namespace starts with the checked prefix. For each attribute test only the
        /// first attribute's setting counts.
        /// </summary>
        protected IEnumerable<CodeClassMember> GetClassMembers(Type obj)
        {
            var fields = obj.GetFields(BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            foreach (var field in fields)
            {
                // skip deprecates that are not deferred - they are still there but are not exposed to the client
                if (field.GetCustomAttributes(typeof(CodeGenerator.Deprecated), true).Select(x => !((CodeGenerator.Deprecated)x).Deferred).FirstOrDefault())
                {
                    continue;
                }

                if (field.GetCustomAttributes(typeof(NonSerializedAttribute), true).Any())
                {
                    continue;
                }

                if (field.FieldType == typeof(ExtensionDataObject))
                {
                    continue;
                }

                if (HasNoAngularAttribute(field))
                {
                    continue;
                }

                // True only when the first JsonProperty attribute sets NullValueHandling.Ignore;
                // without that attribute it is false.
                var nullValueIgnored = field.GetCustomAttributes(typeof(JsonPropertyAttribute), true).Select(x => ((JsonPropertyAttribute)x).NullValueHandling == NullValueHandling.Ignore).FirstOrDefault();

                // A deferred-deprecated member is yielded twice, first with its message;
                // CollectTypes keeps only the first copy.
                if (field.GetCustomAttributes(typeof(CodeGenerator.Deprecated), true).Select(x => ((CodeGenerator.Deprecated)x).Deferred).FirstOrDefault())
                {
                    yield return new CodeClassMember(field.Name, field.FieldType, nullValueIgnored, field.GetCustomAttributes(typeof(CodeGenerator.Deprecated), true).Select(x => ((CodeGenerator.Deprecated)x).Message).FirstOrDefault());
                }
                yield return new CodeClassMember(field.Name, field.FieldType, nullValueIgnored);
            }

            // Properties go through the same filters as the fields above, so both kinds of member
            // are treated alike.
            var properties = obj.GetProperties(BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            foreach (var field in properties)
            {
                // skip deprecates that are not deferred - they are still there but are not exposed to the client
                if (field.GetCustomAttributes(typeof(CodeGenerator.Deprecated), true).Select(x => !((CodeGenerator.Deprecated)x).Deferred).FirstOrDefault())
                {
                    continue;
                }

                if (field.GetCustomAttributes(typeof(NonSerializedAttribute), true).Any())
                {
                    continue;
                }

                if (field.PropertyType == typeof(ExtensionDataObject))
                {
                    continue;
                }

                if (HasNoAngularAttribute(field))
                {
                    continue;
                }

                var nullValueIgnored = field.GetCustomAttributes(typeof(JsonPropertyAttribute), true).Select(x => ((JsonPropertyAttribute)x).NullValueHandling == NullValueHandling.Ignore).FirstOrDefault();

                if (field.GetCustomAttributes(typeof(CodeGenerator.Deprecated), true).Select(x => ((CodeGenerator.Deprecated)x).Deferred).FirstOrDefault())
                {
                    yield return new CodeClassMember(field.Name, field.PropertyType, nullValueIgnored, field.GetCustomAttributes(typeof(CodeGenerator.Deprecated), true).Select(x => ((CodeGenerator.Deprecated)x).Message).FirstOrDefault());
                }
                yield return new CodeClassMember(field.Name, field.PropertyType, nullValueIgnored);
            }

            // Base members come last, which is why the name-based dedupe in CollectTypes prefers
            // the derived declaration.
            if (obj.BaseType != null)
            {
                if (obj.BaseType.Namespace != null && obj.BaseType.Namespace.StartsWith("Calbedex"))
                {
                    foreach (var baseMember in GetClassMembers(obj.BaseType))
                    {
                        yield return baseMember;
                    }
                }
            }
        }

        private static bool HasNoAngularAttribute(MemberInfo memberinfo)
        {
            if (memberinfo.GetCustomAttribute(typeof(NoAngular)) != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Each enum becomes "export enum Name {" with one "camelName = number," line per constant,
        /// trailing comma included; Value holds the constant's name and Flag its integer.
        /// </summary>
        private IEnumerable<TypeScriptFile> GetEnumTypeScriptFile(IEnumerable<CodeEnum> enums)
        {
            var list = new List<TypeScriptFile>();
            foreach (var enm in enums)
            {
                if (NamespaceFilter != null)
                    if (!enm.FullName.StartsWith(NamespaceFilter, StringComparison.InvariantCultureIgnoreCase)) continue;
                var code = new StringBuilder();
                code.AppendLine($"export enum {enm.Name} {'{'}");

                foreach (var value in enm.Values)
                {
                    code.AppendLine($"\t{TypeScriptUtilities.ToCamelCase(value.Value, false)} = {value.Flag},");
                }

                code.AppendLine($"{'}'}");
                list.Add(new TypeScriptFile(enm.Name, code.ToString(), TypeScriptUtilities.GetAbsoluteIncludePath(enm.Type)));
            }
            return list;
        }

        /// <summary>
        /// Recurses through generic arguments, so Dictionary&lt;string, List&lt;RPC_ID?&gt;&gt; is
        /// true.
        /// </summary>
        private bool TypeNameContainsRPC_ID(Type type)
        {
            if (RPC_ID_Types.Contains(type))
            {
                return true;
            }
            else if (type.GenericTypeArguments.Any(arg => TypeNameContainsRPC_ID(arg)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Per class the output is an optional RpcId import, dependency imports, an interface, and
        /// a "NameConstructor" class whose static new() returns an object with a default for every
        /// member.
        /// </summary>
        private TypeScriptContents GetClassTypeScriptFile(List<CodeClass> classes)
        {
            var list = new List<TypeScriptFile>();

            var baseSourceFiles = new List<TypeScriptFile>();
            var interfaceType = "interface";

            foreach (CodeClass item in classes)
            {
                if (item.Type.IsEnum)
                    continue;
                // This is a filter that tries to match the Contract rules.
                // This is intended for code that knows there is going to be multiple
                // TS files and is used to pick and choose what part of the Model code is used in that context.
                if (NamespaceFilter != null)
                    if (!item.FullName.StartsWith(NamespaceFilter, StringComparison.InvariantCultureIgnoreCase)) continue;

                var code = new StringBuilder();
                bool importsRPCID = item.Members.Any(m => TypeNameContainsRPC_ID(m.Type));
                if (importsRPCID)
                {
                    code.AppendLine($"import {'{'}RpcId{'}'} from '@shared/rpc/models/rpcId';");
                    code.AppendLine();
                }

                // Without individual files all types share one file, so no imports are written.
                if (IndividualFiles && item.Dependencies.Any())
                {
                    HashSet<string> importedCheck = new HashSet<string>();
                    List<string> importStrings = new List<string>();

                    foreach (var dependency in item.Dependencies)
                    {
                        var dependencyName = dependency.Name;
                        // Dedupe is by name alone, so two dependencies with the same name from
                        // different namespaces yield a single import.
                        if (importedCheck.Contains(dependencyName))
                            continue;

                        importedCheck.Add(dependencyName);

                        if (item.Type == dependency.CodeType.Type)
                            continue; // do not have a type reference itsef

                        if (!GenerateBaseClasses && item.Name.Equals(dependencyName))
                            continue; // do not have inheritance type references

                        // The path is the relative folder from this class to the dependency plus
                        // the camel-cased file name; paths containing a library key are then
                        // rewritten by ReplaceLibraryPath.
                        var task = TypeScriptUtilities.GetRelativeIncludePath(item.Type, dependency.CodeType.Type, Settings) + "/" + TypeScriptUtilities.ToCamelCase(dependencyName, false);
                        if (Settings.HasLibraryPath(task))
                            task = "../" + task;

                        importStrings.Add($"import {'{'} {dependencyName} {'}'} from '{Settings.ReplaceLibraryPath(task)}';");
                    }

                    // Sorted so the import order does not depend on the order in which
                    // dependencies were discovered.
                    foreach (var importString in importStrings.OrderBy(x => x))
                    {
                        code.AppendLine(importString);
                    }

                    code.AppendLine();
                }

                var typeScriptType = (UseInterfaces ? interfacePrefix : string.Empty) + item.Name;
                code.AppendLine($"export {interfaceType} {typeScriptType} {'{'}");

                foreach (CodeClassMember member in item.Members)
                {
                    // A doc block is written only when the number-precision note or a deferred
                    // deprecation applies.
                    if (member.IsNumberWithHigherPrecisionThanJs || member.DeferredDeprecation)
                    {
                        code.AppendLine("\t/**");
                        if (member.IsNumberWithHigherPrecisionThanJs)
                        {
                            code.AppendLine("\t * The underlying c# type supports numbers with higher precision than JS supports");
                            code.AppendLine("\t * There is a risk of losing precision when using this field.");
                        }
                        if (member.DeferredDeprecation)
                        {
                            code.AppendLine("\t/**");                   // I know it's ugly
                            code.AppendLine("\t * @deprecated " + (member.DeprecationMessage ?? "This field is deprecated")); // I know it's ugly
                        }
                        code.AppendLine("\t */");
                    }
                    // One line per member: camel-cased name, TypeScript type, and " | undefined"
                    // appended when CanBeUndefined is set.
                    code.AppendLine("\t" + TypeScriptUtilities.ToCamelCase(member.Name, true) + ": " + TypeScriptUtilities.GetTypeScriptType(member.Type) + (member.CanBeUndefined ? " | undefined" : "") + ";");
                }

                code.AppendLine($"{'}'}");
                code.AppendLine();
                code.AppendLine($"export class {item.Name}{"Constructor"} {'{'}");
                code.AppendLine($"\tstatic new(): {typeScriptType} {'{'}");
                code.AppendLine($"\t\treturn {'{'}");
                // The members written here match the interface members above one to one, so the
                // literal has a value for every field.
                foreach (CodeClassMember member in item.Members)
                {
                    code.AppendLine("\t\t\t" + TypeScriptUtilities.ToCamelCase(member.Name, true) + ": " + TypeScriptUtilities.GetTypeScriptDefaultValue(member.Type) + ",");
                }

                code.AppendLine($"\t\t{'}'};");
                code.AppendLine($"\t{'}'}");
                code.AppendLine($"{'}'}");

                list.Add(new TypeScriptFile(item.Name, code.ToString(), TypeScriptUtilities.GetAbsoluteIncludePath(item.Type)));
            }

            // For each kept class, writes "class Name extends BaseName" importing the base class
            // from BaseClassFolderName; with the default folder, Order imports BaseOrder from
            // "./generated/" plus the camel-cased BaseOrder.
            if (GenerateBaseClasses)
            {
                foreach (var codeClass in classes)
                {
                    if (codeClass.Type.IsEnum)
                        continue;
                    // This is a filter that tries to match the Contract rules.
                    // This is intended for code that knows there is going to be multiple
                    // TS files and is used to pick and choose what part of the Model code is used in that context.
                    if (NamespaceFilter != null)
                        if (!codeClass.FullName.StartsWith(NamespaceFilter, StringComparison.InvariantCultureIgnoreCase)) continue;

                    var baseClassName = GetBaseClassName(codeClass.Name);
                    var code = new StringBuilder();

                    code.AppendLine($"import {'{'} {baseClassName} {'}'} from './{BaseClassFolderName}/{TypeScriptUtilities.ToCamelCase(baseClassName, false)}';");
                    code.AppendLine();
                    code.AppendLine($"export class {codeClass.Name} extends {baseClassName} {'{'}");
                    code.AppendLine();
                    code.AppendLine($"\tconstructor() {'{'}");
                    code.AppendLine("\t\tsuper();");
                    code.AppendLine($"\t{'}'}");
                    code.AppendLine($"{'}'}");

                    baseSourceFiles.Add(new TypeScriptFile(codeClass.Name, code.ToString(), TypeScriptUtilities.GetAbsoluteIncludePath(codeClass.Type)));
                }
            }

            TypeScriptContents contents = new TypeScriptContents(list, baseSourceFiles);
            return contents; 
        }

        /// <summary>
        /// Builds a loadJson method body as text: return on null json; basic and enum members
        /// copied directly; other objects created with new and loaded recursively; collections
        /// rebuilt item by item. The same camel-cased name serves as both the property and the JSON
        /// key.
        /// </summary>
        private string GetAssignMethod(CodeClass codeClass)
        {
            var code = new StringBuilder();

            // empty json
            code.AppendLine($"\tpublic {PARSE_METHOD_NAME}(json:JSON):void {'{'}");
            code.AppendLine($"\t\tif (json == null) {'{'}");
            code.AppendLine("\t\t\treturn;");
            code.AppendLine($"\t\t{'}'}");

            foreach (CodeClassMember member in codeClass.Members)
            {
                string basicTypeScriptType = TypeScriptUtilities.GetTypeScriptBaseType(member.Type);
                bool isCollection = TypeScriptUtilities.IsCollection(member.Type);

                string fieldName = TypeScriptUtilities.ToCamelCase(member.Name, false);

                if (TypeScriptUtilities.IsBasicTypeScriptType(basicTypeScriptType) || member.Type.IsEnum)
                {
                    code.AppendLine("\t\tthis." + fieldName + " = json['" + fieldName + "'];");
                }
                else if (!member.Type.IsEnum)
                {
                    if (!isCollection)
                    {
                        code.AppendLine("\t\tthis." + fieldName + " = new " + basicTypeScriptType + "();");
                        code.AppendLine("\t\tthis." + fieldName + ".loadJson(json['" + fieldName + "']);");
                    }
                    else
                    {
                        // For fieldName "lines" the generated locals are linesItem, holding the
                        // JSON array, and linesItems, its length or 0 when null, so a null array
                        // yields an empty Array.
                        var countName = fieldName + "Items";
                        var itemName = fieldName + "Item";

                        code.AppendLine("\t\tconst " + itemName + " = json['" + fieldName + "'];");
                        code.AppendLine("\t\tconst " + countName + " = " + itemName + " != null ? " + itemName + ".length : 0;");
                        code.AppendLine("\t\tthis." + fieldName + " = new Array<" + basicTypeScriptType + ">(" + countName + ");");
                        code.AppendLine($"\t\tif ({itemName} != null) {'{'}");
                        code.AppendLine($"\t\t\tfor (let i = 0; i < {countName}; i++) {'{'}");
                        code.AppendLine("\t\t\t\tthis." + fieldName + "[i] = new " + basicTypeScriptType + "();");
                        code.AppendLine("\t\t\t\tthis." + fieldName + "[i].loadJson(" + itemName + "[i]);");
                        code.AppendLine($"\t\t\t{'}'}");
                        code.AppendLine($"\t\t{'}'}");
                    }
                }
            }
            code.AppendLine($"\t{'}'}");
            return code.ToString();
        }

        /// <summary>
        /// Example: "Order" becomes "BaseOrder", the class each generated subclass extends.
        /// </summary>
        private string GetBaseClassName(string className)
        {
            return "Base" + className;
        }
    }
}
