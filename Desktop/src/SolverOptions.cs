/// <summary>
/// Options of one deviation solve; it totals what the tessellation passes of the solve allocated.
/// </summary>
public sealed class SolverOptions
{
    public int Subdivisions;
    public long Vertices;
    public long Triangles;

    public TessellateMetrics CreateMetrics() => new TessellateMetrics(this);

    /// <summary>
    /// Counts of one tessellated side, added to the options once its buffers are allocated.
    /// </summary>
    public sealed class TessellateMetrics
    {
        private readonly SolverOptions owner;
        public int Subdivisions;
        public long Vertices;
        public long Triangles;

        public TessellateMetrics(SolverOptions owner) => this.owner = owner;

        public void ConfirmAllocation()
        {
            owner.Subdivisions += Subdivisions;
            owner.Vertices += Vertices;
            owner.Triangles += Triangles;
        }
    }
}
