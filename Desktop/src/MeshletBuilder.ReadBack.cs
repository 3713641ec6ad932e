/*
 * Copies two GPU buffers back to the CPU and builds a record per meshlet. ReadResults calls
 * ReadBack for the triangle counts and then for the area bits, and derives each weight as area
 * divided by triangle count.
 */
using System;
using Vortice.Direct3D11;

public sealed partial class MeshletBuilder
{
    /// <summary>
    /// Reads the two per-meshlet outputs of the kernel back: the triangle counts and the areas
    /// (float bits); a meshlet's weight is its area per triangle.
    /// </summary>
    private void ReadResults(MeshletBindings bindings, int count, ref MeshletInfo[] results)
    {
        int[] polys = ReadBack(bindings.countBuffer, count);
        int[] areas = ReadBack(bindings.outputBuffer, count);
        results = new MeshletInfo[count];
        for (int i = 0; i < count; i++)
        {
            // Reinterprets the int's bits as a float rather than converting its value.
            float area = BitConverter.ToSingle(BitConverter.GetBytes(areas[i]), 0);
            // A meshlet with no triangles gets weight 0 instead of a float division by zero, which
            // would give NaN.
            results[i] = new MeshletInfo { Area = area, PolyCount = polys[i], Weight = polys[i] == 0 ? 0f : area / polys[i] };
        }
    }

    private static int[] ReadBack(ID3D11Buffer buffer, int count)
    {
        int[] values = new int[count];
        // The staging buffer takes the source's byte width so that the whole-resource copy sizes
        // match.
        using (ID3D11Buffer staging = GraphicsDevice.Device11.CreateBuffer(buffer.Description.ByteWidth, BindFlags.None, ResourceUsage.Staging, CpuAccessFlags.Read))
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
}
