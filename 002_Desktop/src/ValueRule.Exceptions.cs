using System;

/// <summary>
/// The errors ThrowForInvalidPair raises for the service's known code and detail pairs, one type per pair
/// (lw for two details). Each carries the message built there.
/// </summary>
public sealed partial class ValueRule
{
    public sealed class lq : Exception { public lq(string message) : base(message) { } }
    public sealed class lr : Exception { public lr(string message) : base(message) { } }
    public sealed class lt : Exception { public lt(string message) : base(message) { } }
    public sealed class lu : Exception { public lu(string message) : base(message) { } }
    public sealed class lv : Exception { public lv(string message) : base(message) { } }
    public sealed class lw : Exception { public lw(string message) : base(message) { } }
    public sealed class lx : Exception { public lx(string message) : base(message) { } }
    /// <summary>
    /// Carries the service's detail text alone, for the user.
    /// </summary>
    public sealed class ly : Exception { public ly(string detail) : base(detail) { } }
    public sealed class lz : Exception { public lz(string message) : base(message) { } }
}
