using Vortice.Direct3D11;

internal sealed partial class ClashDetector
{
    /// <summary>
    /// Copies the first count elements of a GPU buffer into a staging buffer and reads them.
    /// </summary>
    private static T[] ReadBack<T>(ID3D11Buffer buffer, int count) where T : unmanaged
    {
        T[] values = new T[count];
        using (ID3D11Buffer staging = GraphicsDevice.Device11.CreateBuffer(buffer.Description.ByteWidth, BindFlags.None, ResourceUsage.Staging, CpuAccessFlags.Read, ResourceOptionFlags.None, 0))
        {
            DeviceContextExtensions.CopyResourceFrom(GraphicsDevice.Context11, buffer, staging);
            using (Vortice.DataStream stream = DeviceContextExtensions.MapBufferForRead(GraphicsDevice.Context11, staging))
            {
                stream.ReadRange(values, 0, count);
            }
            GraphicsDevice.Context11.Unmap(staging);
        }
        return values;
    }

    public sealed partial class ClashWorkspace
    {
        /// <summary>
        /// The per-pair results the detection pass wrote into buffer A (second false) or B.
        /// </summary>
        public int[] eas(bool second)
        {
            return ReadBack<int>(second ? _resultsBufferB : _resultsBufferA, ActiveCount);
        }

        /// <summary>
        /// The triangle counts the box pass wrote per offset (two per pair).
        /// </summary>
        public int[] eao()
        {
            return ReadBack<int>(_offsetsBuffer, _offsetCount);
        }

        /// <summary>
        /// The two triangles of the self test, nine floats each.
        /// </summary>
        public float[] eap()
        {
            return ReadBack<float>(_debugBuffer, 18);
        }
    }

    private sealed partial class MeshletBuffers
    {
        /// <summary>
        /// The number of meshlet pairs the prepass found: the first word of the pair list.
        /// </summary>
        public uint ebj()
        {
            return ReadBack<uint>(_extraBuffer, 1)[0];
        }

        /// <summary>
        /// Per edge slot the contact count and box, and the pair list sized for capacity pairs.
        /// </summary>
        public ContactMap ebk(int capacity)
        {
            int count = _primaryBuffer.Description.ByteWidth / 4;
            return new ContactMap
            {
                nxd = ReadBack<int>(_primaryBuffer, count),
                nxe = ReadBack<float>(_secondaryBuffer, count * 6),
                nxf = ReadBack<uint>(_extraBuffer, 2 + capacity * 2),
            };
        }
    }
}
