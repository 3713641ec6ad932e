/*
 * Builds a mesh from package XML: two binary accessors plus three lists of child groups, each
 * built from the shared object buffers. Render passes clipping bounds to every group. Unload
 * releases buffer resources but keeps the group objects. Dispose releases everything and empties
 * the lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

public sealed class Mesh : IDisposable
{
    public BinaryAccessor PrimaryResource;
    public BinaryAccessor SecondaryResource;
    public ResourceHandle ActiveHandle;
    public List<Element> Sections = new List<Element>();
    public List<Marker> Overlays = new List<Marker>();
    public List<Decal> Effects = new List<Decal>();

    /// <summary>
    /// Both accessors read from the same object buffer list as the groups that follow.
    /// </summary>
    public Mesh(XElement packageXml, List<Stream> objectBuffers, Dictionary<string, Stream> streamData)
    {
        PrimaryResource = BinaryAccessor.FromElement(
            objectBuffers,
            packageXml,
            StringResolver.GetString(1490412594),
            StringResolver.GetString(1490412745));

        SecondaryResource = BinaryAccessor.FromElement(
            objectBuffers,
            packageXml,
            StringResolver.GetString(1490413505),
            StringResolver.GetString(1490413520));

        // Each of the three container elements must be present, because a missing one makes
        // Element return null and the Elements call throws.
        foreach (XElement ColorGroup in packageXml.Element(StringResolver.GetString(1490413541)).Elements(StringResolver.GetString(1490413556)))
        {
            Element colorGroupInfo = new Element(objectBuffers, ColorGroup);
            Sections.Add(colorGroupInfo);
        }

        foreach (XElement ColorGroup in packageXml.Element(StringResolver.GetString(1490413449)).Elements(StringResolver.GetString(1490413556)))
        {
            Marker colorGroupInfo = new Marker(objectBuffers, ColorGroup);
            Overlays.Add(colorGroupInfo);
        }

        foreach (XElement ColorGroup in packageXml.Element(StringResolver.GetString(1490413464)).Elements(StringResolver.GetString(1490413556)))
        {
            // Each decal's stream is looked up in streamData by an attribute value. A key missing
            // from the dictionary throws KeyNotFoundException.
            Decal colorGroupInfo = new Decal(objectBuffers, ColorGroup, streamData[ColorGroup.Attribute(StringResolver.GetString(1490413476)).Value]);
            Effects.Add(colorGroupInfo);
        }
    }

    /// <summary>
    /// Only updates each group's clip state with the bounds. Nothing is drawn here.
    /// </summary>
    public void Render(BoundingBox3 bounds)
    {
        foreach (Element colourGroup in Sections)
        {
            colourGroup.UpdateClip(bounds);
        }
        foreach (Marker colourGroup in Overlays)
        {
            colourGroup.UpdateClip(bounds);
        }
        foreach (Decal colourGroup in Effects)
        {
            colourGroup.UpdateClip(bounds);
        }
    }

    public void Dispose()
    {
        ActiveHandle?.Dispose();
        ActiveHandle = null;
        foreach (Element colorGroup in Sections)
        {
            colorGroup.Dispose();
        }
        Sections.Clear();
        foreach (Marker lineGroup in Overlays)
        {
            lineGroup.Dispose();
        }
        Overlays.Clear();
        foreach (Decal pointGroup in Effects)
        {
            pointGroup.Dispose();
        }
        Effects.Clear();
        // The lists are already empty at this point, so Unload releases only the two accessors.
        Unload();
    }

    public void Unload()
    {
        PrimaryResource?.Release();
        SecondaryResource?.Release();
        foreach (Element colorGroup in Sections)
        {
            colorGroup.ReleaseResources();
        }
        foreach (Marker lineGroup in Overlays)
        {
            lineGroup.ReleaseResources();
        }
        foreach (Decal pointGroup in Effects)
        {
            pointGroup.ReleaseResources();
        }
    }
}
