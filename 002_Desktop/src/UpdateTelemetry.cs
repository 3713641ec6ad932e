using Serilog;

/// <summary>
/// Logs the steps of a package update: its start (ffa, with an optional message) and its failure (ffb).
/// </summary>
internal static class UpdateTelemetry
{
    public enum TelemetryLevel
    {
        Information,
    }

    public static void ffa(string message, TelemetryLevel level)
    {
        Log.Information("Package update started {Message} ({Level})", message, level);
    }

    public static void ffb()
    {
        Log.Error("Package update failed");
    }
}
