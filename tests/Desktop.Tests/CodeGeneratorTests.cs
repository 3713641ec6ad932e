/*
 * Tests that the RPC code generators turn service and contract types into C# and TypeScript client
 * source, checking the emitted text for exact fragments. The GeneratorContracts types are sample
 * inputs, each member set up to hit one generator rule: explicit enum values, nested class naming,
 * hidden and deprecated members, fire-and-forget calls, byte-array uploads and dictionary keys.
 * Two helpers render a service into a memory stream and decode it as UTF-8. Many assertions match
 * tabs and "\n" literally, so any change to the generators' whitespace or line endings fails them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using RalsaRo.ServiceLib.RPC.CodeGeneration;
using RalsaRo.ServiceLib.RPC.CodeGeneration.TypeScript;
using Xunit;

namespace GeneratorContracts
{
    /// <summary>
    /// The gap between 1 and 5 lets the enum tests show that declared values are written out as
    /// they are, not renumbered.
    /// </summary>
    public enum Shape { Box = 1, Sphere = 5 }
    /// <summary>
    /// Unit declares no values, so its members take 0 and 1; a Part default is expected as "unit:
    /// 0", while Shape's is "(0 as Shape)".
    /// </summary>
    public enum Unit { None, Metre }

    public class Part
    {
        public int Id;
        public string Name;
        public Shape Shape;
        public Unit Unit;
        public List<int?> Marks;
        public Dictionary<string, Part> Children;
        [RalsaRo.RPC.NoAngular] public string Hidden;
        [CodeGenerator.Deprecated(Message = "use Name", Deferred = true)] public string Title;
    }

    /// <summary>
    /// Inner is expected to be emitted as OuterInner, the outer class name put before it.
    /// </summary>
    public class Outer { public class Inner { public int Id; } }
    /// <summary>
    /// With this attribute the C# client names the nested class plain Inner2, while the TypeScript
    /// client still gives PlainInner2.
    /// </summary>
    [FlexGenerator_DoNotIncludeNameInNestedClasses] public class Plain { public class Inner2 { public int Id; } }
    /// <summary>
    /// A dictionary keyed by a class makes TypeScript generation throw "Unsupported dictionary key
    /// type".
    /// </summary>
    public class BadKey { public Dictionary<Part, int> Counts; }

    /// <summary>
    /// The constructor's project argument becomes a client constructor parameter that the C# client
    /// adds to every command as "project".
    /// </summary>
    public class PartService
    {
        public PartService(string project) { }
        public Part GetPart(int id) => null;
        public List<Part> FindParts(string name, Shape shape) => null;
        /// <summary>
        /// Both attribute spellings are expected to give a void TypeScript method; the desktop
        /// caller then uses callVoidLocal.
        /// </summary>
        [FireAndForget] public void Touch(int id) { }
        [RalsaRo.RPC.FireAndForget] public void Ping() { }
        /// <summary>
        /// The byte[] parameter makes the TypeScript method accept Blob | string and send the call
        /// as FormData.
        /// </summary>
        public void Upload(int id, byte[] file) { }
        /// <summary>
        /// A deprecated method is left out of both clients, and the C# output keeps only a comment
        /// holding its message.
        /// </summary>
        [CodeGenerator.Deprecated(Message = "use GetPart")] public Part Old(int id) => null;
        /// <summary>
        /// An abstract method becomes a C# virtual method that throws until it is implemented by
        /// hand.
        /// </summary>
        [CodeGenerator.Abstract] public int Count() => 0;
        public Outer.Inner Nested(Plain.Inner2 inner) => null;
    }

    public class BadKeyService { public BadKey Get() => null; }
    /// <summary>
    /// The capitalised parameter checks that the form-data key keeps the name Data while the
    /// TypeScript variable becomes data.
    /// </summary>
    public class UploadService { public void Attach(byte[] Data) { } }
    /// <summary>
    /// A byte-backed enum must still be emitted with its values 1 and 2 in both languages.
    /// </summary>
    public enum Level : byte { Low = 1, High = 2 }
    public class LevelService { public Level Get() => Level.Low; }
    /// <summary>
    /// An interface is accepted as a service too, and its methods show up in the C# client.
    /// </summary>
    public interface IPartApi { Part GetPart(int id); }
}

public class CodeGeneratorTests
{
    /// <summary>
    /// Generates the service first, because GenerateService returns through out the value-object
    /// types it used; it then emits those types and finally the enums collected along the way. The
    /// enums are copied to a list before their loop, so it runs over a snapshot. Flush must come
    /// before the stream is read.
    /// </summary>
    static string CSharp(Type service, bool boxed = true)
    {
        var stream = new MemoryStream();
        var cg = new CSharpGenerator(new CSharpGeneratorSettings(), stream);
        // "Part" is the client's base name, which becomes PartClient in the output.
        cg.GenerateService("Part", null, null, service, boxed, out var types);
        foreach (var type in types) cg.GenerateValueObject(type);
        foreach (var type in cg.Enums.ToList()) cg.GenerateEnum(type);
        cg.Flush();
        return Encoding.UTF8.GetString(stream.ToArray());
    }

    /// <summary>
    /// Null settings give the desktop caller (RpcDesktopCaller, callLocal), as the caller theory
    /// shows; the service defaults to PartService.
    /// </summary>
    static string TypeScript(TypeScriptSettings settings = null, Type service = null)
    {
        var stream = new MemoryStream();
        LocalClientGenerator.GenerateCode(stream, service ?? typeof(GeneratorContracts.PartService), "PartService", settings);
        return Encoding.UTF8.GetString(stream.ToArray());
    }

    [Fact]
    public void CSharpClientCarriesEveryMethodParameterAndContract()
    {
        var code = CSharp(typeof(GeneratorContracts.PartService));
        Assert.Contains("public class PartClient : RalsaRo.RPC.BaseClient", code);
        Assert.Contains("public PartClient(string project, string serviceurl) : base(serviceurl)", code);
        Assert.Contains("cb.AddArgumentSimple(\"project\", _project);", code);
        Assert.Contains("public Part GetPart(int id)", code);
        Assert.Contains("public async Task<List<Part>> FindPartsAsync(string name, ShapeEnum shape)", code);
        Assert.Contains(".AddArgumentSimple(\"name\", name)\n\t\t\t\t.AddArgument(\"shape\", shape))", code);
        Assert.Contains("return (Part)serializer.GetValue(typeof(Part), \"Value\", RalsaRo.Xml.Serializer.GetDBNull(), xe, \"Response\");", code);
        Assert.Contains("public void Upload(int id, byte[] file)", code);
        Assert.Contains("public class Part\n\t{\n\t\tpublic int Id;\n\t\tpublic string Name;", code);
        // With boxed set to false the generated method is expected to send the command through
        // SendCommandXml.
        Assert.Contains("\t\t\tSendCommandXml(command);", CSharp(typeof(GeneratorContracts.PartService), false));
        Assert.Contains("public Part GetPart(int id)", CSharp(typeof(GeneratorContracts.IPartApi)));
    }

    [Theory]
    [InlineData("remote", "RpcServiceCaller", "RpcServicePayload", "callService")]
    [InlineData("desktop", "RpcDesktopCaller", "RpcLocalPayload", "callLocal")]
    [InlineData("webview", "RpcWebViewServiceCaller", "RpcLocalPayload", "callLocal")]
    public void TypeScriptClientForEachCaller(string caller, string callerClass, string payload, string call)
    {
        // "remote" uses default settings, "desktop" passes null, and "webview" turns on WebViewRpc
        // with a namespace, which the client then passes on with each call.
        var settings = caller == "remote" ? new TypeScriptSettings()
            : caller == "desktop" ? null : new TypeScriptSettings { WebViewRpc = true, WebViewServiceNamespace = "parts" };
        var code = TypeScript(settings);
        Assert.Contains($"import {{{callerClass}}} from", code);
        Assert.Contains($"import {{{payload}}} from '@shared/rpc/models/rpcPayload';", code);
        Assert.Contains($"constructor(project: string, public serviceCaller:{callerClass})", code);
        Assert.Contains($"private createWrapper<T>(parameters: T, commandName: string): {payload}<T>", code);
        Assert.Contains("public async findParts(name: string, shape: Shape): Promise<Part[]>", code);
        Assert.Contains($"return this.serviceCaller.{call}(this.createWrapper(parameters, 'GetPart'));", code);
        Assert.Contains("export interface Part {\n\tid: number;", code);
        Assert.Contains("export enum Shape {", code);
        // Only the remote caller sends the page URL, and only the webview caller sends the
        // namespace, so each line checks one caller either way.
        Assert.Equal(caller == "remote", code.Contains("callingUrl: window.location.href,"));
        Assert.Equal(caller == "webview", code.Contains("namespace: PartService.namespace,"));
    }

    [Fact]
    public void ZipHoldsOneFileEachImportingWhatItUses()
    {
        var stream = new MemoryStream();
        // With zip set the stream holds an archive with one .ts file per type; the bytes are read
        // into a new stream to open it.
        LocalClientGenerator.GenerateCode(stream, typeof(GeneratorContracts.PartService), "PartService", zip: true);
        using var zip = new ZipArchive(new MemoryStream(stream.ToArray()));
        string Read(string name) => new StreamReader(zip.GetEntry(name).Open()).ReadToEnd();
        var service = Read("partService.ts");
        // The service file imports from the contracts folder, while the contract files import each
        // other by sibling paths such as './shape'.
        Assert.Contains("import {Part} from './contracts/generatorContracts/part';", service);
        Assert.Contains("import {Shape} from './contracts/generatorContracts/shape';", service);
        Assert.Contains("import { Shape } from './shape';", Read("contracts/generatorContracts/part.ts"));
        Assert.Contains("export enum Unit {", Read("contracts/generatorContracts/unit.ts"));

        // With base classes, each class's extending file goes with the base files, apart from its interface file.
        var types = new TypesCodeGenerator { GenerateBaseClasses = true }.GetTypeScriptTypes(new TypeScriptSettings(), new List<Type> { typeof(GeneratorContracts.Part) });
        // Paths plus file names must be unique, so no two generated files overwrite each other.
        Assert.Equal(types.SourceFiles.Count, types.SourceFiles.Select(file => file.Path + "/" + file.Filename).Distinct().Count());
        Assert.Contains("export class Part extends BasePart {", types.BaseSourceFiles.Single(file => file.Filename == "Part").Content);
    }

    [Fact]
    public void DeprecatedAndAbstractMethodsAndHiddenMembers()
    {
        var cs = CSharp(typeof(GeneratorContracts.PartService));
        Assert.Contains("// *** Old is deprecated - use GetPart", cs);
        Assert.DoesNotContain("Part Old(", cs);
        Assert.Contains("public virtual int Count()\n\t\t{\n\t\t\tthrow new Exception(\"The function Count must be manually implemented\");", cs);
        Assert.Contains("[Obsolete(\"use Name\", true)]", cs);

        var ts = TypeScript();
        Assert.DoesNotContain("old(", ts);
        Assert.Contains("public async count(): Promise<number>", ts);
        Assert.Contains("\t * @deprecated use Name\n\t */\n\ttitle: string;", ts);
        Assert.DoesNotContain("hidden", ts);
    }

    [Fact]
    public void FireAndForgetReturnsVoidAndDesktopCallsVoidLocal()
    {
        var local = TypeScript();
        Assert.Contains("public touch(id: number): void {", local);
        Assert.Contains("public ping(): void {", local);
        Assert.Contains("this.serviceCaller.callVoidLocal(this.createWrapper(parameters, 'Touch'))", local);
        Assert.Contains("this.serviceCaller.callService(this.createWrapper(parameters, 'Touch'))", TypeScript(new TypeScriptSettings()));
    }

    [Fact]
    public void ByteArrayParametersGoAsFormData()
    {
        var code = TypeScript(new TypeScriptSettings());
        Assert.Contains("public async upload(id: number, file: Blob | string): Promise<void>", code);
        // The parameters object holds a ':file' placeholder, the json part is appended as null,
        // and the real content is appended under the same key.
        Assert.Contains("\t\t\tfile: ':file',\n\t\t};\n\t\tconst body = new FormData();\n\t\tbody.append('json', null);\n\t\tbody.append('file', file);", code);
        Assert.Contains("return this.serviceCaller.callServiceWithFormData(this.createWrapper(parameters, 'Upload'), body);", code);
        Assert.Contains("return this.serviceCaller.callService(this.createWrapper(parameters, 'GetPart'));", code);
        Assert.Contains("\t\t\tData: ':Data',\n\t\t};\n\t\tconst body = new FormData();\n\t\tbody.append('json', null);\n\t\tbody.append('Data', data);",
            TypeScript(new TypeScriptSettings(), typeof(GeneratorContracts.UploadService)));
    }

    [Fact]
    public void EnumsKeepTheirValues()
    {
        Assert.Contains("public enum ShapeEnum\n\t{\n\t\tBox = 1,\n\t\tSphere = 5,\n\t}", CSharp(typeof(GeneratorContracts.PartService)));
        var ts = TypeScript();
        Assert.Contains("export enum Shape {\n\tbox = 1,\n\tsphere = 5,\n}", ts);
        // An enum argument's placeholder is cast, as in (0 as Shape), while the unit member of
        // Part is written as plain 0.
        Assert.Contains("\t\t\tshape: (0 as Shape),", ts);
        Assert.Contains("\t\t\tunit: 0,", ts);
        Assert.Contains("export enum Level {\n\tlow = 1,\n\thigh = 2,\n}", TypeScript(service: typeof(GeneratorContracts.LevelService)));
        Assert.Contains("\t\tLow = 1,", CSharp(typeof(GeneratorContracts.LevelService)));
    }

    [Fact]
    public void NestedClassesAreNamedWithTheirOuterClass()
    {
        var cs = CSharp(typeof(GeneratorContracts.PartService));
        Assert.Contains("public OuterInner Nested(Inner2 inner)", cs);
        Assert.Contains("public class OuterInner", cs);
        Assert.Contains("public async nested(inner: PlainInner2): Promise<OuterInner>", TypeScript());
    }

    [Fact]
    public void UnionTypesNeedTwoTypesAndRecordsAPlainKey()
    {
        var ts = TypeScript();
        Assert.Contains("\tmarks: (number | null)[];", ts);
        Assert.Contains("\tchildren: Record<string, Part | null>;", ts);
        // Dropping null from string | null leaves one type, so it prints as plain string.
        Assert.Equal("string", new TsUnionType(new TsStringType(), new TsNullType()).MakeNonNullable().GetString());
        // Two number types count as one, so the union has only 1 type and the constructor throws.
        var error = Assert.Throws<TsUnionType.NotEnoughTypesException>(() => new TsUnionType(new TsNumberType(), new TsNumberType()));
        Assert.Contains("was given 1 types", error.Message);
        Assert.Equal("Unsupported dictionary key type", Assert.Throws<Exception>(() => TypeScript(service: typeof(GeneratorContracts.BadKeyService))).Message);
    }
}
