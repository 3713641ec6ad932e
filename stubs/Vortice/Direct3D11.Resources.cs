// Stand-in for the resources, views, states, shaders and queries of Vortice.Direct3D11. Buffers and
// textures keep their bytes in a managed array (one sample per pixel, rows tightly packed); the other
// objects only exist and remember their descriptions.
using System;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Vortice.Direct3D;
using Vortice.DXGI;
using Vortice.Mathematics;

namespace Vortice.Direct3D11
{
    public class ID3D11DeviceChild : StandInComObject
    {
        private ID3D11Device device;

        /// <summary>A new reference to the device that made this object.</summary>
        public ID3D11Device Device { get => device.QueryInterface<ID3D11Device>(); internal set => device = value; }
    }

    /// <summary>Every subresource's bytes, back to back; a buffer is one row of ByteWidth one-byte elements.</summary>
    public class ID3D11Resource : ID3D11DeviceChild
    {
        internal struct Layout
        {
            public int Offset, RowPitch, DepthPitch, Width, Height, Depth;
        }

        internal readonly byte[] Data;
        internal readonly Layout[] Subresources;
        internal readonly int ElementSize;
        private GCHandle pin;
        private int maps;

        internal ID3D11Resource(ID3D11Device device, int elementSize, int width, int height, int depth, int mipLevels, int arraySize)
        {
            Device = device;
            ElementSize = Math.Max(1, elementSize);
            if (mipLevels == 0)
                while (Math.Max(width, Math.Max(height, depth)) >> mipLevels > 0)
                    mipLevels++;
            arraySize = Math.Max(1, arraySize);
            Subresources = new Layout[mipLevels * arraySize];
            int size = 0;
            for (int slice = 0; slice < arraySize; slice++)
                for (int mip = 0; mip < mipLevels; mip++)
                {
                    var l = new Layout { Offset = size, Width = Math.Max(1, width >> mip), Height = Math.Max(1, height >> mip), Depth = Math.Max(1, depth >> mip) };
                    l.RowPitch = l.Width * ElementSize;
                    l.DepthPitch = l.RowPitch * l.Height;
                    size += l.DepthPitch * l.Depth;
                    Subresources[mip + slice * mipLevels] = l;
                }
            Data = new byte[size];
        }

        private Box Whole(int subresource)
        {
            var l = Subresources[subresource];
            return new Box(0, 0, 0, l.Width, l.Height, l.Depth);
        }

        /// <summary>Writes rows of a source laid out with the given pitches into a region (the whole subresource when null).</summary>
        internal void Write(int subresource, ReadOnlySpan<byte> source, int rowPitch, int depthPitch, Box? region)
        {
            var l = Subresources[subresource];
            var box = region ?? Whole(subresource);
            int row = (box.Right - box.Left) * ElementSize;
            rowPitch = rowPitch == 0 ? row : rowPitch;
            depthPitch = depthPitch == 0 ? rowPitch * (box.Bottom - box.Top) : depthPitch;
            for (int z = 0; z < box.Back - box.Front; z++)
                for (int y = 0; y < box.Bottom - box.Top; y++)
                {
                    int from = z * depthPitch + y * rowPitch, n = Math.Min(row, source.Length - from);
                    if (n <= 0)
                        return;
                    source.Slice(from, n).CopyTo(new Span<byte>(Data, l.Offset + (box.Front + z) * l.DepthPitch + (box.Top + y) * l.RowPitch + box.Left * ElementSize, n));
                }
        }

        internal unsafe void Write(int subresource, IntPtr source, int rowPitch, int depthPitch)
        {
            var l = Subresources[subresource];
            rowPitch = rowPitch == 0 ? l.RowPitch : rowPitch;
            depthPitch = depthPitch == 0 ? rowPitch * l.Height : depthPitch;
            Write(subresource, new ReadOnlySpan<byte>((void*)source, (l.Depth - 1) * depthPitch + (l.Height - 1) * rowPitch + l.RowPitch), rowPitch, depthPitch, null);
        }

        internal void CopyTo(ID3D11Resource destination, int destinationSubresource, int x, int y, int z, int subresource, Box? region)
        {
            var l = Subresources[subresource];
            var box = region ?? Whole(subresource);
            var d = destination.Subresources[destinationSubresource];
            int row = (box.Right - box.Left) * ElementSize;
            for (int k = 0; k < box.Back - box.Front; k++)
                for (int j = 0; j < box.Bottom - box.Top; j++)
                    Buffer.BlockCopy(Data, l.Offset + (box.Front + k) * l.DepthPitch + (box.Top + j) * l.RowPitch + box.Left * ElementSize,
                        destination.Data, d.Offset + (z + k) * d.DepthPitch + (y + j) * d.RowPitch + x * destination.ElementSize, row);
        }

        /// <summary>Repeats a pixel (or, for buffers, an element pattern) over a byte range.</summary>
        internal void Fill(int offset, int length, byte[] pattern)
        {
            for (int i = 0; i + pattern.Length <= length; i += pattern.Length)
                Buffer.BlockCopy(pattern, 0, Data, offset + i, pattern.Length);
        }

        /// <summary>
        /// One pin serves every subresource: the array stays pinned until each Map has an Unmap,
        /// and Unmap names no subresource, unlike Direct3D 11, which maps and unmaps each
        /// subresource on its own.
        /// </summary>
        internal MappedSubresource Map(int subresource)
        {
            lock (Data)
            {
                if (maps++ == 0)
                    pin = GCHandle.Alloc(Data, GCHandleType.Pinned);
                var l = Subresources[subresource];
                return new MappedSubresource { DataPointer = pin.AddrOfPinnedObject() + l.Offset, RowPitch = l.RowPitch, DepthPitch = l.DepthPitch };
            }
        }

        internal void Unmap()
        {
            lock (Data)
                if (maps > 0 && --maps == 0)
                    pin.Free();
        }
    }

    public class ID3D11Buffer : ID3D11Resource
    {
        internal ID3D11Buffer(ID3D11Device device, BufferDescription description) : base(device, 1, description.ByteWidth, 1, 1, 1, 1)
        {
            Description = description;
        }

        public BufferDescription Description { get; }
    }

    public class ID3D11Texture1D : ID3D11Resource
    {
        internal ID3D11Texture1D(ID3D11Device device, Texture1DDescription d)
            : base(device, FormatHelper.GetBitsPerPixel(d.Format) / 8, d.Width, 1, 1, d.MipLevels, d.ArraySize)
        {
            Description = d;
        }

        public Texture1DDescription Description { get; }
    }

    public class ID3D11Texture2D : ID3D11Resource
    {
        internal ID3D11Texture2D(ID3D11Device device, Texture2DDescription d)
            : base(device, FormatHelper.GetBitsPerPixel(d.Format) / 8, d.Width, d.Height, 1, d.MipLevels, d.ArraySize)
        {
            Description = d;
        }

        public Texture2DDescription Description { get; }
    }

    public class ID3D11Texture3D : ID3D11Resource
    {
        /// <summary>
        /// The format and mip count are ignored: every texel takes 4 bytes and there is one mip,
        /// unlike Direct3D 11, which sizes these from the description.
        /// </summary>
        internal ID3D11Texture3D(ID3D11Device device, Texture3DDescription d) : base(device, 4, d.Width, d.Height, d.Depth, 1, 1)
        {
            Description = d;
        }

        public Texture3DDescription Description { get; }
    }

    public class ID3D11View : ID3D11DeviceChild
    {
        internal ID3D11View(ID3D11Resource resource)
        {
            Device = resource.Device;
            Resource = resource;
        }

        public ID3D11Resource Resource { get; }

        internal Format ResourceFormat => Resource is ID3D11Texture2D t ? t.Description.Format : Resource is ID3D11Texture1D u ? u.Description.Format : Format.Unknown;
    }

    public class ID3D11ShaderResourceView : ID3D11View
    {
        internal ID3D11ShaderResourceView(ID3D11Resource resource, ShaderResourceViewDescription? description) : base(resource)
        {
            // With no description, a 1D or 3D texture gets dimension Unknown, and a 3D texture
            // format Unknown; Direct3D 11 derives both from the resource.
            Description = description ?? new ShaderResourceViewDescription
            {
                Format = ResourceFormat,
                ViewDimension = resource is ID3D11Buffer ? ShaderResourceViewDimension.Buffer
                    : resource is ID3D11Texture2D t ? (t.Description.SampleDescription.Count > 1 ? ShaderResourceViewDimension.Texture2DMultisampled : ShaderResourceViewDimension.Texture2D)
                    : ShaderResourceViewDimension.Unknown,
            };
        }

        public ShaderResourceViewDescription Description { get; }
    }

    public class ID3D11UnorderedAccessView : ID3D11View
    {
        /// <summary>The hidden counter of an append/consume or counter buffer view.</summary>
        internal int Counter;

        internal ID3D11UnorderedAccessView(ID3D11Resource resource, UnorderedAccessViewDescription? description) : base(resource)
        {
            Description = description ?? new UnorderedAccessViewDescription { Format = ResourceFormat };
        }

        public UnorderedAccessViewDescription Description { get; }
    }

    public class ID3D11RenderTargetView : ID3D11View
    {
        internal ID3D11RenderTargetView(ID3D11Resource resource) : base(resource) { }
    }

    public class ID3D11DepthStencilView : ID3D11View
    {
        internal ID3D11DepthStencilView(ID3D11Resource resource, DepthStencilViewDescription? description) : base(resource)
        {
            Format = description?.Format ?? ResourceFormat;
        }

        internal Format Format { get; }
    }

    public class ID3D11BlendState : ID3D11DeviceChild { }
    public class ID3D11DepthStencilState : ID3D11DeviceChild { }

    public class ID3D11RasterizerState : ID3D11DeviceChild
    {
        public RasterizerDescription Description { get; internal set; }
    }

    public class ID3D11SamplerState : ID3D11DeviceChild { }
    public class ID3D11InputLayout : ID3D11DeviceChild { }
    public class ID3D11VertexShader : ID3D11DeviceChild { }
    public class ID3D11PixelShader : ID3D11DeviceChild { }
    public class ID3D11ComputeShader : ID3D11DeviceChild { }
    public class ID3D11GeometryShader : ID3D11DeviceChild { }
    public class ID3D11HullShader : ID3D11DeviceChild { }
    public class ID3D11DomainShader : ID3D11DeviceChild { }
    public class ID3D11Asynchronous : ID3D11DeviceChild { }
    public class ID3D11Query : ID3D11Asynchronous { }

    /// <summary>Bytes of one pixel (or buffer element) of a format, built channel by channel from its name.</summary>
    internal static class Pixel
    {
        private static readonly Regex Channel = new Regex("([RGBAXDS])([0-9]+)", RegexOptions.Compiled);

        /// <param name="rawBits">Write each value's low bits unconverted (integer clears of views).</param>
        internal static byte[] Encode(Format format, Func<char, double> channel, bool rawBits)
        {
            string name = format.ToString();
            int cut = name.IndexOf('_');
            string kind = name.Substring(cut + 1);
            var bytes = new System.Collections.Generic.List<byte>();
            foreach (Match m in Channel.Matches(name.Substring(0, Math.Max(0, cut))))
            {
                int bits = int.Parse(m.Groups[2].Value);
                double v = channel(m.Groups[1].Value[0]);
                long value;
                if (rawBits || kind.EndsWith("Int") || kind == "Typeless")
                    value = (long)v;
                else if (kind == "Float")
                    value = bits == 32 ? BitConverter.ToUInt32(BitConverter.GetBytes((float)v), 0) : Half((float)v);
                else if (kind.StartsWith("UNorm"))
                    value = (long)Math.Round(Math.Min(1, Math.Max(0, v)) * ((1L << bits) - 1));
                else
                    value = (long)Math.Round(Math.Min(1, Math.Max(-1, v)) * ((1L << bits - 1) - 1));
                for (int i = 0; i < bits / 8; i++)
                    bytes.Add((byte)(value >> 8 * i));
            }
            if (bytes.Count == 0 || bytes.Count * 8 != FormatHelper.GetBitsPerPixel(format))
                throw new NotSupportedException(name);
            return bytes.ToArray();
        }

        /// <summary>
        /// Truncates the mantissa, flushes values below the normal half range to signed zero and
        /// turns NaN into infinity, whereas Direct3D rounds to nearest and keeps NaN.
        /// </summary>
        private static ushort Half(float f)
        {
            uint x = BitConverter.ToUInt32(BitConverter.GetBytes(f), 0);
            uint sign = x >> 16 & 0x8000;
            int exponent = (int)(x >> 23 & 0xFF) - 112;
            if (exponent <= 0)
                return (ushort)sign;
            if (exponent >= 31)
                return (ushort)(sign | 0x7C00);
            return (ushort)(sign | (uint)exponent << 10 | (x & 0x7FFFFF) >> 13);
        }
    }
}
