// Stand-in for Vortice.Direct3D (Blob, Include, ShaderMacro, shared enums) and Vortice.D3DCompiler.
// No HLSL compiler here: Compiler.Compile returns a blob holding the source text itself, so shaders
// are created but never run.
using System;
using System.IO;
using System.Text;
using SharpGen.Runtime;

namespace Vortice.Direct3D
{
    public class Blob : StandInComObject
    {
        private readonly byte[] bytes;

        public Blob(byte[] bytes)
        {
            this.bytes = bytes;
        }

        public Span<byte> AsSpan() => bytes;

        public string AsString() => Encoding.UTF8.GetString(bytes);
    }

    public interface Include : ICallbackable
    {
        Stream Open(IncludeType type, string fileName, Stream parentStream);
        void Close(Stream stream);
    }

    public enum IncludeType { }

    public struct ShaderMacro { }

    public enum DriverType { Unknown, Hardware }

    public enum FeatureLevel
    {
        Level_9_1 = 0x9100,
        Level_11_0 = 0xB000,
    }

    public enum PrimitiveTopology { PointList, LineList, LineStrip, TriangleList, TriangleStrip }

    public enum ShaderResourceViewDimension { Unknown, Buffer, Texture2D, Texture2DMultisampled, BufferExtended }
}

namespace Vortice.D3DCompiler
{
    using Vortice.Direct3D;

    [Flags]
    public enum ShaderFlags { None = 0 }

    [Flags]
    public enum EffectFlags { None = 0 }

    public static class Compiler
    {
        public static Blob Compile(string shaderSource, string entryPoint, string sourceName, ShaderMacro[] macros, Include include, string profile, ShaderFlags shaderFlags = ShaderFlags.None, EffectFlags effectFlags = EffectFlags.None)
            => new Blob(Encoding.UTF8.GetBytes(shaderSource ?? ""));

        public static Result Compile(string shaderSource, ShaderMacro[] defines, Include include, string entryPoint, string profile, string sourceName, ShaderFlags shaderFlags, EffectFlags effectFlags, out Blob blob, out Blob errorBlob)
        {
            blob = Compile(shaderSource, entryPoint, sourceName, defines, include, profile, shaderFlags, effectFlags);
            // Compilation never fails here and errorBlob is always null; the real compiler reports
            // errors through it.
            errorBlob = null;
            return Result.Ok;
        }

        public static Blob GetInputSignatureBlob(Blob shaderBytecode) => GetInputSignatureBlob(shaderBytecode.AsSpan());

        public static Blob GetInputSignatureBlob(ReadOnlySpan<byte> shaderBytecode) => new Blob(shaderBytecode.ToArray());

        public static T Reflect<T>(ReadOnlySpan<byte> shaderBytecode) where T : Vortice.Direct3D11.Shader.ID3D11ShaderReflection
            => (T)new Vortice.Direct3D11.Shader.ID3D11ShaderReflection();
    }
}
