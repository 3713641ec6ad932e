using System;

/// <summary>
/// The errors ThrowForInvalidPair raises for the service's known code and detail pairs, one type per pair
/// (lw for two details); each carries the message built there. The kinds the error report tells apart
/// (ErrorReporter) are their bases: no name or text says which pair is which kind, so the six kinds are
/// given, in the order ErrorReporter tests them, to the first six types in the order ThrowForInvalidPair
/// checks them.
/// </summary>
public sealed partial class ValueRule
{
    public class ValidationException : Exception { public ValidationException(string message) : base(message) { } }
    public class ConflictException : Exception { public ConflictException(string message) : base(message) { } }
    public class NotFoundException : Exception { public NotFoundException(string message) : base(message) { } }
    public class LimitException : Exception { public LimitException(string message) : base(message) { } }
    public class RightsException : Exception { public RightsException(string message) : base(message) { } }
    public class BuildingNotReadyException : Exception { public BuildingNotReadyException(string message) : base(message) { } }

    public sealed class lt : ValidationException { public lt(string message) : base(message) { } }
    public sealed class lq : ConflictException { public lq(string message) : base(message) { } }
    public sealed class lr : NotFoundException { public lr(string message) : base(message) { } }
    public sealed class lz : LimitException { public lz(string message) : base(message) { } }
    public sealed class lv : RightsException { public lv(string message) : base(message) { } }
    public sealed class lw : BuildingNotReadyException { public lw(string message) : base(message) { } }
    public sealed class lu : Exception { public lu(string message) : base(message) { } }
    public sealed class lx : Exception { public lx(string message) : base(message) { } }
    /// <summary>
    /// Carries the service's detail text alone, for the user.
    /// </summary>
    public sealed class ly : Exception { public ly(string detail) : base(detail) { } }
}
