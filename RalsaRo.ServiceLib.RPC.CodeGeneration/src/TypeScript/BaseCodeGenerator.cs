/*
 * Base for the TypeScript class generators. GetCode joins the import and class text that
 * subclasses supply into a TypeScriptFile named after Settings.ClassName.
 * GenerateDependencyImports collects the classes used by constructor arguments, method parameters
 * and return types. Each one that is not a basic TypeScript type becomes one import line, checked
 * first against a blacklist. A dictionary class imports its value type instead of itself.
 */
using RalsaRo.RPC;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RalsaRo.ServiceLib.RPC.CodeGeneration.TypeScript
{
    public abstract class BaseCodeGenerator
    {
        protected readonly List<FlexFunction> methods;
        protected readonly List<FlexParameter> constructorArguments;
        public TypeScriptSettings Settings { get; }

        public BaseCodeGenerator(TypeScriptSettings settings, List<FlexFunction> methods, List<FlexParameter> constructorArguments)
        {
            Settings = settings;
            this.methods = methods;
            this.constructorArguments = constructorArguments;
        }

        public TypeScriptFile GetCode(bool includeDependencies)
        {
            // The imports come before the class body in the produced text.
            var codeImports = GenerateImports(includeDependencies);
            var classContent = GenerateClass();

            StringBuilder builder = new StringBuilder();
            builder.Append(codeImports);
            builder.Append(classContent);

            return new TypeScriptFile(Settings.ClassName, builder.ToString(), "");
        }

        protected abstract StringBuilder GenerateImports(bool includeDependencies);
        protected abstract StringBuilder GenerateClass();

        protected string GetServiceDependencyClass(FlexClass flexClass)
        {
            var name = TypeScriptUtilities.GetTypeScriptType(flexClass);
            return TrimArrayBrackets(name);
        }

        protected string GetServiceDependencyClass(Type type)
        {
            var name = TypeScriptUtilities.GetTypeScriptType(type);
            return TrimArrayBrackets(name);
        }

        /// <summary>
        /// Strips every trailing "[]", so "Foo[][]" becomes "Foo" and the element type is what gets
        /// imported.
        /// </summary>
        protected string TrimArrayBrackets(string name)
        {
            while (name.EndsWith("[]"))
            {
                name = name.Substring(0, name.Length - 2);
            }
            return name;
        }

        protected DependencyImportResult GenerateDependencyImports()
        {
            var result = new DependencyImportResult
            {
                Imports = new List<string>()
            };

            // CollectDependencies removes duplicates by full C# type name, and this set then
            // removes duplicates by TypeScript name. Two types that map to the same TypeScript
            // name therefore produce one import.
            var includedNames = new HashSet<string>();
            var dependencyClasses = CollectDependencies();
            foreach (var flexClass in dependencyClasses)
            {
                if (flexClass.SourceType == typeof(RPC_ID))
                {
                    continue; // Not meant for client generation.
                }
                if (!flexClass.IsDictionary)
                {
                    AddDependencies(includedNames, GetServiceDependencyClass(flexClass), flexClass.SourceType, result.Imports);
                    continue;
                }

                // A dictionary has no class of its own to import, so its value type is imported
                // instead.
                var dictionaryType = CodeGenerator.GetDictionaryValueType(flexClass.SourceType);
                var className = GetServiceDependencyClass(dictionaryType);
                AddDependencies(includedNames, className, dictionaryType, result.Imports);
            }

            return result;
        }

        // You are trying to return an object to the client that the client have no direct support for using. In the end
        // the client will receive an Array, but it will not know what to do with it, since it does not know which object
        // type to use. Returning IEnumerable for example, results in an Array, since the actual object (List for example)
        // is not included in the object.
        private readonly HashSet<String> blacklistedTypes = new HashSet<string>()
        {
            "IEnumerable"
        };

        /// <summary>
        /// Drops the generic arity before the lookup, so "IEnumerable`1" is checked as
        /// "IEnumerable" and throws.
        /// </summary>
        void ValidateServiceDependencyType(string typeName)
        {
            var indexBacktick = typeName.IndexOf("`");
            string unemeneratedTypename = indexBacktick != -1 ? typeName.Substring(0, indexBacktick) : typeName;
            if (blacklistedTypes.Contains(unemeneratedTypename))
            {
                throw new InvalidCastException($"Type {unemeneratedTypename} is blacklisted. You are probably trying to pass a type from the service to the client, that the client will not be able to use. The solution is usually to use e.g. List instead of IEnumerable.");
            }
        }

        void AddDependencies(HashSet<string> includedNames, string depencyName, Type dependencyType, List<string> contractImports)
        {

            // The name is recorded even for basic types, so a repeat is skipped at once.
            if (includedNames.Contains(depencyName))
                return;

            includedNames.Add(depencyName);

            if (!TypeScriptUtilities.IsBasicTypeScriptType(depencyName))
            {
                ValidateServiceDependencyType(dependencyType.Name);

                var absolutepath = TypeScriptUtilities.GetAbsoluteIncludePath(dependencyType);
                string depencypath = "'";
                // The "./" plus ContractRoot prefix is added only for paths that are not library
                // paths. ReplaceLibraryPath then rewrites the path.
                if (!Settings.HasLibraryPath(absolutepath))
                {
                    depencypath = depencypath + "./" + this.Settings.ContractRoot + "/";
                }

                absolutepath = Settings.ReplaceLibraryPath(absolutepath);
                // With ContractRoot "contracts" and a non-library path "models", a type OrderItem
                // gives an import from './contracts/models/' followed by the file name that
                // ToCamelCase returns.
                depencypath = depencypath + absolutepath + "/" + TypeScriptUtilities.ToCamelCase(depencyName, false) + "'";
                contractImports.Add($"import {'{'}{depencyName}{'}'} from {depencypath};");
            }
        }

        /// <summary>
        /// Walks the constructor arguments first, then each method's parameters and return class,
        /// keeping the first FlexClass seen for each full type name. A return class with no
        /// SourceType is skipped.
        /// </summary>
        List<FlexClass> CollectDependencies()
        {
            Dictionary<string, FlexClass> dependencies = new Dictionary<string, FlexClass>();
            foreach (var flexParameter in constructorArguments)
            {
                if (!dependencies.ContainsKey(flexParameter.Class.SourceType.FullName))
                    dependencies.Add(flexParameter.Class.SourceType.FullName, flexParameter.Class);
            }

            foreach (var flexFunction in methods)
            {
                foreach (var flexParameter in flexFunction.Parameters)
                {
                    if (!dependencies.ContainsKey(flexParameter.Class.SourceType.FullName))
                        dependencies.Add(flexParameter.Class.SourceType.FullName, flexParameter.Class);
                }

                if (flexFunction.ReturnClass.SourceType != null && !dependencies.ContainsKey(flexFunction.ReturnClass.SourceType.FullName))
                    dependencies.Add(flexFunction.ReturnClass.SourceType.FullName, flexFunction.ReturnClass);
            }

            return dependencies.Values.ToList();
        }
  
        /// <summary>
        /// Carries the import lines built by GenerateDependencyImports.
        /// </summary>
        public class DependencyImportResult
        {
            public List<string> Imports = new List<string>();
        }
    }
}
