/*
 * Collects types and a service plan while writing, and emits them only in Finish. RegisterType,
 * WriteTypeDefinition and WriteTypeWithAliases all append to one list, and WriteServiceContract
 * builds the plan through the resolver. Finish writes the plan's description and every entry from
 * TypeScriptGenerator, each framed by header and footer lines. When the base class has a zip
 * archive, every entry goes to its own archive entry through a fresh memory buffer; otherwise all
 * entries go to the shared text writer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;

internal sealed class TypeGraphWriter : ProxyWriterBase
{
    private ContractResolver resolver;

    private ClassWriterBase plan;

    private Dictionary<string, string> aliases;

    private readonly ReplacementRules rules;

    private readonly List<Type> types = new List<Type>();

    public TypeGraphWriter(ReplacementRules rules, Stream stream, ContractResolver resolver, bool leaveOpen = false)
        : base(stream, leaveOpen)
    {
        allowValueTypes = true;
        this.rules = rules;
        this.resolver = resolver;
    }

    public void RegisterType(Type type)
    {
        types.Add(type);
    }

    protected override void WriteServiceContract(string name, IEnumerable<ClassModel> classes, List<PanelItem> items, HashSet<string> names)
    {
        // The contract name is stored in the rules before the plan is built, and each call
        // replaces the previous plan.
        rules.SetCurrentValue(name);
        plan = resolver.BuildPlan(rules, classes.ToList(), items, indentLevel);
    }

    public override void WriteTypeDefinition(Type type)
    {
        types.Add(type);
    }

    public override void WriteTypeWithAliases(Type type, Dictionary<string, string> typeAliases = null)
    {
        types.Add(type);
        // Only the aliases from the latest call are kept for the generator.
        aliases = typeAliases;
    }

    protected override bool IsExcluded(MemberInfo member)
    {
        // Members marked with SwizzleAttribute are excluded before the base rules are checked.
        if (HasSwizzleAttribute(member))
        {
            return true;
        }
        return base.IsExcluded(member);
    }

    private static bool HasSwizzleAttribute(MemberInfo member)
    {
        if (member.GetCustomAttribute(typeof(SwizzleAttribute)) != null)
        {
            return true;
        }
        return false;
    }

    public override void Finish()
    {
        // The plan is written only if WriteServiceContract ran, and Describe is told whether
        // output goes to an archive.
        if (plan != null)
        {
            TextTriple description = plan.Describe(zipArchive != null);
            WriteEntry(description.GetSecond(), rules.GetEmptyValue(), description.GetFirst());
        }
        // Imports are emitted only when writing to an archive, where each result lands in a
        // separate entry.
        bool emitImports = zipArchive != null;
        TypeScriptGenerator generator = new TypeScriptGenerator();
        generator.SetEmitImports(emitImports);
        List<Type> registered = GetTypes();
        GenerationResult result = generator.Generate(rules, registered, aliases);
        // For uxt results, the folder is built from the open markup, a resolved separator, the
        // item's third part and the close markup; uxs results leave out the close markup.
        foreach (TextTriple item in result.uxt())
        {
            WriteEntry(item.GetSecond(), rules.GetOpenMarkup() + StringResolver.GetString(1490412803) + item.GetThird() + StringResolver.GetString(1490412803) + rules.GetCloseMarkup(), item.GetFirst());
        }
        foreach (TextTriple item2 in result.uxs())
        {
            WriteEntry(item2.GetSecond(), rules.GetOpenMarkup() + StringResolver.GetString(1490412803) + item2.GetThird(), item2.GetFirst());
        }
        // The base Finish runs last, after every entry has been written.
        base.Finish();
    }

    private List<Type> GetTypes()
    {
        return types;
    }

    private void WriteEntry(string content, string folder, string name)
    {
        StreamWriter writer = GetWriter();
        // The content is framed by the same three resolved lines before and after it.
        StringBuilder stringBuilder = new StringBuilder(StringResolver.GetString(1490400150));
        stringBuilder.AppendLine();
        stringBuilder.AppendLine(StringResolver.GetString(1490400182));
        stringBuilder.AppendLine(StringResolver.GetString(1490400007));
        stringBuilder.AppendLine();
        stringBuilder.Append(content);
        stringBuilder.AppendLine();
        stringBuilder.AppendLine(StringResolver.GetString(1490400150));
        stringBuilder.AppendLine(StringResolver.GetString(1490400182));
        stringBuilder.AppendLine(StringResolver.GetString(1490400007));
        writer.Write(stringBuilder.ToString());
        WriteToArchive(writer, folder, name);
    }

    private StreamWriter GetWriter()
    {
        // Each archive entry gets its own writer over a new MemoryStream, so entries never share a
        // buffer.
        if (zipArchive != null)
        {
            return new StreamWriter(new MemoryStream());
        }
        return textWriter;
    }

    private void WriteToArchive(StreamWriter writer, string folder, string name)
    {
        if (zipArchive == null)
        {
            return;
        }
        // The buffer is flushed and rewound so CopyTo reads the whole entry from its start.
        writer.Flush();
        writer.BaseStream.Seek(0L, SeekOrigin.Begin);
        // The entry path is the folder plus the name passed through
        // JsonConverterFactory.ResolvePropertyName and a resolved suffix, compressed at the
        // Optimal level.
        Stream stream = zipArchive.CreateEntry(Path.Combine(folder, JsonConverterFactory.ResolvePropertyName(name, false) + StringResolver.GetString(1490400052)), CompressionLevel.Optimal).Open();
        try
        {
            writer.BaseStream.CopyTo(stream);
        }
        finally
        {
            stream?.Dispose();
        }
    }
}
