/*
 * Draws batches with one shader library through a single constant buffer, filled from a static
 * ConstantData shared by all instances. The constructor creates the Direct3D 11 states once: a
 * GreaterEqual depth test, solid and wireframe rasterizers with the same culling, and alpha
 * blending. Render draws one batch with a fixed tint and a light that turns with time, binding
 * shaders and states first when asked. RenderOverlays draws a list of objects, each with its own
 * transform and tint, and can test each one against a depth texture using a multisampled or plain
 * pixel shader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using WinDX.DXUtils;
using Vortice;
using Vortice.Direct3D11;
using Vortice.Mathematics;

public sealed class SceneRenderer
{

    private readonly ID3D11Buffer axisConstantBuffer;
    private ShaderLibrary<VertexShaderKind, PixelShaderKind, EmptyEnum> axisShader;
    private ID3D11RasterizerState culled, withWireframe;
    private ID3D11DepthStencilState overlayDepthStencilState;
    private ID3D11BlendState overlayBlendState;
    
    /// <summary>
    /// UpdateSubresource uploads the whole struct into axisConstantBuffer, so field order and
    /// packing fix the offsets the shaders read.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=16)]
    public struct ConstantData
    {
        public CameraBuffer World;
        public CameraBuffer View;
        public Vector34 LightDirection;
        public float Time;
        public Vector4 Tint;
        public float DepthSign;
        public bool PositionOnly;

    }

    private enum PixelShaderKind
    {
        Default2,
        PSDepth,
        PSDepth_MS
    }

    private enum VertexShaderKind
    {
        Default2,
        VSPosOnly
    }


    /// <summary>
    /// Static, so every instance and call share one copy. A field a call doesn't assign keeps the
    /// last value written; for example, Render leaves DepthSign as the last overlay set it.
    /// </summary>
    private static ConstantData cb;

    public SceneRenderer()
    {

        axisShader = GetAxisShader();
        axisConstantBuffer = ShaderHelper.CreateConstantBuffer<ConstantData>(GraphicsDevice.Device11);

        // A fragment passes when its depth is greater than or equal to the stored value, and
        // passing overlays write depth; stencil is off.
        DepthStencilDescription overlayDepthStencilDescriptor = new DepthStencilDescription()
        {
            DepthFunc = ComparisonFunction.GreaterEqual,
            DepthWriteMask = DepthWriteMask.All,
            DepthEnable = true,
            StencilEnable = false,
            StencilReadMask = byte.MaxValue,
            StencilWriteMask = byte.MaxValue
        };

        overlayDepthStencilState = GraphicsDevice.Device11.CreateDepthStencilState(overlayDepthStencilDescriptor);

        // Back faces are culled, counter-clockwise winding counts as front, and depth clipping is
        // off.
        RasterizerDescription RSDescription = new Vortice.Direct3D11.RasterizerDescription
        {
            CullMode = CullMode.Back,
            FillMode = FillMode.Solid,
            DepthClipEnable = false,
            FrontCounterClockwise = true,
            MultisampleEnable = true
        };
        culled = GraphicsDevice.Device11.CreateRasterizerState(RSDescription);

        // The wireframe state reuses the whole description and changes only FillMode, so its
        // culling and winding match culled.
        RSDescription.FillMode = FillMode.Wireframe;
        withWireframe = GraphicsDevice.Device11.CreateRasterizerState(RSDescription);

        BlendDescription blendDesc = new BlendDescription()
        {
            IndependentBlendEnable = false,
            AlphaToCoverageEnable = false
        };

        // Standard alpha blending: colour = source × source alpha + destination × (1 − source
        // alpha). For example, alpha 0.25 keeps 75% of what is behind.
        blendDesc.RenderTarget[0] = new RenderTargetBlendDescription()
        {
            BlendEnable = true,
            BlendOperation = BlendOperation.Add,
            SourceBlend = Blend.SourceAlpha,
            DestinationBlend = Blend.InverseSourceAlpha,

            SourceBlendAlpha = Blend.SourceAlpha,
            DestinationBlendAlpha = Blend.InverseSourceAlpha,
            BlendOperationAlpha = BlendOperation.Add,

            RenderTargetWriteMask = ColorWriteEnable.All,
        };
        overlayBlendState = GraphicsDevice.Device11.CreateBlendState(blendDesc);
        
    }

    public static void Preload()
    {
        GetAxisShader();
    }

    private static ShaderLibrary<VertexShaderKind, PixelShaderKind, EmptyEnum> GetAxisShader()
    {
        // Preload and the constructor each build a new library from the same resolved names; only
        // the constructor keeps its instance.
        return new ShaderLibrary<VertexShaderKind, PixelShaderKind, EmptyEnum>(GraphicsDevice.Device11, StringResolver.GetString(1490371851), StringResolver.GetString(1490371897), StringResolver.GetString(1490419578), null, null);
    }

    public void Render(ID3D11DeviceContext context, BatchBase batch, CameraBuffer viewProjectMatrix, float time, bool init)
    {
        // Without init the caller must already have bound these shaders, the constant buffer and
        // the rasterizer and blend states, since below only the buffer contents are refreshed.
        if (init)
        {
            context.VSSetShader(axisShader.GetVertexShaderByKind(VertexShaderKind.Default2));
            context.PSSetShader(axisShader.GetPixelShaderByKind(PixelShaderKind.Default2));
            context.VSSetConstantBuffer(0, axisConstantBuffer);
            context.PSSetConstantBuffer(0, axisConstantBuffer);

            context.RSSetState(culled);

            context.OMSetBlendState(overlayBlendState);
        }

        cb.Tint = new Vector4(0.3f, 0.7f, 0.3f, 1.0f);
        cb.PositionOnly = false;
        cb.View = CameraBuffer.CreateIdentity();
        // The combined matrix goes in World and View stays identity.
        cb.World = viewProjectMatrix;
        // The light circles the vertical axis over time at a fixed 0.2 height. At time 0 it is (0,
        // 0.2, 1) normalised, about (0, 0.196, 0.981).
        cb.LightDirection = Vector34.Normalized(new Vector34((float)Math.Sin(time), 0.2f, (float)Math.Cos(time)));

        // Uploaded after every field is set and before the draw reads them.
        context.UpdateSubresource<ConstantData>(ref cb, axisConstantBuffer);

        batch.Draw(axisShader.GetInputSignatureByKind(VertexShaderKind.Default2), context);
    }

    public void RenderOverlays(ID3D11DeviceContext context, ID3D11ShaderResourceView depthTexture, CameraBuffer viewProjectMatrix, bool wireframe, IEnumerable<(
    BatchBase,
    CameraBuffer,
    Vector4,
    Desktop.Commands.OverlayDepthMode)> objects)
    {
        // The buffer and fixed states are bound once for all objects; per object, only the
        // shaders, resource slot 0 and the buffer contents change.
        context.VSSetConstantBuffer(0, axisConstantBuffer);
        context.PSSetConstantBuffer(0, axisConstantBuffer);

        context.RSSetState(wireframe ? this.withWireframe : this.culled);
        context.OMSetDepthStencilState(overlayDepthStencilState, 0);
        context.OMSetBlendState(overlayBlendState);
        foreach (var (objectData, transform, colorMask, depthMode) in objects)
        {
            // Wireframe mode always uses the position-only vertex shader, and so does a
            // VertexBatch without an element named "fa"; PositionOnly below mirrors this choice.
            var vsType = wireframe
                ? VertexShaderKind.VSPosOnly
                : VertexShaderKind.Default2;
            if (objectData is VertexBatch db && !db.HasElement("fa"))
            {
                vsType = VertexShaderKind.VSPosOnly;
            }
            context.VSSetShader(axisShader.GetVertexShaderByKind(vsType));

            cb.View = transform;
            // World combines the object transform with the view-projection, while View keeps the
            // bare transform.
            cb.World = transform * viewProjectMatrix;
            cb.LightDirection = new Vector34(0.0f, 1.0f, 0.0f);
            cb.Tint = colorMask;
            cb.PositionOnly = vsType == VertexShaderKind.VSPosOnly;
            // Ignore mode, or a missing depth texture, uses the default pixel shader; DepthSign
            // isn't set on this path and keeps its previous value.
            if (depthMode == Desktop.Commands.OverlayDepthMode.Ignore || depthTexture == null)
            {
                context.PSSetShaderResource(0, depthTexture);
                context.PSSetShader(axisShader.GetPixelShaderByKind(PixelShaderKind.Default2));
            }
            else
            {
                context.PSSetShaderResource(0, depthTexture);
                // The multisampled depth shader is chosen when the view dimension is
                // Texture2DMultisampled.
                context.PSSetShader(axisShader.GetPixelShaderByKind(depthTexture.Description.ViewDimension == Vortice.Direct3D.ShaderResourceViewDimension.Texture2DMultisampled ? PixelShaderKind.PSDepth_MS : PixelShaderKind.PSDepth));

                // Less maps to +1, and any other mode to −1.
                cb.DepthSign = depthMode == Desktop.Commands.OverlayDepthMode.Less ? 1.0f : -1.0f;
            }                
            // Uploaded once per object, since each draw needs its own transform, tint and flags.
            context.UpdateSubresource<ConstantData>(ref cb, axisConstantBuffer);
            objectData.Draw(axisShader.GetInputSignatureByKind(vsType), context);
        }
        // Clears slot 0 so the depth texture is no longer bound as shader input after the
        // overlays; Direct3D 11 won't keep one resource bound as input and as depth output at
        // once.
        context.PSSetShaderResource(0, null);
    }
}
