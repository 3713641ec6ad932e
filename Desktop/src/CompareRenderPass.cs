/*
 * Draws two sets of element buffers into an offscreen texture the size of the current viewport,
 * then hands that texture and a small constant block to later shaders. Configure supplies the
 * buffers, counts and settings. Attach renders through the resource cache, but only once settings
 * exist. Detach swaps in the wrapped shader library, uploads the constants and binds the texture,
 * and Release unbinds those slots. GPU resources are rebuilt whenever GraphicsDevice.Device11
 * differs from the device they were made for.
 */
using Desktop.Commands;

using System;
using System.Runtime.InteropServices;

using SharpGen.Runtime;

using Vortice.Direct3D11;

using WinDX.DXUtils;

public sealed class CompareRenderPass : IRenderPass, IDisposable
{
    /// <summary>
    /// Two ints and two floats fill exactly 16 bytes, which Direct3D 11 requires as the size unit
    /// of a constant buffer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16, Pack = 16)]
    private struct ShaderConstants
    {
        public int ElementCountA;
        public int ElementCountB;
        public float ViewportWidth;
        public float ViewportHeight;
    }

    /// <summary>
    /// The pass owns these collections: Configure and Dispose dispose them.
    /// </summary>
    private Collection<BufferPair> firstBuffers = new Collection<BufferPair>();
    private Collection<BufferPair> secondBuffers = new Collection<BufferPair>();
    private ElementCompareRenderSettings settings;
    private ClipVolume clipVolume;
    /// <summary>
    /// Records which device the cache, shaders and constant buffer were created on. It stays null
    /// until the first EnsureResources call, so that call always builds them.
    /// </summary>
    private ID3D11Device device;
    private OffscreenTarget target;
    private ShaderLibrary<RenderStates.VertexShaderKind, RenderStates.PixelShaderKind, EmptyEnum> shaders;
    private ResourceCache2 resourceCache;
    private ShaderConstants constants;
    private ID3D11Buffer constantBuffer;
    public CompareRenderPass(ClipVolume volume)
    {
        clipVolume = volume;
    }

    /// <summary>
    /// Returns true whatever the pass's state.
    /// </summary>
    public bool IsInitialized()
    {
        return true;
    }

    public void Dispose()
    {
        firstBuffers.Dispose();
        secondBuffers.Dispose();
        target?.Dispose();
        resourceCache?.Dispose();
        ((DisposeBase)constantBuffer)?.Dispose();
    }

    /// <summary>
    /// The previous collections are disposed before the new ones are stored. The counts are only
    /// uploaded to the GPU at the next Detach.
    /// </summary>
    public void Configure(Collection<BufferPair> buffersA, int countA, Collection<BufferPair> buffersB, int countB, ElementCompareRenderSettings compareSettings)
    {
        firstBuffers.Dispose();
        firstBuffers = buffersA;
        secondBuffers.Dispose();
        secondBuffers = buffersB;
        constants.ElementCountA = countA;
        constants.ElementCountB = countB;
        settings = compareSettings;
    }

    private OffscreenTarget GetTarget(int width, int height)
    {
        // Any width or height change, or no target yet, releases the old target through DisposeAndClear, so
        // the target always matches the viewport.
        if (!(width == target?.GetWidth() && height == target?.GetHeight()))
            ResourceHelper.DisposeAndClear(ref target);

        if (target == null)
            target = new OffscreenTarget(width, height);
        return target;
    }

    private void EnsureResources(ShaderLibrary<RenderStates.VertexShaderKind, RenderStates.PixelShaderKind, EmptyEnum> library)
    {
        if (device == GraphicsDevice.Device11)
            return;
        // Runs on first use and after each device change. Clearing target below makes GetTarget
        // allocate a texture on the new device.
        resourceCache = new ResourceCache2();
        shaders = WrapShader(library);
        // The byte width is Marshal.SizeOf(constants), which is 16. Default usage with no CPU
        // access means the buffer is filled through UpdateSubresource.
        var bufferDescription = new BufferDescription(Marshal.SizeOf(constants), BindFlags.ConstantBuffer, ResourceUsage.Default, CpuAccessFlags.None, ResourceOptionFlags.None, 0);
        constantBuffer = GraphicsDevice.Device11.CreateBuffer(bufferDescription, new SubresourceData?());
        target = null;
        device = GraphicsDevice.Device11;
    }

    /// <summary>
    /// Clears the same slots Detach sets: texture 4 and constant buffer 1.
    /// </summary>
    public void Release()
    {
        GraphicsDevice.Context11.PSSetShaderResource(4, null);
        GraphicsDevice.Context11.VSSetConstantBuffer(1, null);
        GraphicsDevice.Context11.PSSetConstantBuffer(1, null);
    }

    public static ShaderLibrary<RenderStates.VertexShaderKind, RenderStates.PixelShaderKind, EmptyEnum> WrapShader(ShaderLibrary<RenderStates.VertexShaderKind, RenderStates.PixelShaderKind, EmptyEnum> library)
    {
        return library.WithResource(StringResolver.GetString(1490378311), StringResolver.GetString(1490378254));
    }

    /// <summary>
    /// Returns false unconditionally.
    /// </summary>
    public bool IsValid()
    {
        return false;
    }

    public void Attach(ShaderBundle context)
    {
        if (settings == null)
            return;
        EnsureResources(context.FjShaders);
        // The viewport size is stored as floats for the shader, then truncated for the texture
        // size. A 1280.5-wide viewport gives a 1280-pixel target.
        constants.ViewportWidth = GraphicsDevice.Context11.RSGetViewport().Width;
        constants.ViewportHeight = GraphicsDevice.Context11.RSGetViewport().Height;
        resourceCache.Render(clipVolume, firstBuffers, secondBuffers, GetTarget((int)constants.ViewportWidth, (int)constants.ViewportHeight), settings);
    }

    public void Detach(ShaderBundle context)
    {
        // Gives the bundle the library that WrapShader built in EnsureResources.
        context.FjShaders = shaders;
        // Constants are uploaded here, not in Attach, so the counts and viewport size reach slot 1
        // when the extended shader is bound.
        GraphicsDevice.Context11.UpdateSubresource(ref constants, constantBuffer);
        GraphicsDevice.Context11.VSSetConstantBuffer(1, constantBuffer);
        GraphicsDevice.Context11.PSSetConstantBuffer(1, constantBuffer);
        // When no target exists, null is bound, which leaves slot 4 empty.
        GraphicsDevice.Context11.PSSetShaderResource(4, target?.GetShaderView());
    }

    /// <summary>
    /// Leaves the compute shader library unchanged.
    /// </summary>
    public ShaderLibrary<EmptyEnum, EmptyEnum, GpuRayPicker.CS> Transform(ShaderLibrary<EmptyEnum, EmptyEnum, GpuRayPicker.CS> library)
    {
        return library;
    }

    /// <summary>
    /// Does nothing. Buffers and GPU resources persist until Configure or Dispose.
    /// </summary>
    public void Reset()
    {
    }
}
