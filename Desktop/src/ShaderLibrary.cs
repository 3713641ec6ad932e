using System.Collections.Generic;
using Vortice.Direct3D11;
using Vortice.Direct3D;
using Vortice.D3DCompiler;
using System;

/// <summary>
/// Compiles one shader per value of each enum: T0 for vertex, T1 for pixel, T2 for compute shaders,
/// and stores each at the index of its enum value.
/// </summary>
public sealed class ShaderLibrary<T0, T1, T2> where T0 : System.Enum, System.IConvertible where T1 : System.Enum, System.IConvertible where T2 : System.Enum, System.IConvertible
{
    /// <summary>
    /// Vertex shaders.
    /// </summary>
    protected Vortice.Direct3D11.ID3D11VertexShader[] VertexShaders;
    /// <summary>
    /// Pixel shaders.
    /// </summary>
    protected Vortice.Direct3D11.ID3D11PixelShader[] PixelShaders;
    /// <summary>
    /// Compute shaders.
    /// </summary>
    protected Vortice.Direct3D11.ID3D11ComputeShader[] ComputeShaders;
    /// <summary>
    /// The collection of shader signatures.
    /// </summary>
    public ShaderInputSignature[] InputSignatures;

    protected string SourcePath;

    protected string ShaderDirectory;

    protected string ShaderVersion;

    /// <summary>
    /// This value is used to load assembly resources from this assembly.
    /// </summary>
    protected System.Reflection.Assembly ResourceAssembly;
    private Vortice.Direct3D11.ID3D11Device device;

    public ShaderLibrary(
        Vortice.Direct3D11.ID3D11Device computeShaderDevice,
        string inResourceName,
        string outputShaderPath,
        string shaderProfile,
        string shaderProfilePrefix = null,
        System.Collections.Generic.IEnumerable<ShaderMacro2> inInclusions = null)
        : this(System.Reflection.Assembly.GetCallingAssembly(), computeShaderDevice, null, outputShaderPath, shaderProfile, shaderProfilePrefix, new IncludeResolver(inInclusions))
    {
        using (System.IO.Stream inStream = this.ResourceAssembly.GetManifestResourceStream(inResourceName))
        {
            if (inStream == null)
            {
                throw new System.Exception(StringResolver.GetString(1490173071) + inResourceName + StringResolver.GetString(1490173080));
            }

            // The prefix is placed before the resource text, so it becomes the first part of the
            // compiled source.
            SourcePath = shaderProfilePrefix + new System.IO.StreamReader(inStream).ReadToEnd();
        }

        CompileAll();
    }

    /// <summary>
    /// This constructor is used internally to load embedded resources.
    /// </summary>
    protected ShaderLibrary(
        System.Reflection.Assembly assembly,
        Vortice.Direct3D11.ID3D11Device computeShaderDevice,
        string shaderCode,
        string outputShaderPath,
        string shaderProfile,
        string shaderProfilePrefix = null,
        IncludeResolver inclusions = null)
        : this(assembly, computeShaderDevice, shaderCode, (string)null, shaderProfile)
    {
        this.IncludeHandler = inclusions;

        // The output path is combined under the application base directory and StringTable.Text.
        this.ShaderDirectory = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, StringTable.Text, outputShaderPath);

        // Only compiles when source code was given; the public constructor passes null here and
        // compiles after loading its resource itself.
        if (this.SourcePath != null)
        {
            this.CompileAll();
        }
    }

    public System.Collections.Generic.List<Vortice.Direct3D11.ID3D11GeometryShader> GeometryShaders = new();

    public System.Collections.Generic.List<Vortice.Direct3D11.ID3D11HullShader> HullShaders = new();

    public System.Collections.Generic.List<Vortice.Direct3D11.ID3D11DomainShader> DomainShaders = new();

    protected IncludeResolver IncludeHandler = new IncludeResolver(new ShaderMacro2[0]);
    private ShaderLibrary(
        System.Reflection.Assembly assembly,
        Vortice.Direct3D11.ID3D11Device computeShaderDevice,
        string shaderCode,
        string outputShaderPath,
        string shaderProfile)
    {
        this.ResourceAssembly = assembly;
        this.device = computeShaderDevice;
        this.SourcePath = shaderCode;
        this.ShaderDirectory = outputShaderPath;
        this.ShaderVersion = shaderProfile;
    }

    public ShaderLibrary<T0, T1, T2> WithResource(string inResourceName, string inShaderProfile)
    {
        // Load resource.
        using (System.IO.Stream inStream = this.ResourceAssembly.GetManifestResourceStream(inResourceName))
        {
            if (inStream == null)
            {
                throw new System.Exception(StringResolver.GetString(1490173071) + inResourceName + StringResolver.GetString(1490173080));
            }

            string inPrefix = new System.IO.StreamReader(inStream).ReadToEnd();
            string loadedProfile = inShaderProfile + StringResolver.GetString(1490173095) + this.SourcePath + StringResolver.GetString(1490418028) + inPrefix;

            // Returns a new library compiled from the combined text; this instance is not changed.
            return new(this.ResourceAssembly, this.device, loadedProfile, this.ShaderDirectory, this.ShaderVersion, null, this.IncludeHandler);
        }
    }

    /// <summary>
    /// Returns whether the current and original compute shader device contexts are different.
    /// </summary>
    public bool HasDeviceChanged()
    {
        return this.device != GraphicsDevice.Context11.Device;
    }
    private string ResolveShaderPath(string inPath)
    {
        string inEndofLocation = StringResolver.GetString(1490173006);
        // On a match the first five characters from the match start are taken as the root; a
        // relative root is replaced by a full path built from the shader directory.
        int inStartFolder = inPath.IndexOf(inEndofLocation);
        if (inStartFolder != -1)
        {
            string inRoot = inPath.Substring(0, inStartFolder + 5);
            if (string.IsNullOrEmpty(System.IO.Path.GetPathRoot(inRoot)))
            {
                string fullRoot = System.IO.Path.GetFullPath(this.ShaderDirectory.Replace(System.IO.Path.GetFileName(this.ShaderDirectory), inRoot));
                return inPath.Replace(inRoot, fullRoot);
            }
            else
            {
                return inPath;
            }
        }
        else
        {
            return inPath;
        }
    }
    private void CompileAll()
    {
        try
        {
            System.Array inVertexShaderDescriptors = System.Enum.GetValues(typeof(T0));
            System.Array inPixelShaderDescriptors = System.Enum.GetValues(typeof(T1));
            System.Array inComputeShaderDescriptors = System.Enum.GetValues(typeof(T2));

            // Arrays are sized by enum value count but indexed by enum value, so each enum must
            // hold the values 0 to count-1 without gaps or duplicates.
            this.VertexShaders = new ID3D11VertexShader[inVertexShaderDescriptors.Length];
            this.InputSignatures = new ShaderInputSignature[this.VertexShaders.Length];
            this.PixelShaders = new ID3D11PixelShader[inPixelShaderDescriptors.Length];
            this.ComputeShaders = new ID3D11ComputeShader[inComputeShaderDescriptors.Length];

            System.Threading.Tasks.Parallel.For(0, inVertexShaderDescriptors.Length, (inIndex) =>
            {
                // Each parallel task gets its own resolver that shares the same include
                // dictionary, which is only read during compilation.
                IncludeResolver inInclude = new(this.IncludeHandler);
                Blob inCompiledVertexShader = Vortice.D3DCompiler.Compiler.Compile(this.SourcePath, inVertexShaderDescriptors.GetValue(inIndex).ToString(), this.ShaderDirectory, new ShaderMacro[0], inInclude, StringResolver.GetString(1490173165) + this.ShaderVersion, ShaderFlags.None, EffectFlags.None);

                object inValue = inVertexShaderDescriptors.GetValue(inIndex);

                this.VertexShaders[(int)inValue] = this.device.CreateVertexShader(inCompiledVertexShader);
                this.InputSignatures[(int)inValue] = ShaderInputSignature.FromBlob(inCompiledVertexShader);
            });

            System.Threading.Tasks.Parallel.For(0, inPixelShaderDescriptors.Length, (inIndex) =>
            {
                IncludeResolver inInclude = new(this.IncludeHandler);
                Blob inCompiledPixelShader = Vortice.D3DCompiler.Compiler.Compile(this.SourcePath, inPixelShaderDescriptors.GetValue(inIndex).ToString(), this.ShaderDirectory, new ShaderMacro[0], inInclude, StringResolver.GetString(1490173155) + this.ShaderVersion, ShaderFlags.None, EffectFlags.None);

                this.PixelShaders[(int)inPixelShaderDescriptors.GetValue(inIndex)] = this.device.CreatePixelShader(inCompiledPixelShader);
            });

            System.Threading.Tasks.Parallel.For(0, inComputeShaderDescriptors.Length, (inIndex) =>
            {
                IncludeResolver inInclude = new(this.IncludeHandler);
                Blob inCompiledComputeShader = Vortice.D3DCompiler.Compiler.Compile(this.SourcePath, inComputeShaderDescriptors.GetValue(inIndex).ToString(), this.ShaderDirectory, new ShaderMacro[0], inInclude, StringResolver.GetString(1490173177) + this.ShaderVersion, ShaderFlags.None, EffectFlags.None);
                this.ComputeShaders[(int)inComputeShaderDescriptors.GetValue(inIndex)] = this.device.CreateComputeShader(inCompiledComputeShader);
            });
        }
        catch (System.Exception inException)
        {
            // Parallel.For wraps failures in AggregateException; only the first inner exception is
            // reported.
            if (inException is System.AggregateException inAggregateException && inAggregateException.InnerExceptions.Count > 0)
            {
                inException = inAggregateException.InnerExceptions[0];
            }

            string inMessage = inException.Message;
            if (inException is SharpGen.Runtime.SharpGenException)
            {
                inMessage = this.ResolveShaderPath(inMessage);
            }

            // A new exception is thrown only when path rewriting changed the message; otherwise
            // the original exception is rethrown.
            if (inException.Message != inMessage)
            {
                throw new SharpGen.Runtime.SharpGenException(inMessage, null);
            }

            throw inException;
        }
    }

    public void AddGeometryShader(Vortice.Direct3D11.ID3D11Device inDevice, string inShaderCode)
    {
        Blob inCompiledGeometryShader = null;
        try
        {
            inCompiledGeometryShader = Vortice.D3DCompiler.Compiler.Compile(this.SourcePath, inShaderCode, this.ShaderDirectory, new ShaderMacro[0], this.IncludeHandler, StringResolver.GetString(1490172994) + this.ShaderVersion, ShaderFlags.None, EffectFlags.None);
            this.GeometryShaders.Add(inDevice.CreateGeometryShader(inCompiledGeometryShader));
        }
        catch (System.Exception)
        {
            throw;
        }
    }

    public void AddHullShader(Vortice.Direct3D11.ID3D11Device inDevice, string inShaderCode)
    {
        Blob inCompiledHullShader = null;
        try
        {
            inCompiledHullShader = Vortice.D3DCompiler.Compiler.Compile(this.SourcePath, inShaderCode, this.ShaderDirectory, new ShaderMacro[0], this.IncludeHandler, StringResolver.GetString(1490173016) + this.ShaderVersion, ShaderFlags.None, EffectFlags.None);
            this.HullShaders.Add(inDevice.CreateHullShader(inCompiledHullShader));
        }
        catch (System.Exception)
        {
            throw;
        }
    }

    public void AddDomainShader(Vortice.Direct3D11.ID3D11Device inDevice, string inShaderCode)
    {
        Blob inCompiledDomainShader = null;
        try
        {
            inCompiledDomainShader = Vortice.D3DCompiler.Compiler.Compile(this.SourcePath, inShaderCode, this.ShaderDirectory, new ShaderMacro[0], this.IncludeHandler, StringResolver.GetString(1490173038) + this.ShaderVersion, ShaderFlags.None, EffectFlags.None);
            this.DomainShaders.Add(inDevice.CreateDomainShader(inCompiledDomainShader));
        }
        catch (System.Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// Shaders and signatures by their enum value, the index CompileAll stored them at.
    /// </summary>
    public Vortice.Direct3D11.ID3D11VertexShader GetVertexShader(T0 inKind) => this.VertexShaders[inKind.ToInt32(null)];
    public Vortice.Direct3D11.ID3D11PixelShader GetPixelShader(T1 inKind) => this.PixelShaders[inKind.ToInt32(null)];
    public Vortice.Direct3D11.ID3D11ComputeShader GetComputeShader(T2 inKind) => this.ComputeShaders[inKind.ToInt32(null)];
    public ShaderInputSignature GetInputSignature(T0 inKind) => this.InputSignatures[inKind.ToInt32(null)];
    public Vortice.Direct3D11.ID3D11VertexShader GetVertexShaderByKind(T0 inKind) => GetVertexShader(inKind);
    public Vortice.Direct3D11.ID3D11PixelShader GetPixelShaderByKind(T1 inKind) => GetPixelShader(inKind);
    public Vortice.Direct3D11.ID3D11ComputeShader GetComputeShaderByKind(T2 inKind) => GetComputeShader(inKind);
    public Vortice.Direct3D11.ID3D11ComputeShader GetShader(T2 inKind) => GetComputeShader(inKind);
    public ShaderInputSignature GetInputSignatureByKind(T0 inKind) => GetInputSignature(inKind);
    public ShaderInputSignature GetVertexSignature(T0 inKind) => GetInputSignature(inKind);
    public ShaderInputSignature[] AllInputSignatures => this.InputSignatures;

    /// <summary>
    /// This class provides helper implementation to resolve included files from inside assemblies.
    /// </summary>
    protected sealed class IncludeResolver : SharpGen.Runtime.CallbackBase, Vortice.Direct3D.Include
    {
        /// <summary>
        /// This is used to store the included shader code.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, byte[]> includedCode = new System.Collections.Generic.Dictionary<string, byte[]>();
        public IncludeResolver(System.Collections.Generic.IEnumerable<ShaderMacro2> includes)
        {
            if (includes == null) return;

            foreach (ShaderMacro2 kvp in includes)
            {
                string inLoadedIncludeFile = null;

                using (System.IO.Stream inStream = kvp.xno.GetManifestResourceStream(kvp.ResourceName))
                {
                    if (inStream == null)
                    {
                        throw new System.Exception(StringResolver.GetString(1490173071) + kvp.ResourceName + StringResolver.GetString(1490173080));
                    }

                    inLoadedIncludeFile = new System.IO.StreamReader(inStream).ReadToEnd();
                }

                string inIncludeFile = kvp.ResourceName;
                // The key is the text after the second-to-last dot, lowercased; for example
                // A.B.common.hlsl becomes common.hlsl, which is matched against the include file
                // name.
                string inNormalizedPath = inIncludeFile.Substring(inIncludeFile.LastIndexOf('.', inIncludeFile.LastIndexOf('.') - 1) + 1).ToLower();
                this.includedCode[inNormalizedPath] = System.Text.Encoding.UTF8.GetBytes(inLoadedIncludeFile);
            }
        }
        public IncludeResolver(IncludeResolver source)
        {
            // The dictionary is shared by reference, not copied.
            this.includedCode = source.includedCode;
        }

        public void Close(System.IO.Stream stream)
        {
            stream.Dispose();
        }

        public System.IO.Stream Open(Vortice.Direct3D.IncludeType type, string fileName, System.IO.Stream parentStream)
        {
            // Lookups use only the lowercased file name, so folders in include paths are ignored
            // and names that differ only in case match the same entry.
            string inFileName = System.IO.Path.GetFileName(fileName).ToLower();
            if (this.includedCode.TryGetValue(inFileName, out byte[] inShaderByteCode))
            {
                return new System.IO.MemoryStream(inShaderByteCode);
            }

            // A null stream is returned for names that are not in the dictionary.
            return null;
        }
    }
}
