internal sealed partial class PrimitiveMeshes
{
    /// <summary>
    /// A box of the given size centred on the origin, with flat normals: four vertices and two
    /// triangles per face, wound like the cylinder's sides. inward turns the faces to the inside.
    /// </summary>
    public static VertexBatch BuildBox(float width, float height, float depth, bool inward)
    {
        Vector34 half = new Vector34(width / 2f, height / 2f, depth / 2f);
        Vector34[] axes = { new Vector34(1f, 0f, 0f), new Vector34(0f, 1f, 0f), new Vector34(0f, 0f, 1f) };
        Vector34[] positions = new Vector34[24];
        Vector34[] normals = new Vector34[24];
        int[] indices = new int[36];
        for (int face = 0; face < 6; face++)
        {
            Vector34 normal = face % 2 == 0 ? axes[face / 2] : -axes[face / 2];
            Vector34 u = axes[(face / 2 + 1) % 3];
            Vector34 v = Vector34.Cross(normal, u);
            for (int corner = 0; corner < 4; corner++)
            {
                float su = corner == 1 || corner == 2 ? 1f : -1f;
                float sv = corner >= 2 ? 1f : -1f;
                Vector34 point = normal + u * su + v * sv;
                positions[face * 4 + corner] = new Vector34(point.X * half.X, point.Y2 * half.Y2, point.Z * half.Z);
                normals[face * 4 + corner] = inward ? -normal : normal;
            }
            int[] order = inward ? new[] { 0, 2, 1, 0, 3, 2 } : new[] { 0, 1, 2, 0, 2, 3 };
            for (int i = 0; i < 6; i++)
            {
                indices[face * 6 + i] = face * 4 + order[i];
            }
        }
        VertexBatch batch = new VertexBatch(false);
        batch.AddVertexData(positions, StringResolver.GetString(1490390038));
        batch.AddVertexData(normals, StringResolver.GetString(1490371823));
        batch.SetIndices(indices);
        return batch;
    }
}
