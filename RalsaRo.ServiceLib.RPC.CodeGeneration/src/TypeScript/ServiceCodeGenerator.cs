/*
 * Builds the TypeScript client class for one RPC service as text, from the service settings, its
 * methods and its constructor arguments. GetServiceCode joins the import block from
 * GenerateImports with the class from GenerateClass, and GenerateClass adds one method per entry
 * from GetServiceMethods. Three modes shape the output: WebViewRpc, then LocalRpc, then a remote
 * mode when neither flag is set. Only remote mode emits a version, a serviceConstructor object and
 * the calling URL in each payload. Every generated method fills a parameters object, wraps it with
 * createWrapper and hands it to the injected serviceCaller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RalsaRo.ServiceLib.RPC.CodeGeneration.TypeScript
{
    internal class ServiceCodeGenerator : BaseCodeGenerator
    {
        public bool UseInterfaces { get; set; } = true;
        /// <summary>
        /// Emitted as the static version field of the generated class, and so into every payload,
        /// but only in remote mode.
        /// </summary>
        public int ServiceVersion { get; set; } = 1;
        /// <summary>
        /// Class names that get no RpcId import; the check runs only when dependencies are
        /// included.
        /// </summary>
        private List<string> servicesWithoutRpcId = new List<string> { "BackendService", "BinaryUpload" };

        public ServiceCodeGenerator(TypeScriptSettings settings, List<FlexFunction> methods, List<FlexParameter> constructorArguments) : base(settings, methods, constructorArguments)
        {
        }

        /// <summary>
        /// The file is named after the class and gets an empty path; the imports always come first,
        /// so the class text sits below them.
        /// </summary>
        public TypeScriptFile GetServiceCode(bool includeDependencies)
        {
            var imports = GenerateImports(includeDependencies);
            var classString = GenerateClass();

            var servicesCode = new StringBuilder();
            servicesCode.Append(imports);
            servicesCode.Append(classString);

            return new TypeScriptFile(Settings.ClassName, servicesCode.ToString(), "");
        }

        protected override StringBuilder GenerateImports(bool includeDependencies)
        {
            var imports = new StringBuilder();
            imports.AppendLine("/** Third party and libraries imports */");
            // WebViewRpc is checked before LocalRpc, so it wins if both are set; both local modes
            // use RpcLocalPayload, and remote mode uses RpcServicePayload.
            if (Settings.WebViewRpc)
            {
                imports.AppendLine("import {RpcWebViewServiceCaller} from '@webview/rpc/rpcWebViewServiceCaller';");
                imports.AppendLine("import {RpcLocalPayload} from '@shared/rpc/models/rpcPayload';");
            }
            else if (Settings.LocalRpc)
            {
                // A service that lives inside the shared code reaches the rpc models by a relative
                // path instead of the @shared alias.
                var prefix = Settings.ServiceIsPartOfShared ? "../../" : "@shared/";
                imports.AppendLine("import {RpcDesktopCaller} from '" + prefix + "rpc/models/rpcDesktopCaller';");
                imports.AppendLine("import {RpcLocalPayload} from '" + prefix + "rpc/models/rpcPayload';");
            }
            else if (Settings.ServiceIsPartOfShared)
            {
                imports.AppendLine("import {RpcServiceCaller} from '@shared/rpc/models/rpcServiceCaller';");
                imports.AppendLine("import {RpcServicePayload} from '@shared/rpc/models/rpcPayload';");
            }
            else
            {
                imports.AppendLine("import {RpcServiceCaller} from '@shared/rpc/models/rpcServiceCaller';");
                imports.AppendLine("import {RpcServicePayload} from '@shared/rpc/models/rpcPayload';");
            }

            // Without dependencies the block holds only the caller and payload imports, with no
            // RpcId, no contract imports and no trailing blank line.
            if (includeDependencies)
            {

                var dependencyImportResult = GenerateDependencyImports();

                if (!servicesWithoutRpcId.Contains(Settings.ClassName))
                {
                    imports.AppendLine("import {RpcId} from '@shared/rpc/models/rpcId';");
                }

                if (dependencyImportResult.Imports.Any())
                {
                    imports.AppendLine("/** Contract imports */");
                    foreach (var import in dependencyImportResult.Imports)
                        imports.AppendLine(import);
                }

                imports.AppendLine();
            }

            return imports;
        }

        protected override StringBuilder GenerateClass()
        {
            var serviceCode = new StringBuilder();

            serviceCode.AppendLine($"export class {Settings.ClassName} {'{'}");
            serviceCode.AppendLine();
            // Remote mode only: the serviceConstructor field is typed with the constructor
            // arguments under their original names, so the server gets them as they were declared.
            if (!Settings.WebViewRpc && !Settings.LocalRpc)
            {
                serviceCode.AppendLine($"\tprivate static readonly version = {ServiceVersion};");
                serviceCode.AppendLine("\tprivate readonly serviceConstructor: {");

                constructorArguments.ForEach(x =>
                    {
                        serviceCode.AppendLine($"\t\t{x.Name}: {TypeScriptUtilities.GetTypeScriptType(x.Class)},");
                    }
                );
                serviceCode.AppendLine("\t};");
            }

            if (!string.IsNullOrEmpty(Settings.WebViewServiceNamespace))
            {
                serviceCode.AppendLine($"\tprivate static readonly namespace = '{Settings.WebViewServiceNamespace}';");
            }
            serviceCode.AppendLine();

            // Constructor arguments become camelCased parameters, and the caller is always
            // appended last as a public parameter property, so a service with no arguments still
            // takes a serviceCaller.
            var constructorArgumentsWithRpcServiceCaller = constructorArguments
                .Select(x => $"{TypeScriptUtilities.ToCamelCase(x.Name, false)}: {TypeScriptUtilities.GetTypeScriptType(x.Class)}")
                .ToList();
            constructorArgumentsWithRpcServiceCaller.Add($"public serviceCaller:{(Settings.WebViewRpc ? "RpcWebViewServiceCaller" : (Settings.LocalRpc ? "RpcDesktopCaller" : "RpcServiceCaller"))}");

            serviceCode.AppendLine($"\tconstructor({string.Join(", ", constructorArgumentsWithRpcServiceCaller)}) {'{'}");
            // Copies each camelCased parameter into serviceConstructor under its original name,
            // matching the type declared above.
            if (!Settings.WebViewRpc && !Settings.LocalRpc)
            {
                serviceCode.AppendLine($"\t\tthis.serviceConstructor = {'{'}");
                constructorArguments.ForEach(x =>
                        {
                            serviceCode.AppendLine($"\t\t\t{x.Name}: {TypeScriptUtilities.ToCamelCase(x.Name, false)},");
                        }
                    );
                serviceCode.AppendLine($"\t\t{'}'}");
            }

            serviceCode.AppendLine($"\t{'}'}");
            serviceCode.AppendLine();

            // createWrapper builds the payload for every call: version and namespace only when
            // they apply, the command name, the calling URL and constructor values in remote mode,
            // and the parameters object.
            var rpcPayloadType = Settings.WebViewRpc || Settings.LocalRpc ? "RpcLocalPayload" : "RpcServicePayload";
            serviceCode.AppendLine($"\tprivate createWrapper<T>(parameters: T, commandName: string): {rpcPayloadType}<T> {'{'}");
            serviceCode.AppendLine($"\t\treturn {'{'}");
            if (!Settings.WebViewRpc && !Settings.LocalRpc)
                serviceCode.AppendLine($"\t\t\tversion: {Settings.ClassName}.version,");
            if (!string.IsNullOrEmpty(Settings.WebViewServiceNamespace))
                serviceCode.AppendLine($"\t\t\tnamespace: {Settings.ClassName}.namespace,");

            serviceCode.AppendLine("\t\t\tcommand: commandName,");
            if (!Settings.WebViewRpc && !Settings.LocalRpc)
            {
                serviceCode.AppendLine("\t\t\tcallingUrl: window.location.href,");
                serviceCode.AppendLine("\t\t\tconstructor: this.serviceConstructor,");
            }

            serviceCode.AppendLine("\t\t\tparameters: parameters,");
            serviceCode.AppendLine($"\t\t{'}'};");
            serviceCode.AppendLine($"\t{'}'}");
            serviceCode.AppendLine();

            // Methods are appended in the order of the methods list, after createWrapper and
            // before the closing brace of the class.
            var serviceMethods = GetServiceMethods();
            foreach (var serviceMethod in serviceMethods)
            {
                serviceCode.AppendLine(serviceMethod);
            }

            serviceCode.AppendLine($"{'}'}");
            serviceCode.AppendLine();
            return serviceCode;
        }

        private IEnumerable<string> GetServiceMethods()
        {
            var methodGroups = new List<string>();

            foreach (var method in methods)
            {
                // skip any methods that are deprecated
                if (!string.IsNullOrEmpty(method.DeprecationMessage)) continue;

                var serviceMethod = new StringBuilder();
                // Only parameters whose type's inner name is "bytearray", compared
                // case-insensitively, switch a method to form-data upload.
                var hasByteArrayOrStreamParameter = method.Parameters.Any(p => p.Class.InnerName.ToLower() == "bytearray");
                var byteArrayParameterNames = hasByteArrayOrStreamParameter ? method.Parameters.Where(p => p.Class.InnerName.ToLower() == "bytearray").Select(x => x.Name).ToArray() : new string[0];

                serviceMethod.AppendLine("\t/**");
                serviceMethod.AppendLine("\t * " + method.Name);
                // Lists only parameters that have defaults, camelCased, with the default text
                // produced by CodeGenerator.
                if (method.Parameters.Any(x => x.HasDefaultValue))
                {
                    var arguments = method.Parameters.Where(x => x.HasDefaultValue).Select(p => TypeScriptUtilities.ToCamelCase(p.Name, false) + " = " + CodeGenerator.GetParameterDefaultValueString(p));
                    serviceMethod.AppendLine("\t * Defaults: " + string.Join(", ", arguments));
                }

                // Warns in the generated doc comment when the return type or any parameter is
                // numeric beyond JavaScript number precision.
                if (TypeScriptUtilities.IsNumberWithHigherPrecisionThanJs(method.ReturnClass.SourceType))
                {
                    serviceMethod.AppendLine("\t * This function returns a number with higher precision than JS supports. You might lose precision using this value");
                }

                if (method.Parameters.Any(p => TypeScriptUtilities.IsNumberWithHigherPrecisionThanJs(p.Class.SourceType)))
                {
                    serviceMethod.AppendLine("\t * This function expects a number with higher precision than JS supports. You might lose precision using this value");
                }

                serviceMethod.AppendLine("\t */");

                var methodName = TypeScriptUtilities.ToCamelCase(method.Name, false);
                var parameters = string.Join(", ", method.Parameters.Select(p => $"{TypeScriptUtilities.ToCamelCase(p.Name, false)}: {TypeScriptUtilities.GetTypeScriptType(p)}"));

                // Fire-and-forget methods are declared void and not async; all others are async
                // and return a Promise of the mapped return type.
                if (method.FireAndForget)
                {
                    serviceMethod.AppendLine($"\tpublic {methodName}({parameters}): void {'{'}");
                }
                else
                {
                    serviceMethod.AppendLine($"\tpublic async {methodName}({parameters}): Promise<{TypeScriptUtilities.GetTypeScriptType(method.ReturnClass)}> {'{'}");
                }


                // Every parameter is paired with false, so the "this." prefix below is never added
                // and each value is the local camelCased parameter.
                var parametersForCall = method.Parameters.Select(x => new Tuple<bool, FlexParameter>(false, x)).ToList();

                // Keys keep the original parameter names while values use the camelCased
                // variables, so the server sees the names it declared.
                serviceMethod.AppendLine($"\t\tconst parameters = {'{'}");
                if (parametersForCall.Any())
                {
                    parametersForCall.ForEach(x =>
                    {
                        string name = x.Item2.Name;
                        string value;
                        // A byte array parameter is not put in the JSON; its entry holds the
                        // quoted text colon-plus-name, and the data itself goes into the form
                        // body.
                        if (hasByteArrayOrStreamParameter && byteArrayParameterNames.Contains(name))
                        {
                            value = $"':{name}'";
                        }
                        else
                        {
                            value = (x.Item1 ? "this." : string.Empty) + TypeScriptUtilities.ToCamelCase(name, false);
                        }
                        serviceMethod.AppendLine($"\t\t\t{name}: {value},");
                    }
                    );
                }

                serviceMethod.AppendLine($"\t\t{'}'};");

                string methodCall;
                // Local modes pick the caller method by FireAndForget; remote mode picks it by the
                // presence of a byte array parameter, so there FireAndForget changes only the
                // signature.
                if (Settings.WebViewRpc || Settings.LocalRpc)
                {
                    methodCall = method.FireAndForget ? "callVoidLocal" : "callLocal";
                }
                else
                {
                    methodCall = hasByteArrayOrStreamParameter ? "callServiceWithFormData" : "callService";
                }

                // The form body is built and passed as a second argument whenever a byte array
                // parameter exists, in local modes too: a 'json' entry first, then one entry per
                // byte array parameter keyed by its original name.
                if (hasByteArrayOrStreamParameter)
                {
                    serviceMethod.AppendLine($"\t\tconst body = new FormData();");
                    serviceMethod.AppendLine($"\t\tbody.append('json', null);");
                    foreach (var name in byteArrayParameterNames)
                    {
                        serviceMethod.AppendLine($"\t\tbody.append('{name}', {TypeScriptUtilities.ToCamelCase(name, false)});");
                    }
                    // The command sent is the method's original name, not the camelCased one used
                    // for the TypeScript method.
                    serviceMethod.AppendLine($"\t\treturn this.serviceCaller.{methodCall}(this.createWrapper(parameters, '{method.Name}'), body);");
                }
                else
                {
                    serviceMethod.AppendLine($"\t\treturn this.serviceCaller.{methodCall}(this.createWrapper(parameters, '{method.Name}'));");
                }
                serviceMethod.AppendLine("\t}");

                methodGroups.Add(serviceMethod.ToString());
            }

            return methodGroups;
        }
    }

}
