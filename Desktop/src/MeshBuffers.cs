/*
 * Uploads an entry's first source as a Direct3D 11 vertex buffer and its second source as an index
 * buffer, recording each stride. Dispose queues both buffers for deferred release instead of
 * releasing them immediately.
 */
using System;
using Vortice.Direct3D11;
using Vortice.DXGI;
using Vortice.Mathematics;
using DXGI = Vortice.DXGI;

public sealed class MeshBuffers : ResourceHandle, IDisposable
{
    public ID3D11Buffer vertexBuffer;
    public ID3D11Buffer indexBuffer;
    public int vertexStride;
    public int indexStride;
    public MeshBuffers(ImageEntry data)
    {
        // Seeking to vstart first makes PositionPointer, passed below as the buffer's initial
        // data, start at this source's bytes.
        data.FirstSource.vlist.Seek(data.FirstSource.vstart, System.IO.SeekOrigin.Begin);
        var vdescription = new BufferDescription(data.FirstSource.vlength(), BindFlags.VertexBuffer, ResourceUsage.Default, CpuAccessFlags.None, ResourceOptionFlags.None, data.FirstSource.vstride());
        vertexStride = vdescription.StructureByteStride;
        vertexBuffer = GraphicsDevice.Device11.CreateBuffer(ref vdescription, data.FirstSource.vlist.PositionPointer);
        data.SecondSource.vlist.Seek(data.SecondSource.vstart, System.IO.SeekOrigin.Begin);
        // Default usage with no CPU access means neither buffer can be mapped or rewritten from
        // the CPU later.
        var idescription = new BufferDescription(data.SecondSource.vlength(), BindFlags.IndexBuffer, ResourceUsage.Default, CpuAccessFlags.None, ResourceOptionFlags.None, data.SecondSource.vstride());
        indexStride = idescription.StructureByteStride;
        indexBuffer = GraphicsDevice.Device11.CreateBuffer(ref idescription, data.SecondSource.vlist.PositionPointer);
    }

    public void Dispose()
    {
        ResourceHelper.QueueDisposal(ref vertexBuffer);
        ResourceHelper.QueueDisposal(ref indexBuffer);
    }
}
