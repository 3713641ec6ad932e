/*
 * Compiles HLSL source with the D3DCompiler into a bytecode blob, which this wrapper owns until
 * disposed, and exposes that bytecode as bytes or as a D3D11 reflection interface. The two
 * shorthand factories pass no macros and no flags to CompileWithOptions, which is the only place
 * an instance is created.
 */
using System;
using System.Runtime.CompilerServices;
using SharpGen.Runtime;
using Vortice.D3DCompiler;
using Vortice.Direct3D;
using Vortice.Direct3D11.Shader;

public sealed class ShaderBlob : IDisposable
{
    private Blob _blobShader;
    
    private ShaderBlob(Blob shader)
    {
        _blobShader = shader;
    }
    
    public static ShaderBlob CompileSource(string sourceProgram, string entryPoint, string shaderProfile, string sourceName)
    {
        ShaderMacro[] defines = null;
        Include include = null;
        return CompileWithOptions(sourceProgram, defines, include, entryPoint, shaderProfile, sourceName, ShaderFlags.None, EffectFlags.None);
    }
    
    public static ShaderBlob CompileSourceWithInclude(string sourceProgram, string entryPoint, string shaderProfile, string sourceName, Include include)
    {
        ShaderMacro[] defines = null;
        return CompileWithOptions(sourceProgram, defines, include, entryPoint, shaderProfile, sourceName, ShaderFlags.None, EffectFlags.None);
    }
    
    public static ShaderBlob CompileWithOptions(string sourceProgram, ShaderMacro[] defines, Include include, string entrypoint, string target, string sourceName, ShaderFlags shaderFlags, EffectFlags effectFlags)
    {
        Blob pCode;
        Blob blob;
        // The compiler returns two blobs: compiled code, and an error or warning text blob.
        Result result = Compiler.Compile(sourceProgram, defines, include, entrypoint, target, sourceName, shaderFlags, effectFlags, out pCode, out blob);
        if (result.Failure)
        {
            // The message joins the target profile, the entry point and the compiler's error text.
            throw new SharpGenException(StringResolver.GetString(1490173304) + target + StringResolver.GetString(1490173247) + entrypoint + StringResolver.GetString(1490173128) + blob.AsString());
        }
        // On success, the error blob may hold warnings or be null, so it is released with a null
        // check and only the code is kept.
        blob?.Dispose();
        return new ShaderBlob(pCode);
    }
    
    public ID3D11ShaderReflection GetReflection()
    {
        // Reflection parses the stored bytecode, and the caller owns the returned interface.
        ID3D11ShaderReflection result = Compiler.Reflect<ID3D11ShaderReflection>(_blobShader.AsSpan());
        return result;
    }
    
    public ReadOnlySpan<byte> GetBytes()
    {
        // The span points into the blob's memory, so it is valid only until Dispose.
        return _blobShader.AsSpan();
    }
    
    public void Dispose()
    {
        if (_blobShader != null)
        {
            _blobShader.Dispose();
            // Clearing the field makes a repeated Dispose a no-op.
            _blobShader = null;
        }
    }
}
