using System;
using System.Runtime.InteropServices;

internal static partial class ChunkCodec
{
    /// <summary>
    /// A cluster's centre counted in quantisation steps; MeshClusterWriter stores the cluster's
    /// positions as step counts relative to it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct QuantizedOrigin
    {
        public int X;
        public int Y;
        public int Z;

        public QuantizedOrigin(Vector34 center, float step)
        {
            X = (int)Math.Round(center.X / step);
            Y = (int)Math.Round(center.Y2 / step);
            Z = (int)Math.Round(center.Z / step);
        }
    }

    /// <summary>
    /// The record MeshClusterWriter writes for each cluster beside its descriptor: where its
    /// positions are counted from, which cluster it is, its colour and how far it reaches (in
    /// 0.016-unit steps).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct GridRegion
    {
        public QuantizedOrigin Origin;
        public uint ClusterIndex;
        public PackedColor DefaultColor;
        public byte DefaultAlpha;
        public byte ExcludeFlags;
        public ushort RangeSteps;
    }
}
