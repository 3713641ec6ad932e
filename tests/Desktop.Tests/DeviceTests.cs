using System;
using System.Reflection;
using SharpGen.Runtime;
using Vortice.Direct3D;
using Vortice.Direct3D11;
using Vortice.DXGI;
using WinDX.DXUtils;
using Xunit;

[Collection("GraphicsDevice")]
public class DeviceTests : IDisposable
{
    private readonly GraphicsDevice device = new GraphicsDevice(0, null, DeviceCreationFlags.None, null, null, a => Vortice.Direct3D12.D3D12.IsSupported(a, FeatureLevel.Level_11_0));

    public void Dispose() => device.Dispose();

    [Fact]
    public void DeviceIsCreatedOnTheSoftwareAdapter()
    {
        Assert.Equal(0x1414, GraphicsDevice.VendorId);
        Assert.Equal(FeatureLevel.Level_11_0, GraphicsDevice.MaxFeatureLevel);
        Assert.False(GraphicsDevice.IsSoftware());
        Assert.Same(GraphicsDevice.Context11, GraphicsDevice.Device11.ImmediateContext);
        GraphicsDevice.WaitForGpuIdle();
    }

    [Fact]
    public void AdapterOutsideTheAllowListIsRefused()
    {
        var check = typeof(GraphicsDevice).GetMethod("CheckSafety", BindingFlags.NonPublic | BindingFlags.Static);
        var refused = Assert.Throws<TargetInvocationException>(() => check.Invoke(null, new object[] { 0x1234, "s0" }));
        Assert.IsType<GraphicsDevice.DeviceException>(refused.InnerException);
        // An unknown vendor passes when the name contains an accepted one.
        check.Invoke(null, new object[] { 0x1234, "x" + StringResolver.GetString(1490170737) });
    }

    private enum Vertex { VSFirst, VSSecond }
    private enum Pixel { PSFirst, PSSecond, PSThird }

    [Fact]
    public void ShaderLibraryBuildsEveryEntryPointFromAPlaceholder()
    {
        var library = new ShaderLibrary<Vertex, Pixel, EmptyEnum>(GraphicsDevice.Device11, "Placeholder.hlsl", "Shaders", "5_0", null, new[] { CommonShaderMacros.SecondaryToken });
        Assert.NotSame(library.GetVertexShader(Vertex.VSFirst), library.GetVertexShader(Vertex.VSSecond));
        Assert.NotNull(library.GetInputSignature(Vertex.VSSecond));
        Assert.NotNull(library.GetPixelShader(Pixel.PSThird));
        Assert.False(library.HasDeviceChanged());
        // The program's own libraries read their placeholders and includes the same way.
        new FilterStage();
    }

    [Fact]
    public void BytesComeBackThroughAStagingCopyAndMap()
    {
        var context = GraphicsDevice.Context11;
        var buffer = GraphicsDevice.Device11.CreateBuffer(16, BindFlags.ShaderResource);
        var staging = GraphicsDevice.Device11.CreateBuffer(16, BindFlags.None, ResourceUsage.Staging, CpuAccessFlags.Read);
        context.UpdateSubresource(new[] { 1, 2, 3, 4 }, buffer);
        context.CopyResourceFrom(buffer, staging);
        using (var stream = context.MapBufferForRead(staging))
            Assert.Equal(new[] { 1, 2, 3, 4 }, stream.ReadRange(new int[4], 0, 4));
        context.Unmap(staging);

        var description = new Texture2DDescription { Width = 3, Height = 2, MipLevels = 1, ArraySize = 1, Format = Format.R8G8B8A8_UNorm, SampleDescription = new SampleDescription(1, 0), BindFlags = BindFlags.RenderTarget };
        var texture = GraphicsDevice.Device11.CreateTexture2D(description);
        context.ClearRenderTargetView(GraphicsDevice.Device11.CreateRenderTargetView(texture), new Vortice.Mathematics.Color4(1, 0, 0, 1));
        description.Usage = ResourceUsage.Staging;
        description.BindFlags = BindFlags.None;
        description.CPUAccessFlags = CpuAccessFlags.Read;
        var stagingTexture = GraphicsDevice.Device11.CreateTexture2D(description);
        context.CopyResourceFrom(texture, stagingTexture);
        using (var mapped = context.MapTexture(stagingTexture))
        {
            Assert.Equal(3 * 4, mapped.RowPitch);
            mapped.Data.Seek(mapped.RowPitch, System.IO.SeekOrigin.Begin);
            Assert.Equal(new byte[] { 255, 0, 0, 255 }, mapped.Data.ReadRange(new byte[4], 0, 4));
        }
        context.Unmap(stagingTexture, 0);
    }

    [Fact]
    public void Direct3D12ResultCodesAreRegisteredWhenTheProgramLoads()
    {
        Assert.Equal("AdapterNotFound", new Result(2289958913u).ApiCode);
    }
}
