/// <summary>
/// Groups the device containers with four shader libraries, each typed by one renderer's vertex,
/// pixel and compute shader kinds; FjShaders uses WinDX.DXUtils.EmptyEnum as its compute kind.
/// </summary>
public sealed class ShaderBundle {
public Containers Device;
public ShaderLibrary<IndirectDrawResources.VertexShaderKind, IndirectDrawResources.PixelShaderKind, IndirectDrawResources.ComputeShaderKind> GsShaders;
public ShaderLibrary<RenderStates.VertexShaderKind, RenderStates.PixelShaderKind, WinDX.DXUtils.EmptyEnum> FjShaders;
public ShaderLibrary<CutlineGenerator.VS, CutlineGenerator.PS, CutlineGenerator.CS> AilShaders;
public ShaderLibrary<Renderer.VertexShader, Renderer.PixelShader, Renderer.ComputeShader> BleShaders;
}
