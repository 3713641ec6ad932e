using System.Runtime.InteropServices;

public partial class SceneNode2
{
    /// <summary>
    /// One buffer seen as bytes and as 16- and 32-bit values, for decoding data in place.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct SampleBuffer
    {
        [FieldOffset(0)]
        public byte[] Bytes;
        [FieldOffset(0)]
        public short[] Shorts;
        [FieldOffset(0)]
        public ushort[] UShorts;
        [FieldOffset(0)]
        public int[] Ints;
        [FieldOffset(0)]
        public uint[] UInts;
    }
}
