// The shared geometry types that a service may use in its contracts. The generator names them only by
// type (CodeGenerator.SupportedSharedTypes) to import their namespace into the client.
namespace RalsaRo.Geometry2D
{
    public struct Float2 { }
    public struct Double2 { }
}

namespace RalsaRo.Geometry3D
{
    public struct Float3 { }
    public struct Double3 { }
    public struct Float4 { }
    public struct Double4 { }
    public struct Double4x4 { }
}
