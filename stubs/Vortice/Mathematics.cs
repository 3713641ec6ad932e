// Stand-in for the few Vortice.Mathematics structs the program uses (Color4, Int2, Int3, Int4, UInt4,
// Box, Viewport): plain value holders.
namespace Vortice.Mathematics
{
    public struct Color4
    {
        public float R, G, B, A;

        public Color4(float r, float g, float b, float a)
        {
            R = r; G = g; B = b; A = a;
        }
    }

    public struct Int2
    {
        public int X, Y;

        public Int2(int x, int y)
        {
            X = x; Y = y;
        }
    }

    public struct Int3
    {
        public int X, Y, Z;

        public Int3(int x, int y, int z)
        {
            X = x; Y = y; Z = z;
        }
    }

    public struct Int4
    {
        public int X, Y, Z, W;

        public static Int4 Zero => default;

        public Int4(int value) : this(value, value, value, value) { }

        public Int4(int x, int y, int z, int w)
        {
            X = x; Y = y; Z = z; W = w;
        }
    }

    public struct UInt4
    {
        public uint X, Y, Z, W;

        public UInt4(uint x, uint y, uint z, uint w)
        {
            X = x; Y = y; Z = z; W = w;
        }
    }

    /// <summary>A region of a resource: [Left, Right) x [Top, Bottom) x [Front, Back), in elements (bytes for buffers).</summary>
    public struct Box
    {
        public int Left, Top, Front, Right, Bottom, Back;

        public Box(int left, int top, int front, int right, int bottom, int back)
        {
            Left = left; Top = top; Front = front; Right = right; Bottom = bottom; Back = back;
        }
    }

    public struct Viewport
    {
        public float X, Y, Width, Height, MinDepth, MaxDepth;

        public Viewport(float x, float y, float width, float height, float minDepth, float maxDepth)
        {
            X = x; Y = y; Width = width; Height = height; MinDepth = minDepth; MaxDepth = maxDepth;
        }
    }
}
