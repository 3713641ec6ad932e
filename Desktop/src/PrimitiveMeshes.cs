/*
 * Builds indexed triangle meshes for shared primitives and packs them into VertexBatch objects
 * with a position stream and a normal stream. BuildCylinder makes tubes and cones, and with a
 * nonzero bend it wraps the tube around the Y axis. BuildSphereData makes a latitude-longitude
 * sphere that CreateSphere packs the same way. The constructor builds the six meshes once and
 * stores them in public fields.
 */
using System;

internal sealed partial class PrimitiveMeshes
{
    public VertexBatch Cube;
    public VertexBatch Sphere;
    public VertexBatch Disc;
    public VertexBatch SmallTorus;
    public VertexBatch Cone;
    public VertexBatch LargeTorus;

    public PrimitiveMeshes()
    {
        Cube = BuildBox(1f, 1f, 1f, true);
        Sphere = CreateSphere(1f, 16, 16);
        Disc = BuildCylinder(1f, 1f, 1f, 64, 1, 0f);
        SmallTorus = BuildCylinder(0.06f, 0.06f, 1f, 10, 16, 3.1415f);
        LargeTorus = BuildCylinder(0.1f, 0.1f, 1f, 10, 32, 6.2832f);
        Cone = BuildCylinder(1f, 0f, 1f, 16, 1, 0f);
    }

    public static VertexBatch BuildCylinder(float startRadius, float endRadius, float length, int segments, int rings, float bend)
    {
        // Each segment owns a column of rings + 3 vertices: a start-cap rim at j = 0, body rings
        // at j = 1..rings + 1 and an end-cap rim at j = rings + 2. The last two slots are the hubs
        // of the cap fans; 16 segments and 1 ring give 66 vertices.
        Vector34[] positions = new Vector34[segments * (3 + rings) + 2];
        Vector34[] normals = new Vector34[segments * (3 + rings) + 2];
        Vector34 center = Vector34.Zero();
        // Each segment needs one triangle per cap plus two per ring band, at three indices per
        // triangle.
        int[] indices = new int[segments * (2 + 2 * rings) * 3];
        int capIndex = positions.Length - 2;
        int cursor = 0;
        positions[capIndex] = center;
        positions[capIndex + 1] = center;
        for (int i = 0; i < segments; i++)
        {
            indices[cursor++] = capIndex;
            indices[cursor++] = (i + 1) % segments;
            indices[cursor++] = i;
            indices[cursor++] = capIndex + 1;
            // The end cap reads the last row backwards from capIndex - 1, so step i reaches the
            // end vertex of segment segments - 1 - i.
            indices[cursor++] = capIndex - 1 - (i + 1) % segments;
            indices[cursor++] = capIndex - 1 - i;
            // The 0.25π offset makes segment 0 start at 45 degrees; with 4 segments the angles are
            // 45, 135, 225 and 315 degrees.
            float angle = (float)Math.PI * (2f * (float)i / (float)segments + 0.25f);
            Vector34 direction = new Vector34((float)Math.Cos(angle), (float)Math.Sin(angle), 0f);
            for (int j = 0; j < rings + 3; j++)
            {
                // The cap rims copy the first and last ring's positions but get an axial normal
                // below, so the caps shade flat while the side shades smoothly.
                int ring = Math.Min(Math.Max(0, j - 1), rings);
                int vertex = j * segments + i;
                // Radius and Z change linearly along the length, with Z running from -length/2 to
                // +length/2; an endRadius of 0, as in Cone, shrinks the last ring to a point.
                float radius = startRadius + (endRadius - startRadius) * (float)ring / (float)rings;
                positions[vertex] = new Vector34(direction.X * radius, direction.Y2 * radius, (0f - length) * 0.5f + length * (float)ring / (float)rings);
                normals[vertex] = ((j == 0 || j == rings + 2) ? new Vector34(0f, 0f, Math.Sign(positions[vertex].Z)) : direction);
                if (bend != 0f)
                {
                    float offset = positions[vertex].X;
                    float bendAngle = ((float)ring / (float)rings - 0.5f) * bend;
                    positions[vertex] = new Vector34((length + offset) * (float)Math.Cos(bendAngle), positions[vertex].Y2, (length + offset) * (float)Math.Sin(bendAngle));
                    // The normal runs from the circle point at that angle out to the vertex,
                    // replacing the normal set above.
                    normals[vertex] = Vector34.Normalized(positions[vertex] - new Vector34(length * (float)Math.Cos(bendAngle), 0f, length * (float)Math.Sin(bendAngle)));
                }
                // Body rows j = 1..rings each add two triangles joining row j to row j + 1, and
                // the last segment wraps back to segment 0.
                if (j > 0 && j < rings + 1)
                {
                    indices[cursor++] = vertex;
                    indices[cursor++] = (j + 1) * segments + (i + 1) % segments;
                    indices[cursor++] = vertex + segments;
                    indices[cursor++] = vertex;
                    indices[cursor++] = j * segments + (i + 1) % segments;
                    indices[cursor++] = (j + 1) * segments + (i + 1) % segments;
                }
            }
            positions[capIndex] = positions[i];
            positions[capIndex + 1] = positions[capIndex - 1 - i];
        }
        VertexBatch batch = new VertexBatch(false);
        // Positions and normals are attached under attribute names from StringResolver, and
        // CreateSphere uses the same two keys.
        batch.AddVertexData(positions, StringResolver.GetString(1490390038));
        batch.AddVertexData(normals, StringResolver.GetString(1490371823));
        batch.SetIndices(indices);
        return batch;
    }

    public static MeshData BuildSphereData(float radius, int segments, int rings)
    {
        // With fewer than two rings there would be no latitude rows, so rings is raised to 2,
        // which gives a single equator row.
        if (rings < 2)
        {
            rings = 2;
        }
        // Holds rings - 1 latitude rows of segments vertices plus two poles: poleIndex holds
        // -radius on Z, and poleIndex + 1 holds +radius.
        Vector34[] positions = new Vector34[segments * (rings - 1) + 2];
        Vector34[] normals = new Vector34[segments * (rings - 1) + 2];
        int[] indices = new int[(rings - 1) * segments * 2 * 3];
        int poleIndex = positions.Length - 2;
        positions[poleIndex] = new Vector34(0f, 0f, 0f - radius);
        positions[poleIndex + 1] = -positions[poleIndex];
        int cursor = 0;
        for (int i = 0; i < rings - 1; i++)
        {
            for (int j = 0; j < segments; j++)
            {
                // Row 0 also fans to the -Z pole, and the last row fans only to the +Z pole; every
                // other row adds two triangles to the row above. With rings 2, row 0 is both first
                // and last and gets both fans.
                if (i == 0)
                {
                    indices[cursor++] = poleIndex;
                    indices[cursor++] = (j + 1) % segments;
                    indices[cursor++] = j;
                }
                if (i == rings - 2)
                {
                    indices[cursor++] = poleIndex + 1;
                    indices[cursor++] = i * segments + j;
                    indices[cursor++] = i * segments + (j + 1) % segments;
                }
                else
                {
                    indices[cursor++] = i * segments + j;
                    indices[cursor++] = (i + 1) * segments + (j + 1) % segments;
                    indices[cursor++] = (i + 1) * segments + j;
                    indices[cursor++] = i * segments + j;
                    indices[cursor++] = i * segments + (j + 1) % segments;
                    indices[cursor++] = (i + 1) * segments + (j + 1) % segments;
                }
                float angle = (float)Math.PI * 2f * (float)j / (float)segments;
                // Row i sits at height -cos(π(i + 1) / rings), so rows run from near -1 to near
                // +1; rings 4 gives heights of about -0.71, 0 and 0.71.
                float height = (float)(0.0 - Math.Cos((double)Math.PI * (double)(i + 1) / (double)rings));
                float ringRadius = (float)Math.Sqrt(1f - height * height);
                positions[i * segments + j] = radius * new Vector34((float)Math.Cos(angle) * ringRadius, (float)Math.Sin(angle) * ringRadius, height);
            }
        }
        for (int k = 0; k < positions.Length; k++)
        {
            // Because the sphere is centred at the origin, each normalized position is its outward
            // normal, the poles included.
            normals[k] = Vector34.Normalized(positions[k]);
        }
        return new MeshData
        {
            Vertices = positions,
            Normals = normals,
            Indices = indices
        };
    }

    public static VertexBatch CreateSphere(float radius, int segments, int rings)
    {
        MeshData data = BuildSphereData(radius, segments, rings);
        VertexBatch batch = new VertexBatch(false);
        batch.AddVertexData(data.Vertices, StringResolver.GetString(1490390038));
        batch.AddVertexData(data.Normals, StringResolver.GetString(1490371823));
        batch.SetIndices(data.Indices);
        return batch;
    }

    public sealed class MeshData
    {
        public Vector34[] Vertices;
        public Vector34[] Normals;
        public int[] Indices;
    }
}
