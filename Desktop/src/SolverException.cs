/// <summary>
/// The clash graph could not be built; CollisionSolver drops its cached extra files on it.
/// </summary>
public sealed class SolverException : System.Exception
{
    public SolverException(string message) : base(message) { }
}
