using System;

/// Carries a group item to event listeners.
internal sealed class GroupEventArgs : EventArgs
{
    /// <summary>
    /// The item is set once at construction and never changes.
    /// </summary>
    private readonly Clock item;

    public GroupEventArgs(Clock item)
    {
        this.item = item;
    }

    public Clock GetItem()
    {
        return item;
    }
}
