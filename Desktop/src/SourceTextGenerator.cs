/*
 * Renders the text placed before and after a generated class, with every literal piece looked up
 * through StringResolver.GetString. RenderPrefix writes fixed header lines and, when asked, an
 * import block taken from BuildImports. RenderSuffix writes the class line from the context's
 * class name and an optional base-type line. It then appends one definition per container from
 * BuildDefinitions and ends with a closing line. BuildDefinitions turns each container's items and
 * result type into a few descriptive lines and a final line built from converter type names.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal sealed class SourceTextGenerator : ClassWriterBase
{
	protected override StringBuilder RenderPrefix(bool bOutputComment)
	{
		StringBuilder stringBuilder = new StringBuilder(StringResolver.GetString(1490405570));
		stringBuilder.AppendLine();
		stringBuilder.AppendLine(StringResolver.GetString(1490403017));
		stringBuilder.AppendLine(StringResolver.GetString(1490403065));
		if (bOutputComment)
		{
			ClassWriterBase.ImportBlock importBlock = BuildImports();
			stringBuilder.AppendLine(StringResolver.GetString(1490406111));
			// With bOutputComment set, the preceding line and the trailing blank line are written
			// even when there are no imports; only this second heading line and the import lines
			// depend on BuildImports returning lines.
			if (CollectionHelpers.HasElements<string>(importBlock.Lines))
			{
				stringBuilder.AppendLine(StringResolver.GetString(1490406025));
				foreach (string importLine in importBlock.Lines)
				{
					stringBuilder.AppendLine(importLine);
				}
			}

			stringBuilder.AppendLine();
		}

		return stringBuilder;
	}

	protected override StringBuilder RenderSuffix()
	{
		StringBuilder stringBuilder2 = new StringBuilder();
		stringBuilder2.AppendLine();
		stringBuilder2.AppendLine(StringResolver.GetString(1490403003));
		// Passing the brace as a format argument keeps it out of the format string, where a
		// literal brace would have to be escaped as a double brace.
		stringBuilder2.AppendLine(string.Format(StringResolver.GetString(1490402897), GetContext().GetClassName(), '{'));
		// A null or empty BaseTypeName drops this line and both blank lines around it.
		if (!string.IsNullOrEmpty(GetContext().BaseTypeName))
		{
			stringBuilder2.AppendLine();
			stringBuilder2.AppendLine(StringResolver.GetString(1490402837) + GetContext().BaseTypeName + StringResolver.GetString(1490400733));
			stringBuilder2.AppendLine();
		}

		foreach (string definition in BuildDefinitions())
		{
			stringBuilder2.AppendLine(definition);
		}

		stringBuilder2.AppendLine(string.Format(StringResolver.GetString(1490417600), '}'));
		stringBuilder2.AppendLine();
		return stringBuilder2;
	}

	private IEnumerable<string> BuildDefinitions()
	{
		List<string> definitions = new List<string>();
		foreach (ClassModel container in Containers)
		{
			// Containers with an ExternalName produce nothing, so a list of only such containers
			// leaves just the class opening and closing lines.
			if (!string.IsNullOrEmpty(container.ExternalName))
			{
				continue;
			}

			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine(StringResolver.GetString(1490401199));
			stringBuilder.AppendLine(StringResolver.GetString(1490401188) + container.Name);
			// This line is written only if some item is pinned. Each pinned item adds its resolved
			// title, a separator and its formatted default, in Items order, so pinned items A and
			// B give one line with two joined entries.
			if (container.Items.Any(item => item.IsPinned))
			{
				IEnumerable<string> defaults = container.Items
					.Where(item => item.IsPinned)
					.Select(item => JsonConverterFactory.ResolvePropertyName(item.Title, false) + StringResolver.GetString(1490409540) + ProxyWriterBase.FormatDefaultValue(item));
				stringBuilder.AppendLine(StringResolver.GetString(1490402864) + string.Join(StringResolver.GetString(1490417470), defaults));
			}

			// Each floating-point line is written at most once per container, however many items
			// match.
			if (JsonConverterFactory.IsFloatingPointType(container.ResultType.GetClrType()))
			{
				stringBuilder.AppendLine(StringResolver.GetString(1490401209));
			}

			if (container.Items.Any(item => JsonConverterFactory.IsFloatingPointType(item.Category.GetClrType())))
			{
				stringBuilder.AppendLine(StringResolver.GetString(1490401086));
			}

			stringBuilder.AppendLine(StringResolver.GetString(1490400931));
			string name = JsonConverterFactory.ResolvePropertyName(container.Name, false);
			// Items map to resolved title plus converter type name in the Property context; with
			// no items, Join yields an empty string and the final line still forms.
			string parameters = string.Join(StringResolver.GetString(1490417470), container.Items.Select(item => JsonConverterFactory.ResolvePropertyName(item.Title, false) + StringResolver.GetString(1490413397) + JsonConverterFactory.CreateConverter(item.Category, ConversionContext.Property).GetTypeName()));
			// The two branches share the name and parameter part. A non-void container also gets
			// its result type's converter name in the ReturnValue context.
			if (container.IsVoid)
			{
				stringBuilder.AppendLine(StringResolver.GetString(1490401755) + name + StringResolver.GetString(1490410378) + parameters + StringResolver.GetString(1490401763));
			}
			else
			{
				stringBuilder.AppendLine(StringResolver.GetString(1490401755) + name + StringResolver.GetString(1490410378) + parameters + StringResolver.GetString(1490401780) + JsonConverterFactory.CreateConverter(container.ResultType.GetClrType(), ConversionContext.ReturnValue).GetTypeName() + StringResolver.GetString(1490401666));
			}

			definitions.Add(stringBuilder.ToString());
		}

		return definitions;
	}
}
