/*
 * Turns a service type's public surface into a language-neutral model for generating client code.
 * GenerateService reads the parameters of public constructors and the public instance methods,
 * walking up base classes. It maps each parameter and return type to a FlexClass through
 * FlexifyTypeString and FlexifySimpleTypeString, then passes the name-sorted FlexFunction list and
 * the collected imports to the abstract GenerateServiceCode. Along the way AppendChildObjects
 * gathers the classes reachable from those signatures into the foundClasses out parameter, and
 * enums met during mapping are recorded in Enums. Output goes either to a StreamWriter over the
 * caller's stream or to an in-memory zip archive, and Flush must run after all generation.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading.Tasks;

using Newtonsoft.Json;

namespace RalsaRo.ServiceLib.RPC.CodeGeneration
{
    /// <summary>
    /// Base for language-specific generators. Subclasses implement the three abstract Generate
    /// methods and write through outputWriter or outputZip, whichever the constructor created.
    /// </summary>
    public abstract class CodeGenerator
    {
        /// <summary>
        /// Set only when the constructor is called with zip false; otherwise null.
        /// </summary>
        protected StreamWriter outputWriter;
        /// <summary>
        /// Set only when the constructor is called with zip true; entries are created in zipStorage
        /// and reach the real output only in Flush.
        /// </summary>
        protected ZipArchive outputZip;
        /// <summary>
        /// Backing buffer for outputZip. It is created in both modes but only used when zipping.
        /// </summary>
        protected MemoryStream zipStorage;
        /// <summary>
        /// The caller's destination stream. In zip mode it receives the finished archive bytes in
        /// Flush.
        /// </summary>
        private Stream outputStream;

        /// <summary>
        /// When false, AppendChildObjects drops every non-class type (enums, structs, interfaces)
        /// instead of recording it in foundClasses.
        /// </summary>
        protected bool _includeEnumsInTypeCollection = false;

        /// <summary>
        /// When true, GetMembers rejects value objects whose non-deprecated members use a reserved
        /// name.
        /// </summary>
        public bool EnforceFlexCompatibility = true;

        /// <summary>
        /// Contains all the enumerations that have been exported
        /// </summary>
        public HashSet<Type> Enums = new HashSet<Type>();

        /// <summary>
        /// Overwritten by GenerateService from its serviceVersion argument before
        /// GenerateServiceCode runs, so subclasses can read it during generation.
        /// </summary>
        protected int ServiceVersion = 1;

        /// <summary>
        /// Shared types whose namespace is added to the import set whenever FlexifyTypeString meets
        /// them, e.g. Float3 adds "RalsaRo.Geometry3D".
        /// </summary>
        protected List<Type> SupportedSharedTypes = new List<Type>
        {
            typeof(RalsaRo.Geometry2D.Float2),
            typeof(RalsaRo.Geometry2D.Double2),
            typeof(RalsaRo.Geometry3D.Float3),
            typeof(RalsaRo.Geometry3D.Double3),
            typeof(RalsaRo.Geometry3D.Float4),
            typeof(RalsaRo.Geometry3D.Double4),
            typeof(RalsaRo.Geometry3D.Double4x4),
            typeof(RalsaRo.RPC.RPC_ID)
        };

        /// <summary>
        /// Constructor that can also create a zipped file rather than a single file.
        /// Set @zip to false if the input is not a file, e.g. an output buffer
        /// </summary>
        public CodeGenerator( Stream outputstream, bool zip)
        {
            // Kept so that Flush can copy the zipped bytes into it later.
            outputStream = outputstream;

            zipStorage = new MemoryStream();

            // The archive is opened with leaveOpen true so that disposing it in Flush finalises
            // the zip without closing zipStorage, which is then read back.
            if (zip)
                outputZip = new ZipArchive(zipStorage, ZipArchiveMode.Create, true);
            else
                outputWriter = new StreamWriter(outputstream);
        }

        public virtual void Flush()
        {
            // Disposing the archive writes its central directory. Only after that is zipStorage a
            // complete zip, which is then rewound and copied to the output stream.
            if (outputZip != null)
            {
                outputZip.Dispose();

                zipStorage.Seek(0, SeekOrigin.Begin);
                zipStorage.CopyTo(outputStream);
            }

            if (outputWriter != null)
            {
                outputWriter.Flush();
            }
        }

        /// <summary>
        /// Contract specifies that name should be the desired file name, without extension
        /// </summary>
        protected abstract void GenerateServiceCode(string name, IEnumerable<FlexFunction> flexFunctions, List<FlexParameter> constructorArguments, HashSet<string> imports);

        /// <summary>
        /// Called by subclasses for types collected in Enums; FlexifySimpleTypeString is the only
        /// place in the document that fills that set.
        /// </summary>
        public abstract void GenerateEnum(Type type);

        public abstract void GenerateValueObject(Type type, Dictionary<string, string> propertyNameMap = null);

        /// <summary>
        /// Marks a service method so that its FlexFunction gets Abstract set to true.
        /// </summary>
        public class Abstract : System.Attribute { }

        /// <summary>
        /// Still honoured: GenerateService sets Abstract when either this attribute or Abstract is
        /// present.
        /// </summary>
        [Obsolete("use Abstract instead")]
        public class FlexAbstract : System.Attribute { }

        /// <summary>
        /// Marks methods, parameters and value-object members as deprecated. A non-deferred mark
        /// makes SkipMember drop the member, while a deferred one keeps it and carries Message into
        /// DeprecationMessage.
        /// </summary>
        public class Deprecated : System.Attribute
        {
            public string Message = "";

            public string LastUsedInVersion = "";

            /// <summary>
            /// Deferred means that the deprecation will not fully take effect until next major release.
            /// This means that use of the deprecated object will not be flagged as compile error/warning, 
            /// and deprecated VO fields will only contain default values, and no exception will be thrown when receiving them
            /// </summary>
            public bool Deferred = false;
        }

        [Obsolete]
        public void Init()
        {
        }

        /// <summary>
        /// Default does nothing. FlexifySimpleTypeString calls it with basepackage true for enums
        /// and false for other non-native, non-ignored types, so subclasses override it to turn
        /// type names into import lines.
        /// </summary>
        protected virtual void AddToImports(HashSet<string> importedTypes, string typename, Type type, bool basepackage)
        {

        }

        /// <summary>
        /// Uses only the first Deprecated attribute found. The member is skipped when that
        /// attribute is not deferred. With no attribute, FirstOrDefault yields false and the member
        /// is kept.
        /// </summary>
        protected virtual bool SkipMember(MemberInfo memberinfo)
        {
            // should the member be included in generated client, or is it deprecated

            if (memberinfo.GetCustomAttributes(typeof(Deprecated), true).Select(x => !((Deprecated)x).Deferred).FirstOrDefault())
                return true;

            return false;
        }

        internal static bool IsList(Type type)
        {
            return type != null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
        }

        /// <summary>
        /// True for any type with an element type, which in reflection covers arrays and also
        /// by-ref and pointer types.
        /// </summary>
        protected static bool IsArray(Type type)
        {
            return type != null && type.GetElementType() != null;
        }

        internal static bool IsDictionary(Type type)
        {
            return type != null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>);
        }

        /// <summary>
        /// Recurses through nested dictionaries to the innermost value type, e.g.
        /// Dictionary&lt;string, Dictionary&lt;int, Foo&gt;&gt; gives Foo. A non-dictionary type is
        /// returned unchanged.
        /// </summary>
        internal static Type GetDictionaryValueType(Type type)
        {
            return IsDictionary(type) ? GetDictionaryValueType(type.GetGenericArguments()[1]) : type;
        }

        /// <summary>
        /// Lazily yields the types of public instance fields first, then properties, leaving out
        /// members that SkipMember rejects (non-deferred deprecated ones).
        /// </summary>
        protected IEnumerable<Type> GetFieldsAndPropertyTypes(Type obj)
        {
            foreach (var field in obj.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (SkipMember(field))
                    continue;

                yield return field.FieldType;
            }

            foreach (var field in obj.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (SkipMember(field))
                    continue;

                yield return field.PropertyType;
            }
        }

        /// <summary>
        /// Depth-first walk that records each reachable class once. Collections are not recorded
        /// themselves; only their element, key and value types are. Because a class is added before
        /// its members are visited, self-referencing or cyclic classes end the recursion.
        /// </summary>
        protected void AppendChildObjects(HashSet<Type> foundClasses, Type type)
        {
            // The membership check runs on the type as given, before Task unwrapping.
            if (foundClasses.Contains(type))
                return;

            // Task<Foo> is treated as Foo, and Task or ValueTask becomes void, which is a struct
            // and is dropped by the class check below.
            type = UnwrapTask(type);

            if (!_includeEnumsInTypeCollection && !(type.IsClass))
                return;

            if (type == typeof(string))
                return;

            if (type == typeof(ExtensionDataObject))
                return;

            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                AppendChildObjects(foundClasses, type.GetGenericArguments()[0]);
            }

            else if (type.IsArray)
            {
                AppendChildObjects(foundClasses, type.GetElementType());
            }

            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                AppendChildObjects(foundClasses, type.GetGenericArguments()[0]);
                AppendChildObjects(foundClasses, type.GetGenericArguments()[1]);
            }

            else
            {
                // Added before recursing into members so that cycles terminate at the Contains
                // check above.
                foundClasses.Add(type);

                foreach (var t in GetFieldsAndPropertyTypes(type))
                    if (!type.IsPrimitive)
                        AppendChildObjects(foundClasses, t);
            }
        }

        /// <summary>
        /// Collects the service's callable methods across the inheritance chain and, for
        /// non-deprecated ones, feeds return and parameter types into AppendChildObjects.
        /// Deprecated methods still enter the list, so a client stub is generated for them, but
        /// their types are not collected.
        /// </summary>
        protected void AppendBaseMethods(Type type, List<MethodInfo> methods, HashSet<Type> foundTypes)
        {
            // DeclaredOnly plus the base-class recursion below visits each level once; an override
            // in a subclass is added and its base declaration is then skipped.
            foreach (var m in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                // Skips compiler-generated accessors and operators such as property get/set and
                // event add/remove methods.
                if (m.IsSpecialName)
                    continue;
                
                if(m.Name == "Dispose")
                    continue;

                var baseDef = m.GetBaseDefinition();
                // Two methods are the same slot when their base definitions share both metadata
                // token and module; tokens alone are only unique within one module.
                if (methods.Any(x => { var b = x.GetBaseDefinition(); return b.MetadataToken == baseDef.MetadataToken && b.Module == baseDef.Module; }))
                    continue;

                // only collect the types used by methods that are not deprecated
                if (m.GetCustomAttributes(typeof(Deprecated), true).Count() == 0)
                {
                    AppendChildObjects(foundTypes, m.ReturnType);

                    foreach (var p in m.GetParameters())
                    {
                        // Deprecated parameters of a live method are kept in the signature, but
                        // their types are not collected.
                        if (!p.GetCustomAttributes(typeof(Deprecated), true).Any())
                            AppendChildObjects(foundTypes, p.ParameterType);
                    }
                }

                methods.Add(m);
            }
            
            // Recursion stops at the first base that is exactly object, or when there is no base;
            // methods declared on object are never collected.
            if (type.BaseType == null || type.BaseType == typeof(object))
                return;

            AppendBaseMethods(type.BaseType, methods, foundTypes);
        }

        /// <summary>
        /// Maps asynchronous return types to their result type: Task and ValueTask become void,
        /// Task&lt;int&gt; becomes int, and any other type is returned as is.
        /// </summary>
        private static Type UnwrapTask(Type type)
        {
            if (type == typeof(Task) || type == typeof(ValueTask))
                return typeof(void);
            else if (!type.IsGenericType)
                return type;

            var gtd = type.GetGenericTypeDefinition();
            if (gtd == typeof(Task<>) || gtd == typeof(ValueTask<>))
                return type.GetGenericArguments()[0];
            else
                return type;
        }

        /// <summary>
        /// Main entry for turning a member, parameter or return type into a FlexClass. It unwraps
        /// Task, handles byte streams and void directly, and strips one array or List layer into
        /// IsVector. It reads nullability from the unboxed name, then delegates the rest to
        /// FlexifySimpleTypeString. Returns null when that mapping yields nothing, e.g. for
        /// ExtensionDataObject.
        /// </summary>
        public FlexClass FlexifyTypeString(Type type, HashSet<string> imports)
        {
            type = UnwrapTask(type);

            // The namespace is everything before the last dot of the full name; a name without a
            // dot cannot be split and throws.
            if (SupportedSharedTypes.Contains(type))
            {
                if (type.FullName.LastIndexOf('.') < 0)
                    throw new Exception("Cant deduce the basic name of the Supported shared type " + type.FullName + " (type is probably obfuscated, which may be ok - code generation just need to run without obfuscation then)");

                if (imports != null)
                    imports.Add(type.FullName.Substring(0, type.FullName.LastIndexOf('.')));
            }
            
            // Checked before the array test so that byte[] maps to a single native byte array
            // rather than a vector of byte. Stream is sent as the same byte array type.
            if (type == typeof(byte[]) || type == typeof(Stream))
            {
                return new FlexClass(type, "byte[]", FlexNativeTypes.ByteArray);
            }

            if (type == typeof(void))
            {
                return new FlexClass(type, "void", FlexNativeTypes.Void);
            }

            var isVector = false;

            // Array then List are unwrapped in turn, so List<int>[] also ends as a vector of int.
            // A nested collection collapses to one IsVector flag.
            if (IsArray(type))
            {
                type = type.GetElementType();
                isVector = true;
            }

            if (IsList(type))
            {
                type = type.GetGenericArguments()[0];
                isVector = true;
            }

            // With allownullables the name of int? comes back as "int?". The trailing '?' sets
            // IsNullable and is then trimmed, so "int" is what gets mapped.
            string innerType = GetUnboxedName(type, true, true);
            bool isNullableObject = innerType.EndsWith("?");
            innerType = innerType.Trim(new char[] { ' ', '?' });

            var fc = FlexifySimpleTypeString(innerType, type, imports);

            if (fc == null || fc.InnerName == null)
                return null;

            fc.IsVector = isVector;
            fc.IsNullable = isNullableObject;

            // Tested on the unwrapped type, so List<Dictionary<K,V>> yields a vector with
            // IsDictionary set.
            fc.IsDictionary = IsDictionary(type);

            return fc;
        }

        /// <summary>
        /// The type here cannot be List or Array anymore
        /// </summary>
        public FlexClass FlexifySimpleTypeString(string typeName, Type type, HashSet<string> importedTypes)
        {
            string origName = typeName;
            switch (typeName.ToLower())
            {
                case "float":
                case "single":
                case "system.single":
                case "system.float":
                    return new FlexClass(type, "float", FlexNativeTypes.Number);
                case "system.int64":
                case "long":
                case "int64":
                    return new FlexClass(type, "long", FlexNativeTypes.Number);
                case "system.double":
                case "double":
                    return new FlexClass(type, "double", FlexNativeTypes.Number);
                case "system.datetimeoffset":
                case "datetimeoffset":
                case "system.datetime":
                case "datetime":
                    return new FlexClass(type, "DateTime", FlexNativeTypes.Date);
                case "system.string":
                case "string":
                    return new FlexClass(type, "string", FlexNativeTypes.String);
                case "system.boolean":
                case "bool":
                    return new FlexClass(type, "bool", FlexNativeTypes.Boolean);
                case "system.int32":
                case "int32":
                case "int":
                    return new FlexClass(type, "int", FlexNativeTypes.Int);
                case "uint":
                case "system.uint32":
                    return new FlexClass(type, "uint", FlexNativeTypes.Uint);
                case "guid":
                case "system.guid":
                    return new FlexClass(type, "Guid", FlexNativeTypes.Guid);
            }

            // Returns null for serialization extension data; FlexifyTypeString passes that null on
            // so callers can drop the member.
            if (type == typeof(ExtensionDataObject))
                return null;

            var fctype = FlexClassType.Class;

            string enumObjName = null;
            string enumValues = null;

            if (type != null)
            {
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                {
                    // it's better to omit IEnumerables and use an array as a method return type instead
                    // this is because IEnumerables may FunctionCall a database cursor
                    fctype = FlexClassType.Ignored;
                }

                // Nullable<T> that did not match the table recurses on T's full name, e.g.
                // Nullable<Guid> reaches the "system.guid" case.
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
                {
                    var underlyingType = Nullable.GetUnderlyingType(type);
                    return FlexifySimpleTypeString(underlyingType.FullName, underlyingType, importedTypes);
                }

                // From here the mapped name comes from GetFlexTypeName, which uses the generic
                // name scheme, nested-class flattening and the Enum suffix, replacing the string
                // passed in.
                typeName = GetFlexTypeName(type);
                origName = typeName;

                // For an enum Color { Red, Green }, origName and enumObjName become "ColorEnum",
                // enumValues "Red, Green", and InnerName "String". Enums are carried as their
                // names.
                if (type.IsEnum)
                {
                    fctype = FlexClassType.Enum;
                    enumObjName = typeName;
                    enumValues = String.Join(", ", Enum.GetNames(type));
                    Enums.Add(type);
                    if (importedTypes != null)
                        AddToImports(importedTypes, typeName, type, true);

                    typeName = "String";
                }
            }            

            // Ordinary classes are offered to AddToImports with basepackage false. Enums were
            // already added above, and ignored IEnumerables get no import.
            if ((type == null || !type.IsEnum) && !(fctype == FlexClassType.Ignored))
            {
                if (importedTypes != null)
                    AddToImports(importedTypes, typeName, type, false);
            }

            var fc = new FlexClass(type, origName, typeName, fctype, innerType: type);

            if (fctype == FlexClassType.Enum)
            {
                fc.EnumerationObjectName = enumObjName;
                fc.EnumerationValues = enumValues;
            }

            return fc;
        }

        /// <summary>
        /// Builds the generated-code name for a type. Generic types go through GetUnboxedName with
        /// full names, while others use the short name. Nested types are then renamed from their
        /// full name, and enums get an "Enum" suffix when they lack one.
        /// </summary>
        public string GetFlexTypeName(Type t)
        {
            string name;

             if (t.IsGenericType)
            {   
                // For Dictionary<string, int>: "Dictionary" plus capitalised arguments "String"
                // and "Int" gives "DictionaryStringInt".
                name = (GetUnboxedName(t));
            }
            else if (IsArray(t))
            {
                name = (GetUnboxedName(t.GetElementType(), false));
            }
            else
            {
                // Else, just use the type name
                name = (GetUnboxedName(t, false));
            }

            // A nested type's full name looks like "Ns.Outer+Inner". The last dot segment with '+'
            // removed gives "OuterInner". This replaces any name computed above.
            if (t.IsNested)
            {
                var dnames = t.FullName.Split('.');
                name = dnames[dnames.Length - 1].Replace("+", "");

                var declaringTypes = new List<Type>();
                GetDeclaringTypes(t, declaringTypes);

                // Declaring types marked with this attribute have their names removed, so
                // "OuterInner" becomes "Inner" when Outer carries it.
                var actualDeclaringTypes = declaringTypes.Where(dt => dt.GetCustomAttributes(true).Count(c => c is FlexGenerator_DoNotIncludeNameInNestedClasses) > 0);

                foreach (var dt in actualDeclaringTypes)
                    name = name.Replace(dt.Name, "");

                if(actualDeclaringTypes.Count() > 0)
                    Debug.WriteLine("Name: " + name);
            }

            if (t.IsEnum && !name.EndsWith("Enum"))
            {
                name += "Enum";
            }

            return name;
        }

        /// <summary>
        /// Applies the optional rename map to the generated name, so the map is keyed by generated
        /// names such as "ColorEnum", not CLR names.
        /// </summary>
        public string GetClassName(Type type, Dictionary<string, string> propertyNameMap = null)
        {
            var name = GetFlexTypeName(type);

            if (propertyNameMap != null && propertyNameMap.ContainsKey(name))
                name = propertyNameMap[name];

            return name;
        }

        /// <summary>
        /// Fills result from the innermost declaring type outwards, e.g. for A+B+C it adds B then
        /// A.
        /// </summary>
        private void GetDeclaringTypes(Type t, List<Type> result)
        {
            if (t.DeclaringType == null)
                return;

            result.Add(t.DeclaringType);

            GetDeclaringTypes(t.DeclaringType, result);
        }

        /// <summary>
        /// Reduces a type to a short name. Built-in numeric, string, bool and DateTime names
        /// collapse to their C# keywords. Nullable&lt;T&gt; becomes T's name, with "?" only when
        /// allownullables is set. Generic types become the bare generic name followed by each
        /// argument's short name with its first letter capitalised, and arrays get an "Array"
        /// prefix. Names matching no rule are returned as full or short names per fullName.
        /// </summary>
        public static string GetUnboxedName(Type type, bool fullName = true, bool allownullables = false)
        {
            var name = fullName ? type.FullName : type.Name;

            switch (name.ToLower())
            {
                case "float":
                case "single":
                case "system.single":
                case "system.float":
                    return "float";
                case "system.int64":
                case "long":
                case "int64":
                    return "long";
                case "system.double":
                case "double":
                    return "double";
                case "system.datetime":
                case "datetime":
                    return "DateTime";
                case "system.string":
                case "string":
                    return "string";
                case "system.boolean":
                case "bool":
                    return "bool";
                case "system.int32":
                case "int32":
                case "int":
                    return "int";
                case "uint":
                case "system.uint32":
                    return "uint";
            }

            if (type.IsGenericType)
            {
                if (type.GetGenericTypeDefinition() == typeof(Nullable<>))
                {
                    name = GetUnboxedName(Nullable.GetUnderlyingType(type), fullName, false);
                    if(allownullables)
                        name += "?";
                }
                else
                {
                    // Cuts the arity suffix and namespace, e.g.
                    // "System.Collections.Generic.List`1[...]" becomes "List". For List<List<int>>
                    // the inner argument yields "ListInt", so the result is "ListListInt".
                    name = name.Substring(0, name.IndexOf('`'));
                    name = name.Substring(name.LastIndexOf('.') + 1);

                    foreach (var itype in type.GetGenericArguments())
                    {
                        var iname = GetUnboxedName(itype, false);
                        name += iname.Substring(0, 1).ToUpper() + iname.Substring(1);

                    }
                }
            }
            else if (IsArray(type))
            {
                // e.g. int[] has full name "System.Int32[]", matches no case and becomes "Array" +
                // "int" = "Arrayint". No capitalisation is applied here, unlike generic arguments.
                name = ("Array" + GetUnboxedName(type.GetElementType(), fullName, false));
            }

            return name;
        }
        
        /// <summary>
        /// Lists a value object's readable public instance properties, then its public instance
        /// fields, each group in metadata token order. Names are renamed through the optional map,
        /// and non-deferred deprecated members are dropped through SkipMember. Each member's type
        /// is mapped with FlexifyTypeString, which also fills imports.
        /// </summary>
        protected List<FlexParameter> GetMembers(Type type, Dictionary<string,string> propertyNameMap, 
            HashSet<string> imports)
        {
            var members = new List<FlexParameter>();

            // Looked up once per type and used only for properties' IsRequired below.
            var dataContract = type.GetCustomAttributes(typeof(DataContractAttribute), true).FirstOrDefault();

            // Add properties as getters

            foreach (var prop in 
                type.GetProperties(BindingFlags.Instance | BindingFlags.Public).OrderBy(p => p.MetadataToken))
            {
                // Write-only properties are left out because the generated member is read back
                // from the object.
                if (!prop.CanRead)
                {
                    continue;
                }

                if (prop.PropertyType == typeof(ExtensionDataObject))
                {
                    // Skip inherited serialization data object
                    continue;
                }

                if (SkipMember(prop))
                    continue;

                // Can be null for a type that maps to nothing; the FlexParameter is still added
                // with that null class.
                var fc = FlexifyTypeString(prop.PropertyType, imports);

                var memberAtt = ((DataMemberAttribute) prop
                    .GetCustomAttributes(typeof(DataMemberAttribute), true).FirstOrDefault());

                // For properties, IsRequired is true when the class has DataContract or the
                // property lacks DataMember. Only a DataMember property on a class without
                // DataContract takes its IsRequired value, e.g. [DataMember(IsRequired = false)]
                // in such a class gives false.
                members.Add(new FlexParameter()
                {
                    Name = MapName(prop.Name, propertyNameMap),
                    Class = fc,
                    DeprecationMessage = prop.GetCustomAttributes(typeof(Deprecated), true).Select(x => ((Deprecated)x).Message).FirstOrDefault(),
                    DeferredDeprecation = prop.GetCustomAttributes(typeof(Deprecated), true).Select(x => ((Deprecated)x).Deferred).FirstOrDefault(),
                    IsRequired = (dataContract != null || memberAtt == null) || memberAtt.IsRequired
                });
            }

            // Add fields as getters

            foreach (var field in
                type.GetFields(BindingFlags.Instance | BindingFlags.Public).OrderBy(p => p.MetadataToken))
            {
                if (SkipMember(field))
                    continue;

                var fc = FlexifyTypeString(field.FieldType, imports);

                var memberAtt = (DataMemberAttribute)field.GetCustomAttributes(typeof(DataMemberAttribute), true).FirstOrDefault();

                // Fields take IsRequired from their DataMember attribute and default to true when
                // it is absent, whatever DataContract says.
                members.Add(new FlexParameter()
                {
                    Name = MapName(field.Name, propertyNameMap),
                    Class = fc,
                    DeprecationMessage = field.GetCustomAttributes(typeof(Deprecated), true).Select(x => ((Deprecated)x).Message).FirstOrDefault(),
                    DeferredDeprecation = field.GetCustomAttributes(typeof(Deprecated), true).Select(x => ((Deprecated)x).Deferred).FirstOrDefault(),
                    IsRequired = memberAtt == null || memberAtt.IsRequired
                });
            }

            if (EnforceFlexCompatibility)
            {

                var flexIllegalKeywords = new HashSet<string>
                {
                    "Date"
                };

                // Deprecated's Message defaults to "", so any member with a Deprecated attribute
                // has a non-null message. Since SkipMember removed non-deferred ones, this filter
                // excludes the deferred-deprecated members from the reserved-name check.
                var nonDeprecatedMembers = members.Where(x => x.DeprecationMessage == null)
                    .Select(item => item.Name);

                var intersection = nonDeprecatedMembers.Intersect(flexIllegalKeywords);

                // Lists every clashing name in the message, each preceded by a space, and aborts
                // generation for the type.
                if (intersection.Any())
                    throw new ArgumentException(string.Format("The name(s) {0} can not be used as a property/field. In class " + type.Name, 
                        intersection.Aggregate("", (acc, next) => acc + " " + next)));
            }
            return members;
        }

        private string MapName(string name, Dictionary<string,string> memberNameMap)
        {
            if(memberNameMap != null && memberNameMap.ContainsKey(name))
                return memberNameMap[name];
            return name;
        }

        /// <summary>
        /// Drives generation for one service type. Caller-supplied constructor arguments and
        /// functions come first, then those found by reflection. All types reachable from used
        /// signatures are returned through foundClasses, and GenerateServiceCode receives the
        /// functions sorted by name. serviceVersion is stored for subclasses, and
        /// includeCtorParamPredicate can drop constructor parameters, keeping all by default.
        /// </summary>
        public void GenerateService(string name, IEnumerable<FlexFunction> addedFunctions, IEnumerable<FlexParameter> addedConstructorArguments,
            Type reflectiontype, bool boxIfNotRemoteResponse, out HashSet<Type> foundClasses, int serviceVersion = 1, Func<ParameterInfo,bool> includeCtorParamPredicate = null)
        {
            includeCtorParamPredicate ??= _ => true;

           
            ServiceVersion = serviceVersion;

            var ctorArguments = new List<FlexParameter>();
            if (addedConstructorArguments != null)
                ctorArguments.AddRange(addedConstructorArguments);

            var imports = new HashSet<string>();

            foundClasses = new HashSet<Type>();

            // Parameters of every public constructor are appended in order, so a type with several
            // public constructors contributes all of their parameters to the one list.
            foreach (var cinfo in reflectiontype.GetConstructors())
            {
                if (!cinfo.IsPublic)
                    continue;

                foreach (var param in cinfo.GetParameters().Where(includeCtorParamPredicate))
                {
                    var t = param.ParameterType;

                    var nm = param.Name;

                    var fc = FlexifyTypeString(t, imports);

                    ctorArguments.Add(new FlexParameter { Name = nm, Class = fc });

                    AppendChildObjects(foundClasses, param.ParameterType);
                }
            }

            var methods = new List<MethodInfo>();
            
            AppendBaseMethods(reflectiontype, methods, foundClasses);

            var searchedClasses = new List<Type>(foundClasses);

            foreach (var t in searchedClasses.ToList())
                AppendChildObjects(foundClasses, t);

            var flexFunctions = new List<FlexFunction>();


            if(addedFunctions != null)
                flexFunctions.AddRange(addedFunctions);

            // Methods come from AppendBaseMethods, most-derived class first, with overridden base
            // declarations already removed.
            foreach (var method in methods)
            {
                var isDeprecated = method.GetCustomAttributes(typeof(Deprecated), true).Count() > 0;

                // A deprecated method's return type is mapped with no import set, so it adds no
                // import lines.
                var returntype = FlexifyTypeString(method.ReturnType, isDeprecated ? null : imports);

                var fn = new FlexFunction
                {
                    FireAndForget = method.GetCustomAttribute<FireAndForget>(true) != null || method.GetCustomAttribute<RalsaRo.RPC.FireAndForget>(true) != null,
                    Name = method.Name,
                    Parameters = new List<FlexParameter>(),
                    ReturnClass = returntype,
                    Abstract = method.GetCustomAttributes(typeof(FlexAbstract), true).Count() + method.GetCustomAttributes(typeof(Abstract), true).Count() > 0,
                    DeprecationMessage = method.GetCustomAttributes(typeof(Deprecated), true).Select(x => ((Deprecated)x).Message).FirstOrDefault(),
                    HasDebugPathParameter = method.CustomAttributes.Any(x => x.AttributeType == typeof(HasPathParameter)),
                    BoxResult = boxIfNotRemoteResponse
                };

                flexFunctions.Add(fn);

                if (isDeprecated)
                {
                    // Don't generate parameters of deprecated functions.
                    continue;
                }

                var parameters = fn.Parameters;
                foreach (var param in method.GetParameters())
                {
                    var valtype = FlexifyTypeString(param.ParameterType, imports);

                    parameters.Add(new FlexParameter
                    {
                        Name = param.Name,
                        Class = valtype,
                        DeprecationMessage = param.GetCustomAttributes(typeof(Deprecated), true).Select(x => ((Deprecated)x).Message).FirstOrDefault(),
                        HasDefaultValue = param.HasDefaultValue,
                        DefaultValue = param.DefaultValue
                    });
                }
            }

            // OrderBy is stable, so overloads with the same name keep their relative order.
            // Caller-added functions are sorted together with reflected ones.
            flexFunctions = flexFunctions.OrderBy(x => x.Name).ToList();

            GenerateServiceCode(name, flexFunctions, ctorArguments, imports);
        }

        /// <summary>
        /// Renders a parameter's default value as source text. A null default becomes "null",
        /// strings and chars are quoted, and floats and doubles use the invariant culture so 1.5
        /// prints as "1.5" on any machine. Booleans are lowercased because Boolean.ToString gives
        /// "True"/"False". Other values use ToString.
        /// </summary>
        internal static string GetParameterDefaultValueString(FlexParameter p)
        {
            if (p.DefaultValue == null)
                return "null";

            var paramType = p.DefaultValue.GetType();
            if (paramType == typeof(String))
            {
                return $"\"{p.DefaultValue}\"";
            }
            else if (paramType == typeof(Char))
            {
                return $"'{p.DefaultValue}'";
            }
            else if (paramType == typeof(Single))
            {
                return Convert.ToString((Single)p.DefaultValue, System.Globalization.CultureInfo.InvariantCulture);
            }
            else if (paramType == typeof(Double))
            {
                return Convert.ToString((Double)p.DefaultValue, System.Globalization.CultureInfo.InvariantCulture);
            }
            else if (paramType == typeof(Boolean))
            {
                return (Boolean)p.DefaultValue ? "true" : "false";
            }
            else
            {
                return p.DefaultValue.ToString();
            }
        }
    }

    /// <summary>
    /// One service method as seen by the language generators. A deprecated method is represented
    /// with an empty Parameters list.
    /// </summary>
    public class FlexFunction
    {
        public string Name;
        public List<FlexParameter> Parameters;
        public bool Abstract;
        public bool BoxResult;
        public FlexClass ReturnClass;
        public string DeprecationMessage;
        public bool FireAndForget;
        public bool HasDebugPathParameter;
    }

    /// <summary>
    /// A named, typed slot: a constructor argument, a method parameter or a value-object member.
    /// IsRequired and DeferredDeprecation are filled only by GetMembers; the other builders leave
    /// their defaults.
    /// </summary>
    public class FlexParameter
    {
        public string Name;
        public FlexClass Class;
        public string DeprecationMessage;
        public bool HasDefaultValue;
        public object DefaultValue;
        public bool IsRequired = true;
        public bool DeferredDeprecation = false;
    }

    /// <summary>
    /// This class is agnostic to its language (used to be internal to Flex generator)
    /// FlexClass objects are gathered in the CodeGenerator phase, and trasferred by other code generators to their language
    /// </summary>
    public class FlexClass
    {
        /// <summary>
        /// The name in the source language's terms, e.g. "int" or "ColorEnum". InnerName holds the
        /// target-side name, e.g. "int" or "String" for an enum.
        /// </summary>
        public string OriginalInnerName;
        public bool IsVector;
        public bool IsDictionary;
        public bool IsNullable;

        /// <summary>
        /// Native for built-in mappings; otherwise Class, Enum or Ignored as chosen in
        /// FlexifySimpleTypeString.
        /// </summary>
        public FlexClassType Type;

        public string EnumerationValues;
        public string EnumerationObjectName;

        /// <summary>
        /// The type this description was built from, after Task, array and List unwrapping, so for
        /// a List&lt;Dictionary&lt;K,V&gt;&gt; member it is the dictionary.
        /// </summary>
        public Type SourceType { get; }

        public Type InnerType;

        /// <summary>
        /// Builds a native type and picks InnerName from the native kind. Guid is carried as
        /// "String", and all numeric kinds other than int and uint become "Number". An unlisted
        /// kind throws ArgumentException.
        /// </summary>
        public FlexClass(Type sourceType, string originalName, FlexNativeTypes type, bool isVector = false)
        {
            SourceType = sourceType;

            this.Type = FlexClassType.Native;
            IsVector = isVector;

            OriginalInnerName = originalName;

            switch (type)
            {
                case FlexNativeTypes.Boolean:
                    InnerName = "Boolean";
                    break;
                case FlexNativeTypes.ByteArray:
                    InnerName = "ByteArray";
                    break;
                case FlexNativeTypes.String:
                    InnerName = "String";
                    break;
                case FlexNativeTypes.Guid:
                    InnerName = "String";
                    break;
                case FlexNativeTypes.Date:
                    InnerName = "Date";
                    break;
                case FlexNativeTypes.Int:
                    InnerName = "int";
                    break;
                case FlexNativeTypes.Uint:
                    InnerName = "uint";
                    break;
                case FlexNativeTypes.Number:
                    InnerName = "Number";
                    break;
                case FlexNativeTypes.Void:
                    InnerName = "void";
                    break;
                default:
                    throw new ArgumentException();

            }
        }

        /// <summary>
        /// Builds a class, enum or ignored type with explicit source-side and target-side names.
        /// </summary>
        public FlexClass(Type sourceType, string originalInnerName, string innerName, FlexClassType type, bool isVector = false, Type innerType = null)
        {
            SourceType = sourceType;

            InnerName = innerName;
            OriginalInnerName = originalInnerName;
            Type = type;
            IsVector = isVector;
            InnerType = innerType;
        }

        /// <summary>
        /// Used for Dictionary<> type
        /// </summary>
        public Type[] DictionaryInnerTypes
        {
            // Reads the key and value types straight from SourceType's generic arguments, so it
            // relies on IsDictionary being set only when SourceType is a Dictionary<,>, as
            // FlexifyTypeString does.
            get
            {
                if (!IsDictionary)
                    return new Type[0];

                var keys = SourceType.GetGenericArguments()[0];
                var vals = SourceType.GetGenericArguments()[1];

                return new[] { keys, vals };
            }
        }

        public string InnerName { get; private set; }
    }

    internal static class CSharpFlexClassExtensions
    {
        /// <summary>
        /// Produces the C# spelling of a mapped type: a nullable int vector becomes
        /// "List&lt;int?&gt;", and a plain Foo stays "Foo". Vectors are always written as
        /// List&lt;&gt; regardless of whether the source was an array.
        /// </summary>
        public static string CSName(this FlexClass fc)
        {
            string cname = fc.OriginalInnerName + (fc.IsNullable ? "?" : "");

            return fc.IsVector ? "List<" + cname + ">" : cname;
        }
    }
}
