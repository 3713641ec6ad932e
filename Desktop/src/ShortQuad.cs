using System.Collections.Generic;

public struct ShortQuad
{
    public ushort X;
    public ushort Y;
    public ushort Z;
    public ushort W;

    /// <summary>
    /// Reads little-endian ushort quadruples, 8 bytes each. Trailing bytes past a multiple of 8 are
    /// ignored. Example: length 20 gives 2 quads.
    /// </summary>
    public static List<ShortQuad> Deserialize(byte[] data, int length)
    {
        List<ShortQuad> result = new List<ShortQuad>();
        result.Capacity = length / 8;
        int i = 0;
        while (i < length / 8)
        {
            ShortQuad quad = default(ShortQuad);
            quad.X = (ushort)(data[8 * i] | (data[8 * i + 1] << 8));
            quad.Y = (ushort)(data[8 * i + 2] | (data[8 * i + 3] << 8));
            quad.Z = (ushort)(data[8 * i + 4] | (data[8 * i + 5] << 8));
            quad.W = (ushort)(data[8 * i + 6] | (data[8 * i + 7] << 8));
            result.Add(quad);
            i++;
        }

        return result;
    }

    public static byte[] Serialize(List<ShortQuad> quads)
    {
        // Writes the same little-endian 8-byte layout that Deserialize reads, low byte first.
        byte[] e = new byte[8 * quads.Count];
        for (int p = 0; p < quads.Count; p++)
        {
            e[8 * p] = (byte)quads[p].X;
            e[8 * p + 1] = (byte)(quads[p].X >> 8);
            e[8 * p + 2] = (byte)quads[p].Y;
            e[8 * p + 3] = (byte)(quads[p].Y >> 8);
            e[8 * p + 4] = (byte)quads[p].Z;
            e[8 * p + 5] = (byte)(quads[p].Z >> 8);
            e[8 * p + 6] = (byte)quads[p].W;
            e[8 * p + 7] = (byte)(quads[p].W >> 8);
        }

        return e;
    }
}
