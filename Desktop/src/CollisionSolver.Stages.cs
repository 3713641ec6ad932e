public sealed partial class CollisionSolver
{
    /// <summary>
    /// What a clash run reports while it works (the loading screen's message follows it).
    /// </summary>
    public enum ProgressStage
    {
        Preparing,
        BuildingGraph,
        BuildingExpandedGraph,
        Detecting,
        DetectingExpanded,
        BuildingCacheForFilterA,
        BuildingCacheForFilterB,
        BuildingOverlap,
        BuildingGpuData,
        PickingElements,
    }
}
