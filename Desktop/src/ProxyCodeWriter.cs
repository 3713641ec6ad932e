/*
 * Generates source text from reflected service and type descriptions into the base writer's
 * textWriter, and nearly every branch is steered by an UpdateSettings getter read at the point of
 * use. WriteServiceContract writes a header through WriteHeader. It then assembles one contract
 * type in StringBuilders and writes it in a single call: fields, constructor, properties and three
 * parallel method sets per operation. WriteTypeDefinition writes each named enum value, and
 * WriteTypeWithAliases writes a data type's members. Finish writes one extra line only when
 * GetLogEnabled is false, which is the case in which WriteServiceContract writes more than the
 * header.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

internal sealed class ProxyCodeWriter : ProxyWriterBase
{
    /// <summary>
    /// Its getters are called at each use rather than cached, so the values they return during a
    /// call decide that call's output.
    /// </summary>
    private readonly UpdateSettings _settings;

    public ProxyCodeWriter(UpdateSettings settings, System.IO.Stream stream)
        : base(stream, false)
    {
        this._settings = settings;
        // IsEnabled is read once here, while every other setting is read each time it is used.
        this.IsEnabled = settings.GetAllowRetry();
    }

    public override void Finish()
    {
        // This line is added only when GetLogEnabled is false; the next line is always written
        // before base.Finish.
        if (!this._settings.GetLogEnabled())
        {
            this.textWriter.WriteLine(StringResolver.GetString(1490409562));
        }
        this.textWriter.WriteLine(StringResolver.GetString(1490409576));
        base.Finish();
    }

    protected override void OnTypeNamed(HashSet<string> uniqItems, string swiftIdentifier, Type t, bool f)
    {
    }

    protected override void WriteServiceContract(string swiftIdentifier, IEnumerable<ClassModel> operations, List<PanelItem> fields, HashSet<string> supportFiles)
    {
        // When GetLogEnabled is true, the header is written without supportFiles and no contract
        // text follows, so fields and operations are ignored.
        if (this._settings.GetLogEnabled())
        {
            WriteHeader(null);
            return;
        }
        WriteHeader(supportFiles);
        StringBuilder stringBuilder = new StringBuilder();
        // The suffix is added once here, so both the declaration line and the constructor text
        // below use the suffixed identifier.
        swiftIdentifier += StringResolver.GetString(1490409568);
        // GetOfflineMode only changes the text that follows the identifier on the declaration
        // line.
        if (this._settings.GetOfflineMode())
        {
            stringBuilder.AppendLine(StringResolver.GetString(1490409587) + swiftIdentifier + StringResolver.GetString(1490409502));
        }
        else
        {
            stringBuilder.AppendLine(StringResolver.GetString(1490409587) + swiftIdentifier + StringResolver.GetString(1490410433));
        }

        // True for value-kind categories that are neither nullable nor arrays and whose formatted
        // name is neither of the two excluded names. When it is true, a marker is inserted into
        // the field's property line or the parameter's argument entry. A non-nullable value field
        // gets the marker; the same field made nullable does not.
        Func<PanelItem, bool> isOptional = item =>
            item.Category.Kind == MemberKind.Value
            && !item.Category.IsNullable
            && !item.Category.IsArray
            && TypeNameFormatter.Format(item.Category) != StringResolver.GetString(1490409632)
            && TypeNameFormatter.Format(item.Category) != StringResolver.GetString(1490409651);

        // Tracks whether an entry has been written yet, so a separator goes only between entries;
        // the same variable is reset for each operation below.
        bool first = true;
        StringBuilder constructor = new StringBuilder(StringResolver.GetString(1490410490) + swiftIdentifier + StringResolver.GetString(1490410378));
        // Assignments are collected apart from the constructor text so they can follow the
        // signature ending chosen after the loop.
        StringBuilder assignments = new StringBuilder();
        StringBuilder properties = new StringBuilder(StringResolver.GetString(1490410370));
        // Each field adds four pieces in step: a declaration line, a constructor parameter, an
        // assignment and a property line. With fields A and B, the constructor gets A's parameter,
        // a separator, and then B's parameter.
        foreach (PanelItem field in fields)
        {
            if (!first)
            {
                constructor.Append(StringResolver.GetString(1490417470));
            }
            first = false;
            stringBuilder.AppendLine(StringResolver.GetString(1490410261) + TypeNameFormatter.Format(field.Category) + StringResolver.GetString(1490410274) + field.Title + StringResolver.GetString(1490410297));
            constructor.Append(TypeNameFormatter.Format(field.Category) + StringResolver.GetString(1490414976) + field.Title);
            assignments.AppendLine(StringResolver.GetString(1490410289) + field.Title + StringResolver.GetString(1490409540) + field.Title + StringResolver.GetString(1490410297));
            properties.AppendLine(StringResolver.GetString(1490410182) + (isOptional(field) ? StringResolver.GetString(1490410221) : string.Empty) + StringResolver.GetString(1490410208) + field.Title + StringResolver.GetString(1490410231) + field.Title + StringResolver.GetString(1490410124));
        }
        // With at least one field, a separator also follows the last parameter, so the ending
        // appended next comes after it; with no fields, nothing is added.
        if (!first)
        {
            constructor.Append(StringResolver.GetString(1490417470));
        }

        // Exactly one ending is chosen, checked in this order. GetTestMode wins even when
        // GetServerUrl returns a value. Otherwise a non-empty GetServerUrl value is embedded in
        // the text. Otherwise GetCacheDisabled also adds a declaration line and an assignment. If
        // none of these hold, the default ending is used.
        if (this._settings.GetTestMode())
        {
            constructor.AppendLine(StringResolver.GetString(1490410115));
        }
        else if (!string.IsNullOrEmpty(this._settings.GetServerUrl()))
        {
            constructor.AppendLine(StringResolver.GetString(1490410087) + this._settings.GetServerUrl() + StringResolver.GetString(1490410009));
        }
        else if (this._settings.GetCacheDisabled())
        {
            stringBuilder.AppendLine(StringResolver.GetString(1490410028));
            constructor.AppendLine(StringResolver.GetString(1490404827));
            assignments.AppendLine(StringResolver.GetString(1490404756));
        }
        else
        {
            constructor.AppendLine(StringResolver.GetString(1490404785));
        }
        // Assignments, including the one added for GetCacheDisabled, come after the chosen ending
        // and before the closing text.
        constructor.Append(assignments.ToString());
        constructor.AppendLine(StringResolver.GetString(1490404705));
        // The main builder holds the field declarations, then this line with the base indentLevel,
        // then the constructor, then the properties, in that order.
        stringBuilder.AppendLine(StringResolver.GetString(1490404727) + this.indentLevel.ToString() + StringResolver.GetString(1490404629));
        stringBuilder.AppendLine(constructor.ToString());
        properties.AppendLine(StringResolver.GetString(1490404652));
        stringBuilder.AppendLine(properties.ToString());

        // Every operation without a Redirect adds to all three builders; after the loop,
        // GetShowPrompt, GetSkipUpdate and GetShowNotice decide which builders reach the output.
        StringBuilder methods = new StringBuilder();
        StringBuilder staticMethods = new StringBuilder();
        StringBuilder asyncMethods = new StringBuilder();
        foreach (ClassModel operation in operations)
        {
            // A redirected operation adds only this one line to the main builder and no method to
            // any of the three builders.
            if (operation.Redirect != null)
            {
                stringBuilder.AppendLine(StringResolver.GetString(1490404660) + operation.Name + StringResolver.GetString(1490404548) + operation.Redirect + StringResolver.GetString(1490418028));
                continue;
            }

            // Void is detected by comparing the return type's name with a fixed string. returnType
            // is empty for void and otherwise wraps the formatted type. The static and async
            // variants use it, while instance methods format the return type directly.
            bool isVoid = operation.ReturnType.GetName() == StringResolver.GetString(1490404588);
            string returnType = isVoid ? string.Empty : StringResolver.GetString(1490404577) + TypeNameFormatter.Format(operation.ReturnType) + StringResolver.GetString(1490409640);
            methods.AppendLine();
            asyncMethods.AppendLine();
            // Pinned parameters produce one line listing each title with its default value, joined
            // by the separator. The line is placed before the instance and async methods but not
            // before the static one.
            if (operation.Parameters.Any(p => p.IsPinned))
            {
                IEnumerable<string> defaults = operation.Parameters
                    .Where(p => p.IsPinned)
                    .Select(p => p.Title + StringResolver.GetString(1490409540) + FormatDefaultValue(p));
                string defaultsLine = StringResolver.GetString(1490404601) + string.Join(StringResolver.GetString(1490417470), defaults);
                methods.AppendLine(defaultsLine);
                asyncMethods.AppendLine(defaultsLine);
            }

            StringBuilder arguments = new StringBuilder();
            // The same marker goes into all three signatures when the operation is one-way or
            // GetForceRestart is true.
            methods.Append(StringResolver.GetString(1490410490) + (operation.IsOneWay || this._settings.GetForceRestart() ? StringResolver.GetString(1490404483) : string.Empty) + TypeNameFormatter.Format(operation.ReturnType) + StringResolver.GetString(1490414976) + operation.Name + StringResolver.GetString(1490410378));
            asyncMethods.Append(StringResolver.GetString(1490404500) + (operation.IsOneWay || this._settings.GetForceRestart() ? StringResolver.GetString(1490404483) : string.Empty) + StringResolver.GetString(1490404542) + returnType + StringResolver.GetString(1490414976) + operation.Name + StringResolver.GetString(1490404531));
            staticMethods.Append(StringResolver.GetString(1490404422) + (operation.IsOneWay || this._settings.GetForceRestart() ? StringResolver.GetString(1490404483) : string.Empty) + StringResolver.GetString(1490404437) + operation.Name + StringResolver.GetString(1490410378));

            // Reset for each operation; if it is still true after the loop, no parameter reached
            // the signatures.
            first = true;
            foreach (PanelItem parameter in operation.Parameters)
            {
                // A parameter with a Subtitle is left out of every signature and out of the
                // arguments. Instead it adds a line to the main builder that ties together the
                // parameter, the operation name and the subtitle.
                if (parameter.Subtitle != null)
                {
                    stringBuilder.AppendLine(StringResolver.GetString(1490404452) + parameter.Title + StringResolver.GetString(1490410539) + operation.Name + StringResolver.GetString(1490404362) + parameter.Subtitle + StringResolver.GetString(1490418028));
                }
                else
                {
                    if (!first)
                    {
                        methods.Append(StringResolver.GetString(1490417470));
                        staticMethods.Append(StringResolver.GetString(1490417470));
                        asyncMethods.Append(StringResolver.GetString(1490417470));
                    }
                    first = false;
                    methods.Append(TypeNameFormatter.Format(parameter.Category) + StringResolver.GetString(1490414976) + parameter.Title);
                    staticMethods.Append(TypeNameFormatter.Format(parameter.Category) + StringResolver.GetString(1490414976) + parameter.Title);
                    asyncMethods.Append(TypeNameFormatter.Format(parameter.Category) + StringResolver.GetString(1490414976) + parameter.Title);
                    // Collects one entry per signature parameter; the result is spliced into the
                    // call text that all variants share.
                    arguments.Append(StringResolver.GetString(1490404368) + (isOptional(parameter) ? StringResolver.GetString(1490410221) : string.Empty) + StringResolver.GetString(1490410208) + parameter.Title + StringResolver.GetString(1490404408) + parameter.Title + StringResolver.GetString(1490405326));
                }
            }
            // HasOptions adds an arguments entry and a parameter to the instance method only; the
            // text of that parameter depends on whether earlier parameters exist.
            if (operation.HasOptions)
            {
                arguments.Append(StringResolver.GetString(1490405318));
                methods.Append(first ? StringResolver.GetString(1490405277) : StringResolver.GetString(1490405370));
            }
            methods.AppendLine(StringResolver.GetString(1490405282));
            asyncMethods.AppendLine(StringResolver.GetString(1490405282));
            // Static signatures get a separator after their last parameter so the tail appended
            // next follows it, whereas the instance and async signatures were closed just above.
            if (!first)
            {
                staticMethods.Append(StringResolver.GetString(1490417470));
            }
            staticMethods.AppendLine(StringResolver.GetString(1490405302) + returnType + StringResolver.GetString(1490405247));

            // One-way operations get the same body line in all three variants, with no call text
            // and no result handling.
            if (operation.IsOneWay)
            {
                string body = StringResolver.GetString(1490405130) + operation.Name + StringResolver.GetString(1490405182);
                methods.AppendLine(body);
                asyncMethods.AppendLine(body);
                staticMethods.AppendLine(body);
            }
            else
            {
                // Built once per operation and reused by every variant, so all three send the same
                // arguments.
                string call = StringResolver.GetString(1490405079) + operation.Name + StringResolver.GetString(1490405092) + arguments.ToString();
                // Non-empty only when GetCacheDisabled is true, and used only in lines of the
                // async variant.
                string cacheToken = this._settings.GetCacheDisabled() ? StringResolver.GetString(1490405115) : string.Empty;
                // For async operations, the instance and async variants write the call with
                // different prefixes, and a result-conversion line is added only when the return
                // type is not void.
                if (operation.IsAsync)
                {
                    methods.AppendLine(StringResolver.GetString(1490404999) + call + StringResolver.GetString(1490410124));
                    asyncMethods.AppendLine(StringResolver.GetString(1490405040) + cacheToken + call + StringResolver.GetString(1490410124));
                    if (!isVoid)
                    {
                        methods.AppendLine(StringResolver.GetString(1490404878) + TypeNameFormatter.Format(operation.ReturnType) + StringResolver.GetString(1490404892) + TypeNameFormatter.Format(operation.ReturnType) + StringResolver.GetString(1490404921));
                        asyncMethods.AppendLine(StringResolver.GetString(1490404878) + TypeNameFormatter.Format(operation.ReturnType) + StringResolver.GetString(1490404892) + TypeNameFormatter.Format(operation.ReturnType) + StringResolver.GetString(1490404921));
                    }
                }
                else
                {
                    // For other operations the call line is shared, and then each variant writes
                    // its own result line; the async one includes cacheToken only under
                    // GetCacheDisabled.
                    methods.AppendLine(StringResolver.GetString(1490403725) + call + StringResolver.GetString(1490410297));
                    asyncMethods.AppendLine(StringResolver.GetString(1490403725) + call + StringResolver.GetString(1490410297));
                    methods.AppendLine(StringResolver.GetString(1490403733) + TypeNameFormatter.Format(operation.ReturnType) + StringResolver.GetString(1490403768));
                    if (this._settings.GetCacheDisabled())
                    {
                        asyncMethods.AppendLine(StringResolver.GetString(1490403654) + TypeNameFormatter.Format(operation.ReturnType) + StringResolver.GetString(1490403710) + cacheToken + StringResolver.GetString(1490403701));
                    }
                    else
                    {
                        asyncMethods.AppendLine(StringResolver.GetString(1490403654) + TypeNameFormatter.Format(operation.ReturnType) + StringResolver.GetString(1490403768));
                    }
                }
                // Static variants write the same call line whether or not the operation is async,
                // and differ only by the async marker on the following line.
                staticMethods.AppendLine(StringResolver.GetString(1490403725) + call + StringResolver.GetString(1490410297));
                staticMethods.AppendLine(StringResolver.GetString(1490403589) + (operation.IsAsync ? StringResolver.GetString(1490403627) : string.Empty) + returnType + StringResolver.GetString(1490403647));
            }
            methods.AppendLine(StringResolver.GetString(1490404705));
            asyncMethods.AppendLine(StringResolver.GetString(1490404705));
            staticMethods.AppendLine(StringResolver.GetString(1490404705));
        }

        // Each flag independently decides whether its method set is written; with none of them
        // set, the contract has no methods.
        if (this._settings.GetShowPrompt())
        {
            stringBuilder.Append(methods.ToString());
        }
        if (this._settings.GetSkipUpdate())
        {
            stringBuilder.AppendLine(staticMethods.ToString());
        }
        if (this._settings.GetShowNotice())
        {
            stringBuilder.AppendLine(asyncMethods.ToString());
        }
        stringBuilder.AppendLine(StringResolver.GetString(1490403542));
        // The whole contract reaches textWriter in this one write, after every operation has been
        // processed; only the header was written earlier.
        this.textWriter.WriteLine(stringBuilder);
        this.textWriter.WriteLine(StringResolver.GetString(1490403555));
        this.textWriter.WriteLine(StringResolver.GetString(1490403578));
    }

    public override void WriteTypeDefinition(Type type)
    {
        // GetIsMigrated suppresses every type definition.
        if (this._settings.GetIsMigrated())
        {
            return;
        }
        // GetChannelName is split on a separator into namespace prefixes. A type whose namespace
        // starts with any of them is skipped, and WriteHeader adds the same prefixes to the using
        // list. An empty entry, such as one left by a trailing separator, matches every namespace,
        // because StartsWith with an empty string returns true.
        if (!string.IsNullOrWhiteSpace(this._settings.GetChannelName())
            && this._settings.GetChannelName().Split(new string[] { StringResolver.GetString(1490403483) }, StringSplitOptions.None).Any(prefix => type.Namespace.StartsWith(prefix)))
        {
            return;
        }
        this.textWriter.WriteLine(StringResolver.GetString(1490403475));
        this.textWriter.WriteLine(StringResolver.GetString(1490403334) + GetTypeName(type) + StringResolver.GetString(1490403346));
        // Public static members of an enum are its named values; each is written with its value
        // in decimal form of the enum's underlying type.
        foreach (MemberInfo member in type.GetMembers(BindingFlags.Static | BindingFlags.Public))
        {
            // For a member Red = 2, parsing "Red" and formatting with "D" yields "2".
            string value = Enum.Format(type, Enum.Parse(type, member.Name), "D");
            this.textWriter.WriteLine(StringResolver.GetString(1490403368) + member.Name + StringResolver.GetString(1490409540) + value.ToString() + StringResolver.GetString(1490414984));
        }
        this.textWriter.WriteLine(StringResolver.GetString(1490403391));
    }

    public override void WriteTypeWithAliases(Type type, Dictionary<string, string> aliases = null)
    {
        // Only the exact Stream type is skipped; this equality test does not match derived types.
        if (type == typeof(Stream))
        {
            return;
        }
        // GetVerboseLogging suppresses all output from this method.
        if (this._settings.GetVerboseLogging())
        {
            return;
        }
        if (!string.IsNullOrWhiteSpace(this._settings.GetChannelName())
            && this._settings.GetChannelName().Split(new string[] { StringResolver.GetString(1490403483) }, StringSplitOptions.None).Any(prefix => type.Namespace.StartsWith(prefix)))
        {
            return;
        }
        // The aliases are used both for the type name and for collecting members. CollectMembers
        // gets a new set for each type, so nothing carries over between calls.
        string typeName = GetAliasedTypeName(type, aliases);
        this.textWriter.WriteLine(StringResolver.GetString(1490403475));
        this.textWriter.WriteLine(StringResolver.GetString(1490409587) + typeName + StringResolver.GetString(1490403346));
        foreach (PanelItem member in CollectMembers(type, aliases, new HashSet<string>()))
        {
            // A member with a Subtitle that is not expanded is written as a single line with its
            // subtitle appended, and nothing else is written for it.
            if (member.Subtitle != null && !member.IsExpanded)
            {
                this.textWriter.WriteLine(StringResolver.GetString(1490403381) + TypeNameFormatter.Format(member.Category) + StringResolver.GetString(1490414976) + member.Title + StringResolver.GetString(1490404319) + member.Subtitle);
                continue;
            }
            // Collection members get their own line form and skip the visibility handling below.
            if (member.Category.Kind == MemberKind.Collection)
            {
                this.textWriter.WriteLine(StringResolver.GetString(1490404326) + TypeNameFormatter.Format(member.Category) + StringResolver.GetString(1490414976) + member.Title + StringResolver.GetString(1490404340));
            }
            else
            {
                // Expanding sets IsVisible to false on the member itself. After its two subtitle
                // lines, an expanded member therefore always gets the extra line written for
                // members that are not visible.
                if (member.IsExpanded)
                {
                    member.IsVisible = false;
                    this.textWriter.WriteLine(StringResolver.GetString(1490404247) + member.Subtitle + StringResolver.GetString(1490404259));
                    this.textWriter.WriteLine(StringResolver.GetString(1490404275) + member.Subtitle + StringResolver.GetString(1490404124));
                }
                if (!member.IsVisible)
                {
                    this.textWriter.WriteLine(StringResolver.GetString(1490404114));
                }
                // GetUseProxy chooses the line ending for every member that is neither a
                // collection nor a plain subtitled one.
                this.textWriter.WriteLine(StringResolver.GetString(1490410490) + TypeNameFormatter.Format(member.Category) + StringResolver.GetString(1490414976) + member.Title + (this._settings.GetUseProxy() ? StringResolver.GetString(1490404041) : StringResolver.GetString(1490410297)));
            }
        }
        this.textWriter.WriteLine(StringResolver.GetString(1490403391));
    }

    /// <summary>
    /// Writes a first line with the current local time and GetProxyAddress, then the de-duplicated
    /// using entries, then a user-agent line.
    /// </summary>
    private void WriteHeader(HashSet<string> extraUsings)
    {
        StringBuilder header = new StringBuilder();
        header.AppendLine(string.Concat(new string[]
        {
            StringResolver.GetString(1490404052),
            DateTime.Now.ToString(StringResolver.GetString(1490404064)),
            StringResolver.GetString(1490403974),
            this._settings.GetProxyAddress(),
            StringResolver.GetString(1490418028)
        }));
        // Order matters: four fixed entries, the optional GetShowNotice and GetCacheDisabled
        // entries, four more fixed entries, the GetChannelName prefixes, and then extraUsings.
        List<string> usings = new List<string>
        {
            StringResolver.GetString(1490403993),
            StringResolver.GetString(1490404012),
            StringResolver.GetString(1490403915),
            StringResolver.GetString(1490403944)
        };
        if (this._settings.GetShowNotice())
        {
            usings.Add(StringResolver.GetString(1490403954));
        }
        if (this._settings.GetCacheDisabled())
        {
            usings.Add(StringResolver.GetString(1490403861));
        }
        usings.Add(StringResolver.GetString(1490403903));
        usings.Add(StringResolver.GetString(1490406856));
        usings.Add(StringResolver.GetString(1490406890));
        usings.Add(StringResolver.GetString(1490406796));
        if (!string.IsNullOrWhiteSpace(this._settings.GetChannelName()))
        {
            List<string> channelUsings = this._settings.GetChannelName().Split(new string[] { StringResolver.GetString(1490403483) }, StringSplitOptions.None).ToList();
            usings.AddRange(channelUsings);
        }
        if (extraUsings != null)
        {
            usings.AddRange(extraUsings);
        }
        // Distinct keeps the first occurrence of each entry in list order, so a prefix or support
        // file equal to a fixed entry is written once, at the fixed entry's position.
        foreach (string item in usings.Distinct())
        {
            header.AppendLine(StringResolver.GetString(1490406805) + item + StringResolver.GetString(1490410297));
        }
        // A null or empty GetUserAgent value falls back to a fixed string.
        string userAgent = string.IsNullOrEmpty(this._settings.GetUserAgent()) ? StringResolver.GetString(1490406824) : this._settings.GetUserAgent();
        header.AppendLine(StringResolver.GetString(1490406840) + userAgent + StringResolver.GetString(1490406726));
        // Write is used rather than WriteLine because every header line already ends with a
        // newline from AppendLine.
        this.textWriter.Write(header);
    }
}
