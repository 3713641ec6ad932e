using System.Collections.Generic;
using Vortice.Direct3D11;

public sealed partial class GpuPairSelector
{
    private sealed partial class PassOutput
    {
        /// <summary>
        /// Takes in the segment ends one bucket's cutline pass wrote: the vertex count is the first
        /// draw argument, and each vertex is one four-float entry of ResultBuffer.
        /// </summary>
        internal void AddResults(ID3D11Buffer drawArgs)
        {
            int count = System.Math.Min(GraphicsDevice.Context11.ReadBuffer<int>(drawArgs, 1)[0], ResultBuffer.Description.ByteWidth / 16);
            foreach (Vector4 vertex in GraphicsDevice.Context11.ReadBuffer<Vector4>(ResultBuffer, count))
            {
                Results.Add(new Vector34(vertex.X, vertex.Y, vertex.Z));
            }
        }
    }
}
