using System;

public sealed partial class DeviceSession
{
    /// <summary>
    /// The device's Direct3D device was removed or reset: the frame loop creates it again.
    /// </summary>
    public sealed class DeviceLostException : Exception
    {
    }
}
