/*
 * Writes a C# client source file for an RPC service to the stream given at construction, through
 * the outputWriter inherited from CodeGenerator. GenerateServiceCode writes the header with the
 * using lines and the opening namespace brace. It then writes a client class holding a
 * constructor, a NewCommand helper and the sync, callback and async wrappers for each function,
 * and finally opens a value-object region. GenerateEnum and GenerateValueObject append their types
 * inside that namespace. Flush closes the region and the namespace, so it comes last. The settings
 * object decides which parts are written and in what form.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace RalsaRo.ServiceLib.RPC.CodeGeneration
{
    public class CSharpGenerator : CodeGenerator
    {
        /// <summary>
        /// Consulted by every generate method to choose what to emit. It is held by reference as
        /// passed in.
        /// </summary>
        private readonly CSharpGeneratorSettings _settings;

        public CSharpGenerator(CSharpGeneratorSettings settings, Stream outputstream) : base(outputstream, false)
        {
            _settings = settings;
            // Copied into the base class once, so later changes to the settings flag do not reach
            // the base.
            EnforceFlexCompatibility = settings.EnforceFlexCompatibility;
        }

        /// <summary>
        /// Closes what GenerateServiceCode left open. The value-object region is opened only when
        /// service methods are not skipped, hence the same check here, and the closing brace ends
        /// the namespace begun by GenerateHeader.
        /// </summary>
        public override void Flush()
        {
            if (!_settings.SkipServiceMethods)
                outputWriter.WriteLine("	#endregion");
            outputWriter.WriteLine("}");
            base.Flush();
        }

        /// <summary>
        /// Left empty, so no imports are gathered through this hook. The C# header builds its using
        /// list from fixed names, shared namespaces and the imports passed to GenerateServiceCode.
        /// </summary>
        protected override void AddToImports(HashSet<string> importedTypes, string typename, Type type, bool basepackage)
        {
        }

        protected override void GenerateServiceCode(string name, IEnumerable<FlexFunction> flexFunctions, List<FlexParameter> constructorArguments, HashSet<string> imports)
        {
            // With service methods skipped, only the header is written, with no derived imports,
            // and no value-object region is opened, which matches the check in Flush.
            if (_settings.SkipServiceMethods)
            {
                GenerateHeader(null);
                return;
            }
            GenerateHeader(imports);

            var cbuiltCode = new StringBuilder();
            // The generated class takes the service name plus Client, so a service named Orders
            // becomes OrdersClient.
            name = name + "Client";
            if (_settings.UseApmBaseClient)
                cbuiltCode.AppendLine(string.Format("	public class {0} : RalsaRo.ServiceLib.Common.Util.APMBaseClient\n	{{", name));
            else
                cbuiltCode.AppendLine(string.Format("	public class {0} : RalsaRo.RPC.BaseClient\n	{{", name));

            // Picks AddArgumentSimple or AddArgument for each argument. Only non-nullable,
            // non-vector primitives qualify, and byte[] and DateTime are excluded by their C#
            // names even when they are classed as Primitive.
            Func<FlexParameter, bool> issimpletype = param => param.Class.Type == FlexClassType.Primitive
                && !param.Class.IsNullable
                && !param.Class.IsVector
                && param.Class.CSName() != "byte[]"
                && param.Class.CSName() != "DateTime";

            // Controls the commas between constructor parameters. It is reset and reused for each
            // function's parameter list further down.
            bool first = true;
            StringBuilder constructorBuilder = new StringBuilder($"		public {name}(");
            StringBuilder constructorFieldAssignmentBuilder = new StringBuilder();
            // Opens the Commands region and the NewCommand helper. Every generated command is
            // created with the service version, and the loop below adds each stored constructor
            // argument to it.
            StringBuilder commandParameterBuilder = new StringBuilder("\t\t#region Commands\n\n\t\tprotected CommandBuilder NewCommand(string name)\n\t\t{\n\t\t\tCommandBuilder cb = new CommandBuilder(name, _version);\n");
            // Each constructor argument yields four pieces: a field, a constructor parameter, a
            // field assignment and a command argument. For example, int tenant gives "protected
            // int _tenant;", "int tenant", "_tenant = tenant;" and cb.AddArgumentSimple("tenant",
            // _tenant).
            foreach (var constructorArgument in constructorArguments)
            {
                if (!first) constructorBuilder.Append(", ");
                first = false;
                cbuiltCode.AppendLine(string.Format(@"		protected {0} _{1};", constructorArgument.Class.CSName(), constructorArgument.Name));
                constructorBuilder.Append($"{constructorArgument.Class.CSName()} {constructorArgument.Name}");
                constructorFieldAssignmentBuilder.AppendLine(string.Format(@"			_{0} = {0};", constructorArgument.Name));
                commandParameterBuilder.AppendLine(string.Format("\n			cb.AddArgument{0}(\"{1}\", _{1});",
                    issimpletype(constructorArgument) ? "Simple" : "", constructorArgument.Name));
            }

            // The comma before the trailing parameters is needed only when at least one
            // constructor argument was written.
            if (!first) constructorBuilder.Append(", ");
            // The branches are checked in order, so a custom prefix parameter wins over a fixed
            // CommandPrefix, which wins over a custom HttpClient. The _httpClient field and
            // parameter therefore exist only when neither prefix setting is used, and the client
            // string built later relies on this.
            if (_settings.CustomCommandPrefix)
            {
                constructorBuilder.AppendLine("string serviceurl, string commandPrefix = null) : base(serviceurl, commandPrefix)\n		{");
            }
            else if (!string.IsNullOrEmpty(_settings.CommandPrefix))
            {
                constructorBuilder.AppendLine(string.Format("string serviceurl) : base(serviceurl, \"{0}\")\n		{{", _settings.CommandPrefix));
            }
            else if (_settings.UseCustomHttpClient)
            {
                cbuiltCode.AppendLine("		private readonly HttpClient _httpClient;");
                constructorBuilder.AppendLine("HttpClient httpClient, string serviceurl) : base(serviceurl)\n		{");
                constructorFieldAssignmentBuilder.AppendLine("			_httpClient = httpClient;");
            }
            else
            {
                constructorBuilder.AppendLine("string serviceurl) : base(serviceurl)\n		{");
            }
            constructorBuilder.Append(constructorFieldAssignmentBuilder.ToString());
            constructorBuilder.AppendLine("		}");
            // ServiceVersion comes from the base class and is baked into the output as a literal.
            // NewCommand then passes it to every command.
            cbuiltCode.AppendLine("		protected int _version = " + ServiceVersion + ";\n");

            // Output order in the class is fields, the version field, the constructor and then the
            // NewCommand helper.
            cbuiltCode.AppendLine(constructorBuilder.ToString());
            commandParameterBuilder.AppendLine("			return cb;\n		}");
            cbuiltCode.AppendLine(commandParameterBuilder.ToString());


            // The three variants are gathered separately so the settings can include or drop each
            // one as a block after the loop.
            StringBuilder syncAppendBuilder = new StringBuilder();
            StringBuilder callBackAppendBuilder = new StringBuilder();
            StringBuilder asyncAppendBuilder = new StringBuilder();

            foreach (var flexFunction in flexFunctions)
            {
                // A deprecated function gets only a comment in the class body and no method in any
                // variant.
                if (flexFunction.DeprecationMessage != null)
                {
                    cbuiltCode.AppendLine("		// *** " + flexFunction.Name + " is deprecated - " + flexFunction.DeprecationMessage + "\n");
                    continue;
                }

                // For void, generictype is empty, giving Task and Action. For an int return it is
                // "<int>", giving Task<int> and Action<int>.
                bool isvoid = flexFunction.ReturnClass.InnerName == "void";
                var generictype = isvoid ? "" : "<" + flexFunction.ReturnClass.CSName() + ">";
                syncAppendBuilder.AppendLine();
                asyncAppendBuilder.AppendLine();

                // The defaults comment goes into the sync and async variants only. The default
                // values themselves are not put into any generated signature.
                if (flexFunction.Parameters.Any(x => x.HasDefaultValue))
                {
                    var values = flexFunction.Parameters.Where(x => x.HasDefaultValue).Select(p => p.Name + " = " + GetParameterDefaultValueString(p));
                    string commentLine = $"		// Defaults: {string.Join(", ", values)}";
                    syncAppendBuilder.AppendLine(commentLine);
                    asyncAppendBuilder.AppendLine(commentLine);
                }

                var commandBodyBuilder = new StringBuilder();
                // The double negation emits virtual when the function is abstract or
                // MakeMethodsVirtual is set. The same test is repeated for all three variants.
                syncAppendBuilder.Append($"		public {(!(!flexFunction.Abstract && !_settings.MakeMethodsVirtual) ? "virtual " : "")}" + flexFunction.ReturnClass.CSName() + " " + flexFunction.Name + "(");
                // The async variant adds an Async suffix and returns Task or Task<T>. The callback
                // variant adds a Begin prefix and returns void.
                asyncAppendBuilder.Append($"		public async {(!(!flexFunction.Abstract && !_settings.MakeMethodsVirtual) ? "virtual " : "")}" + "Task" + generictype + " " + flexFunction.Name + "Async" + "(");
                callBackAppendBuilder.Append($"\n		public {(!(!flexFunction.Abstract && !_settings.MakeMethodsVirtual) ? "virtual " : "")}" + "void Begin" + flexFunction.Name + "(");

                first = true;
                foreach (var parameter in flexFunction.Parameters)
                {
                    // A deprecated parameter is left out of every signature and of the command.
                    // Its note lands in the class body ahead of all methods, not next to the
                    // method.
                    if (parameter.DeprecationMessage != null)
                    {
                        cbuiltCode.AppendLine("		// *** parameter " + parameter.Name + " in " + flexFunction.Name + "() is deprecated - " + parameter.DeprecationMessage + "\n");
                        continue;
                    }
                    if (!first)
                    {
                        syncAppendBuilder.Append(", ");
                        callBackAppendBuilder.Append(", ");
                        asyncAppendBuilder.Append(", ");
                    }
                    first = false;

                    syncAppendBuilder.Append($"{parameter.Class.CSName()} {parameter.Name}");
                    callBackAppendBuilder.Append($"{parameter.Class.CSName()} {parameter.Name}");
                    asyncAppendBuilder.Append($"{parameter.Class.CSName()} {parameter.Name}");
                    // Each parameter is chained onto the command by its own name. A parameter int
                    // id, for example, becomes .AddArgumentSimple("id", id).
                    commandBodyBuilder.Append($"\n\t\t\t\t.AddArgument{(issimpletype(parameter) ? "Simple" : "")}(\"{parameter.Name}\", {parameter.Name})");
                }

                // The path parameter is added to the command and to the signature in every variant.
                if (flexFunction.HasDebugPathParameter)
                {
                    commandBodyBuilder.Append("\n\t\t\t\t.SetPathParameter(pathParameter)");
                    // The first flag decides the leading comma. It is cleared afterwards so that
                    // the callback's trailing parameters get their comma at the next step.
                    syncAppendBuilder.Append(first ? "string pathParameter" : ", string pathParameter");
                    asyncAppendBuilder.Append(first ? "string pathParameter" : ", string pathParameter");
                    callBackAppendBuilder.Append(first ? "string pathParameter" : ", string pathParameter");
                    first = false;
                }

                syncAppendBuilder.AppendLine(")\n		{");
                asyncAppendBuilder.AppendLine(")\n		{");
                // Every callback variant ends with an error handler and a result callback. The
                // comma is added only if some parameter came before them.
                if (!first) callBackAppendBuilder.Append(", ");
                callBackAppendBuilder.AppendLine($"Action<Exception, XElement> errorhandler, Action{generictype} callback)\n		{{");

                // Abstract functions get bodies that throw at run time, and no command is built
                // for them.
                if (flexFunction.Abstract)
                {
                    var exceptionString = "			throw new Exception(\"The function " + flexFunction.Name + " must be manually implemented\");";
                    syncAppendBuilder.AppendLine(exceptionString);
                    asyncAppendBuilder.AppendLine(exceptionString);
                    callBackAppendBuilder.AppendLine(exceptionString);
                }
                else
                {
                    var commandbuilder = "NewCommand(\"" + flexFunction.Name + "\")" + commandBodyBuilder.ToString();
                    // The HttpClient is passed only in the async calls, and only under the same
                    // conditions that made the constructor declare _httpClient. With either prefix
                    // setting active the string stays empty.
                    var client = _settings.UseCustomHttpClient && !_settings.CustomCommandPrefix && string.IsNullOrEmpty(_settings.CommandPrefix) ? "_httpClient, " : string.Empty;

                    // Boxed results are read from the raw XML reply. The value is taken from the
                    // Value element under Response by the generated client's serializer. A void
                    // boxed function only sends the command.
                    if (flexFunction.BoxResult)
                    {
                        syncAppendBuilder.AppendLine("			System.Xml.Linq.XElement xe = SendCommandXml(" + commandbuilder + ");");
                        asyncAppendBuilder.AppendLine("			System.Xml.Linq.XElement xe = await SendCommandXmlAsync(" + client + commandbuilder + ");");
                        if (!isvoid)
                        {
                            syncAppendBuilder.AppendLine("			return (" + flexFunction.ReturnClass.CSName() + ")serializer.GetValue(typeof(" + flexFunction.ReturnClass.CSName() + "), \"Value\", RalsaRo.Xml.Serializer.GetDBNull(), xe, \"Response\");");
                            asyncAppendBuilder.AppendLine("			return (" + flexFunction.ReturnClass.CSName() + ")serializer.GetValue(typeof(" + flexFunction.ReturnClass.CSName() + "), \"Value\", RalsaRo.Xml.Serializer.GetDBNull(), xe, \"Response\");");
                        }
                    }
                    else
                    {
                        syncAppendBuilder.AppendLine("			var command = " + commandbuilder + ";");
                        asyncAppendBuilder.AppendLine("			var command = " + commandbuilder + ";");
                        // Void functions send the command and discard the reply.
                        if (isvoid)
                        {
                            syncAppendBuilder.AppendLine("			SendCommandXml(command);");
                            asyncAppendBuilder.AppendLine("			await SendCommandXmlAsync(" + client + "command);");
                        }
                        else
                        {
                            syncAppendBuilder.AppendLine("			return SendCommand<" + flexFunction.ReturnClass.CSName() + ">(command);");
                            // When a prefix setting is active, client is empty, so both branches
                            // emit the same call.
                            if (_settings.UseCustomHttpClient)
                                asyncAppendBuilder.AppendLine("			return await SendCommandAsync<" + flexFunction.ReturnClass.CSName() + ">(" + client + "command);");
                            else
                                asyncAppendBuilder.AppendLine("			return await SendCommandAsync<" + flexFunction.ReturnClass.CSName() + ">(command);");
                        }
                    }
                    callBackAppendBuilder.AppendLine("			var command = " + commandbuilder + ";");
                    // The callback variant uses BeginSendCommandBoxed or BeginSendCommand with the
                    // return type as its generic argument. A non-boxed int function, for example,
                    // gives BeginSendCommand<int>(command, errorhandler, callback).
                    callBackAppendBuilder.AppendLine("			BeginSendCommand" + (flexFunction.BoxResult ? "Boxed" : "") + generictype + "(command, errorhandler, callback);");
                }

                syncAppendBuilder.AppendLine("		}");
                asyncAppendBuilder.AppendLine("		}");
                callBackAppendBuilder.AppendLine("		}");
            }

            // Whatever the function order, all sync methods come first, then the callbacks, then
            // the async methods. Each block is dropped when its setting is off.
            if (_settings.Sync)
                cbuiltCode.Append(syncAppendBuilder.ToString());
            if (_settings.Callbacks)
                cbuiltCode.AppendLine(callBackAppendBuilder.ToString());
            if (_settings.ASync)
                cbuiltCode.AppendLine(asyncAppendBuilder.ToString());

            // Closes the Commands region opened at the start of the NewCommand helper.
            cbuiltCode.AppendLine("		#endregion");

            outputWriter.WriteLine(cbuiltCode);

            outputWriter.WriteLine("	}");

            // The value-object region opened here stays open for GenerateEnum and
            // GenerateValueObject, and Flush closes it.
            outputWriter.WriteLine("\n	#region Value objects\n");
        }

        public override void GenerateEnum(Type type)
        {
            #region Guard clauses
            if (_settings.SkipEnums)
                return;

            // SharedNamespaces holds prefixes separated by "|". An enum whose namespace starts
            // with any of them is not emitted, since GenerateHeader imports those namespaces
            // instead.
            if (!string.IsNullOrWhiteSpace(this._settings.SharedNamespaces))
            {
                var sharedNamespaces = this._settings.SharedNamespaces.Split(new string[] { "|" }, StringSplitOptions.None);
                if (sharedNamespaces.Any(x => type.Namespace.StartsWith(x)))
                    return;
            }
            #endregion

            outputWriter.WriteLine("	[System.Reflection.ObfuscationAttribute(Feature = \"renaming\", Exclude = true, ApplyToMembers = true)]");
            outputWriter.WriteLine("	public enum " + GetFlexTypeName(type) + "\n	{");

            // The public static members of an enum type are its named values, and each one is
            // written with an explicit number.
            foreach (MemberInfo m in type.GetMembers(BindingFlags.Public | BindingFlags.Static))
            {
                // Convert.ToInt32 reads the value whatever the enum's underlying type is.
                var value = Convert.ToInt32(Enum.Parse(type, m.Name));
                // A member Red whose value is 2, for example, is written as "Red = 2,".
                outputWriter.WriteLine("		" + m.Name + " = " + value + ",");
            }

            outputWriter.WriteLine("	}\n");
        }

        public override void GenerateValueObject(Type type, Dictionary<string, string> propertyNameMap = null)
        {
            #region Guard clauses
            // Stream is never written out as a value object.
            if (type == typeof(Stream))
                return;

            if (_settings.SkipValueObjects)
                return;

            // Uses the same shared-namespace prefix skip as GenerateEnum.
            if (!string.IsNullOrWhiteSpace(this._settings.SharedNamespaces))
            {
                var sharedNamespaces = this._settings.SharedNamespaces.Split(new string[] { "|" }, StringSplitOptions.None);
                if (sharedNamespaces.Any(x => type.Namespace.StartsWith(x)))
                    return;
            }
            #endregion

            var name = GetClassName(type, propertyNameMap);

            outputWriter.WriteLine("	[System.Reflection.ObfuscationAttribute(Feature = \"renaming\", Exclude = true, ApplyToMembers = true)]");
            outputWriter.WriteLine("	public class " + name + "\n	{");

            // A fresh set is passed on each call, so nothing collected in it carries over to the
            // next type.
            var flexParameters = GetMembers(type, propertyNameMap, new HashSet<string>());
            foreach (var parameter in flexParameters)
            {
                // There are three cases. A member deprecated outright is written only as a
                // comment, and so is an Ignored class. Anything else becomes a real member.
                if (parameter.DeprecationMessage != null && !parameter.DeferredDeprecation)
                    outputWriter.WriteLine("		//public var " + parameter.Class.CSName() + " " + parameter.Name + " *** Deprecated - " + parameter.DeprecationMessage);
                else if (parameter.Class.Type == FlexClassType.Ignored)
                    outputWriter.WriteLine("		//public " + parameter.Class.CSName() + " " + parameter.Name + " *** Not autogenerated");
                else
                {
                    // A deferred deprecation keeps the member but marks it Obsolete with error set
                    // to true, so code that uses it fails to compile. The member is also made
                    // optional.
                    if (parameter.DeferredDeprecation)
                    {
                        // This changes the shared parameter object itself, so anything that reads
                        // IsRequired afterwards sees false.
                        parameter.IsRequired = false;
                        outputWriter.WriteLine($"		[Obsolete(\"{parameter.DeprecationMessage}\", true)]");
                        outputWriter.WriteLine("\t\t[RalsaRo.ServiceLib.RPC.CodeGeneration.CodeGenerator.Deprecated(Message =\"" + parameter.DeprecationMessage + "\")]");
                    }

                    // Only optional members get DataMember(IsRequired = false). Required members
                    // are written without it.
                    if (!parameter.IsRequired)
                    {
                        outputWriter.WriteLine("\t\t[DataMember(IsRequired = false)]");
                    }                   
                    // PropertyMembers chooses between auto-properties and public fields.
                    outputWriter.WriteLine("		public " + parameter.Class.CSName() + " " + parameter.Name + (_settings.PropertyMembers ? " { get; set; }" : ";"));
                }
            }

            outputWriter.WriteLine("	}\n");
        }

        private void GenerateHeader(HashSet<String> derivedImports)
        {
            var headerBuilder = new StringBuilder();
            // The first line of the file records the generation time stamp and the
            // GeneratedFromUrl setting.
            headerBuilder.AppendLine("// Generated " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + " from " + _settings.GeneratedFromUrl + "\n");

            // The fixed imports come first. System.Threading.Tasks is added only when async
            // methods are made, and System.Net.Http only for a custom HttpClient.
            var requiredImports = new List<string>() { "System", "System.Collections.Generic", "System.Runtime.Serialization", "System.Xml.Linq" };

            if (_settings.ASync)
                requiredImports.Add("System.Threading.Tasks");

            if (_settings.UseCustomHttpClient)
                requiredImports.Add("System.Net.Http");


            requiredImports.Add("RalsaRo.Xml");
            requiredImports.Add("RalsaRo.Geometry2D");
            requiredImports.Add("RalsaRo.Geometry3D");
            requiredImports.Add("RalsaRo.RPC");

            // Add shared namespaces
            if (!string.IsNullOrWhiteSpace(this._settings.SharedNamespaces))
            {
                // Each segment between "|" separators is imported as it stands.
                var sharedNamespaces = this._settings.SharedNamespaces
                    .Split(new string[] { "|" }, StringSplitOptions.None)
                    .ToList();
                requiredImports.AddRange(sharedNamespaces);
            }

            // Add derived imports
            if (derivedImports != null)
                requiredImports.AddRange(derivedImports);

            // Add import statements
            foreach (var import in requiredImports.Distinct())
            {
                headerBuilder.AppendLine("using " + import + ";");
            }

            // An empty or null Namespace setting falls back to RPCClient.
            var namespaceName = string.IsNullOrEmpty(_settings.Namespace) ? "RPCClient" : _settings.Namespace;
            // This brace stays open until Flush writes the closing brace.
            headerBuilder.AppendLine("\nnamespace " + namespaceName + "\n{");

            outputWriter.Write(headerBuilder);
        }
    }
}
