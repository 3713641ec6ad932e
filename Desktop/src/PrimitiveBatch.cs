/*
 * Collects per-vertex positions and optional normal, texture-coordinate and packed colour streams
 * on the CPU, then uploads each stream to its own Direct3D 11 vertex buffer and draws them.
 * Positions are always present; the other three lists stay null until their first Add call, and
 * that null-or-not state decides which semantics SupportsSemantics accepts and which input
 * elements Draw builds. Each stream keeps the element count of its last upload, so Draw reuses a
 * GPU buffer until the list's count changes, and the Clear methods reset that count to force a new
 * upload. The two-argument Draw uses the topology stored by SetTopology.
 */
using Vortice.Direct3D11;
using Buffer = Vortice.Direct3D11.ID3D11Buffer;

public sealed class PrimitiveBatch : BatchBase
{
    #region Buffer

    /// <summary>
    /// Only Vertices is created by the constructor; the other three lists are created on demand,
    /// and null means the stream is absent.
    /// </summary>
    protected System.Collections.Generic.List<Vector34> Vertices;
    protected System.Collections.Generic.List<Vector34> Normals;
    protected System.Collections.Generic.List<Float2> TexCoords;
    protected System.Collections.Generic.List<uint> Colors;

    private float m_lineThickness;
    /// <summary>
    /// Element counts of the last upload for each stream; -1 means no upload matches, since no list
    /// count can equal it.
    /// </summary>
    protected int VertexBufferCount;
    protected int NormalBufferCount;
    protected int TexCoordBufferCount;
    protected int ColorBufferCount;

    protected Buffer VertexBuffer;
    protected Buffer NormalBuffer;
    protected Buffer TexCoordBuffer;
    protected Buffer ColorBuffer;

    #endregion

    /// <summary>
    /// Topology used by the Draw overload that takes no topology argument.
    /// </summary>
    private BufferKind m_topology = BufferKind.TriangleStrip;

    public PrimitiveBatch(int capacity = 0)
    {
        // A positive capacity presizes the list; the optional lists later copy Vertices.Capacity
        // as their starting size.
        Vertices = capacity > 0 ? new System.Collections.Generic.List<Vector34>(capacity) : new System.Collections.Generic.List<Vector34>();

        ColorBufferCount = TexCoordBufferCount = NormalBufferCount = VertexBufferCount = -1;

        ColorBuffer = null;
        VertexBuffer = NormalBuffer = TexCoordBuffer = null;
    }

    public float GetLineThickness() => m_lineThickness;

    private void StoreLineThickness(float value) => m_lineThickness = value;

    /// <summary>
    /// Disposes the four GPU buffers and nulls them; the CPU lists are kept.
    /// </summary>
    public void ReleaseBuffers()
    {
        VertexBuffer?.Dispose();
        NormalBuffer?.Dispose();
        TexCoordBuffer?.Dispose();
        ColorBuffer?.Dispose();

        ColorBuffer = null;
        VertexBuffer = NormalBuffer = TexCoordBuffer = null;
    }

    public bool HasNormals() => Normals != null;

    public bool HasTexCoords() => TexCoords != null;

    public bool HasColors() => Colors != null;

    public void AddVertex(Vector34 vertex)
    {
        Vertices.Add(vertex);
    }

    public void AddVertex(float x, float y, float z)
    {
        Vertices.Add(new Vector34(x, y, z));
    }

    public void AddNormal(Vector34 normal)
    {
        if (Normals == null)
        {
            // Starts with the position list's current capacity so the streams grow in step; each
            // optional list must end up with exactly one entry per vertex, or Draw throws.
            Normals = new System.Collections.Generic.List<Vector34>(Vertices.Capacity);
        }

        Normals.Add(normal);
    }

    public void AddTexCoord(Float2 texCoord)
    {
        if (TexCoords == null)
        {
            TexCoords = new System.Collections.Generic.List<Float2>(Vertices.Capacity);
        }

        TexCoords.Add(texCoord);
    }

    public void AddTexCoord(float x, float y)
    {
        if (TexCoords == null)
        {
            TexCoords = new System.Collections.Generic.List<Float2>(Vertices.Capacity);
        }

        TexCoords.Add(new Float2(x, y));
    }

    public void AddColor(uint color)
    {
        if (Colors == null)
        {
            Colors = new System.Collections.Generic.List<uint>(Vertices.Capacity);
        }

        Colors.Add(color);
    }

    public void AddColor(int color)
    {
        if (Colors == null)
        {
            Colors = new System.Collections.Generic.List<uint>(Vertices.Capacity);
        }

        Colors.Add((uint)color);
    }

    public void AddColor(Vector34 color)
    {
        if (Colors == null)
        {
            Colors = new System.Collections.Generic.List<uint>(Vertices.Capacity);
        }

        // Scales 0..1 channels to 0..255 and clamps them, then packs red in the low byte, green
        // next, blue third and a fixed 255 alpha in the top byte (adding -16777216 sets those top
        // bits). Example: (1, 0.5, 0) gives r 255, g 127, b 0, packed as 0xFF007FFF, which the
        // R8G8B8A8_UNorm element in Draw reads back as red, green, blue, alpha on a little-endian
        // machine.
        color *= 255.0f;

        int r = System.Math.Max(0, System.Math.Min(255, (int)color.X));
        int g = System.Math.Max(0, System.Math.Min(255, (int)color.Y2));
        int b = System.Math.Max(0, System.Math.Min(255, (int)color.Z));

        var value = (uint)((b << 16) + (g << 8) + r + -16777216);

        Colors.Add(value);
    }

    public void AddColor(Vector4 color)
    {
        if (Colors == null)
        {
            Colors = new System.Collections.Generic.List<uint>(Vertices.Capacity);
        }

        // Same packing as the three-component overload, but alpha comes from W instead of being
        // fixed at 255; for example, W = 0.5 gives alpha 127.
        color *= 255.0f;

        int r = System.Math.Max(0, System.Math.Min(255, (int)color.X));
        int g = System.Math.Max(0, System.Math.Min(255, (int)color.Y));
        int b = System.Math.Max(0, System.Math.Min(255, (int)color.Z));
        int a = System.Math.Max(0, System.Math.Min(255, (int)color.W));

        var value = (uint)((b << 16) + (g << 8) + r + (a << 24));

        Colors.Add(value);
    }

    public void SetLineThickness(float value)
    {
        StoreLineThickness(value);
    }

    /// <summary>
    /// Resetting the count to -1 makes the next Draw upload a new buffer, even if the list refills
    /// to the old length.
    /// </summary>
    public void ClearVertices()
    {
        Vertices.Clear();

        VertexBufferCount = -1;
    }

    public void ClearNormals()
    {
        Normals?.Clear();

        NormalBufferCount = -1;
    }

    public void ClearTexCoords()
    {
        TexCoords?.Clear();

        TexCoordBufferCount = -1;
    }

    public void ClearColors()
    {
        Colors?.Clear();

        ColorBufferCount = -1;
    }

    private Buffer CreateVertexBuffer<T>(T[] array, int structureByteStride) where T : unmanaged
    {
        ID3D11Device2 device = GraphicsDevice.Device11;

        return device.CreateBuffer(array, Vortice.Direct3D11.BindFlags.VertexBuffer, Vortice.Direct3D11.ResourceUsage.Default, Vortice.Direct3D11.CpuAccessFlags.None, Vortice.Direct3D11.ResourceOptionFlags.None, structureByteStride * array.Length, structureByteStride);
    }

    public void Draw(BufferKind primitive_topology, ShaderInputSignature layout, Vortice.Direct3D11.ID3D11DeviceContext context)
    {
        // Each optional stream that exists must match the vertex count; these checks run before
        // the empty test, so mismatched streams throw even when there are no vertices.
        if (!(Normals == null || Normals.Count == Vertices.Count))
        {
            throw new System.Exception("m_listSphereData.Count(" + Normals.Count.ToString() + ") != m_listBoundarys.Count(" + Vertices.Count.ToString());
        }

        if (!(TexCoords == null || TexCoords.Count == Vertices.Count))
        {
            throw new System.Exception("m_listRawData.Count(" + TexCoords.Count.ToString() + ") != m_listBoundarys.Count(" + Vertices.Count.ToString());
        }

        if (!(Colors == null || Colors.Count == Vertices.Count))
        {
            throw new System.Exception("m_listTags.Count(" + Colors.Count.ToString() + ") != m_listBoundarys.Count(" + Vertices.Count.ToString());
        }

        if (Vertices.Count == 0)
        {
            return;
        }

        // The position buffer is rebuilt only when the count differs from the last upload, with a
        // 12-byte stride for three floats.
        if (VertexBufferCount != Vertices.Count)
        {
            VertexBuffer?.Dispose();

            VertexBuffer = CreateVertexBuffer<Vector34>(Vertices.ToArray(), 12);

            VertexBufferCount = Vertices.Count;
        }

        var vertexBufferBindings = new System.Collections.Generic.List<VertexBufferBinding>();

        // Positions always take slot 0 and the POSITION semantic.
        vertexBufferBindings.Add(new VertexBufferBinding(VertexBuffer, 12, 0));

        var inputElements = new System.Collections.Generic.List<Vortice.Direct3D11.InputElementDescription>();

        inputElements.Add(new Vortice.Direct3D11.InputElementDescription("POSITION", 0, Vortice.DXGI.Format.R32G32B32_Float, 0));

        if (Normals != null)
        {
            if (NormalBufferCount != Normals.Count)
            {
                NormalBuffer?.Dispose();

                NormalBuffer = CreateVertexBuffer(Normals.ToArray(), 12);
            }

            NormalBufferCount = Normals.Count;

            // Each present stream takes the next free slot, read from the bindings count before it
            // is added, so slots stay consecutive: with only colours present they go to slot 1,
            // and with texture coordinates and colours those take slots 1 and 2.
            inputElements.Add(new Vortice.Direct3D11.InputElementDescription("INSTANCE_TAG", 0, Vortice.DXGI.Format.R32G32B32_Float, vertexBufferBindings.Count));

            vertexBufferBindings.Add(new VertexBufferBinding(NormalBuffer, 12, 0));
        }

        if (TexCoords != null)
        {
            if (TexCoordBufferCount != TexCoords.Count)
            {
                TexCoordBuffer?.Dispose();

                TexCoordBuffer = CreateVertexBuffer(TexCoords.ToArray(), 8);
            }

            TexCoordBufferCount = TexCoords.Count;

            inputElements.Add(new Vortice.Direct3D11.InputElementDescription("INSTANCE_RAW", 0, Vortice.DXGI.Format.R32G32_Float, vertexBufferBindings.Count));

            vertexBufferBindings.Add(new VertexBufferBinding(TexCoordBuffer, 8, 0));
        }

        if (Colors != null)
        {
            if (ColorBufferCount != Colors.Count)
            {
                ColorBuffer?.Dispose();

                // Four bytes per vertex, one packed uint.
                ColorBuffer = CreateVertexBuffer(Colors.ToArray(), 4);
            }

            ColorBufferCount = Colors.Count;

            inputElements.Add(new Vortice.Direct3D11.InputElementDescription("INSTANCE_VIEW_INDEX", 0, Vortice.DXGI.Format.R8G8B8A8_UNorm, vertexBufferBindings.Count));

            vertexBufferBindings.Add(new VertexBufferBinding(ColorBuffer, 4, 0));
        }

        // A new input layout is built for this call from the elements and the given signature, and
        // it is disposed in the finally block whether or not drawing throws.
        var inputLayout = D3D11BufferExtensions.CreateInputLayout(GraphicsDevice.Device11, inputElements.ToArray(), layout);

        try
        {
            DeviceContextExtensions.SetVertexBuffers(context, 0, vertexBufferBindings);
            context.IASetInputLayout(inputLayout);

            // LineList is the fallback for any BufferKind not listed below.
            Vortice.Direct3D.PrimitiveTopology primitiveTopology = Vortice.Direct3D.PrimitiveTopology.LineList;
            switch (primitive_topology)
            {
                case BufferKind.TriangleStrip:
                    primitiveTopology = Vortice.Direct3D.PrimitiveTopology.TriangleStrip;
                    break;

                case BufferKind.TriangleList:
                    primitiveTopology = Vortice.Direct3D.PrimitiveTopology.TriangleList;
                    break;

                case BufferKind.LineStrip:
                    primitiveTopology = Vortice.Direct3D.PrimitiveTopology.LineStrip;
                    break;

                case BufferKind.LineList:
                    primitiveTopology = Vortice.Direct3D.PrimitiveTopology.LineList;
                    break;
                case BufferKind.PointList:
                    primitiveTopology = Vortice.Direct3D.PrimitiveTopology.PointList;

                    break;
                default:
                    break;
            }

            context.IASetPrimitiveTopology(primitiveTopology);

            // Draws every vertex from index 0 with the stream set bound above.
            context.Draw(Vertices.Count, 0);
        }
        finally
        {
            inputLayout?.Dispose();
        }
    }

    public bool SupportsSemantics(string str)
    {
        // Splits on commas only, with no trimming: every name must be one of the four semantics
        // Draw can emit and its stream must exist, so an unknown name, a name with a space such as
        // ' INSTANCE_TAG', or an empty string returns false.
        foreach (var iter in str.Split(new char[] { ',' }))
        {
            switch (iter)
            {
                case "POSITION":
                    // POSITION passes whenever Vertices exists, which the constructor ensures.
                    if (Vertices != null)
                    {
                        continue;
                    }
                    return false;

                case "INSTANCE_TAG":
                    if (Normals != null)
                    {
                        continue;
                    }
                    return false;

                case "INSTANCE_VIEW_INDEX":
                    if (Colors != null)
                    {
                        continue;
                    }
                    return false;

                case "INSTANCE_RAW":
                    if (TexCoords != null)
                    {
                        continue;
                    }
                    return false;
            }

            return false;
        }

        return true;
    }

    public void SetTopology(BufferKind topology)
    {
        m_topology = topology;
    }

    public void Draw(ShaderInputSignature elements, Vortice.Direct3D11.ID3D11DeviceContext context)
    {
        Draw(m_topology, elements, context);
    }
}
