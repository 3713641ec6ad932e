/*
 * Each Render call clears the target to transparent colour and far depth, binds one pipeline
 * setup, then draws the first collection with the A colours and the second with the B colours.
 * Both sides share one constant buffer, which Draw rewrites before drawing its side, and one depth
 * buffer, so each side can hide the other by depth. The constructor creates the GPU objects once,
 * and Dispose releases them.
 */
using System;
using System.Runtime.InteropServices;
using Desktop.Commands;
using Vortice.Direct3D;
using Vortice.Direct3D11;
using Vortice.Mathematics;

/// <summary>
/// Draws the compared elements into the compare pass's offscreen target: every tessellated piece
/// with its vertices' distances (BufferPair), coloured from the settings' minimum to maximum colour
/// of its side over the settings' range, clipped like the model when clip planes are set. Where
/// nothing is drawn the target stays transparent.
/// </summary>
public sealed class ResourceCache2 : IDisposable
{
    /// <summary>The settings window's Tessellation option: draws the pieces' triangles as wireframe.</summary>
    public static bool ShowWireframe;

    /// <summary>
    /// Render picks VS_DeviationClip whenever the clip volume has at least one plane, and
    /// VS_Deviation otherwise.
    /// </summary>
    private enum VertexShader
    {
        VS_Deviation,
        VS_DeviationClip,
    }

    private enum PixelShader
    {
        PS_Deviation,
    }

    /// <summary>
    /// constantBuffer is created from default(Constants), so this layout sets its size; Draw
    /// uploads the whole struct in one call.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 16, Size = 112)]
    private struct Constants
    {
        public CameraBuffer ViewProjection;
        public Vector4 ColorMin;
        public Vector4 ColorMax;
        public float RangeMin;
        public float RangeMax;
    }

    private readonly ShaderLibrary<VertexShader, PixelShader, WinDX.DXUtils.EmptyEnum> shaders;

    private readonly ID3D11Buffer constantBuffer;

    private readonly ID3D11InputLayout inputLayout;

    private readonly ID3D11DepthStencilState depthState;

    private readonly ID3D11RasterizerState wireframeState;

    public ResourceCache2()
    {
        shaders = CreateShaders();
        constantBuffer = D3D11BufferExtensions.CreateBuffer(GraphicsDevice.Device11, default(Constants), BindFlags.ConstantBuffer);
        // The layout is built against VS_Deviation's input signature only, yet it is also bound
        // when VS_DeviationClip runs, so both vertex shaders read the same BufferPair vertex
        // format.
        inputLayout = D3D11BufferExtensions.CreateInputLayout(GraphicsDevice.Device11, BufferPair.GetDefaultInputElements(), shaders.GetInputSignature(VertexShader.VS_Deviation));
        // Depth runs from 1 near to 0 far, as in the viewport.
        depthState = GraphicsDevice.Device11.CreateDepthStencilState(new DepthStencilDescription { DepthEnable = true, DepthWriteMask = DepthWriteMask.All, DepthFunc = ComparisonFunction.GreaterEqual });
        // CullMode.None keeps back-facing triangles, so the wireframe shows every edge whichever
        // way a piece faces.
        wireframeState = GraphicsDevice.Device11.CreateRasterizerState(new RasterizerDescription { FillMode = FillMode.Wireframe, CullMode = CullMode.None, DepthClipEnable = true });
    }

    private static ShaderLibrary<VertexShader, PixelShader, WinDX.DXUtils.EmptyEnum> CreateShaders()
    {
        return new ShaderLibrary<VertexShader, PixelShader, WinDX.DXUtils.EmptyEnum>(GraphicsDevice.Device11, "ResourceCache2.hlsl", "Shaders", StringResolver.GetString(1490419578));
    }

    /// <summary>Builds the shaders once and discards them, so compilation is paid before first use.</summary>
    public static void hhm()
    {
        CreateShaders();
    }

    public void Dispose()
    {
        constantBuffer.Dispose();
        inputLayout.Dispose();
        depthState.Dispose();
        wireframeState.Dispose();
    }

    public void Render(ClipVolume clip, Collection<BufferPair> first, Collection<BufferPair> second, OffscreenTarget target, ElementCompareRenderSettings settings)
    {
        ID3D11DeviceContext context = GraphicsDevice.Context11;
        // With depth cleared to 0 and GreaterEqual, the first fragment at a pixel always passes;
        // later ones pass only if they are at least as near.
        context.ClearRenderTargetView(target.Targets.ColorRenderTargetView, new Color4(0f, 0f, 0f, 0f));
        context.ClearDepthStencilView(target.Targets.DepthStencilView, DepthStencilClearFlags.Depth, 0f, 0);
        context.OMSetRenderTargets(target.Targets.ColorRenderTargetView, target.Targets.DepthStencilView);
        // A null blend state means the default one, so fragments overwrite colour and alpha rather
        // than blending with what is there.
        context.OMSetBlendState(null);
        context.OMSetDepthStencilState(depthState, 0);
        // ShowWireframe is static and read here on every call, so a toggle takes effect on the
        // next Render for every instance.
        context.RSSetState(ShowWireframe ? wireframeState : target.Targets.RasterizerState);
        context.IASetInputLayout(inputLayout);
        context.IASetPrimitiveTopology(PrimitiveTopology.TriangleList);
        context.VSSetShader(shaders.GetVertexShader(clip.PlaneCount() > 0 ? VertexShader.VS_DeviationClip : VertexShader.VS_Deviation));
        context.PSSetShader(shaders.GetPixelShader(PixelShader.PS_Deviation));
        context.VSSetConstantBuffer(1, constantBuffer);
        context.PSSetConstantBuffer(1, constantBuffer);
        // The second side is drawn after the first into the same depth buffer, and GreaterEqual
        // passes on equal depth, so where the two tie the B colours win.
        Draw(first, settings.ColorAMin, settings.ColorAMax, settings);
        Draw(second, settings.ColorBMin, settings.ColorBMax, settings);
    }

    private void Draw(Collection<BufferPair> pairs, Vector3 colorMin, Vector3 colorMax, ElementCompareRenderSettings settings)
    {
        Constants constants = new Constants
        {
            ViewProjection = new CameraBuffer(RenderSettings.GetViewProjection()),
            ColorMin = new Vector4(colorMin, 1f),
            ColorMax = new Vector4(colorMax, 1f),
            RangeMin = settings.RangeMin,
            RangeMax = settings.RangeMax,
        };
        // One upload serves every pair in the collection. The context orders the second Draw's
        // upload after the first side's draws, so each side keeps its own colours.
        GraphicsDevice.Context11.UpdateSubresource(ref constants, constantBuffer);
        foreach (BufferPair pair in pairs)
        {
            pair.ApplyState(false);
            // Each pair is drawn with all of Primary's indices, starting at index 0 with base
            // vertex 0. An empty collection draws nothing but still uploads its constants.
            GraphicsDevice.Context11.DrawIndexed(pair.Primary.GetIndexCount(), 0, 0);
        }
    }
}
