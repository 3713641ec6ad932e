namespace RalsaRo.ServiceLib.RPC.CodeGeneration.TypeScript
{
    using RalsaRo.RPC;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.IO.Compression;

    public class TypeScriptGenerator : CodeGenerator
    {
        private CodeGeneratorFactory codeGeneratorFactory;
        private BaseCodeGenerator codeGenerator;
        private readonly TypeScriptSettings _settings;
        private readonly List<Type> serviceTypes = new List<Type>();
        private Dictionary<string, string> propertyNameMap = null;

        public TypeScriptGenerator(TypeScriptSettings settings, Stream outputStream, CodeGeneratorFactory codeGeneratorFactory, bool zip = false)
            : base(outputStream, zip)
        {
            this._includeEnumsInTypeCollection = true;
            this._settings = settings;
            this.codeGeneratorFactory = codeGeneratorFactory;
        }

        public void AddServiceType(Type type)
        {
            serviceTypes.Add(type);
        }

        protected override void GenerateServiceCode(string name, IEnumerable<FlexFunction> flexFunctions, List<FlexParameter> constructorArguments, HashSet<string> imports)
        {
            _settings.ClassName = name;
            codeGenerator = codeGeneratorFactory.CreateCodeGenerator(_settings, flexFunctions.ToList(), constructorArguments, ServiceVersion);
        }

        public override void GenerateEnum(Type type)
        {
            serviceTypes.Add(type);
        }

        public override void GenerateValueObject(Type type, Dictionary<string, string> propertyNameMap = null)
        {
            serviceTypes.Add(type);
            this.propertyNameMap = propertyNameMap;
        }

        protected override bool SkipMember(MemberInfo memberinfo)
        {
            if (HasNoAngularAttribute(memberinfo))
                return true;
            return base.SkipMember(memberinfo);
        }

        private static bool HasNoAngularAttribute(MemberInfo memberinfo)
        {
            if (memberinfo.GetCustomAttribute(typeof(NoAngular)) != null)
            {
                return true;
            }
            return false;
        }

        public override void Flush()
        {
            if (codeGenerator != null)
            {
                var tsFile = codeGenerator.GetCode(outputZip != null);
                WriteFileContent(tsFile.Content, _settings.ServiceRoot, tsFile.Filename);
            }

            bool individualFiles = (outputZip != null); // Combine the types in one file if not zipping
            var typesCodeGenerator = new TypesCodeGenerator() { IndividualFiles = individualFiles };
            var t = GetTypesForGeneration();
            var types = typesCodeGenerator.GetTypeScriptTypes(_settings, t, propertyNameMap);
            
            foreach (var file in types.BaseSourceFiles)
            {
                WriteFileContent(file.Content, _settings.ContractRoot + "/" + file.Path + "/" + _settings.BaseClassRoot, file.Filename);
            }

            foreach (var file in types.SourceFiles)
            {
                WriteFileContent(file.Content, _settings.ContractRoot + "/" + file.Path, file.Filename);
            }
            
            base.Flush();
        }

        private List<Type> GetTypesForGeneration()
        {
            return serviceTypes;
        }

        private void WriteFileContent(string fileContent, string folder, string filename)
        {
            var outputWriterToUse = BeginFile();

            var code = new StringBuilder();

            code.AppendLine("// ### GENERATED CODE ###");
            code.AppendLine("// ### This file is generated. It is a service/client interface file ###");
            code.AppendLine("// ### Do NOT edit in this file manually ###");
            code.AppendLine();
            code.Append(fileContent); // append without newline - as this was already provided with newlines added.
            code.AppendLine();
            code.AppendLine("// ### GENERATED CODE ###");
            code.AppendLine("// ### This file is generated. It is a service/client interface file ###");
            code.AppendLine("// ### Do NOT edit in this file manually ###");
            outputWriterToUse.Write(code.ToString());

            EndFile(outputWriterToUse, folder, filename);
        }

        private StreamWriter BeginFile()
        {
            return outputZip != null
            ? new StreamWriter(new MemoryStream())
            : outputWriter;
        }

        private void EndFile(StreamWriter sw, string path, string name)
        {
            if (outputZip == null)
                return;
            sw.Flush();
            sw.BaseStream.Seek(0, SeekOrigin.Begin);
            var zipArchive = outputZip.CreateEntry(Path.Combine(path, TypeScriptUtilities.ToCamelCase(name, false) + ".ts"), CompressionLevel.Optimal);
            using (var zipStreamWriter = zipArchive.Open())
            {
                sw.BaseStream.CopyTo(zipStreamWriter);
            }
        }
    }
}
