using Vortice.Direct3D11;

/// <summary>
/// How the compute passes read their results back: a staging copy of (part of) a GPU buffer,
/// mapped and read as count elements.
/// </summary>
internal static class BufferReadback
{
    public static T[] ReadBuffer<T>(this ID3D11DeviceContext context, ID3D11Buffer buffer, int count, int byteOffset = 0) where T : unmanaged
    {
        T[] values = new T[count];
        if (count == 0)
            return values;
        int size = System.Runtime.InteropServices.Marshal.SizeOf<T>() * count;
        using (ID3D11Buffer staging = GraphicsDevice.Device11.CreateBuffer(size, BindFlags.None, ResourceUsage.Staging, CpuAccessFlags.Read, ResourceOptionFlags.None, 0))
        {
            context.CopySubresourceRegion(staging, 0, 0, 0, 0, buffer, 0, new Vortice.Mathematics.Box(byteOffset, 0, 0, byteOffset + size, 1, 1));
            using (Vortice.DataStream stream = DeviceContextExtensions.MapBufferForRead(context, staging))
            {
                stream.ReadRange(values, 0, count);
            }
            context.Unmap(staging);
        }
        return values;
    }
}
