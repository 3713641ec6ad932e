/*
 * Holds an optional primary VolumeTexture and group textures keyed by integer id, each built only
 * from a DistanceAdvisor that has a non-null Texture. SelectFor takes the group texture when the
 * node has a GroupId and the primary otherwise, creates its view, and returns it only if a shader
 * view exists. Dispose releases every held texture, and TotalLength adds up their sizes in
 * megabytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public sealed class ProviderSet : IDisposable
{
    private readonly VolumeTexture primary;

    private readonly Dictionary<int, VolumeTexture> groups = new Dictionary<int, VolumeTexture>();

    public ProviderSet()
    {
    }

    public ProviderSet(DistanceAdvisor primaryData, IEnumerable<ValueTuple<int, DistanceAdvisor>> groupData, Vector3 size)
    {
        if (primaryData != null && primaryData.Texture != null)
        {
            primary = new VolumeTexture(primaryData, size);
            // Only the primary is synced and given a view here; group textures get their views
            // when SelectFor is called.
            primary.SyncAndCreateView();
        }

        foreach (ValueTuple<int, DistanceAdvisor> x in groupData)
        {
            if (x.Item2 != null && x.Item2.Texture != null)
            {
                // Dictionary.Add throws on a repeated group id.
                groups.Add(x.Item1, new VolumeTexture(x.Item2, size));
            }
        }
    }

    public VolumeTexture GetPrimary()
    {
        return primary;
    }

    public void Dispose()
    {
        if (primary != null)
        {
            primary.Dispose();
        }

        foreach (VolumeTexture texture in groups.Values)
        {
            texture.Dispose();
        }
    }

    public long TotalLength()
    {
        long total = ((primary != null) ? primary.GetSizeInMegabytes() : 0L);
        // A primary of 10 and groups of 5 and 3 give 18.
        return total +
            groups.Values.Select((VolumeTexture a) => a.GetSizeInMegabytes()).Sum();
    }

    public VolumeTexture SelectFor(SceneNode2 node)
    {
        VolumeTexture obj;
        if (node.GroupId != null)
        {
            // An unknown group id leaves obj null, so the call returns null instead of falling
            // back to the primary.
            groups.TryGetValue(node.GroupId.Value, out obj);
        }
        else
        {
            obj = primary;
        }

        if (obj != null)
        {
            obj.CreateView();
        }

        if ((obj != null ? obj.ShaderView : null) == null)
        {
            return null;
        }

        return obj;
    }
}
