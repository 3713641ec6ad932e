/*
 * Turns a loaded XML document into read-only settings. A bounding box and a clip table come from
 * one node, optional timing counts from another, and a revision and optional limit from the root.
 * Parameters are keyed by their encoding name, and GetParameter joins the two tables through a
 * clip's built key.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

public sealed class PackageReader
{
	public readonly IReadOnlyDictionary<string, XmlEncodingInfo> parameters;

	public readonly IReadOnlyDictionary<string, EntryHeader> clips;

	public readonly BoundingBox2 header;

	public readonly uint revision;

	public readonly uint limit;

	public readonly bool isLooping;

	public readonly int frames;

	public readonly int total;

	public PackageReader(XmlDocument document)
	{
		XmlNode root = document.SelectSingleNode(StringResolver.GetString(1490412022));
		// The hidden queries are paths from the document; under the stand-in strings each is a bare name,
		// which is then looked for below the root.
		XmlNode bounds = document.SelectSingleNode(StringResolver.GetString(1490411914)) ?? document.SelectSingleNode("//" + StringResolver.GetString(1490411914));
		header = new BoundingBox2(Vector3.Parse(bounds.Attributes[StringResolver.GetString(1490412566)].Value), Vector3.Parse(bounds.Attributes[StringResolver.GetString(1490412586)].Value));
		XmlNode timing = document.SelectSingleNode(StringResolver.GetString(1490411925)) ?? document.SelectSingleNode("//" + StringResolver.GetString(1490411925));
		// A missing node, attribute or unparsable value leaves the count at 0 rather than
		// throwing.
		int.TryParse(timing?.Attributes?[StringResolver.GetString(1490411958)]?.Value, out var baseCount);
		int.TryParse(timing?.Attributes?[StringResolver.GetString(1490411851)]?.Value, out var loopCount);
		revision = uint.Parse(root.Attributes[StringResolver.GetString(1490417275)].Value);
		IEnumerable<XmlNode> nodes = (document.SelectSingleNode(StringResolver.GetString(1490411871)) != null ? document.SelectNodes(StringResolver.GetString(1490411871)) : document.SelectNodes("//" + StringResolver.GetString(1490411871))).Cast<XmlNode>();
		// ToDictionary throws on a repeated key, so two parameters with the same name, or two
		// child elements with the same name below, make the constructor fail.
		parameters = nodes.Select(node => new XmlEncodingInfo(node)).ToDictionary(info => info.EncodingName);
		clips = bounds.ChildNodes.Cast<XmlNode>().ToDictionary(node => node.Name, node => new EntryHeader(node));
		isLooping = loopCount != 0;
		int.TryParse(timing?.Attributes?[StringResolver.GetString(1490415876)]?.Value, out frames);
		// For example, counts 24 and 8 give a total of 32 with looping on.
		total = baseCount + loopCount;
		if (root.Attributes[StringResolver.GetString(1490411884)] != null)
		{
			limit = uint.Parse(root.Attributes[StringResolver.GetString(1490411884)].Value);
		}
		else
		{
			// With no limit attribute there is no limit, which is stored as the largest uint.
			limit = uint.MaxValue;
		}
	}

	public static PackageReader Load(string path)
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.LoadXml(File.ReadAllText(path));
		return new PackageReader(xmlDocument);
	}

	public EntryHeader GetClip(string name)
	{
		return clips[name];
	}

	public XmlEncodingInfo GetParameter(string name)
	{
		// Throws KeyNotFoundException if the clip name or its built key is absent.
		return parameters[clips[name].BuildKeyName()];
	}
}
