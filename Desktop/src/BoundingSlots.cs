/*
 * Holds seven center/radius pairs in a fixed binary layout. FillSlots writes the scale of shape i
 * into Center slot i. It leaves the radius fields untouched.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>
/// Sequential layout with a size of 112 bytes keeps the seven pairs in declaration order at a fixed
/// total size.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 16, Size = 112)]
public struct BoundingSlots
{
    public Vector34 Center0;
    public float Radius0;
    public Vector34 Center1;
    public float Radius1;
    public Vector34 Center2;
    public float Radius2;
    public Vector34 Center3;
    public float Radius3;
    public Vector34 Center4;
    public float Radius4;
    public Vector34 Center5;
    public float Radius5;
    public Vector34 Center6;
    public float Radius6;

    /// <summary>
    /// Writes one slot per list entry, in list order. An eighth shape reaches SetSlot's default
    /// case and throws, after slots 0 to 6 are already written.
    /// </summary>
    internal void FillSlots(List<ShapeInstance> shapes)
    {
        for (int i = 0; i < shapes.Count; i++)
        {
            Vector3 scale = shapes[i].GetScale();
            SetSlot(i, scale.ToFloatVector());
        }
    }

    /// <summary>
    /// Maps an index from 0 to 6 onto the matching Center field, because the fields are separate
    /// members rather than an array.
    /// </summary>
    private void SetSlot(int index, Vector34 value)
    {
        switch (index)
        {
            case 0:
                Center0 = value;
                return;
            case 1:
                Center1 = value;
                return;
            case 2:
                Center2 = value;
                return;
            case 3:
                Center3 = value;
                return;
            case 4:
                Center4 = value;
                return;
            case 5:
                Center5 = value;
                return;
            case 6:
                Center6 = value;
                return;
            default:
                throw new IndexOutOfRangeException();
        }
    }
}
