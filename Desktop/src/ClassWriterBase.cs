/*
 * Base for writers that turn class models and panel bindings into generated text through a shared
 * ReplacementRules context. Describe joins the subclass's RenderPrefix and RenderSuffix output and
 * pairs it with the context's current value. BuildImports, for subclasses, gathers one descriptor
 * per distinct value type from both lists and turns each converter-reported property name into one
 * formatted import line, checking type names against a reserved set on the way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal abstract class ClassWriterBase
{
    protected readonly List<ClassModel> Containers;
    protected readonly List<PanelItem> Bindings;
    private readonly ReplacementRules mProjectAnalyzer;
    /// <summary>
    /// Holds a single resolved prefix; EnsureNotReserved rejects any type whose name starts with
    /// it.
    /// </summary>
    private readonly HashSet<string> mGeneratedNamespaces = new HashSet<string>
    {
        StringResolver.GetString(1490406976)
    };

    /// <summary>
    /// Keeps the caller's lists by reference, so later changes to them show up in the next render.
    /// </summary>
    public ClassWriterBase(ReplacementRules analyzer, List<ClassModel> projInfos, List<PanelItem> instInfos)
    {
        mProjectAnalyzer = analyzer;
        Containers = projInfos;
        Bindings = instInfos;
    }

    #region Public Methods
    public ReplacementRules GetContext()
    {
        return mProjectAnalyzer;
    }

    /// <summary>
    /// The flag only reaches RenderPrefix; the third element of the result is always empty.
    /// </summary>
    public TextTriple Describe(bool vscode)
    {
        var variablesCode = RenderPrefix(vscode);
        var codeText = RenderSuffix();
        var tempCode = new StringBuilder();
        tempCode.Append(variablesCode);
        tempCode.Append(codeText);
        return new TextTriple(GetContext().GetCurrentValue(), tempCode.ToString(), string.Empty);
    }
    #endregion

    #region Rendering

    protected abstract StringBuilder RenderPrefix(bool vscode);

    protected abstract StringBuilder RenderSuffix();

    protected ImportBlock BuildImports()
    {
        var codeList = new ImportBlock { Lines = new List<string>() };
        Type valueType;
        var seenNames = new HashSet<string>();

        // The seen-name set spans all descriptors, so a property name reported for two types
        // yields one line, built from the first type.
        foreach (var descriptor in CollectValueDescriptors())
        {
            if (descriptor.GetValueType() == typeof(DynamicType))
                continue;

            // Pair descriptors import the dictionary's value type rather than the dictionary type
            // itself.
            valueType = descriptor.IsPair ? ProxyWriterBase.GetDictionaryValueType(descriptor.GetValueType()) : descriptor.GetValueType();
            foreach (string name in JsonConverterFactory.CreateConverter(valueType, ConversionContext.Import).GetPropertyNames())
            {
                AddImport(seenNames, name, valueType, codeList.Lines);
            }
        }
        return codeList;
    }
    #endregion

    #region Private

    private void EnsureNotReserved(string typeName)
    {
        // The prefix is the part before the first separator, or the whole name when none occurs.
        int index = typeName.IndexOf(StringResolver.GetString(1490411328));
        string prefix = index != -1 ? typeName.Substring(0, index) : typeName;
        if (mGeneratedNamespaces.Contains(prefix))
            throw new InvalidCastException(StringResolver.GetString(1490407022) + prefix + StringResolver.GetString(1490407010));
    }

    private void AddImport(HashSet<string> seenNames, string name, Type type, List<string> lines)
    {
        if (seenNames.Contains(name))
            return;
        // A name is marked seen before the reserved check, so reserved names are skipped on later
        // occurrences too.
        seenNames.Add(name);

        if (!JsonConverterFactory.IsReservedName(name))
        {
            EnsureNotReserved(type.Name);
            string path = JsonConverterFactory.GetNamespacePath(type);
            string reference = StringResolver.GetString(1490405818);
            // Extra markup is inserted only when the raw path contains none of the context's keys;
            // replacements run afterwards, so the test sees the unreplaced path.
            if (!GetContext().ContainsAnyKeyIn(path))
            {
                reference = reference + StringResolver.GetString(1490405810) + GetContext().GetOpenMarkup() + StringResolver.GetString(1490412803);
            }
            path = GetContext().ApplyReplacements(path);
            reference = reference + path + StringResolver.GetString(1490412803) + JsonConverterFactory.ResolvePropertyName(name, false) + StringResolver.GetString(1490405818);
            // Braces go in as format arguments, so the format string needn't escape them.
            lines.Add(string.Format(StringResolver.GetString(1490405705), new object[] { '{', name, '}', reference }));
        }
    }

    private List<ValueDescriptor> CollectValueDescriptors()
    {
        // Keyed by full type name: bindings are scanned first, then each model's items and result,
        // and the first descriptor seen for a type is kept.
        var descriptors = new Dictionary<string, ValueDescriptor>();
        foreach (var item in Bindings)
        {
            if (descriptors.ContainsKey(item.Category.GetValueType().FullName))
                continue;
            descriptors.Add(item.Category.GetValueType().FullName, item.Category);
        }

        foreach (var model in Containers)
        {
            foreach (var item in model.Items)
            {
                if (!descriptors.ContainsKey(item.Category.GetValueType().FullName))
                    descriptors.Add(item.Category.GetValueType().FullName, item.Category);
            }

            // A result without a value type is left out.
            if (model.Result.GetValueType() != null && !descriptors.ContainsKey(model.Result.GetValueType().FullName))
                descriptors.Add(model.Result.GetValueType().FullName, model.Result);
        }

        return descriptors.Values.ToList();
    }
    #endregion

    public sealed class ImportBlock
    {
        public List<string> Lines = new List<string>();
    }
}
