using System.Collections.Generic;
using System.Linq;
using Desktop.Commands;

/// <summary>
/// The comparison of the primary context with a compared one, slot by slot (a slot is an element's global
/// index): what each slot shows and, for an element found in both, the slot of its counterpart.
/// </summary>
public sealed class ElementLinkTable
{
    private readonly ElementSnapshot.ElementFlags[] flags;
    private readonly int[] links;

    public ElementLinkTable(int size)
    {
        flags = new ElementSnapshot.ElementFlags[size];
        links = Enumerable.Repeat(-1, size).ToArray();
    }

    public int GetLength()
    {
        return flags.Length;
    }

    public ElementSnapshot.ElementFlags GetFlags(int slot)
    {
        return flags[slot];
    }

    /// <summary>
    /// Gives every element of a model (its slots Level to Level + Id) the same kind.
    /// </summary>
    public void FlagMatches(TileRecord model, ElementSnapshot.ElementFlags kind)
    {
        for (int slot = model.Level; slot <= model.Level + model.Id && slot < flags.Length; slot++)
            flags[slot] = kind;
    }

    public void MarkAdded(int slot)
    {
        flags[slot] = ElementSnapshot.ElementFlags.IFC_Wireframe;
    }

    public void MarkPrimary(int slot)
    {
        flags[slot] = ElementSnapshot.ElementFlags.IFC;
    }

    public void LinkPair(int primary, int compared, ElementSnapshot.ElementFlags kind)
    {
        flags[primary] = flags[compared] = kind;
        links[primary] = compared;
        links[compared] = primary;
    }

    /// <summary>
    /// True when no slot shows a difference.
    /// </summary>
    public bool HasNoChanges()
    {
        return flags.All(kind => kind == ElementSnapshot.ElementFlags.None || kind == ElementSnapshot.ElementFlags.Unchanged);
    }

    /// <summary>
    /// One page of the differences of the kinds shown: a matched pair is one row (primary slot first); an
    /// element of one side only is a row with the other side empty. Visible counts are the slots of each
    /// side whose colour is not 0.
    /// </summary>
    public ComparedElementsPage BuildPage(uint[] colors, ElementSnapshot.ElementFlags shown, int pageSize, int page)
    {
        var rows = new List<ComparePair>();
        for (int slot = 0; slot < flags.Length; slot++)
        {
            ElementSnapshot.ElementFlags kind = flags[slot] & shown;
            if (kind == ElementSnapshot.ElementFlags.None || kind == ElementSnapshot.ElementFlags.Unknown && links[slot] < 0 || links[slot] >= 0 && links[slot] < slot)
                continue;
            if (links[slot] >= 0)
                rows.Add(new ComparePair { PrimaryId = slot, SecondaryId = links[slot], Kind = kind });
            else if (kind == ElementSnapshot.ElementFlags.IFC_Wireframe)
                rows.Add(new ComparePair { SecondaryId = slot, Kind = kind });
            else
                rows.Add(new ComparePair { PrimaryId = slot, Kind = kind });
        }
        bool Visible(int? slot) => slot.HasValue && slot.Value < colors.Length && colors[slot.Value] != 0;
        return new ComparedElementsPage
        {
            TotalRowCount = rows.Count,
            PrimaryVisibleElementCount = rows.Count(row => Visible(row.PrimaryId)),
            SecondaryVisibleElementCount = rows.Count(row => Visible(row.SecondaryId)),
            Rows = rows.Skip(pageSize * page).Take(pageSize).ToList(),
            AddedCount = rows.Count(row => row.Kind == ElementSnapshot.ElementFlags.IFC_Wireframe),
            RemovedCount = rows.Count(row => row.Kind == ElementSnapshot.ElementFlags.IFC),
            GeometryChangedCount = rows.Count(row => (row.Kind & ElementSnapshot.ElementFlags.GeometryChanged) != 0),
            PropertyChangedCount = rows.Count(row => (row.Kind & ElementSnapshot.ElementFlags.PropertyChanged) != 0),
            UnchangedCount = rows.Count(row => row.Kind == ElementSnapshot.ElementFlags.Unchanged)
        };
    }
}
