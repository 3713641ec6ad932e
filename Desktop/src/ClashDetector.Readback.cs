using Vortice.Direct3D11;

internal sealed partial class ClashDetector
{
    public sealed partial class ClashWorkspace
    {
        /// <summary>
        /// The per-pair results the detection pass wrote into buffer A (second false) or B.
        /// </summary>
        public int[] ReadResults(bool second)
        {
            return GraphicsDevice.Context11.ReadBuffer<int>(second ? _resultsBufferB : _resultsBufferA, ActiveCount);
        }

        /// <summary>
        /// The triangle counts the box pass wrote per offset (two per pair).
        /// </summary>
        public int[] ReadTriangleCounts()
        {
            return GraphicsDevice.Context11.ReadBuffer<int>(_offsetsBuffer, _offsetCount);
        }

        /// <summary>
        /// The two triangles of the self test, nine floats each.
        /// </summary>
        public float[] ReadSelfTestTriangles()
        {
            return GraphicsDevice.Context11.ReadBuffer<float>(_debugBuffer, 18);
        }
    }

    private sealed partial class MeshletBuffers
    {
        /// <summary>
        /// The number of meshlet pairs the prepass found: the first word of the pair list.
        /// </summary>
        public uint ReadPairCount()
        {
            return GraphicsDevice.Context11.ReadBuffer<uint>(_extraBuffer, 1)[0];
        }

        /// <summary>
        /// Per edge slot the contact count and box, and the pair list sized for capacity pairs.
        /// </summary>
        public ContactMap ReadContactMap(int capacity)
        {
            int count = _primaryBuffer.Description.ByteWidth / 4;
            return new ContactMap
            {
                ContactCounts = GraphicsDevice.Context11.ReadBuffer<int>(_primaryBuffer, count),
                ContactBoxes = GraphicsDevice.Context11.ReadBuffer<float>(_secondaryBuffer, count * 6),
                PairList = GraphicsDevice.Context11.ReadBuffer<uint>(_extraBuffer, 2 + capacity * 2),
            };
        }
    }
}
