using System;

/// <summary>
/// The companion of LayoutAttribute on the clipping classes: one tag byte for the whole type
/// (`[Encoding(1)]`, `[Encoding((byte)2)]`), where LayoutAttribute tags single members.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
internal sealed class EncodingAttribute : Attribute
{
    public readonly byte Flag;

    public EncodingAttribute(byte flag)
    {
        Flag = flag;
    }
}
