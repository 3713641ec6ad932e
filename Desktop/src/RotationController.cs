/*
 * Camera command that takes the given camera's rotation, sets Z1 to -π/2 when Xy() is negative or
 * π/2 otherwise, then calls KeepBetweenAction.
 */
using System;
using System.Text;
using Vortice.Direct3D11;
using Vortice.DXGI;
using Vortice.Mathematics;
using DXGI = Vortice.DXGI;

sealed class RotationController : CameraBase {
    public RotationController() {
        SetCommandName(StringResolver.GetString(1490176767));
        DescribationText("Camera Orbit Reset");
    }

    protected override void Apply(ResourceHandle2 cam) {
        SetRotation(cam.Rot());
        SetZ1(Xy() < 0d ? -Math.PI / 2 : Math.PI / 2);
        KeepBetweenAction();
    }
}
