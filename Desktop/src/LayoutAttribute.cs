using System;

/// <summary>
/// At most one per target, and it is not inherited. Data holds the tag bytes.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter, AllowMultiple = false, Inherited = false)]
[Marker]
internal sealed class LayoutAttribute : Attribute
{
    public readonly byte[] Data;
    public LayoutAttribute(byte id)
    {
        Data = new byte[] { id };
    }
    /// <summary>
    /// The array is stored as given, not copied, so later writes to it show through Data. Null is
    /// accepted and stored.
    /// </summary>
    public LayoutAttribute(byte[] id)
    {
        Data = id;
    }
}
