namespace Desktop.Commands
{
    /// <summary>
    /// The names the page calls Commands' methods by, for the methods that give way to a later call of
    /// the same method still in the queue (CommandQueued).
    /// </summary>
    internal static class JSInterop
    {
        public const string Snap2D = nameof(Commands.Snap2D);
        public const string Snap3D = nameof(Commands.Snap3D);
        public const string LaserTrace2D = nameof(Commands.LaserTrace2D);
        public const string EnterClashMode = nameof(Commands.EnterCollisionsMode2);
        public const string EnterClearanceMode = nameof(Commands.EnterClearanceMode);
        public const string SetFilter = nameof(Commands.SetFilters);
    }
}
