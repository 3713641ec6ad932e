public sealed partial class StreamingBufferPair
{
    public sealed partial class GpuCounterBuffer
    {
        /// <summary>The two counters as Sync last copied them for the CPU.</summary>
        public StreamingBufferPair.ChannelPair ReadCounts()
        {
            int[] counts = new int[2];
            // The staging buffer is mapped for reading, and its first two ints are copied into
            // counts.
            using (Vortice.DataStream stream = DeviceContextExtensions.MapBufferForRead(GraphicsDevice.Context11, staging))
            {
                stream.ReadRange(counts, 0, 2);
            }
            // Unmap runs after the stream is disposed, so the staging buffer is released before
            // the context uses it again.
            GraphicsDevice.Context11.Unmap(staging);
            // counts[0] becomes Primary and counts[1] becomes Secondary.
            return new StreamingBufferPair.ChannelPair { Primary = counts[0], Secondary = counts[1] };
        }
    }
}
