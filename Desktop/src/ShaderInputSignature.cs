/*
 * Extracts the input signature from compiled vertex shader bytecode and keeps it in a disposable
 * holder. Each factory passes a blob or byte span to the D3DCompiler signature lookup and returns
 * null when that lookup gives no blob; FromBytecodeSource reaches the lookup through FromBytes.
 * Dispose releases the held blob and clears the field.
 */
using Vortice.Direct3D;
using Vortice.D3DCompiler;
using System;

public sealed class ShaderInputSignature : IDisposable
{
    private Blob InputSignature;

    private ShaderInputSignature(Blob InInputSignature)
    {
        SetInputSignature(InInputSignature);
    }

    public Blob GetBlob()
    {
        return InputSignature;
    }

    void SetInputSignature(Blob InInputSignature)
    {
        InputSignature = InInputSignature;
    }

    public static ShaderInputSignature FromBlob(Blob InVertexShaderBlob)
    {
        Blob InputSignatureBlob = Compiler.GetInputSignatureBlob(InVertexShaderBlob);
        // A missing signature gives a null wrapper, not an instance holding null, so callers must
        // check the result.
        return InputSignatureBlob == null ? null : new ShaderInputSignature(InputSignatureBlob);
    }

    public static ShaderInputSignature FromBytes(ReadOnlySpan<byte> InVertexShaderBlob)
    {
        Blob InputSignatureBlob = Compiler.GetInputSignatureBlob(InVertexShaderBlob);
        return InputSignatureBlob == null ? null : new ShaderInputSignature(InputSignatureBlob);
    }

    public static ShaderInputSignature FromBytecodeSource(ShaderBlob InVertexShaderBlob)
    {
        return FromBytes(InVertexShaderBlob.GetBytes());
    }

    public void Dispose()
    {
        // After the first Dispose the field is null, so repeated calls return here without
        // touching the released blob.
        if (GetBlob() == null)
        {
            return;
        }

        GetBlob().Dispose();
        SetInputSignature(null);
    }

}
