using System.Linq;

public sealed partial class CloudRenderer
{
    /// <summary>The colour the loaded clouds carry: the fewest colour components among them.</summary>
    private ColorChannel GetColorChannel()
    {
        return (ColorChannel)loader.Nodes.Min(layerSet => layerSet.GetProcessingData().ColorMode);
    }

    /// <summary>
    /// Takes the loaded, visible GPU tiles within the point budget that wait for preparation as
    /// prepared, best ranked first, each spending a quarter of its points from the allowance as
    /// drawing does, until the allowance is spent.
    /// </summary>
    private void AdvanceSortKey(ref int sortKey)
    {
        foreach (CacheEntry entry in loader.Results.Take(loader.GetPointBudget()).Where(entry => !entry.IsLoaded() && !entry.IsPrepared && entry.IsVisible() && entry.HasUsableContent()))
        {
            if (sortKey < 0)
            {
                break;
            }
            entry.IsPrepared = true;
            sortKey -= (int)(entry.PointCount() * 0.25);
        }
    }
}
