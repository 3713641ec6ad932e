// Stand-in for Vortice.DXGI: one software adapter (vendor 0x1414) on one factory, the DXGI device of
// a stand-in Direct3D 11 device, and a swap chain whose back buffer is a plain texture in memory
// (Present shows nothing).
using System;
using System.Text.RegularExpressions;
using SharpGen.Runtime;
using Vortice.Direct3D11;

namespace Vortice.DXGI
{
    public enum Format
    {
        Unknown = 0,
        R32G32B32A32_Float, R32G32B32A32_UInt, R32G32B32_Float,
        R16G16B16A16_Typeless, R16G16B16A16_Float, R16G16B16A16_UNorm, R16G16B16A16_UInt, R16G16B16A16_SNorm, R16G16B16A16_SInt,
        R32G32_Float, R32G32_UInt,
        R10G10B10A2_UNorm, R10G10B10_Xr_Bias_A2_UNorm,
        R8G8B8A8_UNorm, R8G8B8A8_UNorm_SRgb, R8G8B8A8_UInt,
        R16G16_Typeless, R16G16_UNorm, R16G16_UInt, R16G16_SNorm, R16G16_SInt,
        R32_Typeless, D32_Float, R32_Float, R32_UInt, R32_SInt,
        R24G8_Typeless, D24_UNorm_S8_UInt, R24_UNorm_X8_Typeless,
        R16_Typeless, R16_Float, D16_UNorm, R16_UNorm, R16_UInt, R16_SNorm, R16_SInt,
        R8_UNorm, A8_UNorm,
        B5G6R5_UNorm, B5G5R5A1_UNorm, B8G8R8A8_UNorm, B8G8R8X8_UNorm, B8G8R8A8_UNorm_SRgb, B8G8R8X8_UNorm_SRgb,
        R8_UInt,
    }

    public static class FormatHelper
    {
        private static readonly Regex Channel = new Regex("[RGBAXDS]([0-9]+)", RegexOptions.Compiled);

        /// <summary>Sum of the channel widths the format's name lists (R16G16_UNorm: 32).</summary>
        public static int GetBitsPerPixel(Format format)
        {
            int bits = 0;
            foreach (Match m in Channel.Matches(format.ToString()))
                bits += int.Parse(m.Groups[1].Value);
            return bits;
        }
    }

    public static class ResultCode
    {
        public static readonly Result NotFound = new Result(0x887A0002);
        public static readonly Result DeviceRemoved = new Result(0x887A0005);
    }

    public enum MemorySegmentGroup { Local }
    public enum SwapChainFlags { None }
    public enum SwapEffect { FlipSequential }
    public enum Usage { RenderTargetOutput }

    public struct AdapterDescription
    {
        public string Description;
        public int VendorId, DeviceId;
        public long DedicatedVideoMemory, SharedSystemMemory;
    }

    public struct QueryVideoMemoryInfo
    {
        public long Budget, CurrentUsage;
    }

    public struct Rational
    {
        public int Numerator, Denominator;

        public Rational(int numerator, int denominator)
        {
            Numerator = numerator; Denominator = denominator;
        }
    }

    public struct ModeDescription
    {
        public int Width, Height;
        public Rational RefreshRate;
        public Format Format;

        public ModeDescription(int width, int height, Rational refreshRate, Format format)
        {
            Width = width; Height = height; RefreshRate = refreshRate; Format = format;
        }
    }

    public struct SampleDescription
    {
        public int Count, Quality;

        public SampleDescription(int count, int quality)
        {
            Count = count; Quality = quality;
        }
    }

    public struct SwapChainDescription
    {
        public ModeDescription BufferDescription;
        public SampleDescription SampleDescription;
        public Usage BufferUsage;
        public int BufferCount;
        public IntPtr OutputWindow;
        public bool Windowed;
        public SwapEffect SwapEffect;
    }

    public class IDXGIObject : StandInComObject
    {
        private readonly ComObject parent;

        internal IDXGIObject(ComObject parent)
        {
            this.parent = parent;
        }

        public T GetParent<T>() where T : ComObject => parent.QueryInterface<T>();
    }

    public class IDXGIFactory : IDXGIObject
    {
        internal IDXGIFactory() : base(null) { }

        /// <summary>The only adapter is a software one, at index 0.</summary>
        public Result EnumAdapters(int index, out IDXGIAdapter adapter)
        {
            adapter = index == 0 ? new IDXGIAdapter3(this) : null;
            return adapter == null ? ResultCode.NotFound : Result.Ok;
        }

        public IDXGISwapChain CreateSwapChain(IUnknown device, SwapChainDescription description)
            => new IDXGISwapChain(this, (ID3D11Device)device, description);
    }

    public class IDXGIFactory3 : IDXGIFactory { }

    public static class DXGI
    {
        public static T CreateDXGIFactory1<T>() where T : IDXGIFactory => new IDXGIFactory3().QueryInterface<T>();
    }

    public class IDXGIAdapter : IDXGIObject
    {
        internal IDXGIAdapter(IDXGIFactory factory) : base(factory) { }

        public AdapterDescription Description => new AdapterDescription
        {
            Description = "Stand-in software adapter",
            VendorId = 0x1414,
            SharedSystemMemory = 4L << 30,
        };
    }

    public class IDXGIAdapter3 : IDXGIAdapter
    {
        internal IDXGIAdapter3(IDXGIFactory factory) : base(factory) { }

        /// <summary>The adapter's memory is the managed heap: usage is what that holds now.</summary>
        public QueryVideoMemoryInfo QueryVideoMemoryInfo(int nodeIndex, MemorySegmentGroup group)
            => new QueryVideoMemoryInfo { Budget = Description.SharedSystemMemory, CurrentUsage = GC.GetTotalMemory(false) };
    }

    public class IDXGIDevice : IDXGIObject
    {
        private readonly IDXGIAdapter adapter;

        internal IDXGIDevice(IDXGIAdapter adapter) : base(adapter)
        {
            this.adapter = adapter;
        }

        public IDXGIAdapter GetAdapter() => adapter.QueryInterface<IDXGIAdapter>();
    }

    public class IDXGIDevice3 : IDXGIDevice
    {
        internal IDXGIDevice3(IDXGIAdapter adapter) : base(adapter) { }
    }

    public class IDXGISwapChain : IDXGIObject
    {
        private readonly ID3D11Device device;
        private ID3D11Texture2D backBuffer;

        internal IDXGISwapChain(IDXGIFactory factory, ID3D11Device device, SwapChainDescription description) : base(factory)
        {
            this.device = device;
            ResizeBuffers(description.BufferCount, description.BufferDescription.Width, description.BufferDescription.Height, description.BufferDescription.Format, SwapChainFlags.None);
        }

        public T GetBuffer<T>(int index) where T : ComObject => backBuffer.QueryInterface<T>();

        /// <summary>
        /// The buffer count and flags are ignored and this always succeeds, swapping in a new back
        /// buffer; real DXGI fails this call while references to the old back buffers are still
        /// held.
        /// </summary>
        public Result ResizeBuffers(int bufferCount, int width, int height, Format format, SwapChainFlags flags)
        {
            backBuffer = device.CreateTexture2D(new Texture2DDescription
            {
                Width = width, Height = height, Format = format, MipLevels = 1, ArraySize = 1,
                SampleDescription = new SampleDescription(1, 0), BindFlags = BindFlags.RenderTarget,
            });
            return Result.Ok;
        }

        public Result Present(int syncInterval) => Result.Ok;
    }
}
