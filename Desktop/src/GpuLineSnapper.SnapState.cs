using Vortice.Direct3D11;

public sealed partial class GpuLineSnapper
{
    private sealed partial class SnapState
    {
        /// <summary>
        /// Takes in the segments one bucket's cutline pass wrote into the input's vertex buffer
        /// (the vertex count is the first draw argument, two four-float vertices a segment).
        /// </summary>
        internal void CollectCandidates(ID3D11Buffer drawArgs)
        {
            ID3D11Buffer vertices = Input.GetBuffer();
            int count = System.Math.Min(GraphicsDevice.Context11.ReadBuffer<int>(drawArgs, 1)[0], vertices.Description.ByteWidth / 16) / 2 * 2;
            Vector4[] ends = GraphicsDevice.Context11.ReadBuffer<Vector4>(vertices, count);
            for (int i = 0; i < count; i += 2)
            {
                Candidates.Add((new Vector34(ends[i].X, ends[i].Y, ends[i].Z), new Vector34(ends[i + 1].X, ends[i + 1].Y, ends[i + 1].Z)));
            }
        }
    }
}
