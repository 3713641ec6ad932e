/*
 * Holds a Direct3D 11 buffer together with a stride and a byte offset, assigned through the
 * constructor or setters and read back through getters.
 */
using Vortice.Direct3D11;

public struct VertexBufferBinding
{
    ID3D11Buffer buffer;
    int stride;
    int byteOffset;

    public VertexBufferBinding(ID3D11Buffer a, int b, int c)
    {
        this.SetBuffer(a);
        this.SetStride(b);
        this.SetByteOffset(c);
    }

    public ID3D11Buffer GetBuffer()
    {
        // Reads the field through a reference to this struct instance rather than through a copy.
        ref VertexBufferBinding w = ref this;



        return w.buffer;
    }

    public void SetBuffer(ID3D11Buffer v)
    {
        this.buffer = v;
    }

    public int GetStride()
    {
        ref VertexBufferBinding w = ref this;


        return w.stride;
    }

    public void SetStride(int v)
    {
        this.stride = v;
    }

    public int GetByteOffset()
    {
        ref VertexBufferBinding w = ref this;


        return w.byteOffset;
    }

    public void SetByteOffset(int v)
    {
        this.byteOffset = v;
    }



}
