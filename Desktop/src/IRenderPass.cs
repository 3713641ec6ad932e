/// <summary>
/// Declares checks for initialization and validity, attaching and detaching ShaderBundle objects,
/// reset, release, and a Transform from one ShaderLibrary to another of the same type.
/// </summary>
public interface IRenderPass {
bool IsInitialized();
void Attach(ShaderBundle bundle);
void Detach(ShaderBundle bundle);
void Reset();
ShaderLibrary<WinDX.DXUtils.EmptyEnum, WinDX.DXUtils.EmptyEnum, GpuRayPicker.CS> Transform(ShaderLibrary<WinDX.DXUtils.EmptyEnum, WinDX.DXUtils.EmptyEnum, GpuRayPicker.CS> library);
void Release();
bool IsValid();
}
