/*
 * Owns what is built from one XML element: three BinaryAccessors read over a shared list of
 * streams, plus one SubModel per matching child of a container element. Dispose and RefreshAll
 * release different parts: Dispose handles ExtraHandle and empties SubModels, while RefreshAll
 * releases the loaders and sub-model resources but keeps the list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

public sealed class ModelSet : IDisposable
{
    public BinaryAccessor FirstLoader;

    public BinaryAccessor SecondLoader;

    public BinaryAccessor ThirdLoader;

    public ResourceHandle ExtraHandle;

    public List<SubModel> SubModels = new List<SubModel>();

    public ModelSet(XElement element, List<Stream> streams, Dictionary<int, ImageEntry> images)
    {
        this.FirstLoader = BinaryAccessor.FromElement(streams, element, StringResolver.GetString(1490412594), StringResolver.GetString(1490412745));
        this.SecondLoader = BinaryAccessor.FromElement(streams, element, StringResolver.GetString(1490413505), StringResolver.GetString(1490413520));
        this.ThirdLoader = BinaryAccessor.FromElement(streams, element, StringResolver.GetString(1490413076), StringResolver.GetString(1490413200));
        // The container element must exist: Element returns null when it is absent, and the
        // foreach would then throw a NullReferenceException.
        XElement xElement = element.Element(StringResolver.GetString(1490413114));
        foreach (XElement item in xElement.Elements(StringResolver.GetString(1490411973)))
        {
            SubModel subModel = new SubModel(streams, item, images);
            SubModels.Add(subModel);
        }
    }

    public void Dispose()
    {
        ExtraHandle?.Dispose();
        foreach (SubModel item in SubModels)
        {
            item.Release();
        }
        // Cleared after release, so a later RefreshAll reaches only the three loaders.
        SubModels.Clear();
    }

    public void RefreshAll()
    {
        FirstLoader?.Release();
        SecondLoader?.Release();
        ThirdLoader?.Release();
        foreach (SubModel item in SubModels)
        {
            item.ReleaseResources();
        }
    }
}
